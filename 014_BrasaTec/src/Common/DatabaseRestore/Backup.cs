/*
 * Represents an application backup folder chosen by the user and derives the locations of its
 * expected subfolders and ini files. The user picks a folder in SelectBackupDirectory, or a caller
 * passes one to SetBackupDirectory. That method rejects folders lacking _control.dat, warns about
 * a missing backupinfo file or journals folder, and then stores the path and the range of journal
 * numbers found. The path properties are all built from BackupDirectoryPath, so they need a
 * successful SetBackupDirectory first; before that the path is null and Path.Combine throws.
 */
using System;
using System.IO;
using System.Linq;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.Gui;
using BrasaTec.Common.MessageBox;

// ReSharper disable once InconsistentNaming
namespace BrasaTec.Common.DatabaseRestore
{
    public class Backup
    {
        #region Variables

        /// <summary>
        /// Subfolder names used as they stand for the 32-bit and 64-bit thin-client directories
        /// inside the backup.
        /// </summary>
        public const string Thin32Name = "i686-msoft-win32-Ansi";
        public const string Thin64Name = "x64-msoft-win64-Ansi";

        #endregion //Variables

        #region Public Properties

        /// <summary>
        /// Each Has* property checks the disk every time it is read, so it reflects changes made
        /// after the folder was selected.
        /// </summary>
        public bool HasBinDirectory { get { return IoUtil.Exists(BinDirectoryPath); } }
        public bool HasIconsDirectory { get { return IoUtil.Exists(IconsDirectoryPath); } }
        public bool HasIniDirectory { get { return IoUtil.Exists(IniDirectoryPath); } }
        public bool HasJournalsDirectory { get { return IoUtil.Exists(JournalsDirectoryPath); } }
        public bool HasThin32Directory { get { return IoUtil.Exists(Thin32DirectoryPath); } }
        public bool HasThin64Directory { get { return IoUtil.Exists(Thin64DirectoryPath); } }
        public bool HasJadeIni { get { return IoUtil.Exists(JadeIniPath); } }
        public bool HasBrasaTecIni { get { return IoUtil.Exists(BrasaTecIniPath); } }
        public bool HasSetupIni { get { return IoUtil.Exists(SetupIniPath); } }

        public string BinDirectoryPath { get { return Path.Combine(BackupDirectoryPath, "bin"); } }
        public string BackupDirectoryPath { get; private set; }
        public string IconsDirectoryPath { get { return Path.Combine(BackupDirectoryPath, "icons"); } }
        public string IniDirectoryPath { get { return Path.Combine(BackupDirectoryPath, "ini"); } }
        public string JournalsDirectoryPath { get { return Path.Combine(BackupDirectoryPath, "journals"); } }
        public string Thin32DirectoryPath { get { return Path.Combine(BackupDirectoryPath, Thin32Name); } }
        public string Thin64DirectoryPath { get { return Path.Combine(BackupDirectoryPath, Thin64Name); } }
        /// <summary>
        /// Both ini files are expected under the ini subfolder, while setup.ini is looked up under
        /// bin.
        /// </summary>
        public string JadeIniPath { get { return Path.Combine(IniDirectoryPath, "jade.ini"); } }
        public string BrasaTecIniPath { get { return Path.Combine(IniDirectoryPath, "brasatec.ini"); } }
        public string SetupIniPath { get { return Path.Combine(BinDirectoryPath, "setup.ini"); } }
        /// <summary>
        /// These three are written only by SetBackupDirectory and SetupJournalStartEnd; the numbers
        /// stay 0 when no matching journal files are found.
        /// </summary>
        public int GetJournalEnd { get; private set; }
        public string GetJournalsDirectory { get; private set; }
        public int GetJournalStart { get; private set; }

        //Backup process created a file that has useful information.
        public bool HasBackupInfo { get { return IoUtil.CheckExistsFile(Path.Combine(BackupDirectoryPath, "backupinfo")); } }

        #endregion //Public Properties

        #region Public Methods

