/*
 * Binding source for the database restore status view. Most properties read straight through to
 * the backup and the target system, and the six comparison strings are plain auto-properties, so
 * none of them raise change notifications when values change. Callers first update the underlying
 * objects or strings, then call UpdateBackupDetails, which raises notifications for the backup
 * values and then the target ones. UpdateTargetDetails can be called alone when only the target
 * changed.
 */
#region

using BrasaTec.Common.DatabaseRestore;
using BrasaTec.Common.UI;

#endregion

namespace BrasaTec.UI
{
    public class StatusDatabaseRestoreForm : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Plain fields rather than properties, so they raise no notifications; this class neither
        /// reads nor writes them.
        /// </summary>
        public bool KeepIniJade;
        public bool KeepIniBrasaTec;
        public bool KeepXml;

        private readonly Backup _backup;
        private readonly JadeSystem _targetJadeSystem;

        /// <summary>
        /// All six comparison strings start as empty strings rather than null.
        /// </summary>
        public StatusDatabaseRestoreForm(ref Backup backup, ref JadeSystem targetJadeSystem)
        {
            _backup = backup;
            _targetJadeSystem = targetJadeSystem;
            BackupBasePortDisplay = "";
            BackupAppServersDisplay = "";
            BackupServiceNameDisplay = "";
            BackupBasePort = "";
            BackupAppServers = "";
            BackupServiceName = "";
        }

        #region Backup

        /// <summary>
        /// Each getter reads the current value from the backup or target on every access, so
        /// raising notifications is enough for bindings to pick up changes.
        /// </summary>
        public string BackupPath
        {
            get { return _backup.BackupDirectoryPath; }
        }

        public string TargetPath
        {
            get { return _targetJadeSystem.BasePath; }
        }

        public bool HasBackupDatabase
        {
            get { return _backup.HasBinDirectory; }
        }

        public bool HasBackupJournals
        {
            get { return _backup.HasJournalsDirectory; }
        }

        public bool HasBackupBin
        {
            get { return _backup.HasBinDirectory; }
        }

        public bool HasBackupThin32
        {
            get { return _backup.HasThin32Directory; }
        }

        public bool HasBackupThin64
        {
            get { return _backup.HasThin64Directory; }
        }

        public bool HasBackupIni
        {
            get { return _backup.HasIniDirectory; }
        }

        public bool HasBackupIcons
        {
            get { return _backup.HasIconsDirectory; }
        }

        public bool BackupHasJadeIni
        {
            get { return _backup.HasJadeIni; }
        }

        public bool TargetHasJadeIni
        {
            get { return _targetJadeSystem.HasJadeIni; }
        }

        public string TargetDetails
        {
            get { return GetTargetDetails(); }
        }

        /// <summary>
        /// Notification names must match the property names exactly, or bound controls will not
        /// re-read them.
        /// </summary>
        public void UpdateTargetDetails()
        {
            RaiseEventPropertyChanged("TargetPath");
            RaiseEventPropertyChanged("TargetHasJadeIni");
            RaiseEventPropertyChanged("TargetDetails");
        }

        private string GetTargetDetails()
        {
            var targetBackupInfo = "";
            var targetAppServerInfo = "";
            var targetServicesInfo = "";

            return targetBackupInfo + "\r\n" + targetAppServerInfo + "\r\n" + targetServicesInfo + "\r\n";
        }

        #endregion
        #region Values for comparison

        /// <summary>
        /// Display and raw values are kept as separate strings. Setting either raises nothing until
        /// UpdateBackupDetails is called.
        /// </summary>
        public string BackupBasePortDisplay { get; set; }
        public string BackupAppServersDisplay { get; set; }
        public string BackupServiceNameDisplay { get; set; }

        public string BackupBasePort { get; set; }
        public string BackupAppServers { get; set; }
        public string BackupServiceName { get; set; }

        /// <summary>
        /// Ends with UpdateTargetDetails, so a backup refresh also refreshes all three target
        /// properties.
        /// </summary>
        public void UpdateBackupDetails()
        {
            RaiseEventPropertyChanged("BackupPath");
            RaiseEventPropertyChanged("HasBackupDatabase");
            RaiseEventPropertyChanged("HasBackupJournals");
            RaiseEventPropertyChanged("HasBackupBin");
            RaiseEventPropertyChanged("HasBackupThin32");
            RaiseEventPropertyChanged("HasBackupThin64");
            RaiseEventPropertyChanged("HasBackupIni");
            RaiseEventPropertyChanged("HasBackupIcons");

            RaiseEventPropertyChanged("BackupBasePortDisplay");
            RaiseEventPropertyChanged("BackupAppServersDisplay");
            RaiseEventPropertyChanged("BackupServiceNameDisplay");

            RaiseEventPropertyChanged("BackupBasePort");
            RaiseEventPropertyChanged("BackupAppServers");
            RaiseEventPropertyChanged("BackupServiceName");

            UpdateTargetDetails();
        }

        #endregion
    }
}
