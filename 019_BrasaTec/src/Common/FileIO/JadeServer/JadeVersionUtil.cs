/*
 * Reads the file version of jade.exe from the server bin path once, on first use, and answers
 * version questions from that cached FileVersionInfo. The Is...Server checks return false, and the
 * number getters return 0, when no version info is available. Exact checks compare the major part
 * with ==, while the Plus checks use >=.
 */
using System;
using System.Diagnostics;

namespace BrasaTec.Common.FileIO.JadeServer
{
    public static class JadeVersionUtil
    {
        /// <summary>
        /// Lazy runs the lookup on the first access to any member and keeps the result for the
        /// process lifetime, so a replaced executable is not read again.
        /// </summary>
        internal static readonly Lazy<FileVersionInfo> LazyJadeVersion =
            new Lazy<FileVersionInfo>(() => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe")));

        internal static FileVersionInfo? CachedVersionInfo => LazyJadeVersion.Value;

        public static bool IsJade6Server
        {
            get
            {
                // no version info - not Jade
                if (CachedVersionInfo == null)
                    return false;

                return CachedVersionInfo.FileMajorPart == 6;
            }
        }

        public static bool IsJade7Server
        {
            get
            {
                // no version info - not Jade
                if (CachedVersionInfo == null)
                    return false;

                return CachedVersionInfo.FileMajorPart == 7;
            }
        }

        public static bool IsJade20Server
        {
            get
            {
                // no version info - not Jade
                if (CachedVersionInfo == null)
                    return false;

                return CachedVersionInfo.FileMajorPart == 20;
            }
        }

        public static bool IsJade7PlusServer
        {
            get
            {
                // no version info - not Jade
                if (CachedVersionInfo == null)
                    return false;

                // Uses >=, so a major version of 20 also counts as 7-plus.
                return CachedVersionInfo.FileMajorPart >= 7;
            }
        }

        public static bool IsJade20PlusServer
        {
            get
            {
                // no version info - not Jade
                if (CachedVersionInfo == null)
                    return false;

                return CachedVersionInfo.FileMajorPart >= 20;
            }
        }

        /// <summary>
        /// A missing version gives 0 here, while the Is... checks give false.
        /// </summary>
        public static int GetJadeVersionMajor => CachedVersionInfo?.FileMajorPart ?? 0;

        public static int GetJadeVersionMinor => CachedVersionInfo?.FileMinorPart ?? 0;

        public static int GetJadeVersionBuild => CachedVersionInfo?.FileBuildPart ?? 0;

        public static int GetJadeVersionPrivate => CachedVersionInfo?.FilePrivatePart ?? 0;

        public static FileVersionInfo? GetJadeVersionInfo => CachedVersionInfo;
    }
}
