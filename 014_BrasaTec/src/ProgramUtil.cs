using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec
{
    public static class ProgramUtil
    {
        #region information

        public static Assembly MyAssembly
        {
            get { return Assembly.GetAssembly(typeof (ProgramUtil)); }
        }

        public static string ExecutableFullPath
        {
            get { return Path.GetFullPath(MyAssembly.Location); }
        }

        public static string GetVersion
        {
            get
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(MyAssembly.Location);
                return fvi.FileVersion ?? "";
            }
        }

        public static string ExecutableName
        {
            get { return Path.GetFileName(MyAssembly.Location); }
        }

        public static string ExecutableNameWithoutExtension
        {
            get { return Path.GetFileNameWithoutExtension(MyAssembly.Location); }
        }

        #endregion
        #region BuildVersion

        private static string _buildVersion = "";

        public static string BuildVersion
        {
            get
            {
                if (!string.IsNullOrEmpty(_buildVersion))
                    return _buildVersion;

                try
                {
                    var fv = FileVersionInfo.GetVersionInfo(MyAssembly.Location);
                    _buildVersion = string.Format("{0}", fv.FilePrivatePart);
                }
                    // ReSharper disable EmptyGeneralCatchClause
                catch
                {
                }
                // ReSharper restore EmptyGeneralCatchClause
                return _buildVersion;
            }
        }

        #endregion

        public static bool IsDebugBuild
        {
            get
            {
                #if DEBUG
                return true;
                #else
                return false;
                #endif
            }
        }

        public static bool IsCIBuild
        {
            get
            {
                #if CIBUILD
                return true;
                #else
                return false;
                #endif
            }
        }

        public static void EnsureTempFolder()
        {
            var tempFolder = Environment.GetEnvironmentVariable("TEMP");
            if (!tempFolder.IsNullOrEmpty())
            {
                if (!IoUtil.CheckExistsDirectory(tempFolder))
                    IoUtil.CreateDirectory(tempFolder);
            }
        }
    }
}
