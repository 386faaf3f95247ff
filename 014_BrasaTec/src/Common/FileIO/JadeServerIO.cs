/*
 * Resolves the folders and files of a Jade server install from one base directory, and reports
 * folder sizes, drive free space and INI-driven settings for it. The parameterless properties all
 * start from GetJadeServerBasePath, which probes the assembly folder once and keeps the result in
 * _cachedBasePath; the FromBase variants take the base as an argument and do not use that cache.
 * The deploy folder is picked by which directory exists, and the jade.ini inside it supplies the
 * server port, the journal locations and the paths of related config files. Three getters also
 * write jade.ini, forcing config-file entries back to their deploy defaults before reading them.
 * The size and free-space helpers catch IO exceptions and report 0 instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using BrasaTec.Common.Extension;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.FileIO {
  /// <summary>
  /// Utility procedures to deal with a Jade Server Install/Setup.
  /// </summary>
  public static class JadeServerIO {
    /// <summary>
    /// Returns free space of the database drive or 0 if the information is unavailable.
    /// </summary>
    public static long DatabaseDriveFree {
      get {
        // GetFreeSpace gives -1 when the drive cannot be queried; this clamp turns that, and any
        // other non-positive value, into 0.
        long freeSpace = GetFreeSpace(GetJadeServerDeployPath);
        return (freeSpace > 0) ? freeSpace : 0;
      }
    }

    /// <summary>
    /// Reading this property also writes jade.ini: unless WebOptions.ApplicationConfigFile already
    /// resolves to the deploy jadewebconfig.xml, the entry is overwritten with that default.
    /// </summary>
    public static string GetJadeServerWebXmlPath {
      get {
        // A missing key comes back as the "<default>" fallback, so an absent entry takes the
        // rewrite path below just as a wrong one does.
        string val = IniStatic.IniReadValue("WebOptions", "ApplicationConfigFile", "<default>", GetJadeServerIniPath);
        // check the default value from the INI file and wrap it
        if (val.IsDefault() || string.IsNullOrEmpty(val) || !Path.GetFullPath(val).EqualsI(Path.GetFullPath(GetJadeServerWebXmlDefaultPath))) {
          // not the web.xml for this job
          IniStatic.IniWriteValue("WebOptions", "ApplicationConfigFile", GetJadeServerWebXmlDefaultPath, GetJadeServerIniPath);
        }
        // The value is read again rather than returned straight from the default, so the caller
        // gets what jade.ini now actually holds.
        return IniStatic.IniReadValue("WebOptions", "ApplicationConfigFile", GetJadeServerWebXmlDefaultPath, GetJadeServerIniPath);
      }
    }

    /// <summary>
    /// Same read, check and rewrite as the web config path, for the JadeOdbcServer section and the
    /// deploy jadeodbcconfig.xml.
    /// </summary>
    public static string GetJadeServerODBCXmlPath {
      get {
        string val = IniStatic.IniReadValue("JadeOdbcServer", "ApplicationConfigFile", "<default>", GetJadeServerIniPath);
        // IsDefault and IsNullOrEmpty are tested first, so Path.GetFullPath never receives an
        // empty string, which it would reject with an exception.
        if (val.IsDefault() || string.IsNullOrEmpty(val) || !Path.GetFullPath(val).EqualsI(Path.GetFullPath(GetJadeServerODBCXmlDefaultPath))) {
          IniStatic.IniWriteValue("JadeOdbcServer", "ApplicationConfigFile", GetJadeServerODBCXmlDefaultPath, GetJadeServerIniPath);
        }
        return IniStatic.IniReadValue("JadeOdbcServer", "ApplicationConfigFile", GetJadeServerODBCXmlDefaultPath, GetJadeServerIniPath);
      }
    }

    /// <summary>
    /// Same pattern again, keeping JadeSsl.ConfigurationStore pointed at the deploy
    /// jadesslconfig.ini.
    /// </summary>
    public static string GetJadeServerJadeSslIniPath {
      get {
        // Both sides are normalised with Path.GetFullPath before comparing, so a relative entry
        // that resolves to the default file is left alone.
        string val = IniStatic.IniReadValue("JadeSsl", "ConfigurationStore", "<default>", GetJadeServerIniPath);
        // check the default value from the INI file and wrap it
        if (val.IsDefault() ||
            string.IsNullOrEmpty(val) ||
            !Path.GetFullPath(val).EqualsI(Path.GetFullPath(GetJadeServerJadeSslIniDefaultPath)))
        {
          // not the ssl ini for this job
          IniStatic.IniWriteValue("JadeSsl", "ConfigurationStore", GetJadeServerJadeSslIniDefaultPath, GetJadeServerIniPath);
        }
        return IniStatic.IniReadValue("JadeSsl", "ConfigurationStore", GetJadeServerJadeSslIniDefaultPath, GetJadeServerIniPath);
      }
    }

    /// <summary>
    /// Creates jadeodbcconfig.xml in the deploy folder only when it is not already there. An
    /// existing file is never updated, so a new schema or listen mode takes effect only after that
    /// file is removed. The service name is "ODBCService" followed by the schema, so schema "Acct"
    /// gives "ODBCServiceAcct".
    /// </summary>
    public static void CreateODBCConfigXml(string schema, bool listenLocalhostOnly) {
      string name = @"ODBCService" + schema;
      if (IoUtil.Exists(GetJadeServerODBCXmlDefaultPath)) {
        return;
      }
      string listen = listenLocalhostOnly ? "127.0.0.1" : "0.0.0.0";
      // string.Format fills {0} to {3} below, so any literal brace added to this template must be
      // doubled or Format throws.
      const string template =
          "<?xml version=\"1.0\"?>\r\n" +
          "<jade_config>\r\n" +
          "  <application schema=\"{0}\" name=\"{1}\">\r\n" +
          "    <odbc_config>\r\n" +
          "      <listen_host_name>{2}</listen_host_name>\r\n" +
          "      <listen_port_number>{3}</listen_port_number>\r\n" +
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
      // The ODBC port is derived from the server port, so a NetworkSpecification1 port of 6005
      // gives 6007 here.
      string text = string.Format(template,

          // 0. Schema
          schema,

          // 1. Name
          name,

          // 2. Listen IP Address
          listen,

          // 3. Listen Port (primary + 2)
          GetJadServPort + 2
      );

      // StreamWriter creates or truncates the file; if the deploy folder does not exist the
      // constructor throws rather than creating it.
      var file = new StreamWriter(GetJadeServerODBCXmlDefaultPath);
      file.Write(text);
      file.Close();
      return;
    }

    /// <summary>
    /// Return free space of the journals archive drive or 0 if the information is unavailable.
    /// </summary>
    public static long GetJournalsArchiveDriveFree {
      // GetFreeSpace gives -1 when it fails; the clamp reports that as 0.
      get {
        long freeSpace = GetFreeSpace(GetJadeServerJournalsArchivePath);
        return (freeSpace > 0) ? freeSpace : 0;
      }
    }

    /// <summary>
    /// Return free space of the current journals drive or 0 if the information is unavailable.
    /// </summary>
    public static long GetJournalsCurrentDriveFree {
      // Same clamp as the archive drive, applied to the drive holding the current journals folder.
      get {
        long freeSpace = GetFreeSpace(GetJadeServerJournalsCurrentPath);
        return (freeSpace > 0) ? freeSpace : 0;
      }
    }

    /// <summary>
    /// Builds the loopback connection string with the port from the cached base's jade.ini.
    /// </summary>
    public static string GetClientTcpConnectionString {
      get {
        return GetClientTcpConnectionStringFromBase(GetJadeServerBasePath);
      }
    }

    /// <summary>
    /// Recursive byte total of deploy\backup; a missing or unreadable folder gives 0.
    /// </summary>
    public static long GetDatabaseBackupSize {
      get {
        return DirectorySize(GetJadeServerDeployBackupPath);
      }
    }

    /// <summary>
    /// The deploy folder is summed recursively, so the backup folder and default journals folders,
    /// which sit under deploy, are counted here as well.
    /// </summary>
    public static long GetDatabaseSize {
      get {
        return DirectorySize(GetJadeServerDeployPath);
      }
    }

    public static string GetJadeServerBasePath {
      get { return GetJadeServerBasePathInt; }
    }

    public static string GetJadeServerBasePathInt {
      get {
        // Passing the assembly folder as both probe start and fallback means that, when no install
        // layout is recognised, the assembly folder itself is treated as the base. That fallback
        // is not cached, so each call probes again until a layout is found.
        return GetJadeServerBasePathIntSelect(IoUtil.AssemblyDirectory, IoUtil.AssemblyDirectory);
      }
    }

    public static string GetJadeServerBinPath {
      get { return Path.Combine(GetJadeServerBasePath, "bin"); }
    }

    /// <summary>
    /// Default archive location, deploy\journals\archive, which
    /// GetJadeServerJournalsArchiveIsDefaultFromBase compares the INI value against.
    /// </summary>
    public static string GetJadeServerDefaultJournalsArchivePath {
      get { return Path.Combine(GetJadeServerDefaultJournalsPath, "archive"); }
    }

    public static string GetJadeServerDefaultJournalsPath {
      get { return GetJadeServerDeployChildPath("journals"); }
    }

    public static string GetJadeServerDeployBackupPath {
      get { return GetJadeServerDeployChildPath("backup"); }
    }

    /// <summary>
    /// Resolves to base\deploy, or base\system when only that folder exists; see
    /// GetJadeServerDeployPathFromBase.
    /// </summary>
    public static string GetJadeServerDeployPath {
      get { return GetJadeServerDeployPathFromBase(GetJadeServerBasePath); }
    }

    public static string GetJadeServerDeployPathCommand {
      // The trailing separator is stripped so the path never ends in a backslash just before the
      // closing quote, which Windows command-line parsing would read as an escaped quote.
      get { return "path=\"" + GetJadeServerDeployPath.StripEndSlash() + "\""; }
    }

    public static string GetJadeServerIniPath {
      get { return GetJadeServerDeployChildPath("jade.ini"); }
    }

    public static string GetJadeServerIniPathCommand {
      // No stripping is needed here because this path ends in the jade.ini file name.
      get { return "ini=\"" + GetJadeServerIniPath + "\""; }
    }

    public static bool GetJadeServerJournalsArchiveIsDefault {
      get { return GetJadeServerJournalsArchiveIsDefaultFromBase(GetJadeServerBasePath); }
    }

    /// <summary>
    /// Honours the JournalRootDirectory and JournalArchiveDirectory entries in jade.ini; see the
    /// FromBase version for the rules.
    /// </summary>
    public static string GetJadeServerJournalsArchivePath {
      get { return GetJadeServerJournalsArchivePathFromBase(GetJadeServerBasePath); }
    }

    public static string GetJadeServerJournalsCurrentPath {
      get { return GetJadeServerJournalsCurrentPathFromBase(GetJadeServerBasePath); }
    }

    public static bool GetJadeServerJournalsRootIsDefault {
      get { return GetJadeServerJournalsRootIsDefaultFromBase(GetJadeServerBasePath); }
    }

    public static string GetJadeServerJournalsRootPath {
      get { return GetJadeServerJournalsRootPathFromBase(GetJadeServerBasePath); }
    }

    public static string GetJadeServerLogsPath {
      get { return Path.Combine(GetJadeServerBasePath, "logs"); }
    }

    public static string GetJadeServerSetupIniPath {
      get { return GetJadeServerBinChildPath("setup.ini"); }
    }

    /// <summary>
    /// Return suggested maximum cache size based on currently free physical RAM.
    /// </summary>
    public static ulong GetCacheSizeFromFreeRAM {
      get {
        const ulong minCacheSizeInMB = 200;
        const ulong maxCacheSizeInMB = 2000;
        // Integer division truncates: 8000 MB free gives 800, 1000 MB gives 100 and is raised to
        // 200, and 50000 MB gives 5000 and is lowered to 2000.
        ulong cacheSize = RAMInfo.GetFreeMemoryInMB / 10;
        cacheSize = cacheSize > minCacheSizeInMB ? cacheSize : minCacheSizeInMB;
        cacheSize = cacheSize < maxCacheSizeInMB ? cacheSize : maxCacheSizeInMB;
        return cacheSize;
      }
    }

    /// <summary>
    /// Setting OCSL and TCSL produces the highest performance.
    /// Setting Single of the method cache and a hard limit produces equal of better performance.
    /// </summary>
    public static string GetJadeServerSingleIniCommandSettings {
      get {
        // Both cache limits get the same value with an "M" suffix, e.g. "800M", and all settings
        // are joined with single spaces into one command-line fragment.
        string cacheSizeFromFreeRam = GetCacheSizeFromFreeRAM + "M";
       return
          string.Format("JadeClient.TransientCacheSizeLimit={0}", cacheSizeFromFreeRam) + " " +
          string.Format("JadeClient.ObjectCacheSizeLimit={0}", cacheSizeFromFreeRam) + " " +
          "JadeInterpreter.MethodCache=Single " +
          "JadeInterpreter.MethodCacheLimit=100M " +
          "JadeInterpreter.StringPoolLimit=100M";
      }
    }

    public static string GetJadeServerBrasaTecIniPath {
      get { return GetJadeServerDeployChildPath("brasatec.ini"); }
    }

    public static string GetJadeServerTempPath {
      get { return Path.Combine(GetJadeServerBasePath, "temp"); }
    }

    public static string GetJadeServerODBCPath {
      get { return Path.Combine(GetJadeServerBasePath, "odbc"); }
    }

    public static string GetJadeServerODBCThin32Path {
      get { return Path.Combine(GetJadeServerODBCPath, "thin32"); }
    }

    public static string GetJadeServerODBCThin64Path {
      get { return Path.Combine(GetJadeServerODBCPath, "thin64"); }
    }

    public static string GetJadeServerODBCThin32BinPath {
      get { return Path.Combine(GetJadeServerODBCThin32Path, "bin"); }
    }

    public static string GetJadeServerODBCThin64BinPath {
      get { return Path.Combine(GetJadeServerODBCThin64Path, "bin"); }
    }

    public static string GetJadeServerODBCThin32IniPath {
      get { return Path.Combine(GetJadeServerODBCThin32Path, "jadeodbc.ini"); }
    }

    public static string GetJadeServerODBCThin64IniPath {
      get { return Path.Combine(GetJadeServerODBCThin64Path, "jadeodbc.ini"); }
    }

    public static string GetJadeServerThinx64Path {
      get { return Path.Combine(GetJadeServerBasePath, "x64-msoft-win64-Ansi"); }
    }

    public static string GetJadeServerThinx64DownloadPath {
      get { return Path.Combine(GetJadeServerThinx64Path, "download"); }
    }

    public static string GetJadeServerThinx64BinPath {
      get { return Path.Combine(GetJadeServerThinx64DownloadPath, "bin"); }
    }

    public static string GetJadeServerThinx32Path {
      get { return Path.Combine(GetJadeServerBasePath, "i686-msoft-win32-Ansi"); }
    }

    public static string GetJadeServerThinx32DownloadPath {
      get { return Path.Combine(GetJadeServerThinx32Path, "download"); }
    }

    public static string GetJadeServerThinx32BinPath {
      get { return Path.Combine(GetJadeServerThinx32DownloadPath, "bin"); }
    }

    public static string GetJadeServerWebXmlDefaultPath {
      get { return GetJadeServerDeployChildPath("jadewebconfig.xml"); }
    }

    public static string GetJadeServerJadeSslIniDefaultPath {
      get { return GetJadeServerDeployChildPath("jadesslconfig.ini"); }
    }

    public static string GetJadeServerODBCXmlDefaultPath {
      get { return GetJadeServerDeployChildPath("jadeodbcconfig.xml"); }
    }

    public static string GetJadeServerBrasaTecODBCConfigPath {
      get { return GetJadeServerBinChildPath("BrasaTecODBCConfig.exe"); }
    }

    public static string GetJadeServerBrasaTecODBCTestx64Path {
      get { return GetJadeServerBinChildPath("BrasaTecODBCTestx64.exe"); }
    }

    public static string GetJadeServerBrasaTecODBCTestx32Path {
      get { return GetJadeServerBinChildPath("BrasaTecODBCTestx32.exe"); }
    }

    public static int GetJadServPort {
      get { return GetJadServPortFromBase(GetJadeServerBasePath); }
    }

    public static long GetJournalsArchiveSize {
      get { return DirectorySize(GetJadeServerJournalsArchivePath); }
    }

    public static long GetJournalsCurrentSize {
      get { return DirectorySize(GetJadeServerJournalsCurrentPath); }
    }

    /// <summary>
    /// Turns an absolute path into placeholder form, the reverse of ExpandPath. "&lt;default&gt;"
    /// is first swapped for defaultPath so it is collapsed too. Deploy and bin are replaced before
    /// base because both lie under base; with base C:\J, "C:\J\deploy\x" becomes "&lt;deploy&gt;\x"
    /// rather than "&lt;base&gt;\deploy\x".
    /// </summary>
    public static string CollapsePath(string path, string defaultPath) {
      // uses have composite defaults which cannot be expressed
      return path
          .Replace("<default>", defaultPath)
          .Replace(GetJadeServerDeployPath, "<deploy>")
          .Replace(GetJadeServerBinPath, "<bin>")
          .Replace(GetJadeServerBasePath, "<base>");
    }

    /// <summary>
    /// The public overload checks that the folder exists and hands it to the recursive private
    /// overload; any exception becomes 0.
    /// </summary>
    public static long DirectorySize(string path) {
      try {
        if (IoUtil.CheckExistsDirectory(path)) {
          return DirectorySize(new DirectoryInfo(path));
        }
      } catch {
        // Debug.Assert only stops debug builds; release builds fall through to return 0.
        Debug.Assert(false); // fail gracefully on readonly disks
      }
      return 0;
    }

    // expand the <deploy>, <bin> and <base> placeholders; return "<default>" if the result is the default path
    public static string ExpandPath(string path, string defaultPath) {
      string fullPath = path;

      // <deploy> first as it can reference <base>
      fullPath = fullPath.Replace("<deploy>", GetJadeServerDeployPath);
      // <bin> second as it can reference <base>
      fullPath = fullPath.Replace("<bin>", GetJadeServerBinPath);
      // <base>
      fullPath = fullPath.Replace("<base>", GetJadeServerBasePath);
      // Plain string equality, so a result that differs from defaultPath only by letter case or a
      // trailing separator is returned expanded, not as "<default>".
      if (fullPath == defaultPath) {
        return "<default>";
      }
      return fullPath;
    }

    // code sensitive to the format of this string, search for JadeClient.ServerNodeSpecifications see to change
    public static string GetClientTcpConnectionStringFromBase(string basePath) {
      return string.Format("JadeClient.ServerNodeSpecifications=\"TcpIp,127.0.0.1,{0}\"", GetJadServPortFromBase(basePath));
    }

    public static string GetJadeServerBaseChildPath(string childName) {
      return Path.Combine(GetJadeServerBasePath, childName);
    }

    public static string GetJadeServerBaseChildPathFromBase(string basePath, string childName) {
      return Path.Combine(basePath, childName);
    }

    public static string GetJadeServerBasePathFromPath(string path) {
      // An empty default lets callers detect failure.
      return GetJadeServerBasePathIntSelect(path, "", true);
    }

    /// <summary>
    /// Probes in order: a bin folder whose parent contains a db folder gives that parent; a folder
    /// that is itself a base dir is returned; then its parent is tested as a base dir. If nothing
    /// matches, defaultPath is returned and not cached.
    /// </summary>
    public static string GetJadeServerBasePathIntSelect(string directoryPath, string defaultPath, bool disableCache = false) {
      string path = directoryPath;
      string basePath = "";
      // Once a base is cached, directoryPath is ignored for the rest of the process unless the
      // caller disables the cache.
      if (!disableCache && _cachedBasePath.Length > 0) { 
        return _cachedBasePath;
      }
      // if bin in a dir with db dir then return parent
      if (IoUtil.IsBinDir(path) && IoUtil.ContainsDbDir(IoUtil.GetParentDirectory(path))) { 
        basePath = IoUtil.GetParentDirectory(path);
        if (!disableCache) { 
          _cachedBasePath = basePath;
        }
        return basePath;
      }
      if (IoUtil.IsBaseDir(path)) { 
        basePath = path;
        if (!disableCache) { 
          _cachedBasePath = basePath;
        }
        return basePath;
      }
      // Handles a start folder one level below the base that is not a bin folder with a db
      // sibling.
      path = IoUtil.GetParentDirectory(path);
      if (IoUtil.IsBaseDir(path)) {
        basePath = path;
        if (!disableCache) { 
          _cachedBasePath = basePath;
        }
        return basePath;
      }
      return defaultPath;
    }

    public static string GetJadeServerBinChildPath(string childName) {
      return Path.Combine(GetJadeServerBinPath, childName);
    }

    public static string GetJadeServerBinChildPathFromBase(string basePath, string childName) {
      return Path.Combine(GetJadeServerBinPathFromBase(basePath), childName);
    }

    public static string GetJadeServerBinPathFromBase(string basePath) {
      return GetJadeServerBaseChildPathFromBase(basePath, "bin");
    }

    public static string GetJadeServerDeployChildPath(string childName) {
      return Path.Combine(GetJadeServerDeployPath, childName);
    }

    public static string GetJadeServerDeployChildPathFromBase(string basePath, string childName) {
      return Path.Combine(GetJadeServerDeployPathFromBase(basePath), childName);
    }

    // composite default jadeserverdeploypath
    public static string GetJadeServerDeployPathCommandFromBase(string basePath) {
      return "path=\"" + GetJadeServerDeployPathFromBase(basePath).StripEndSlash() + "\"";
    }

    public static string GetJadeServerDeployPathFromBase(string basePath) {
      // "deploy" wins when it exists; "system" is used only when deploy is absent and system
      // exists. When neither exists the deploy path is still returned, so callers get a path they
      // can create.
      if (IoUtil.CheckExistsDirectory(Path.Combine(basePath, "deploy"))) {
        return Path.Combine(basePath, "deploy");
      }
      if (IoUtil.CheckExistsDirectory(Path.Combine(basePath, "system"))) {
        return Path.Combine(basePath, "system");
      }
      return Path.Combine(basePath, "deploy");
    }

    public static string GetJadeServerIconsPathFromBase(string basePath) {
      return Path.Combine(basePath, "icons");
    }

    // composite default jadeserverinifile
    public static string GetJadeServerIniPathCommandFromBase(string basePath) {
      return "ini=\"" + GetJadeServerIniPathFromBase(basePath) + "\"";
    }

    public static string GetJadeServerIniPathFromBase(string basePath) {
      return GetJadeServerDeployChildPathFromBase(basePath, "jade.ini");
    }

    public static bool GetJadeServerJournalsArchiveIsDefaultFromBase(string basePath) {
      string iniPath = GetJadeServerIniPathFromBase(basePath);
      string value = IniStatic.IniReadValue("PersistentDb", "JournalArchiveDirectory", "<default>", iniPath);
      // The INI value is compared against the default archive path built from the cached base, not
      // from basePath.
      return value.IsDefault() || value.EqualsI(GetJadeServerDefaultJournalsArchivePath);
    }

    // composite default jadeserverdeploypath\journal\archive
    public static string GetJadeServerJournalsArchivePathFromBase(string basePath) {
      string iniPath = GetJadeServerIniPathFromBase(basePath);
      string deployPath = GetJadeServerDeployPathFromBase(basePath);
      // Both journal keys fall back to "<default>", meaning the composite default location is
      // used.
      string journalRoot = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", iniPath);
      string journalArchive = IniStatic.IniReadValue("PersistentDb", "JournalArchiveDirectory", "<default>", iniPath);

      string journalRootDirectory = Path.Combine(deployPath, "journals");
      if (!journalRoot.IsDefault()) {
        // A value containing either slash is used as given; a bare folder name is placed under the
        // deploy folder.
        if (journalRoot.Contains("/") || journalRoot.Contains("\\")) {
          journalRootDirectory = journalRoot;
        } else {
          journalRootDirectory = Path.Combine(deployPath, journalRoot);
        }
      }

      string journalArchiveDirectory = Path.Combine(journalRootDirectory, "archive");
      // A bare archive name is resolved under the deploy folder, not under the journal root. With
      // deploy C:\J\deploy, JournalRootDirectory=jnl and JournalArchiveDirectory=arc, the root is
      // C:\J\deploy\jnl but the archive is C:\J\deploy\arc.
      if (!journalArchive.IsDefault()) {
        if (journalArchive.Contains("/") || journalArchive.Contains("\\")) {
          journalArchiveDirectory = journalArchive;
        } else {
          journalArchiveDirectory = Path.Combine(deployPath, journalArchive);
        }
      }
      return journalArchiveDirectory;
    }

    // composite default jadeserverdeploypath\journal\current
    public static string GetJadeServerJournalsCurrentPathFromBase(string basePath) {
      string iniPath = GetJadeServerIniPathFromBase(basePath);
      string deployPath = GetJadeServerDeployPathFromBase(basePath);
      string journalRoot = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", iniPath);

      string journalRootDirectory = Path.Combine(deployPath, "journals");
      if (!journalRoot.IsDefault()) {
        if (journalRoot.Contains("/") || journalRoot.Contains("\\")) {
          journalRootDirectory = journalRoot;
        } else {
          journalRootDirectory = Path.Combine(deployPath, journalRoot);
        }
      }

      // The current journals folder has no INI key of its own and is always the root plus
      // "current".
      return Path.Combine(journalRootDirectory, "current");
    }

    public static bool GetJadeServerJournalsRootIsDefaultFromBase(string basePath) {
      string iniPath = GetJadeServerIniPathFromBase(basePath);
      string value = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", iniPath);
      // The INI value is compared against the default journals path from the cached base.
      return value.IsDefault() || value.EqualsI(GetJadeServerDefaultJournalsPath);
    }

    // composite default jadeserverdeploypath\journal
    public static string GetJadeServerJournalsRootPathFromBase(string basePath) {
      string iniPath = GetJadeServerIniPathFromBase(basePath);
      string deployPath = GetJadeServerDeployPathFromBase(basePath);
      string journalRoot = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", iniPath);

      // The same root resolution appears in the archive and current journal methods; a change to
      // these rules has to be made in all three.
      string journalRootDirectory = Path.Combine(deployPath, "journals");
      if (!journalRoot.IsDefault()) {
        if (journalRoot.Contains("/") || journalRoot.Contains("\\")) {
          journalRootDirectory = journalRoot;
        } else {
          journalRootDirectory = Path.Combine(deployPath, journalRoot);
        }
      }

      return journalRootDirectory;
    }

    public static string GetJadeServerLogsPathFromBase(string basePath) {
      return Path.Combine(basePath, "logs");
    }

    // composite default jadeserverbinpath
    public static string GetJadeServerSetupIniPathFromBase(string basePath) {
      return GetJadeServerBinChildPathFromBase(basePath, "setup.ini");
    }

    // composite default jadeserverdeploypath
    public static string GetJadeServerBrasaTecIniPathFromBase(string basePath) {
      return GetJadeServerDeployChildPathFromBase(basePath, "brasatec.ini");
    }

    public static string GetJadeServerTempChildPath(string childName) {
      return Path.Combine(GetJadeServerTempPath, childName);
    }

    public static string GetJadeServerTempChildPathFromBase(string basePath, string name) {
      return Path.Combine(GetJadeServerTempPathFromBase(basePath), name);
    }

    public static string GetJadeServerTempPathFromBase(string basePath) {
      return Path.Combine(basePath, "temp");
    }

    public static string GetJadeServerJadeSslIniDefaultPathFromBase(string basePath) {
      return GetJadeServerDeployChildPathFromBase(basePath, "jadesslconfig.ini");
    }

    public static string GetJadeServerWebXmlDefaultPathFromBase(string basePath) {
      return GetJadeServerDeployChildPathFromBase(basePath, "jadewebconfig.xml");
    }

    public static string GetJadeServerODBCXmlDefaultPathFromBase(string basePath) {
      return GetJadeServerDeployChildPathFromBase(basePath, "jadeodbcconfig.xml");
    }

    public static int GetJadServPortFromBase(string basePath) {
      // A missing NetworkSpecification1 key yields the fallback "TcpIp,Enabled,0", whose port
      // field is 0.
      int port = IniStatic.IniReadValue("JadeServer", "NetworkSpecification1", "TcpIp,Enabled,0", GetJadeServerIniPathFromBase(basePath)).ConvertNetworkStringToPort(0);
      return port;
    }

    // return size of directory including sub-directories
    // from http://stackoverflow.com/questions/468119/whats-the-best-way-to-calculate-the-size-of-a-directory-in-net
    private static long DirectorySize(DirectoryInfo d) {
      // Each subfolder is sized by a recursive call that catches its own exceptions, so an
      // unreadable subfolder adds 0 while its siblings are still counted. Only a failure listing
      // this folder itself makes the whole result 0.
      try {
        long size = d.GetFiles().Sum(fi => fi.Length);
        DirectoryInfo[] directoryInfos = d.GetDirectories();
        return size + directoryInfos.Sum(di => DirectorySize(di));
      } catch {
        Debug.Assert(false); // fail gracefully on readonly disks
      }
      return 0;
    }

    // send -1 when this function fails
    private static long GetFreeSpace(string path) {
      try {
        // For a local path the root is like "C:\", which matches DriveInfo.Name for that drive. A
        // root the DriveInfo constructor rejects, a drive that is not ready, or a name mismatch
        // all lead to -1.
        string driveLetter = Directory.GetDirectoryRoot(path);
        var drive = new DriveInfo(driveLetter);
        if (drive.IsReady && drive.Name == driveLetter) {
          return drive.AvailableFreeSpace;
        }
      } catch {
        Debug.Assert(false); // fail gracefully
      }
      return -1;
    }
    /// <summary>
    /// Base directory shared by every parameterless property. An empty string means no base has
    /// been resolved yet. Only GetJadeServerBasePathIntSelect sets it, and only when the cache is
    /// enabled.
    /// </summary>
    private static string _cachedBasePath = "";
  }
}
