/*
 * Works out where this install keeps its settings files and working folders, creating folders when
 * they are first asked for. When UseInstallFolder is set, paths come from the ThinClient global
 * install paths. Otherwise they point to a folder under the user's local application data, and
 * that folder's name is derived from the directory of the running assembly. The same naming is
 * replayed against every user profile under the users folder, so that all copies for this install
 * can be collected, confirmed through a message box and deleted.
 */
using System;
using System.IO;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.MessageBox;

namespace BrasaTec.Common.Settings.BrasaTecAppData
{
    /// <summary>
    /// Shared singleton reached through Instance. UseInstallFolder decides which location the ini
    /// path getters return, so set it before asking for paths.
    /// </summary>
    public class BrasaTecAppData
    {
        internal static readonly BrasaTecAppData _instance = new BrasaTecAppData();
        public bool UseInstallFolder = false;
        public static BrasaTecAppData Instance => _instance;
        public string InstallJadeIniPath { get; set; } = string.Empty;
        public string InstallBrasaTecIniPath { get; set; } = string.Empty;
        internal BrasaTecAppData() { }

        /// <summary>
        /// archSuffix goes into the file name, so "64" selects jade64.ini. forceAppDataPath
        /// bypasses UseInstallFolder. Reading the app-data path also creates the per-install
        /// folder, because GetAppFolderPath does.
        /// </summary>
        public string GetAppJadeIniPath(string archSuffix = "", bool forceAppDataPath = false)
        {
            if (UseInstallFolder && !forceAppDataPath) return Settings.JADE.ThinClient.Instance.GetGlobalJadeIniPathUsingArch(archSuffix);
            return IoUtil.GetChildPath(BrasaTecAppDataUtil.GetAppFolderPath, "jade" + archSuffix + ".ini") ?? string.Empty;
        }
        /// <summary>
        /// Unlike the jade ini path, this getter has no way to force the app-data location.
        /// </summary>
        public string GetAppBrasaTecIniPath
        {
            get
            {
                if (UseInstallFolder) return Settings.JADE.ThinClient.Instance.GetGlobalBrasaTecIniPath;
                return IoUtil.GetChildPath(BrasaTecAppDataUtil.GetAppFolderPath, "brasatec.ini") ?? string.Empty;
            }
        }
        public bool UpdateAppJadeIni(string jadeIniPath, bool forceOverwrite, string archSuffix)
        {

            // Copying a file onto itself is skipped and counted as success. The target always
            // follows UseInstallFolder, since forceAppDataPath is passed as false. The copy's
            // error text is discarded, so callers only see the boolean.
            if (!jadeIniPath.EqualsI(GetAppJadeIniPath(archSuffix, false)))
            {
                string error;
                return IoUtil.CopyFile(jadeIniPath, GetAppJadeIniPath(archSuffix, false), forceOverwrite, out error);
            }
            return true;
        }
    }
    public static class BrasaTecAppDataUtil
    {

