/*
 * Keeps the journal settings of the JADE server INI file, plus a retention period stored in a
 * separate BrasaTec INI file, as bindable properties that write straight back to disk. The static
 * constructor builds one shared instance through the parameterless constructor, which chains to
 * the two-path constructor, forces five persistent-database options and then reads the other
 * values through the setters. Each setter writes its value only when it changes, so there is no
 * Save step.
 */
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
  public class Journal : NotifyPropertyChangedBase
  {
    #region Static Instance
    /// <summary>
    /// Runs once, before Instance is first read, so the first access to Instance performs all the
    /// INI writes of the parameterless constructor.
    /// </summary>
    static Journal()
    {
      _instance = new Journal();
    }

    private static readonly Journal _instance;
    public static Journal Instance
    {
      get { return _instance; }
    }
    #endregion

    private readonly string _jadeIniPath = "";
    private readonly string _brasatecIniPath = "";

    /// <summary>
    /// The chained constructor sets both paths before anything below runs. Each construction by
    /// this route rewrites the five fixed values and overwrites whatever the file held for them.
    /// </summary>
    public Journal()
      : this(JadeServerIO.GetJadeServerIniPath, JadeServerIO.GetJadeServerBrasaTecIniPath)
    {
      IniStatic.IniWriteValue("PersistentDb", "EnableArchivalRecovery", "true", _jadeIniPath);
      IniStatic.IniWriteValue("PersistentDb", "EnableDeltaLogging", "true", _jadeIniPath);
      IniStatic.IniWriteValue("PersistentDb", "UseJournalDescriptions", "true", _jadeIniPath);
      IniStatic.IniWriteValue("PersistentDb", "JournalSyncStats", "true", _jadeIniPath);
      IniStatic.IniWriteValue("PersistentDb", "JournalMinSize", "0", _jadeIniPath);

      // Assigning through setters writes every value, the two directories included, back to the
      // file right away.
      JournalArchiveDirectory = IniStatic.IniReadValue("PersistentDb", "JournalArchiveDirectory", "<default>", _jadeIniPath);
      // The backing fields start empty, so any non-empty value read here counts as a change, and a
      // key missing from the file gets its default written. For example, JournalMaxSize becomes
      // "4M".
      JournalCloseAction = IniStatic.IniReadValue("PersistentDb", "JournalCloseAction", "None", _jadeIniPath);
      JournalMaxSize = IniStatic.IniReadValue("PersistentDb", "JournalMaxSize", "4M", _jadeIniPath);
      JournalRootDirectory = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", _jadeIniPath);
      JournalSwitchInterval = IniStatic.IniReadValue("PersistentDb", "JournalSwitchInterval", "120", _jadeIniPath);

      // The field starts at 4, so when the file holds 4, or ToInt returns its argument 4, the
      // setter sees no change and writes nothing; a stored 6 is written back as "6".
      WeeksToKeepJournals = IniStatic.IniReadValue("Maintenance", "KeepLogsWeeks", "4", _brasatecIniPath).ToInt(4);
    }

    /// <summary>
    /// Only stores the two paths, with nothing read or forced. The journal properties stay empty
    /// and WeeksToKeepJournals stays 4 until they are assigned.
    /// </summary>
    public Journal(string jadeIniPath, string brasatecIniPath)
    {
      _jadeIniPath = jadeIniPath;
      _brasatecIniPath = brasatecIniPath;
    }

    string _archiveDirectory = "";
    public string JournalArchiveDirectory
    {
      get { return _archiveDirectory; }
      set
      {
        if (!CheckPropertyChanged("JournalArchiveDirectory", ref _archiveDirectory, ref value)) return;
        RaiseEventPropertyChanged();
        // The file is written only after a change is detected, so assigning the same text again
        // causes no disk write.
        IniStatic.IniWriteValue("PersistentDb", "JournalArchiveDirectory", _archiveDirectory, _jadeIniPath);
      }
    }

    string _closeAction = "";
    public string JournalCloseAction
    {
      get { return _closeAction; }
      set
      {
        if (!CheckPropertyChanged("JournalCloseAction", ref _closeAction, ref value)) return;
        RaiseEventPropertyChanged();
        IniStatic.IniWriteValue("PersistentDb", "JournalCloseAction", _closeAction, _jadeIniPath);
      }
    }

    string _maxSize = "";
    public string JournalMaxSize
    {
      get { return _maxSize; }
      set
      {
        if (!CheckPropertyChanged("JournalMaxSize", ref _maxSize, ref value)) return;
        RaiseEventPropertyChanged();
        IniStatic.IniWriteValue("PersistentDb", "JournalMaxSize", _maxSize, _jadeIniPath);
      }
    }

    string _rootDirectory = "";
    public string JournalRootDirectory
    {
      get { return _rootDirectory; }
      set
      {
        if (!CheckPropertyChanged("JournalRootDirectory", ref _rootDirectory, ref value)) return;
        RaiseEventPropertyChanged();
        IniStatic.IniWriteValue("PersistentDb", "JournalRootDirectory", _rootDirectory, _jadeIniPath);
      }
    }

    string _switchInterval = "";
    public string JournalSwitchInterval
    {
      get { return _switchInterval; }
      set
      {
        if (!CheckPropertyChanged("JournalSwitchInterval", ref _switchInterval, ref value)) return;
        RaiseEventPropertyChanged();
        IniStatic.IniWriteValue("PersistentDb", "JournalSwitchInterval", _switchInterval, _jadeIniPath);
      }
    }

    /// <summary>
    /// Computed on every read from the current JournalRootDirectory and the default journals root
    /// path; nothing is cached.
    /// </summary>
    public string JournalRootDirectoryDisplay
    {
      get
      {
        return JadeServerIO.CollapsePath(JournalRootDirectory, JadeServerIO.GetJadeServerJournalsRootPath);
      }
    }

    public string JournalArchiveDirectoryDisplay
    {
      get
      {
        return JadeServerIO.CollapsePath(JournalArchiveDirectory, JadeServerIO.GetJadeServerJournalsArchivePath);
      }
    }

    #region Maintenance Settings

    int _weeksToKeepJournals = 4;
    public int WeeksToKeepJournals
    {
      get { return _weeksToKeepJournals; }
      set
      {
        if (!CheckPropertyChanged("WeeksToKeepJournals", ref _weeksToKeepJournals, ref value)) return;
        RaiseEventPropertyChanged();
        // Stored as decimal text, the form the constructor reads back with ToInt.
        IniStatic.IniWriteValue("Maintenance", "KeepLogsWeeks", string.Format("{0}", _weeksToKeepJournals), _brasatecIniPath);
      }
    }

    #endregion

  }
}
