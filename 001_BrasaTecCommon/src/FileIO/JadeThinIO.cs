/*
 * Locates JADE thin-client folders beside the running assembly, jade for 32-bit and jade64 for
 * 64-bit. It chooses between them from an architecture string, a wrapper ini's ThinClient arch
 * setting, or whether the OS is 64-bit. The wrapper ini is found from the executable name, from a
 * derived schema ini name, or by scanning for an ini that names a server.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.FileIO {
  public static class JadeThinIO {

    /// <summary>
    /// Named values for the bit64 arguments, so a call can read Bit64 rather than true.
    /// </summary>
    public const bool Bit32 = false;
    public const bool Bit64 = true;

    public static string GetJadeThinClientBinPath(bool bit64 = false) {
      Log.ForContext(typeof(JadeThinIO)).Debug("Resolving JADE thin-client binary path for 64-bit: {Is64Bit}", bit64);
      return (GetJadeThinJadeChildPath(bit64, @"thin"));
    }

    public static string GetJadeThinClientLogsPath(bool bit64 = false) => GetJadeThinJadeChildPath(bit64, @"logs");

    public static string GetJadeThinJadeChildPath(bool bit64, string childName) => Path.Combine(GetJadeThinJadePath(bit64), childName);

    public static string GetJadeThinJadePath(bool bit64) { return (Path.Combine(IoUtil.AssemblyDirectory ?? string.Empty, @"jade" + (bit64 ? @"64" : string.Empty))); }

    /// <summary>
    /// Only an EqualsI match on 64Bit selects jade64; any other value, including auto, gives the
    /// jade folder.
    /// </summary>
    public static string GetJadeThinIniPath(string forceArchitectureString) => Path.Combine(GetJadeThinClientBinPath(forceArchitectureString.EqualsI(@"64Bit")), @"jade.ini");

    public static string GetJadeThinBrasaTecIniPath(string forceArchitectureString) => Path.Combine(GetJadeThinClientBinPath(forceArchitectureString.EqualsI(@"64Bit")), @"brasatec.ini");

    public static string GetJadeThinJadeExePath(string thinClientArchitecture) => GetJadeThinJadeExePath(thinClientArchitecture.EqualsI(@"64Bit"));

    public static string GetJadeThinJadeExePath(bool is64Bit) => Path.Combine(GetJadeThinClientBinPath(is64Bit), @"jade.exe");

    /// <summary>
    /// 32Bit always gives the 32-bit thin folder. 64Bit and every other value take jade64\thin only
    /// on a 64-bit OS where jade64 and jade64\thin exist, and otherwise fall back to 32-bit.
    /// </summary>
    public static string GetJadeThinJadePath(string forceArchitectureString) {
      if (forceArchitectureString.EqualsI(@"32Bit")) {
        return (GetJade32Thin);
      }
      bool IsRunningOn64Bit = Arch.Is64BitOperatingSystem;
      if (forceArchitectureString.EqualsI(@"64Bit")) {
        if (IsRunningOn64Bit && IoUtil.CheckExistsDirectory(GetJade64) && IoUtil.CheckExistsDirectory(GetJade64Thin)) {
          return (GetJade64Thin);
        }
        else {
          return (GetJade32Thin);
        }
      }
      if (IsRunningOn64Bit && IoUtil.CheckExistsDirectory(GetJade64) && IoUtil.CheckExistsDirectory(GetJade64Thin)) {
        return (GetJade64Thin);
      }
      else {
        return (GetJade32Thin);
      }
    }

    public static string GetJade32Backup => GetJadeThinJadeChildPath(false, @"backup");

    public static string GetJade64Backup => GetJadeThinJadeChildPath(true, @"backup");

    public static string GetJade32Download => GetJadeThinJadeChildPath(false, @"download");

    public static string GetJade64Download => GetJadeThinJadeChildPath(true, @"download");

    public static string GetJade32Logs => GetJadeThinJadeChildPath(false, @"logs");

    public static string GetJade64Logs => GetJadeThinJadeChildPath(true, @"logs");

    public static string GetJade32Temp => GetJadeThinJadeChildPath(false, @"temp");

    public static string GetJade64Temp => GetJadeThinJadeChildPath(true, @"temp");

    public static string GetJade32Thin => GetJadeThinJadeChildPath(false, @"thin");

    public static string GetJade64Thin => GetJadeThinJadeChildPath(true, @"thin");

    public static string GetJade32 => GetJadeThinJadePath(false);

    public static string GetJade64 => GetJadeThinJadePath(true);

    /// <summary>
    /// Tries, in order, a file named by the bare executable name relative to the current directory,
    /// then &lt;assembly&gt;\&lt;exe&gt;.ini, then the ini named by SchemaDetails. If none exists,
    /// &lt;assembly&gt;\&lt;exe&gt;.ini is returned anyway.
    /// </summary>
    public static string GetWrapperIniPath {
      get {
        string exeName = Path.GetFileNameWithoutExtension(ApplicationX.ExecutablePath);
        string defaultPath;
        if (File.Exists(exeName))
          defaultPath = exeName;
        else {
          defaultPath = JadeThinIO.GetWrapperIniPathFromTitle(exeName);
          if (File.Exists(defaultPath))
            return defaultPath;
          string schemaName = new JADE.SchemaDetails(exeName, false).GetIniName;
          string tryPath = JadeThinIO.GetWrapperIniPathFromTitle(schemaName);
          if (File.Exists(tryPath))
            return tryPath;
        }
        return defaultPath;
      }
    }

    public static bool GetJadeThinRun64Bit {
      get {
        // The switch is case-sensitive, so only an exact 32Bit or 64Bit forces the width; auto, a
        // missing value or any other text follows the OS.
        switch (IniStatic.IniReadValue(@"ThinClient", @"arch", @"auto", JadeThinIO.GetWrapperIniPath)) {
          case @"32Bit": {
              return false;
            }

          case @"64Bit": {
              return true;
            }
        }
        return Arch.Is64BitOperatingSystem;
      }
    }

    /// <summary>
    /// A non-empty name maps to &lt;assembly&gt;\name.ini without checking that it exists. An empty
    /// name scans the top-level ini files for one other than uninstall.ini with a non-default
    /// ThinClient server, and otherwise falls back to Settings.ini.
    /// </summary>
    public static string GetWrapperIniPathFromTitle(string iniName) {
      if (!string.IsNullOrEmpty(iniName)) {
        return (Path.Combine(IoUtil.AssemblyDirectory ?? string.Empty, iniName + @".ini"));
      }
      foreach (string FilePath in Directory.GetFiles(IoUtil.AssemblyDirectory ?? string.Empty, @"*.ini", SearchOption.TopDirectoryOnly)) {
        if (!FilePath.EndsWith(@"uninstall.ini") &&
            !IniStatic.IniReadValue("ThinClient", "server", @"<default>", FilePath).IsDefault())
          return (FilePath);
      }
      return (Path.Combine(IoUtil.AssemblyDirectory ?? string.Empty, @"Settings.ini"));
    }

    /// <summary>
    /// When GetExeVersion returns null, the lifted comparison is false, so the result is false.
    /// </summary>
    public static bool IsJade7Thin(bool bit64) { return (IoUtil.GetExeVersion(JadeThinIO.GetJadeThinJadeExePath(bit64))?.FileMajorPart >= 7); }
  }
}