        /// <summary>
        /// The dialog starts at the assembly's directory. An empty result means the user cancelled.
        /// A path that no longer exists returns ERROR without showing a message, unlike the
        /// ERROR_MESSAGE_SHOWN results from SetBackupDirectory.
        /// </summary>
        public BackupReturnMessageBox SelectBackupDirectory()
        {
            var backupPath = IoUtilGui.BrowseForDirectory("", IoUtil.AssemblyDirectory, "Select the backup folder");

            if (string.IsNullOrEmpty(backupPath))
            {
                return BackupReturnMessageBox.CANCELLED;
            }
            if (!string.IsNullOrEmpty(backupPath) && IoUtil.CheckExistsDirectory(backupPath))
            {
                return SetBackupDirectory(backupPath);
            }

            return BackupReturnMessageBox.ERROR;
        }

        /// <summary>
        /// The missing-folder and missing-_control.dat checks each show an error and return without
        /// changing any state. The backupinfo and journals checks only collect warning text, so
        /// such a folder is still accepted.
        /// </summary>
        public BackupReturnMessageBox SetBackupDirectory(string backupPath)
        {
            if (!IoUtil.CheckExistsDirectory(backupPath))
            {
                var message = "Missing the backup folder.";
                BrasaTecMessageBox.Show(message, "Invalid Backup", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                return BackupReturnMessageBox.ERROR_MESSAGE_SHOWN;
            }
            if (!IoUtil.CheckExistsFile(Path.Combine(backupPath, "_control.dat")))
            {
                var message = "This backup folder doesn't contain a _control.dat file.";
                BrasaTecMessageBox.Show(message, "Invalid Backup", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                return BackupReturnMessageBox.ERROR_MESSAGE_SHOWN;
            }

            var message2 = "";
            if (!IoUtil.CheckExistsFile(Path.Combine(backupPath, "backupinfo")))
            {
                message2 += "This backup folder doesn't contain a backupinfo file.\r\nVerification during restore can not occur.";
            }

            var journalsDir = Path.Combine(backupPath, "journals");
            if (!IoUtil.CheckExistsDirectory(journalsDir))
            {
                // Joins the two warnings with a line break so both appear in one message box.
                if (!string.IsNullOrEmpty(message2))
                {
                    message2 += "\r\n";
                }
                message2 += "This backup is missing the backup journals sub folder.\r\nThis might be due to it being generated from an older Application.\r\nYou might get a restore error due to missing journals\r\nIt is recommended to update your Application.";
            }

            if (!string.IsNullOrEmpty(message2))
            {
                BrasaTecMessageBox.Show(message2, "Warning", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Exclamation, BrasaTecMessageBoxDefaultButton.Button1);
            }

            // State is assigned only after every blocking check has passed. The journals path is
            // stored even when that folder is missing, in which case the scan below returns at
            // once.
            BackupDirectoryPath = backupPath;
            GetJournalsDirectory = journalsDir;
            SetupJournalStartEnd();
            return BackupReturnMessageBox.OK;
        }

        #endregion //Public Methods

        #region Private Methods

        private void SetupJournalStartEnd()
        {
            if (!IoUtil.CheckExistsDirectory(GetJournalsDirectory)) return;

            var start = 0;
            var end = 0;

            // Searches all nested folders and keeps files ending in ".log" or ".lo_"; the check is
            // case-sensitive.
            var files = Directory.EnumerateFiles(GetJournalsDirectory, "*.*", SearchOption.AllDirectories)
                            .Where(s => s.EndsWith(".log") || s.EndsWith(".lo_"));

            foreach (var f in files)
            {
                var fName = Path.GetFileNameWithoutExtension(f);
                if (fName != null)
                {
                    // "db" is removed from the name without extension before the ToInt conversion,
                    // so "db12.log" yields 12. For files db5, db3 and db9, start is first set to 5
                    // and then lowered to 3, and end becomes 9.
                    var num = fName.Replace("db", "").ToInt(0);
                    // Seeds start from the first file, since taking the minimum against the
                    // initial 0 would otherwise keep it at 0.
                    if (start == 0) start = num;

                    start = Math.Min(start, num);
                    end = Math.Max(end, num);
                }
            }

            GetJournalStart = start;
            GetJournalEnd = end;
        }

        #endregion //Private Methods
    }
}
