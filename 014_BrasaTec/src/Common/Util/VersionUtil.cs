/*
 * Reports the JADE server version from the file version of jade.exe in the server's bin folder.
 */
using System.Diagnostics;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Util
{
    public static class VersionUtil
    {
        /// <summary>
        /// Each property reads the file again on every access; when GetExeVersion returns null the
        /// lifted comparison is false.
        /// </summary>
        public static bool IsJade6Server => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMajorPart == 6;
        public static bool IsJade7Server => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMajorPart == 7;
        public static bool IsJade20Server => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMajorPart == 20;

        /// <summary>
        /// E.g. a 20.x jade.exe makes IsJade7PlusServer and IsJade20PlusServer true but
        /// IsJade7Server false.
        /// </summary>
        public static bool IsJade7PlusServer =>  IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMajorPart >= 7;
        public static bool IsJade20PlusServer => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMajorPart >= 20;

        /// <summary>
        /// These return 0 when no version information is available.
        /// </summary>
        public static int GetJadeVersionMajor => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMajorPart ?? 0;
        public static int GetJadeVersionMinor => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileMinorPart ?? 0;
        public static int GetJadeVersionBuild => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FileBuildPart ?? 0;
        public static int GetJadeVersionPrivate => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe"))?.FilePrivatePart ?? 0;
        public static FileVersionInfo GetJadeVersionInfo => IoUtil.GetExeVersion(JadeServerIO.GetJadeServerBinChildPath("jade.exe")) ?? null;
    }
}
