/*
 * Holds the server's journal settings as bindable properties that write themselves to INI files as
 * they change. The single shared Instance is built by the static constructor through the
 * parameterless constructor. That constructor first forces five fixed PersistentDb values into the
 * server file, then loads each setting through its setter, so any value that is read or defaulted
 * is written straight back. The two-path constructor only records the file paths and loads
 * nothing. The two Display properties pass the stored directories, together with the server's
 * journal root and archive paths, to CollapsePath.
 */
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings.JADE
{
    using BrasaTec.Common.UI;

    /// <summary>
    /// Journal settings split over two INI files. Retention weeks go to the BrasaTec file and every
    /// other value goes to the server file.
    /// </summary>
    public class Journal : NotifyPropertyChangedBase
    {
        internal readonly string _jadeIniPath = "";
        internal readonly string _brasatecIniPath = "";

        internal string _archiveDirectory = "";
        internal string _closeAction = "";
        internal string _maxSize = "";
        internal string _rootDirectory = "";
        internal string _switchInterval = "";
        internal int _weeksToKeepJournals = 4;

        /// <summary>
        /// Created once by the static constructor, so the first use of the Journal type runs the
        /// parameterless constructor and, with it, all of the INI writes there.
        /// </summary>
        internal static readonly Journal _instance;
        static Journal()
        {
            _instance = new Journal();
        }

        public static Journal Instance => _instance;

        /// <summary>
        /// Chaining to the two-path constructor sets both paths before this body runs, so every
        /// read and write below goes to the files it names.
        /// </summary>
        public Journal()
            : this(JadeServerIO.GetJadeServerIniPath, JadeServerIO.GetJadeServerBrasaTecIniPath)
        {
            // These five keys are written unconditionally on each construction, replacing whatever
            // the file held for them.
            IniStatic.IniWriteValue("PersistentDb", "EnableArchivalRecovery", "true", _jadeIniPath);
            IniStatic.IniWriteValue("PersistentDb", "EnableDeltaLogging", "true", _jadeIniPath);
            IniStatic.IniWriteValue("PersistentDb", "UseJournalDescriptions", "true", _jadeIniPath);
            IniStatic.IniWriteValue("PersistentDb", "JournalSyncStats", "true", _jadeIniPath);
            IniStatic.IniWriteValue("PersistentDb", "JournalMinSize", "0", _jadeIniPath);

            // The two directory setters write to disk as well, so a missing directory key is
            // written out as "<default>".
            JournalArchiveDirectory = IniStatic.IniReadValue("PersistentDb", "JournalArchiveDirectory", "<default>", _jadeIniPath);
            // The remaining three settings behave the same way. Their fields start empty, so any
            // non-empty value read here counts as a change and is written back; for example, a
            // missing JournalMaxSize becomes "4M" in the file.
            JournalCloseAction = IniStatic.IniReadValue("PersistentDb", "JournalCloseAction", "None", _jadeIniPath);
            JournalMaxSize = IniStatic.IniReadValue("PersistentDb", "JournalMaxSize", "4M", _jadeIniPath);
            JournalRootDirectory = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", _jadeIniPath);
            JournalSwitchInterval = IniStatic.IniReadValue("PersistentDb", "JournalSwitchInterval", "120", _jadeIniPath);

            // A value that is missing or not numeric gives 4 weeks. The result goes through the
            // setter, so it is written to the BrasaTec file only when it differs from the field's
            // starting value of 4.
            WeeksToKeepJournals = IniStatic.IniReadValue("Maintenance", "KeepLogsWeeks", "4", _brasatecIniPath).ToInt(4);
        }

        /// <summary>
        /// Stores the two paths and nothing else. No value is read or written, so the properties
        /// keep their starting values, empty strings and 4 weeks, until they are set.
        /// </summary>
        public Journal(string jadeIniPath, string brasatecIniPath)
        {
            _jadeIniPath = jadeIniPath;
            _brasatecIniPath = brasatecIniPath;
        }

        /// <summary>
        /// Changes here are raised and written to the server INI file, like the other PersistentDb
        /// settings.
        /// </summary>
        public string JournalArchiveDirectory
        {
            get => _archiveDirectory;
            set
            {
                // Only a real change goes further. The event is raised first, then the new value
                // is written to the PersistentDb section of the server file, so there is no
                // separate save step. The other PersistentDb setters below follow the same order.
                if (!CheckPropertyChanged("JournalArchiveDirectory", ref _archiveDirectory, ref value)) return;

                RaiseEventPropertyChanged("JournalArchiveDirectory");
                IniStatic.IniWriteValue("PersistentDb", "JournalArchiveDirectory", _archiveDirectory, _jadeIniPath);
            }
        }

        public string JournalCloseAction
        {
            get => _closeAction;
            set
            {
                if (!CheckPropertyChanged("JournalCloseAction", ref _closeAction, ref value)) return;

                RaiseEventPropertyChanged("JournalCloseAction");
                IniStatic.IniWriteValue("PersistentDb", "JournalCloseAction", _closeAction, _jadeIniPath);
            }
        }

        public string JournalMaxSize
        {
            get => _maxSize;
            set
            {
                if (!CheckPropertyChanged("JournalMaxSize", ref _maxSize, ref value)) return;

                RaiseEventPropertyChanged("JournalMaxSize");
                IniStatic.IniWriteValue("PersistentDb", "JournalMaxSize", _maxSize, _jadeIniPath);
            }
        }

        public string JournalRootDirectory
        {
            get => _rootDirectory;
            set
            {
                if (!CheckPropertyChanged("JournalRootDirectory", ref _rootDirectory, ref value)) return;

                RaiseEventPropertyChanged("JournalRootDirectory");
                IniStatic.IniWriteValue("PersistentDb", "JournalRootDirectory", _rootDirectory, _jadeIniPath);
            }
        }

        public string JournalSwitchInterval
        {
            get => _switchInterval;
            set
            {
                if (!CheckPropertyChanged("JournalSwitchInterval", ref _switchInterval, ref value)) return;

                RaiseEventPropertyChanged("JournalSwitchInterval");
                IniStatic.IniWriteValue("PersistentDb", "JournalSwitchInterval", _switchInterval, _jadeIniPath);
            }
        }

        public string JournalRootDirectoryDisplay => JadeServerIO.CollapsePath(JournalRootDirectory, JadeServerIO.GetJadeServerJournalsRootPath);

        public string JournalArchiveDirectoryDisplay => JadeServerIO.CollapsePath(JournalArchiveDirectory, JadeServerIO.GetJadeServerJournalsArchivePath);

        public int WeeksToKeepJournals
        {
            get => _weeksToKeepJournals;
            set
            {
                if (!CheckPropertyChanged("WeeksToKeepJournals", ref _weeksToKeepJournals, ref value)) return;

                RaiseEventPropertyChanged("WeeksToKeepJournals");
                // The weeks count is written as plain decimal text, so a value of 6 is stored as
                // "6" under KeepLogsWeeks in the Maintenance section.
                IniStatic.IniWriteValue("Maintenance", "KeepLogsWeeks", $"{_weeksToKeepJournals}", _brasatecIniPath);
            }
        }
    }
}
