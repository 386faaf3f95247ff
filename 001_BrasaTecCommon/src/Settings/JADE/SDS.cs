/*
 * Loads the SyncDbService section of a JADE INI file into change-notifying properties, and the
 * ConnectionParams.* sections into SDSConnectionParams objects. It then looks up connections and
 * their ports by name. The parameterless constructor targets the server INI path and chains to the
 * path constructor, which loads once; it then writes defaults for four audit and tracking keys if
 * absent and loads again. The setters of MyName, SyncMode and the three integer settings write
 * back to the file when the value changes, so loading can itself persist values such as a derived
 * MyName.
 */
using System.Collections.Generic;
using System.Linq;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public class SDS : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built in the static constructor, so the first use of the type reads, and may write, the
        /// server INI file.
        /// </summary>
        internal static readonly SDS _instance;
        /// <summary>
        /// Fixed at construction; every read and write in this class goes to this file.
        /// </summary>
        internal readonly string _jadeIniPath;

        static SDS()
        {
            _instance = new SDS();
        }

        public static SDS Instance => _instance;

        public SDS() : this(JadeServerIO.GetJadeServerIniPath)
        {
            // Each key is written only when it is missing or empty, leaving existing settings as
            // they are.
            if (string.IsNullOrEmpty(IniStatic.IniReadValue("SyncDbService", "AuditCauseEvents", "", _jadeIniPath)))
                IniStatic.IniWriteValue("SyncDbService", "AuditCauseEvents", false, _jadeIniPath);
            if (string.IsNullOrEmpty(IniStatic.IniReadValue("SyncDbService", "JournalXferCompression", "", _jadeIniPath)))
                IniStatic.IniWriteValue("SyncDbService", "JournalXferCompression", true, _jadeIniPath);
            if (string.IsNullOrEmpty(IniStatic.IniReadValue("SyncDbService", "ReadAccessDisabled", "", _jadeIniPath)))
                IniStatic.IniWriteValue("SyncDbService", "ReadAccessDisabled", false, _jadeIniPath);
            if (string.IsNullOrEmpty(IniStatic.IniReadValue("SyncDbService", "TrackingDisabled", "", _jadeIniPath)))
                IniStatic.IniWriteValue("SyncDbService", "TrackingDisabled", false, _jadeIniPath);
            LoadSettings();
        }

        internal string _databaseRole = "";
        internal string _myName = "";
        internal string _primaryName = "";
        internal string _syncMode = "";
        internal string _databaseSubrole = "";
        /// <summary>
        /// These initial values match the defaults that LoadSettings passes to IniReadValue.
        /// </summary>
        internal int _maxDeferredTransactions = 300;
        internal int _connectionPollInterval = 30;
        internal int _reconnectInterval = 300;

        public List<SDSConnectionParams> ConnectionParams = new List<SDSConnectionParams>();

        public SDS(string jadeIniPath)
        {
            _jadeIniPath = jadeIniPath;
            LoadSettings();
        }

        public void LoadSettings()
        {
            DatabaseRole = IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", _jadeIniPath);
            // An empty role is shown as Stand Alone. IsSDSDatabase reads the file instead, so this
            // substitute is not mistaken for a real role.
            if (DatabaseRole.Length == 0)
                DatabaseRole = "Stand Alone";
            MyName = IniStatic.IniReadValue("SyncDbService", "MyName", "", _jadeIniPath);
            // Without a stored MyName, one is derived from the machine name and, through the
            // setter, written to the file.
            if (string.IsNullOrEmpty(MyName))
            {
                var nodeName = System.Environment.MachineName;
                if (nodeName.ContainsI("."))
                {
                    var ndx = nodeName.IndexOfI(".");
                    // Text before the first dot is kept only when the dot is not the first
                    // character, so NODE1.LAN becomes NODE1.
                    if (ndx >= 1)
                        if (nodeName.Length > 1)
                            nodeName = nodeName.Substring(0, ndx);
                }
                // Relies on DatabaseRole being loaded first: PrimaryRole gives PrimaryOnNODE1,
                // SecondaryRole gives SecondaryOnNODE1, and any other role gives the bare name.
                if (IsSDSPrimary())
                    MyName = "PrimaryOn" + nodeName;
                if (IsSDSSecondary())
                    MyName = "SecondaryOn" + nodeName;
                if (string.IsNullOrEmpty(MyName))
                    MyName = nodeName;
            }
            PrimaryName = IniStatic.IniReadValue("SyncDbService", "PrimaryServerName", "", _jadeIniPath);
            ConnectionPollInterval = IniStatic.IniReadValue<int>("SyncDbService", "ConnectionPollInterval", 30, _jadeIniPath);
            DatabaseSubrole = IniStatic.IniReadValue("SyncDbService", "DatabaseSubrole", "", _jadeIniPath);
            if (DatabaseSubrole.Length == 0)
                DatabaseSubrole = "NativeRole";
            MaxDeferredTransactions = IniStatic.IniReadValue<int>("SyncDbService", "MaxDeferredTransactions", 300, _jadeIniPath);
            ReconnectInterval = IniStatic.IniReadValue<int>("SyncDbService", "ReconnectInterval", 300, _jadeIniPath);
            // Network settings are loaded last, replacing ConnectionParams with a new list.
            SyncMode = IniStatic.IniReadValue("SyncDbService", "SyncMode", "JournalBlockWrite", _jadeIniPath);
            LoadNetworkSettings();
        }

        public string DatabaseRole
        {
            get => _databaseRole;
            set
            {
                if (CheckPropertyChanged("DatabaseRole", ref _databaseRole, ref value))
                    RaiseEventPropertyChanged("DatabaseRole");
            }
        }

        public string MyName
        {
            get => _myName;
            set
            {
                if (CheckPropertyChanged("MyName", ref _myName, ref value))
                {
                    RaiseEventPropertyChanged("MyName");
                    // Written after the change event, so handlers run before the file holds the
                    // new value.
                    IniStatic.IniWriteValue("SyncDbService", "MyName", _myName, _jadeIniPath);
                }
            }
        }

        public string PrimaryName
        {
            get => _primaryName;
            set
            {
                if (CheckPropertyChanged("PrimaryName", ref _primaryName, ref value))
                    RaiseEventPropertyChanged("PrimaryName");
            }
        }

        public string SyncMode
        {
            get => _syncMode;
            set
            {
                if (CheckPropertyChanged("SyncMode", ref _syncMode, ref value))
                {
                    RaiseEventPropertyChanged("SyncMode");
                    IniStatic.IniWriteValue("SyncDbService", "SyncMode", _syncMode, _jadeIniPath);
                }
            }
        }

        public string DatabaseSubrole
        {
            get => _databaseSubrole;
            set
            {
                if (CheckPropertyChanged("DatabaseSubrole", ref _databaseSubrole, ref value))
                    RaiseEventPropertyChanged("DatabaseSubrole");
            }
        }

        public int MaxDeferredTransactions
        {
            get => _maxDeferredTransactions;
            set
            {
                if (CheckPropertyChanged("MaxDeferredTransactions", ref _maxDeferredTransactions, ref value))
                {
                    RaiseEventPropertyChanged("MaxDeferredTransactions");
                    IniStatic.IniWriteValue<int>("SyncDbService", "MaxDeferredTransactions", _maxDeferredTransactions, _jadeIniPath);
                }
            }
        }

        public int ConnectionPollInterval
        {
            get => _connectionPollInterval;
            set
            {
                if (CheckPropertyChanged("ConnectionPollInterval", ref _connectionPollInterval, ref value))
                {
                    RaiseEventPropertyChanged("ConnectionPollInterval");
                    IniStatic.IniWriteValue<int>("SyncDbService", "ConnectionPollInterval", _connectionPollInterval, _jadeIniPath);
                }
            }
        }

        public int ReconnectInterval
        {
            get => _reconnectInterval;
            set
            {
                if (CheckPropertyChanged("ReconnectInterval", ref _reconnectInterval, ref value))
                {
                    RaiseEventPropertyChanged("ReconnectInterval");
                    IniStatic.IniWriteValue<int>("SyncDbService", "ReconnectInterval", _reconnectInterval, _jadeIniPath);
                }
            }
        }

        public bool IsSDSPrimary()
        {
            return (DatabaseRole.EqualsI("PrimaryRole"));
        }

        public bool IsSDSSecondary()
        {
            return (DatabaseRole.EqualsI("SecondaryRole"));
        }

        /// <summary>
        /// Reads the file rather than DatabaseRole, which is never empty after loading.
        /// </summary>
        public bool IsSDSDatabase()
        {
            return IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", _jadeIniPath).Length > 0;
        }

        internal IEnumerable<string> GetConnectionParamNames()
        {
            var result = new List<string>();
            // Any exception while reading, such as one from a missing file, is swallowed rather
            // than rethrown.
            try
            {
                // Only header lines of the form [ConnectionParams.NAME] count, so
                // [ConnectionParams.PrimaryOnNODE1] yields PrimaryOnNODE1. Because the header
                // prefix contains a dot, the split always has a second part, and a name containing
                // further dots keeps only its first segment.
                var linesAsString = IoUtil.FileContentsAsStrings(_jadeIniPath, false);
                result.AddRange(linesAsString
                    .Select(line => line.Trim())
                    .Where(lineTrimmed => lineTrimmed.StartsWithI("[ConnectionParams.") && lineTrimmed.EndsWith("]"))
                    .Select(lineTrimmed => lineTrimmed.Split(new[] { "." }, System.StringSplitOptions.None))
                    .Where(lineTrimmedParts => lineTrimmedParts.Length >= 1)
                    .Select(lineTrimmedParts => lineTrimmedParts[1].Replace("]", string.Empty)));
            }
            catch
            {
                // ignored
            }
            return result;
        }

        internal void LoadNetworkSettings()
        {
            // A fresh list is built each time, so repeated loads do not duplicate entries.
            ConnectionParams = new List<SDSConnectionParams>();
            var connectionParamNames = GetConnectionParamNames();
            foreach (var connectionParamName in connectionParamNames)
                ConnectionParams.Add(new SDSConnectionParams(connectionParamName, _jadeIniPath));
        }

        /// <summary>
        /// Both flags default to false, so a call with neither returns -1.
        /// </summary>
        public int GetPrimaryPort(bool local = false, bool remote = false)
        {
            return GetPort(PrimaryName, local, remote);
        }

        public int GetMyPort(bool local = false, bool remote = false)
        {
            return GetPort(MyName, local, remote);
        }

        /// <summary>
        /// Checks every connection whose name matches, ignoring case. local reads the listener
        /// spec's port and remote the server-node spec's port; local wins when both are set and
        /// parse. Returns -1 when nothing matches, neither flag is set or no port parses, as with
        /// an empty or non-TCP spec.
        /// </summary>
        public int GetPort(string connectionName, bool local = false, bool remote = false)
        {
            foreach (var connectionParam in ConnectionParams.Where(connectionParam => connectionParam.ConnectionName.EqualsI(connectionName)))
            {
                int port;
                if (local)
                    if (int.TryParse(connectionParam.NetworkSpecifications.Port, out port))
                        return port;
                if (remote)
                    if (int.TryParse(connectionParam.ServerNodeSpecifications.Port, out port))
                        return port;
            }
            return -1;
        }

        public SDSConnectionParams GetPrimaryConnectionParam()
        {
            return GetConnectionParam(PrimaryName);
        }

        public SDSConnectionParams GetMyConnectionParam()
        {
            return GetConnectionParam(MyName);
        }

        /// <summary>
        /// Returns the first case-insensitive name match, or null when none exists.
        /// GetPrimaryConnectionParam and GetMyConnectionParam depend on PrimaryName and MyName
        /// having been loaded.
        /// </summary>
        public SDSConnectionParams GetConnectionParam(string connectionName)
        {
            foreach (var connectionParam in ConnectionParams.Where(connectionParam => connectionParam.ConnectionName.EqualsI(connectionName)))
                return connectionParam;
            return null;
        }
    }
}