        /// <summary>
        /// Shared BrasaTec folder under local application data, not tied to this install. It is
        /// created if it does not exist.
        /// </summary>
        public static string GetAppDataBrasaTecFolderPath
        {
            get
            {
                var appData = IoUtil.GetChildPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrasaTec") ?? string.Empty;
                if (!IoUtil.Exists(appData)) IoUtil.CreateDirectory(appData);
                return appData;
            }
        }
        public static string GetAppFolderPath
        {
            get
            {
                var appData = GetAppFolderPathFromBase(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                if (!IoUtil.Exists(appData)) IoUtil.CreateDirectory(appData);
                return appData;
            }
        }
        /// <summary>
        /// Makes sure the named child of the per-install folder exists, as used for logs and temp
        /// below.
        /// </summary>
        public static string GetAppFolderChildFolderPath(string child)
        {
            var appData = IoUtil.GetChildPath(GetAppFolderPath, child) ?? string.Empty;
            if (!IoUtil.Exists(appData)) IoUtil.CreateDirectory(appData);
            return appData;
        }
        public static string GetAppLogsPath => GetAppFolderChildFolderPath("logs");
        public static string GetAppTempPath => GetAppFolderChildFolderPath("temp");

        /// <summary>
        /// Builds basePath\BrasaTec\&lt;leaf&gt;-&lt;hash10&gt;. leaf is the last segment of the
        /// assembly directory. hash10 is the first ten characters of SHA1String of the ToLowerI
        /// form of that directory, so an assembly in C:\Apps\Tool gives Tool- followed by those ten
        /// characters. Installs in different directories therefore get separate folders. Because
        /// the name depends only on the assembly directory, it can be rebuilt under other profiles.
        /// Nothing is created here.
        /// </summary>
        public static string GetAppFolderPathFromBase(string basePath)
        {
            var dataPath = IoUtil.AssemblyDirectory ?? string.Empty;
            var lDataPath = dataPath.ToLowerI();
            var lshaDataPath = lDataPath.SHA1String();
            var uniquePath = Path.GetFileName(dataPath + "-" + lshaDataPath.Substring(0, 10));
            var brasatecPath = IoUtil.GetChildPath(basePath, "BrasaTec") ?? string.Empty;
            var appData = IoUtil.GetChildPath(brasatecPath, uniquePath) ?? string.Empty;
            return appData;
        }
        public static string GetUsersFolder
        {
            get
            {
                // Climbs from local application data until the next parent is the drive root and
                // returns the folder it stopped at. For example, C:\Users\name\AppData\Local
                // climbs through AppData and the profile folder and stops at C:\Users.
                var root = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                var d = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                for (var prv = IoUtil.GetParentDirectory(d); !root.EqualsI(prv); prv = IoUtil.GetParentDirectory(d) ?? root)
                {
                    d = IoUtil.GetParentDirectory(d) ?? root;
                }
                return d;

            }
        }


        public static bool DeleteAllUsersBrasaTecAppData()
        {
            var list = new System.Collections.Generic.List<string>();

            var usersFolder = new DirectoryInfo(GetUsersFolder);
            // check windows xp legacy
            if (!usersFolder.Exists) usersFolder = new DirectoryInfo(@"C:\" + "Documents and Settings");
            if (usersFolder.Exists)
            {
                // local and localppdata are the last two folder names of the current user's local
                // application data path (Local and AppData in the usual layout). They are
                // reapplied under every profile folder.
                var local = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).Name;
                var localppdata = new DirectoryInfo(IoUtil.GetParentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))).Name;

                if (string.IsNullOrEmpty(local) || string.IsNullOrEmpty(localppdata)) return false;

                // Only profiles that already contain the derived per-install folder are collected;
                // nothing is created for other users.
                foreach (var dir in usersFolder.GetDirectories())
                {
                    if (!dir.Exists) continue;
                    var ppdata = Path.Combine(dir.FullName, localppdata);
                    if (!IoUtil.CheckExistsDirectory(ppdata)) continue;
                    var appdata = Path.Combine(ppdata, local );
                    if (!IoUtil.CheckExistsDirectory(appdata)) continue;
                    var brasatecData = GetAppFolderPathFromBase(appdata);
                    if (!IoUtil.CheckExistsDirectory(brasatecData)) continue;
                    list.Add(brasatecData);
                }
            }
            // The confirmation, the deletion and the failure report are passed in as delegates, so
            // DeleteAppDataFolders itself carries no UI.
            return DeleteAppDataFolders(list, message => BrasaTecMessageBox.Show(message, "", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.Yes, IoUtil.DeleteDirectory, message => BrasaTecMessageBox.Show(message, "", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1));
        }

        /// <summary>
        /// Returns false without prompting when no folders are given, and false when the user
        /// declines. ToList forces every deletion to run even after one fails. The result is true
        /// only if all folders were deleted; otherwise the folders that failed are listed through
        /// showFailure.
        /// </summary>
        internal static bool DeleteAppDataFolders(System.Collections.Generic.IEnumerable<string> folders, Func<string, bool> confirmDelete, Func<string, bool> deleteDirectory, Action<string> showFailure)
        {
            var list = System.Linq.Enumerable.ToList(folders);
            if (list.Count <= 0) return false;
            if (!confirmDelete("Delete folders:\r\n" + string.Join("\r\n", list.ToArray()))) return false;

            var failed = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(list, folder => !deleteDirectory(folder)));
            if (failed.Count <= 0) return true;
            showFailure("Failed to delete folders:\r\n" + string.Join("\r\n", failed.ToArray()));
            return false;
        }
    }
}
