/*
 * Reads the file version of jade.exe in the server bin folder once and exposes its major, minor,
 * build and private parts along with version-range tests. When the version info is null, every
 * test is false and every number is 0.
 */
using System;
using System.Diagnostics;
using static BrasaTec.Common.FileIO.JadeServerIO;
using static BrasaTec.Common.FileIO.IoUtil;

namespace BrasaTec.Common.FileIO.JadeServer {
  public static class JadeVersionUtil {
    /// <summary>
    /// Lazy defers the read until a property is first used and then keeps that result, so a later
    /// change to jade.exe or to the base path is not seen.
    /// </summary>
    internal static readonly Lazy<FileVersionInfo> LazyJadeVersion = new Lazy<FileVersionInfo>(
      () => IoUtil.GetExeVersion(GetJadeServerBinChildPath(@"jade.exe"))
    );

    internal static FileVersionInfo CachedVersionInfo => LazyJadeVersion.Value;

    public static bool IsJade6Server => CachedVersionInfo?.FileMajorPart == 6;
    public static bool IsJade7Server => CachedVersionInfo?.FileMajorPart == 7;
    public static bool IsJade20Server => CachedVersionInfo?.FileMajorPart == 20;
    public static bool IsJade7PlusServer => (CachedVersionInfo?.FileMajorPart ?? 0) >= 7;
    public static bool IsJade20PlusServer => (CachedVersionInfo?.FileMajorPart ?? 0) >= 20;
    public static int GetJadeVersionMajor => CachedVersionInfo?.FileMajorPart ?? 0;
    public static int GetJadeVersionMinor => CachedVersionInfo?.FileMinorPart ?? 0;
    public static int GetJadeVersionBuild => CachedVersionInfo?.FileBuildPart ?? 0;
    public static int GetJadeVersionPrivate => CachedVersionInfo?.FilePrivatePart ?? 0;
    public static FileVersionInfo GetJadeVersionInfo => CachedVersionInfo;
  }
}
