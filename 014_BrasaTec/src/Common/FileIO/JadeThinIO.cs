using System.Diagnostics;
using System.IO;

using BrasaTec.Common.Extension;
using BrasaTec.Common.JADE;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.FileIO {
  /// <summary>
  /// Utility procedures for Jade Thin Client Install/Setup directories
  /// </summary>
  /// <remarks>
  /// This only works for a NT Server install which produces jade\logs\jade.log and jade\thin\jade.exe.  No other
  /// install produces thin in the jade client folder.  The other installers produce SetupClient.exe and the user
  /// may install it anywhere.
  /// </remarks>
  public static class JadeThinIO {
    /// <summary>
    /// These are readable names for the bit64 flags. false selects the "jade" folder and true
    /// selects "jade64".
    /// </summary>
    public const bool Bit32 = false;
    public const bool Bit64 = true;

    /// <summary>
    /// Returns the Jade client thin relative to AppDir
    /// </summary>
    public static string GetJadeThinClientBinPath(bool bit64 = false) {
      return GetJadeThinJadeChildPath(bit64, "thin");
    }

    public static string GetJadeThinClientLogsPath(bool bit64 = false) {
      return GetJadeThinJadeChildPath(bit64, "logs");
    }

    public static string GetJadeThinJadeChildPath(bool bit64, string childName) {
      return Path.Combine(GetJadeThinJadePath(bit64), childName);
    }

    public static string GetJadeThinJadePath(bool bit64) {
      return Path.Combine(IoUtil.AssemblyDirectory, "jade" + (bit64 ? "64" : string.Empty));
    }

    public static string GetJadeThinIniPath(string forceArchitectureString) {
      // The architecture match is case-insensitive. Any value other than "64Bit", including
      // "auto", selects the 32-bit folder.
      return Path.Combine(GetJadeThinClientBinPath(forceArchitectureString.EqualsI("64Bit")), "jade.ini");
    }

    public static string GetJadeThinBrasaTecIniPath(string forceArchitectureString) {
      return Path.Combine(GetJadeThinClientBinPath(forceArchitectureString.EqualsI("64Bit")), "brasatec.ini");
    }

    public static string GetJadeThinJadeExePath(string thinClientArchitecture) {
      return GetJadeThinJadeExePath(thinClientArchitecture.EqualsI("64Bit"));
    }

    public static string GetJadeThinJadeExePath(bool is64Bit) {
      return Path.Combine(GetJadeThinClientBinPath(is64Bit), "jade.exe");
    }

    ///<summary>
    ///   <para>Use this routine for resolving the path to jade client based on existing paths.</para>
    /// If you are modifying the path, use GetJade or SpecificJade to override default client
    /// architecture.  The user setting may force inappropriate path.</summary>
    public static string GetJadeThinJadePath(string forceArchitectureString) {
      // Forcing 32-bit never checks whether the folder exists.
      if (forceArchitectureString.EqualsI("32Bit")) {
        return GetJade32Thin;
      }

      bool Is64BitOperatingSystem = BrasaTec.Common.Machine.Arch.Is64BitOperatingSystem;
      if (forceArchitectureString.EqualsI("64Bit")) {
        // A forced 64-bit choice silently falls back to 32-bit on a 32-bit OS or when jade64\thin
        // is missing.
        if (Is64BitOperatingSystem && IoUtil.CheckExistsDirectory(GetJade64) && IoUtil.CheckExistsDirectory(GetJade64Thin)) {
          return GetJade64Thin;
        }
        return GetJade32Thin;
      }
      if (Is64BitOperatingSystem) {
        if (IoUtil.CheckExistsDirectory(GetJade64) && IoUtil.CheckExistsDirectory(GetJade64Thin)) {
          return GetJade64Thin;
        }
      }
      return GetJade32Thin;
    }

    public static string GetJade32Backup {
      get { return GetJadeThinJadeChildPath(Bit32, "backup"); }
    }

    public static string GetJade64Backup {
      get { return GetJadeThinJadeChildPath(Bit64, "backup"); }
    }

    public static string GetJade32Download {
      get { return GetJadeThinJadeChildPath(Bit32, "download"); }
    }

    public static string GetJade64Download {
      get { return GetJadeThinJadeChildPath(Bit64, "download"); }
    }

    public static string GetJade32Logs {
      get { return GetJadeThinJadeChildPath(Bit32, "logs"); }
    }

    public static string GetJade64Logs {
      get { return GetJadeThinJadeChildPath(Bit64, "logs"); }
    }

    public static string GetJade32Temp {
      get { return GetJadeThinJadeChildPath(Bit32, "temp"); }
    }

    public static string GetJade64Temp {
      get { return GetJadeThinJadeChildPath(Bit64, "temp"); }
    }

    public static string GetJade32Thin {
      get { return GetJadeThinJadeChildPath(Bit32, "thin"); }
    }

    public static string GetJade64Thin {
      get { return GetJadeThinJadeChildPath(Bit64, "thin"); }
    }

    public static string GetJade32 {
      get { return GetJadeThinJadePath(Bit32); }
    }

    public static string GetJade64 {
      get { return GetJadeThinJadePath(Bit64); }
    }

    ///<summary>
    ///   <para>Returns the wrapper ini path using the following rules:</para>
    ///   <para>If a file named after the executable exists, use it.</para>
    ///   <para>Otherwise use exeName.ini from the application directory if it exists.</para>
    ///   <para>Otherwise use the ini named by the schema details of the executable if it exists.</para>
    ///   <para>Else use the path derived from the executable name.</para></summary>
    public static string GetWrapperIniPath {
      get {
        string text = Path.GetFileNameWithoutExtension(ApplicationX.ExecutablePath);
        string path;

        // The bare name has no folder or extension, so File.Exists checks a file named exactly
        // that in the current working directory.
        if (File.Exists(text)) {
          path = text;
        } else {
          path = GetWrapperIniPathFromTitle(text);
          if (File.Exists(path)) {
            return path;
          }
          // When no ini exists, path keeps the assembly-folder candidate built from the title, so
          // the returned file may not exist.
          var schemaDetails = new SchemaDetails(text , false);
          string s = GetWrapperIniPathFromTitle(schemaDetails.GetIniName);
          if (File.Exists(s)) {
            return s;
          }
        }
        return path;
      }
    }

    public static bool GetJadeThinRun64Bit {
      get {
        string forceArchitectureString = IniStatic.IniReadValue("ThinClient", "arch", "auto", GetWrapperIniPath);
        // The match is case-sensitive, unlike the EqualsI checks elsewhere. For example, "64bit"
        // falls through to auto detection.
        switch (forceArchitectureString) {
        case "32Bit":
          return false;
        case "64Bit":
          return true;
        default:
          return BrasaTec.Common.Machine.Arch.Is64BitOperatingSystem;
        }
      }
    }

    /// <summary>
    /// Return a path to the INI file after considering its name.
    /// </summary>
    /// <param name="iniName">may be string.Empty</param>
    public static string GetWrapperIniPathFromTitle(string iniName) {
      if (!string.IsNullOrEmpty(iniName)) {
        return Path.Combine(IoUtil.AssemblyDirectory, iniName + ".ini");
      } else {
        // With no name, the first top-level ini that defines ThinClient.server and is not
        // uninstall.ini is used. Enumeration order is not guaranteed.
        foreach (string file in Directory.GetFiles(IoUtil.AssemblyDirectory, "*.ini", SearchOption.TopDirectoryOnly)) {
          if (!file.EndsWith("uninstall.ini") && !IniStatic.IniReadValue("ThinClient", "server", "<default>", file).IsDefault()) {
            return file;
          }
        }
      }
      return Path.Combine(IoUtil.AssemblyDirectory, "Settings.ini");
    }

    public static bool IsJade7Thin(bool bit64) {
      FileVersionInfo jadeVersion = IoUtil.GetExeVersion(GetJadeThinJadeExePath(bit64));
      // A missing exe or missing version info counts as not version 7.
      return (jadeVersion != null && jadeVersion.FileMajorPart >= 7);
    }
  }
}
