/*
 * Builds per-install folder paths under the Local application data folder, creating them when
 * needed, and can remove those folders from every user profile on the machine. The
 * install-specific folder name comes from GetAppFolderPathFromBase, which hashes the assembly
 * directory. GetAppFolderPath, the logs and temp folders and the cleanup in
 * DeleteAllUsersBrasaTecAppData therefore all resolve the same name. The cleanup finds the users
 * root through GetUsersFolder and rebuilds each user's Local path from the current user's folder
 * names. It deletes only after the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrasaTec.Common.Extension;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.FileIO;
using System.IO;

namespace BrasaTec.Common.Settings.BrasaTecAppData
{
    public static class BrasaTecAppDataUtil
    {
        /// <summary>
        /// Shared BrasaTec root under Local application data, not tied to any one install; it is
        /// created on any read that finds it missing.
        /// </summary>
        public static string GetAppDataBrasaTecFolderPath
        {
            get
            {
                var path = BrasaTec.Common.FileIO.IoUtil.GetChildPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrasaTec");
                if (!IoUtil.Exists(path))
                {
                    IoUtil.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// Each read recomputes the path and creates the folder when missing, so callers can write
        /// into it straight away.
        /// </summary>
        public static string GetAppFolderPath
        {
            get
            {
                var path = GetAppFolderPathFromBase(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

                if (!IoUtil.Exists(path))
                    IoUtil.CreateDirectory(path);

                return path;
            }
        }

        /// <summary>
        /// Places any child name under GetAppFolderPath and creates the folders as needed; logs and
        /// temp go through here.
        /// </summary>
        public static string GetAppFolderChildFolderPath(string child)
        {
            var path = BrasaTec.Common.FileIO.IoUtil.GetChildPath(GetAppFolderPath, child);
            if (!IoUtil.Exists(path))
                IoUtil.CreateDirectory(path);

            return path;
        }

        public static string GetAppLogsPath
        {
            get
            {
                return GetAppFolderChildFolderPath("logs");
            }
        }

        public static string GetAppTempPath
        {
            get
            {
                return GetAppFolderChildFolderPath("temp");
            }
        }

        /// <summary>
        /// Only computes a path and creates nothing, so DeleteAllUsersBrasaTecAppData can probe
        /// other users' folders with it. The name joins the assembly directory to the first 10
        /// characters of the SHA1String of its ToLowerI form, and Path.GetFileName keeps only the
        /// last segment. For example, C:\Apps\Brasa gives Brasa-&lt;hash&gt; under
        /// basePath\BrasaTec, so two installs with the same last folder name still get different
        /// folders.
        /// </summary>
        public static string GetAppFolderPathFromBase(string basePath)
        {
            var folderToCreateAndSHA1 = IoUtil.AssemblyDirectory;
            var appDataFolder = Path.GetFileName(folderToCreateAndSHA1 + "-" + folderToCreateAndSHA1.ToLowerI().SHA1String().Substring(0, 10));

            return BrasaTec.Common.FileIO.IoUtil.GetChildPath(BrasaTec.Common.FileIO.IoUtil.GetChildPath(basePath, "BrasaTec"), appDataFolder);
        }

        public static string GetUsersFolder
        {
            get
            {
                // Walks up from the Local folder until the next parent is the drive root. For
                // example, C:\Users\ann\AppData\Local climbs through AppData and ann, then stops
                // at C:\Users, whose parent is C:\.
                var baseRoot = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                var path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                var parent = IoUtil.GetParentDirectory(path);
                while (!baseRoot.EqualsI(parent))
                {
                    path = IoUtil.GetParentDirectory(path);
                    parent = IoUtil.GetParentDirectory(path);
                }

                return path;
            }
        }

        public static bool DeleteAllUsersBrasaTecAppData()
        {
            var folders = new List<string>();
            var users = new DirectoryInfo(GetUsersFolder);

            if (!users.Exists)
                users = new DirectoryInfo(@"C:\Documents and Settings");

            if (users.Exists)
            {
                // The last two segments of the current user's Local path, such as Local and
                // AppData, are reused to build the same path under each profile.
                var appDataLocalName = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).Name;
                var appDataName = new DirectoryInfo(IoUtil.GetParentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))).Name;

                if (string.IsNullOrEmpty(appDataLocalName) || string.IsNullOrEmpty(appDataName))
                    return false;

                foreach (var user in users.GetDirectories())
                {
                    if (user.Exists)
                    {
                        var userAppData = Path.Combine(user.FullName, appDataName);
                        if (IoUtil.CheckExistsDirectory(userAppData))
                        {
                            var userLocalAppData = Path.Combine(userAppData, appDataLocalName);
                            if (IoUtil.CheckExistsDirectory(userLocalAppData))
                            {
                                // Uses this process's assembly directory, so only folders
                                // belonging to this install are found in other profiles.
                                var brasatecAppDataFolder = BrasaTecAppDataUtil.GetAppFolderPathFromBase(userLocalAppData);

                                if (IoUtil.CheckExistsDirectory(brasatecAppDataFolder))
                                {
                                    folders.Add(brasatecAppDataFolder);
                                }
                            }
                        }
                    }
                }
            }

            if (folders.Count <= 0)
                return false;

            var faildToDelete = new List<string>();

            // Nothing is deleted unless the user answers Yes; declining returns false.
            if (BrasaTecMessageBox.Show(@"Delete folders:" + Environment.NewLine + @"" + string.Join(Environment.NewLine, folders.ToArray()), @"", BrasaTecMessageBoxButtons.YesNo,
                BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1) != BrasaTecDialogResult.Yes)
                return false;

            // AddRange enumerates the Where once, so each folder gets one delete attempt and only
            // the failures are kept.
            faildToDelete.AddRange(folders.Where(folder => !IoUtil.DeleteDirectory(folder)));

            if (faildToDelete.Count <= 0)
                return true;

            // Returns false after listing the failures, even when some folders were removed.
            BrasaTecMessageBox.Show(@"Failed to delete folders:" + Environment.NewLine + @"" + string.Join(Environment.NewLine, faildToDelete.ToArray()), @"", BrasaTecMessageBoxButtons.OK,
                BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);

            return false;
        }
    }
}
