/*
 * Resolves the folders and files of a JADE server install from one base folder, which is found by
 * testing the running assembly's folder and its parent and is then cached. Settings come from
 * jade.ini in the deploy folder. Parameterless properties derive everything from that cached base,
 * while the FromBase methods take an explicit base instead. Journal folders, the server port and
 * config locations are reread from jade.ini on each call, and three config-location getters write
 * the default path back into jade.ini when the setting differs. The public size and free-space
 * members return 0 when a path is missing or unreadable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;

using Serilog;

using BrasaTec.Common.Extension;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.FileIO {

  public static class JadeServerIO {
    public const string Name_jade_ini = @"jade.ini";
    public const string Name_setup_ini = @"setup.ini";
    public const string Name_brasatec_ini = @"brasatec.ini";
    public const string Name_jadeodbc_ini = @"jadeodbc.ini";
    public const string Name_jadesslconfig_ini = @"jadesslconfig.ini";
    public const string Name_jadewebconfig_xml = @"jadewebconfig.xml";
    public const string Name_jadeodbcconfig_xml = @"jadeodbcconfig.xml";

    /// <summary>
    /// GetFreeSpace signals failure with -1, and clamping it here means callers see 0 both for an
    /// unreadable drive and for a full one.
    /// </summary>
    public static long DatabaseDriveFree {
      get {
        long TestFree = JadeServerIO.GetFreeSpace(JadeServerIO.GetJadeServerDeployPath);
        if (TestFree <= 0)
          return 0;
        else
          return TestFree;
      }
    }

    /// <summary>
    /// Pins jade.ini's WebOptions ApplicationConfigFile to jadewebconfig.xml in the deploy folder.
    /// When IsDefault is true, the value is empty, or its full path differs from the default, the
    /// default is written back and then reread. The short-circuit order lets GetFullPath run only
    /// on a non-empty value.
    /// </summary>
    public static string GetJadeServerWebXmlPath {
      get {
        string SetValue = IniStatic.IniReadValue(@"WebOptions", @"ApplicationConfigFile", @"<default>", JadeServerIO.GetJadeServerIniPath);
        if (SetValue.IsDefault() || string.IsNullOrEmpty(SetValue) || !Path.GetFullPath(SetValue).EqualsI(Path.GetFullPath(JadeServerIO.GetJadeServerWebXmlDefaultPath)))
          IniStatic.IniWriteValue(@"WebOptions", @"ApplicationConfigFile", JadeServerIO.GetJadeServerWebXmlDefaultPath, JadeServerIO.GetJadeServerIniPath);
        return IniStatic.IniReadValue(@"WebOptions", @"ApplicationConfigFile", JadeServerIO.GetJadeServerWebXmlDefaultPath, JadeServerIO.GetJadeServerIniPath);
      }
    }

    /// <summary>
    /// Same write-back-then-reread pattern for the JadeOdbcServer section, pinning it to
    /// jadeodbcconfig.xml in the deploy folder.
    /// </summary>
    public static string GetJadeServerODBCXmlPath {
      get {
        string SetValue = IniStatic.IniReadValue(@"JadeOdbcServer", @"ApplicationConfigFile", @"<default>", JadeServerIO.GetJadeServerIniPath);
        if (SetValue.IsDefault() || string.IsNullOrEmpty(SetValue) || !Path.GetFullPath(SetValue).EqualsI(Path.GetFullPath(JadeServerIO.GetJadeServerOdbcXmlDefaultPath)))
          IniStatic.IniWriteValue(@"JadeOdbcServer", @"ApplicationConfigFile", JadeServerIO.GetJadeServerOdbcXmlDefaultPath, JadeServerIO.GetJadeServerIniPath);
        return IniStatic.IniReadValue(@"JadeOdbcServer", @"ApplicationConfigFile", JadeServerIO.GetJadeServerOdbcXmlDefaultPath, JadeServerIO.GetJadeServerIniPath);
      }
    }

    /// <summary>
    /// Same pattern for the JadeSsl ConfigurationStore setting, pinning it to jadesslconfig.ini in
    /// the deploy folder.
    /// </summary>
    public static string GetJadeServerJadeSslIniPath {
      get {
        string SetValue = IniStatic.IniReadValue(@"JadeSsl", @"ConfigurationStore", @"<default>", JadeServerIO.GetJadeServerIniPath);
        if (SetValue.IsDefault() || string.IsNullOrEmpty(SetValue) || !Path.GetFullPath(SetValue).EqualsI(Path.GetFullPath(JadeServerIO.GetJadeServerJadeSslIniDefaultPath)))
          IniStatic.IniWriteValue(@"JadeSsl", @"ConfigurationStore", JadeServerIO.GetJadeServerJadeSslIniDefaultPath, JadeServerIO.GetJadeServerIniPath);
        return IniStatic.IniReadValue(@"JadeSsl", @"ConfigurationStore", JadeServerIO.GetJadeServerJadeSslIniDefaultPath, JadeServerIO.GetJadeServerIniPath);
      }
    }

    /// <summary>
    /// Writes the file only when the default jadeodbcconfig.xml is absent, so an existing file is
    /// never replaced. The debug entry is logged before that check, so it appears even when nothing
    /// is written.
    /// </summary>
    public static void CreateODBCConfigXml(string schema, bool listenLocalhostOnly) {
      Log.ForContext(typeof(JadeServerIO)).Debug("Creating JADE ODBC configuration for local-only listener: {ListenLocalhostOnly}", listenLocalhostOnly);
      string odbcServiceName = "ODBCService" + schema;
      if (IoUtil.Exists(JadeServerIO.GetJadeServerOdbcXmlDefaultPath))
        return;
      string listenHostName = listenLocalhostOnly ? "127.0.0.1" : "0.0.0.0";
      // SecurityElement.Escape keeps characters such as < or & in the schema from breaking the
      // XML. The listen port is the server port plus 2, so NetworkSpecification1 port 6005 gives
      // 6007.
      string xmlText =
  "<?xml version=\"1.0\"?>\r\n" +
  "<jade_config>\r\n" +
  "  <application schema=\"" + SecurityElement.Escape(schema) + "\" name=\"" + SecurityElement.Escape(odbcServiceName) + "\">\r\n" +
  "    <odbc_config>\r\n" +
  "      <listen_host_name>" + SecurityElement.Escape(listenHostName) + "</listen_host_name>\r\n" +
  string.Format("      <listen_port_number>{0}</listen_port_number>\r\n",JadeServerIO.GetJadServPort + 2) +
  "      <listen_protocol_family>TcpIPv4</listen_protocol_family>\r\n" +
  "      <minimum_workers>3</minimum_workers>\r\n" +
  "      <maximum_workers>20</maximum_workers>\r\n" +
  "      <read_timeout>300</read_timeout>\r\n" +
  "      <queue_depth_limit>0</queue_depth_limit>\r\n" +
  "      <queue_depth_limit_timeout>2</queue_depth_limit_timeout>\r\n" +
  "      <worker_idle_timeout>120</worker_idle_timeout>\r\n" +
  "    </odbc_config>\r\n" +
  "  </application>\r\n" +
  "</jade_config>\r\n";
      // Disposing the writer at the end of the using block flushes the text to disk.
      using (StreamWriter StreamWriter1 = new StreamWriter(JadeServerIO.GetJadeServerOdbcXmlDefaultPath)) {
        StreamWriter1.Write(xmlText);
      }
    }

    /// <summary>
    /// Same -1-to-0 clamp, applied to the drive of the resolved journal archive folder, which is on
    /// another drive when jade.ini gives an absolute path there.
    /// </summary>
    public static long GetJournalsArchiveDriveFree {
      get {
        long TestFree = JadeServerIO.GetFreeSpace(JadeServerIO.GetJadeServerJournalsArchivePath);
        if (TestFree <= 0)
          return 0;
        else
          return TestFree;
      }
    }

    public static long GetJournalsCurrentDriveFree {
      get {
        long TestFree = JadeServerIO.GetFreeSpace(JadeServerIO.GetJadeServerJournalsCurrentPath);
        if (TestFree <= 0)
          return 0;
        else
          return TestFree;
      }
    }

    public static string GetClientTcpConnectionString => GetClientTcpConnectionStringFromBase(JadeServerIO.GetJadeServerBasePath);

    public static long GetDatabaseBackupSize => JadeServerIO.DirectorySize(JadeServerIO.GetJadeServerDeployBackupPath);

    public static long GetDatabaseSize => JadeServerIO.DirectorySize(JadeServerIO.GetJadeServerDeployPath);

    public static string GetJadeServerBasePath => GetJadeServerBasePathInt;

    /// <summary>
    /// The assembly folder is both the start path and the fallback. A found base is cached, but the
    /// fallback is not, so the search repeats until some call finds a base.
    /// </summary>
    public static string GetJadeServerBasePathInt => JadeServerIO.GetJadeServerBasePathIntSelect(IoUtil.AssemblyDirectory ?? string.Empty, IoUtil.AssemblyDirectory ?? string.Empty);

    public static string GetJadeServerBinPath => Path.Combine(JadeServerIO.GetJadeServerBasePath, Name_bin);

    public static string GetJadeServerDefaultJournalsArchivePath => Path.Combine(JadeServerIO.GetJadeServerDefaultJournalsPath, @"archive");

    public static string GetJadeServerDefaultJournalsPath => JadeServerIO.GetJadeServerDeployChildPath(@"journals");

    public static string GetJadeServerDeployBackupPath => JadeServerIO.GetJadeServerDeployChildPath(@"backup");

    public static string GetJadeServerDeployPath => JadeServerIO.GetJadeServerDeployPathFromBase(JadeServerIO.GetJadeServerBasePath);

    /// <summary>
    /// StripEndSlash matters because standard Windows argument parsing reads a backslash before the
    /// closing quote as an escaped quote.
    /// </summary>
    public static string GetJadeServerDeployPathCommand => "path=\"" + JadeServerIO.GetJadeServerDeployPath.StripEndSlash() + "\"";

    public static string GetJadeServerIniPath => JadeServerIO.GetJadeServerDeployChildPath(Name_jade_ini);

    public static string GetJadeServerIniPathCommand => "ini=\"" + JadeServerIO.GetJadeServerIniPath + "\"";

    public static bool GetJadeServerJournalsArchiveIsDefault => JadeServerIO.GetJadeServerJournalsArchiveIsDefaultFromBase(JadeServerIO.GetJadeServerBasePath);

    public static string GetJadeServerJournalsArchivePath => JadeServerIO.GetJadeServerJournalsArchivePathFromBase(JadeServerIO.GetJadeServerBasePath);

    public static string GetJadeServerJournalsCurrentPath => JadeServerIO.GetJadeServerJournalsCurrentPathFromBase(JadeServerIO.GetJadeServerBasePath);

    public static bool GetJadeServerJournalsRootIsDefault => JadeServerIO.GetJadeServerJournalsRootIsDefaultFromBase(JadeServerIO.GetJadeServerBasePath);

    public static string GetJadeServerJournalsRootPath => JadeServerIO.GetJadeServerJournalsRootPathFromBase(JadeServerIO.GetJadeServerBasePath);

    public static string GetJadeServerLogsPath => Path.Combine(JadeServerIO.GetJadeServerBasePath, Name_logs);

    public static string GetJadeServerSetupIniPath => JadeServerIO.GetJadeServerBinChildPath(Name_setup_ini);

    /// <summary>
    /// Uses a tenth of free RAM in MB, clamped to 200..2000. For example, 8000 MB free gives 800,
    /// 1500 MB gives 150 raised to 200, and 30000 MB gives 3000 cut to 2000.
    /// </summary>
    public static ulong GetCacheSizeFromFreeRAM {
      get {
        ulong FreeMegs = RAMInfo.GetFreeMemoryInMB / 10ul;
        if (FreeMegs > 200)
          return (FreeMegs > 2000 ? 2000 : FreeMegs);
        else
          return 200;
      }
    }

    /// <summary>
    /// Both cache limits take GetCacheSizeFromFreeRAM, for example 800M each with 8000 MB free,
    /// plus fixed 100M method-cache and string-pool limits.
    /// </summary>
    public static string GetJadeServerSingleIniCommandSettings => string.Format(@"JadeClient.TransientCacheSizeLimit={0}M JadeClient.ObjectCacheSizeLimit={1}M", GetCacheSizeFromFreeRAM, GetCacheSizeFromFreeRAM) + @" JadeInterpreter.MethodCache=Single JadeInterpreter.MethodCacheLimit=100M JadeInterpreter.StringPoolLimit=100M";

    public static string GetJadeServerBrasaTecIniPath => JadeServerIO.GetJadeServerDeployChildPath(Name_brasatec_ini);

    public static string GetJadeServerTempPath => Path.Combine(JadeServerIO.GetJadeServerBasePath, @"temp");

    public static string GetJadeServerODBCPath => Path.Combine(JadeServerIO.GetJadeServerBasePath, @"odbc");

    public static string GetJadeServerODBCThin32Path => Path.Combine(JadeServerIO.GetJadeServerODBCPath, @"thin32");

    public static string GetJadeServerODBCThin64Path => Path.Combine(JadeServerIO.GetJadeServerODBCPath, @"thin64");

    public static string GetJadeServerODBCThin32BinPath => Path.Combine(JadeServerIO.GetJadeServerODBCThin32Path, Name_bin);

    public static string GetJadeServerODBCThin64BinPath => Path.Combine(JadeServerIO.GetJadeServerODBCThin64Path, Name_bin);

    public static string GetJadeServerODBCThin32IniPath => Path.Combine(JadeServerIO.GetJadeServerODBCThin32Path, Name_jadeodbc_ini);

    public static string GetJadeServerODBCThin64IniPath => Path.Combine(JadeServerIO.GetJadeServerODBCThin64Path, Name_jadeodbc_ini);

    public const string Name_x64_msoft_win64_Ansi = @"x64-msoft-win64-Ansi";
    public const string Name_i686_msoft_win32_Ansi = @"i686-msoft-win32-Ansi";
    public const string Name_download = @"download";
    public const string Name_bin = @"bin";
    public const string Name_logs = @"logs";

    public static string GetJadeServerThinx64Path => Path.Combine(JadeServerIO.GetJadeServerBasePath, Name_x64_msoft_win64_Ansi);

    public static string GetJadeServerThinx64DownloadPath => Path.Combine(JadeServerIO.GetJadeServerThinx64Path, Name_download);

    public static string GetJadeServerThinx64BinPath => Path.Combine(JadeServerIO.GetJadeServerThinx64DownloadPath, Name_bin);

    public static string GetJadeServerThinx32Path => Path.Combine(JadeServerIO.GetJadeServerBasePath, Name_i686_msoft_win32_Ansi);

    public static string GetJadeServerThinx32DownloadPath => Path.Combine(JadeServerIO.GetJadeServerThinx32Path, Name_download);

    public static string GetJadeServerThinx32BinPath => Path.Combine(JadeServerIO.GetJadeServerThinx32DownloadPath, Name_bin);

    public static string GetJadeServerWebXmlDefaultPath => JadeServerIO.GetJadeServerDeployChildPath(Name_jadewebconfig_xml);

    public static string GetJadeServerJadeSslIniDefaultPath => JadeServerIO.GetJadeServerDeployChildPath(Name_jadesslconfig_ini);

    public static string GetJadeServerOdbcXmlDefaultPath => JadeServerIO.GetJadeServerDeployChildPath(Name_jadeodbcconfig_xml);

    public const string Name_BrasaTecODBCConfig = @"BrasaTecODBCConfig.exe";
    public const string Name_BrasaTecODBCTestx64 = @"BrasaTecODBCTestx64.exe";
    public const string Name_BrasaTecODBCTestx32 = @"BrasaTecODBCTestx32.exe";

    public static string GetJadeServerBrasaTecODBCConfigPath => JadeServerIO.GetJadeServerBinChildPath(Name_BrasaTecODBCConfig);

    public static string GetJadeServerBrasaTecODBCTestx64Path => JadeServerIO.GetJadeServerBinChildPath(Name_BrasaTecODBCTestx64);

    public static string GetJadeServerBrasaTecODBCTestx32Path => JadeServerIO.GetJadeServerBinChildPath(Name_BrasaTecODBCTestx32);

    /// <summary>
    /// Read from jade.ini on every access, so edits to NetworkSpecification1 are picked up by the
    /// next call.
    /// </summary>
    public static int GetJadServPort => JadeServerIO.GetJadServPortFromBase(JadeServerIO.GetJadeServerBasePath);

    public static long GetJournalsArchiveSize => JadeServerIO.DirectorySize(JadeServerIO.GetJadeServerJournalsArchivePath);

    public static long GetJournalsCurrentSize => JadeServerIO.DirectorySize(JadeServerIO.GetJadeServerJournalsCurrentPath);

    /// <summary>
    /// Replaces &lt;default&gt; with defaultPath, then turns known folders into tokens. Deploy and
    /// bin are replaced before base because they sit inside it: base first would turn C:\J\deploy
    /// into &lt;base&gt;\deploy rather than &lt;deploy&gt;. Replace is case-sensitive, so a path
    /// differing only in letter case stays unchanged.
    /// </summary>
    public static string CollapsePath(string path, string defaultPath) => path.Replace(@"<default>", defaultPath)

                                    .Replace(JadeServerIO.GetJadeServerDeployPath, @"<deploy>")
                                    .Replace(JadeServerIO.GetJadeServerBinPath, @"<bin>")
                                    .Replace(JadeServerIO.GetJadeServerBasePath, @"<base>");

    /// <summary>
    /// Returns 0 both when the folder is absent and when the walk throws, so a missing folder looks
    /// the same as an empty one.
    /// </summary>
    public static long DirectorySize(string path) {
      try {
        if (IoUtil.CheckExistsDirectory(path)) {
          return (JadeServerIO.DirectorySize(new DirectoryInfo(path)));
        }
      }
      catch {
      }
      return 0;
    }

    /// <summary>
    /// A result exactly equal to defaultPath, compared case-sensitively, is reported as
    /// &lt;default&gt;.
    /// </summary>
    public static string ExpandPath(string path, string defaultPath) {
      // matches that order from CollapsePath
      string newPath = path;
      newPath = newPath.Replace(@"<deploy>", JadeServerIO.GetJadeServerDeployPath);
      newPath = newPath.Replace(@"<bin>", JadeServerIO.GetJadeServerBinPath);
      newPath = newPath.Replace(@"<base>", JadeServerIO.GetJadeServerBasePath);
      if (newPath.Equals(defaultPath)) {
        return @"<default>";
      }
      return newPath;
    }

    public static string GetClientTcpConnectionStringFromBase(string basePath) => (string.Format(@"JadeClient.ServerNodeSpecifications=""TcpIp,127.0.0.1,{0}""", JadeServerIO.GetJadServPortFromBase(basePath)));

    public static string GetJadeServerBaseChildPath(string childName) => Path.Combine(GetJadeServerBasePath, childName);

    public static string GetJadeServerBaseChildPathFromBase(string basePath, string childName) => Path.Combine(basePath, childName);

    /// <summary>
    /// Searches from any path without reading or updating the cache, and returns an empty string
    /// when neither the path nor its parent qualifies.
    /// </summary>
    public static string GetJadeServerBasePathFromPath(string path) => JadeServerIO.GetJadeServerBasePathIntSelect(path, @"", true);

    /// <summary>
    /// Holds the first base found by a cached lookup. While it is non-empty, every cached lookup
    /// returns it without touching the file system.
    /// </summary>
    internal static string _cachedBasePath = @"";

    /// <summary>
    /// Checks at most the given folder and its parent. A bin folder whose parent passes
    /// ContainsDbDir wins at once; otherwise the path, then its parent, is tested with IsBaseDir.
    /// For example, C:\J\bin with ContainsDbDir(C:\J) true returns C:\J without calling IsBaseDir.
    /// </summary>
    public static string GetJadeServerBasePathIntSelect(string directoryPath, string defaultPath , bool disableCache=false) {
      string TestPath = Path.GetFullPath(directoryPath ?? string.Empty);
      string basePath = @"";
      // A cached base is returned even when directoryPath points somewhere else.
      if (!disableCache && (_cachedBasePath.Length > 0))
        return _cachedBasePath;
      string TestPathParent = IoUtil.GetParentDirectory(TestPath);
      if (IoUtil.IsBinDir(TestPath)) {
        // With no parent, the empty path goes through the base checks below.
        if (string.IsNullOrEmpty(TestPathParent)) {
          TestPath = string.Empty;
        }
        else {
          string PossibleBasePath = TestPathParent;
          if (IoUtil.ContainsDbDir(PossibleBasePath)) {
            basePath = PossibleBasePath;
            if (!disableCache)
              _cachedBasePath = basePath;
            return basePath;
          }
          // Without a db folder, the parent still becomes the candidate for the IsBaseDir test.
          TestPath = PossibleBasePath;
        }
      }
      if (IoUtil.IsBaseDir(TestPath)) {
        basePath = TestPath;
        if (!disableCache)
          _cachedBasePath = basePath;
        return basePath;
      }
      else if (string.IsNullOrEmpty(TestPathParent)) {
        TestPath = string.Empty;
      }
      else {
        TestPath = TestPathParent;
      }
      if (IoUtil.IsBaseDir(TestPath)) {
        basePath = TestPath;
        if (!disableCache)
          _cachedBasePath = basePath;
        return basePath;
      }
      return defaultPath;
    }

    public static string GetJadeServerBinChildPath(string childName) => Path.Combine(GetJadeServerBinPath, childName);

    public static string GetJadeServerBinChildPathFromBase(string basePath, string childName) => Path.Combine(GetJadeServerBinPathFromBase(basePath), childName);

    public static string GetJadeServerBinPathFromBase(string basePath) => GetJadeServerBaseChildPathFromBase(basePath, Name_bin);

    public static string GetJadeServerDeployChildPath(string childName) => Path.Combine(GetJadeServerDeployPath, childName);

    public static string GetJadeServerDeployChildPathFromBase(string basePath, string childName) => Path.Combine(GetJadeServerDeployPathFromBase(basePath), childName);

    public static string GetJadeServerJadeSslIniDefaultPathFromBase(string basePath) => GetJadeServerDeployChildPathFromBase(basePath, Name_jadesslconfig_ini);

    public static string GetJadeServerDeployPathCommandFromBase(string basePath) => "path=\"" + JadeServerIO.GetJadeServerDeployPathFromBase(basePath).StripEndSlash() + "\"";

    /// <summary>
    /// Existence is checked on every call: a base holding both folders resolves to deploy, and a
    /// base holding neither also gets deploy.
    /// </summary>
    public static string GetJadeServerDeployPathFromBase(string basePath) {
      // if <base>\deploy (JADE v7) exists, use it
      if (IoUtil.CheckExistsDirectory(Path.Combine(basePath, @"deploy")))
        return Path.Combine(basePath, @"deploy");
      // if <base>\system (JADE v5/v6) exists, then we return it
      if (IoUtil.CheckExistsDirectory(Path.Combine(basePath, @"system")))
        return Path.Combine(basePath, @"system");
      // if <base>\system (JADE v5/v6) does not exist, we make sure to the default of v7/deploy
      return Path.Combine(basePath, @"deploy");
    }

    public static string GetJadeServerIconsPathFromBase(string basePath) => Path.Combine(basePath, @"icons");

    public static string GetJadeServerIniPathCommandFromBase(string basePath) => "ini=\"" + JadeServerIO.GetJadeServerIniPathFromBase(basePath) + "\"";

    public static string GetJadeServerIniPathFromBase(string basePath) => JadeServerIO.GetJadeServerDeployChildPathFromBase(basePath, Name_jade_ini);

    public static string GetJadeServerJadeSslConfigIniPathFromBase(string basePath) => JadeServerIO.GetJadeServerDeployChildPathFromBase(basePath, Name_jadesslconfig_ini);

    /// <summary>
    /// Compares the setting with the archive default derived from the cached base, not from
    /// basePath.
    /// </summary>
    public static bool GetJadeServerJournalsArchiveIsDefaultFromBase(string basePath) {
      string jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(basePath);
      string journalsArchivePath = IniStatic.IniReadValue(@"PersistentDb", @"JournalArchiveDirectory", @"<default>", jadeIniPath);
      return journalsArchivePath.IsDefault() || journalsArchivePath.EqualsI(JadeServerIO.GetJadeServerDefaultJournalsArchivePath);
    }

    /// <summary>
    /// The root comes from JournalRootDirectory and defaults to deploy\journals, and the archive
    /// defaults to root\archive. A relative JournalArchiveDirectory is joined to the deploy folder
    /// rather than to the root. For example, with root jrn: archive unset gives deploy\jrn\archive,
    /// arc gives deploy\arc, and D:\arc is used as is.
    /// </summary>
    public static string GetJadeServerJournalsArchivePathFromBase(string basePath) {
      string jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(basePath);
      string deployPath = JadeServerIO.GetJadeServerDeployPathFromBase(basePath);
      string journalsRootPathSetting = IniStatic.IniReadValue(@"PersistentDb", @"JournalRootDirectory", @"<default>", jadeIniPath);
      string journalsArchiveDirectorySetting = IniStatic.IniReadValue(@"PersistentDb", @"JournalArchiveDirectory", @"<default>", jadeIniPath);
      string journalsRootPath = Path.Combine(deployPath, @"journals");
      if (!journalsRootPathSetting.IsDefault()) {
        // if it contains a \ or / its an absolute path, else its a sub-directory
        if (journalsRootPathSetting.Contains(@"/") || journalsRootPathSetting.Contains(@"\"))
          journalsRootPath = journalsRootPathSetting;
        else
          journalsRootPath = Path.Combine(deployPath, journalsRootPathSetting);
      }

      string journalsArchivePath = Path.Combine(journalsRootPath, @"archive");
      if (!journalsArchiveDirectorySetting.IsDefault()) {
        // if it contains a \ or / its an absolute path, else its a sub-directory
        if (journalsArchiveDirectorySetting.Contains(@"/") || journalsArchiveDirectorySetting.Contains(@"\"))
          journalsArchivePath = journalsArchiveDirectorySetting;
        else
          journalsArchivePath = Path.Combine(deployPath, journalsArchiveDirectorySetting);
      }
      return (journalsArchivePath);
    }

    /// <summary>
    /// Current journals are the current subfolder of the same root, so JournalRootDirectory D:\j
    /// gives D:\j\current.
    /// </summary>
    public static string GetJadeServerJournalsCurrentPathFromBase(string basePath) {
      string jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(basePath);
      string deployPath = JadeServerIO.GetJadeServerDeployPathFromBase(basePath);
      string journalsRootPathSetting = IniStatic.IniReadValue(@"PersistentDb", @"JournalRootDirectory", @"<default>", jadeIniPath);
      string journalsRootPath = Path.Combine(deployPath, @"journals");
      if (!journalsRootPathSetting.IsDefault()) {
        // if it contains a \ or / its an absolute path, else its a sub-directory
        if (journalsRootPathSetting.Contains(@"/") || journalsRootPathSetting.Contains(@"\"))
          journalsRootPath = journalsRootPathSetting;
        else
          journalsRootPath = Path.Combine(deployPath, journalsRootPathSetting);
      }
      return (Path.Combine(journalsRootPath, @"current"));
    }

    /// <summary>
    /// True when JournalRootDirectory IsDefault or EqualsI deploy\journals of the cached base.
    /// </summary>
    public static bool GetJadeServerJournalsRootIsDefaultFromBase(string basePath) {
      string jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(basePath);
      string journalsRootPathSetting = IniStatic.IniReadValue(@"PersistentDb", @"JournalRootDirectory", @"<default>", jadeIniPath);
      return journalsRootPathSetting.IsDefault() || journalsRootPathSetting.EqualsI(JadeServerIO.GetJadeServerDefaultJournalsPath);
    }

    public static string GetJadeServerJournalsRootPathFromBase(string basePath) {
      string jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(basePath);
      string deployPath = JadeServerIO.GetJadeServerDeployPathFromBase(basePath);
      string journalsRootSetting = IniStatic.IniReadValue(@"PersistentDb", @"JournalRootDirectory", @"<default>", jadeIniPath);
      string journalsRoot = Path.Combine(deployPath, @"journals");
      if (!journalsRootSetting.IsDefault()) {
        // if it contains a \ or / its an absolute path, else its a sub-directory
        if (journalsRootSetting.Contains(@"/") || journalsRootSetting.Contains(@"\"))
          journalsRoot = journalsRootSetting;
        else
          journalsRoot = Path.Combine(deployPath, journalsRootSetting);
      }
      return journalsRoot;
    }

    public static string GetJadeServerLogsPathFromBase(string basePath) => Path.Combine(basePath, Name_logs);

    public static string GetJadeServerSetupIniPathFromBase(string basePath) => JadeServerIO.GetJadeServerBinChildPathFromBase(basePath, Name_setup_ini);

    public static string GetJadeServerBrasaTecIniPathFromBase(string basePath) => JadeServerIO.GetJadeServerDeployChildPathFromBase(basePath, Name_brasatec_ini);

    public static string GetJadeServerTempChildPath(string childName) => Path.Combine(JadeServerIO.GetJadeServerTempPath, childName);

    public static string GetJadeServerTempChildPathFromBase(string basePath, string name) => Path.Combine(JadeServerIO.GetJadeServerTempPathFromBase(basePath), name);

    public static string GetJadeServerTempPathFromBase(string basePath) => Path.Combine(basePath, @"temp");

    public static string GetJadeServerWebXmlDefaultPathFromBase(string basePath) => JadeServerIO.GetJadeServerDeployChildPathFromBase(basePath, Name_jadewebconfig_xml);

    public static string GetJadeServerODBCXmlDefaultPathFromBase(string basePath) => JadeServerIO.GetJadeServerDeployChildPathFromBase(basePath, Name_jadeodbcconfig_xml);

    /// <summary>
    /// When NetworkSpecification1 is absent, the fallback TcpIp,Enabled,0 is parsed, and 0 is
    /// passed as the converter's second argument.
    /// </summary>
    public static int GetJadServPortFromBase(string basePath) => ConvertUtil.ConvertNetworkStringToPort(IniStatic.IniReadValue(@"JadeServer", @"NetworkSpecification1", @"TcpIp,Enabled,0", JadeServerIO.GetJadeServerIniPathFromBase(basePath)), 0);

    /// <summary>
    /// Sums the file lengths plus each subfolder's total. A subfolder that throws counts as 0
    /// through its own catch, while a failure listing this folder drops its whole total to 0.
    /// </summary>
    internal static long DirectorySize(DirectoryInfo d) {
      try {
        return (d.GetFiles().Sum(fi => fi.Length) + d.GetDirectories().Sum(di => JadeServerIO.DirectorySize(di)));
      }
      catch {
      }
      return 0;
    }

    /// <summary>
    /// Returns AvailableFreeSpace for the drive under path. The result is -1 when the drive is not
    /// ready, when its name differs from the computed root, or when any call throws.
    /// </summary>
    internal static long GetFreeSpace(string path) {
      try {
        string PathRoot = System.IO.Directory.GetDirectoryRoot(path);
        System.IO.DriveInfo Drive = new DriveInfo(PathRoot);
        if (Drive.IsReady && (Drive.Name == PathRoot)) {
          return Drive.AvailableFreeSpace;
        }
      }
      catch {
      }
      return -1;
    }
  }
}
