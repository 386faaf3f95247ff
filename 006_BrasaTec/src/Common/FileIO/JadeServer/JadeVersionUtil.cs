/*
 * Reads the file version of `jade.exe` in the server bin directory once, on first use, and answers
 * major-version questions from that cached value. When the version info is null, every flag is
 * false and every numeric getter returns 0.
 */
using System;
using System.Diagnostics;

namespace BrasaTec.Common.FileIO.JadeServer
{
    /// <summary>
    /// Get the version of Jade server information
    /// </summary>
    public static class JadeVersionUtil
    {
        /// <summary>
        /// A `Lazy` built with only a factory is thread-safe, so the lookup runs once per process.
        /// Later changes to the file are not seen.
        /// </summary>
        internal static readonly Lazy<FileVersionInfo> LazyJadeVersion = new Lazy<FileVersionInfo>(
            () => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe")));

        internal static FileVersionInfo CachedVersionInfo => LazyJadeVersion.Value;

        public static bool IsJade6Server => CachedVersionInfo?.FileMajorPart == 0x06;

        public static bool IsJade7Server => CachedVersionInfo?.FileMajorPart == 0x07;

        /// <summary>
        /// 0x14 is decimal 20.
        /// </summary>
        public static bool IsJade20Server => CachedVersionInfo?.FileMajorPart == 0x14;

        /// <summary>
        /// With null version info the lifted comparison `null &gt;= 7` evaluates to false rather
        /// than throwing.
        /// </summary>
        public static bool IsJade7PlusServer => CachedVersionInfo?.FileMajorPart >= 0x07;

        public static bool IsJade20PlusServer => CachedVersionInfo?.FileMajorPart >= 0x14;

        public static int GetJadeVersionMajor => CachedVersionInfo?.FileMajorPart ?? 0;

        public static int GetJadeVersionMinor => CachedVersionInfo?.FileMinorPart ?? 0;

        public static int GetJadeVersionBuild => CachedVersionInfo?.FileBuildPart ?? 0;

        public static int GetJadeVersionPrivate => CachedVersionInfo?.FilePrivatePart ?? 0;

        public static FileVersionInfo GetJadeVersionInfo => CachedVersionInfo;
    }
}
