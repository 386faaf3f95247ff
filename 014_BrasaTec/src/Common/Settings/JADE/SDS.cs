/*
 * Reads the SyncDbService settings and the ConnectionParams sections of a JADE INI file into
 * bindable properties, and answers port and connection lookups by connection name. The default
 * constructor targets the server INI path, writes defaults for four flags missing from the file,
 * then loads; the path constructor only loads. Loading derives MyName from the machine name and
 * role when none is stored, and fills in role and subrole defaults. It then builds one
 * SDSConnectionParams per [ConnectionParams.name] header found in the file. The setters for
 * MyName, SyncMode, ConnectionPollInterval and ReconnectInterval write a changed value straight
 * back to the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;
using BrasaTec.Common.Util;

namespace BrasaTec.Common.Settings.JADE
{
	public class SDS : NotifyPropertyChangedBase
	{
		/// <summary>
		/// Singleton built against the server INI path by the static constructor.
		/// </summary>
		static readonly SDS _instance;
		readonly string _jadeIniPath;
		/// <summary>
		/// Rebuilt by each LoadSettings call; GetPort and GetConnectionParam search it.
		/// </summary>
		public List<SDSConnectionParams> ConnectionParams;

		static SDS()
		{
			_instance = new SDS();
		}

		public static SDS Instance
		{
			get { return _instance; }
		}

		private string _databaseRole = "";
		private string _myName = "";
		private string _primaryName = "";
		private string _syncMode = "";
		private string _databaseSubrole = "";
		private string _maxDeferredTransactions = "";
        private int _connectionPollInterval = 30;
        private int _reconnectInterval = 300;

		/// <summary>
		/// The chained constructor sets the path and runs LoadSettings before this body runs. The
		/// body writes defaults only for keys that are empty or absent, then loads a second time.
		/// </summary>
		public SDS() : this(JadeServerIO.GetJadeServerIniPath) 
		{
			string tempValue = IniStatic.IniReadValue("SyncDbService", "AuditCauseEvents", "", this._jadeIniPath);
			if (string.IsNullOrEmpty(tempValue))
			{
				IniStatic.IniWriteValue("SyncDbService", "AuditCauseEvents", false, this._jadeIniPath);
			}
			tempValue = IniStatic.IniReadValue("SyncDbService", "JournalXferCompression", "", this._jadeIniPath);
			if (string.IsNullOrEmpty(tempValue))
			{
				IniStatic.IniWriteValue("SyncDbService", "JournalXferCompression", true, this._jadeIniPath);
			}
			tempValue = IniStatic.IniReadValue("SyncDbService", "ReadAccessDisabled", "", this._jadeIniPath);
			if (string.IsNullOrEmpty(tempValue))
			{
				IniStatic.IniWriteValue("SyncDbService", "ReadAccessDisabled", false, this._jadeIniPath);
			}
			tempValue = IniStatic.IniReadValue("SyncDbService", "TrackingDisabled", "", this._jadeIniPath);
			if (string.IsNullOrEmpty(tempValue))
			{
				IniStatic.IniWriteValue("SyncDbService", "TrackingDisabled", false, this._jadeIniPath);
			}
			LoadSettings();
		}

		public SDS(string jadeIniPath)
		{
			_jadeIniPath = jadeIniPath;
			LoadSettings();
		}

		public void LoadSettings()
		{
			// MyName is set through its setter, so a changed value, including one derived below,
			// is written back to the file, and the derivation is needed only once per file.
			MyName = IniStatic.IniReadValue("SyncDbService", "MyName", "", this._jadeIniPath);
			if (string.IsNullOrEmpty(MyName))
            {
                // With machine name "HOST.corp" the seed is "HOST"; a name whose first character
                // is the dot stays whole, because the dot index must be at least 1.
                string seed = Environment.MachineName;
                if (seed.ContainsI("."))
                {
                    int idot = seed.IndexOfI(".");
                    if (idot >= 1 && seed.Length > 1)
                    {
                        seed = seed.Substring(0, idot);
                    }
                }
                // DatabaseRole is read here so these checks see the stored role.
                this.DatabaseRole = IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", this._jadeIniPath);
                // With seed "HOST", PrimaryRole gives "PrimaryOnHOST" and SecondaryRole gives
                // "SecondaryOnHOST"; any other role leaves MyName empty, so the bare seed is used.
                if (this.IsSDSPrimary())
                {
					MyName = string.Format("PrimaryOn{0}", seed);
                }
                if (this.IsSDSSecondary())
                {
					MyName = string.Format("SecondaryOn{0}", seed);
                }
                if (string.IsNullOrEmpty(MyName))
                {
					MyName = seed;
                }
            }
			PrimaryName = IniStatic.IniReadValue("SyncDbService", "PrimaryServerName", "", this._jadeIniPath);
            this.ConnectionPollInterval = IniStatic.IniReadValue<int>("SyncDbService", "ConnectionPollInterval", 30, this._jadeIniPath);
            // "Stand Alone" and "NativeRole" are in-memory defaults only: these setters do not
            // write back, and IsSDSDatabase reads the file instead of this property.
            this.DatabaseRole = IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", this._jadeIniPath);
            if (this.DatabaseRole.Length == 0)
            {
                this.DatabaseRole = "Stand Alone";
            }
            this.DatabaseSubrole = IniStatic.IniReadValue("SyncDbService", "DatabaseSubrole", "", this._jadeIniPath);
            if (this.DatabaseSubrole.Length == 0)
            {
                this.DatabaseSubrole = "NativeRole";
            }
			this.ReconnectInterval = IniStatic.IniReadValue<int>("SyncDbService", "ReconnectInterval", 300, this._jadeIniPath);
			this.SyncMode = IniStatic.IniReadValue("SyncDbService", "SyncMode", "JournalBlockWrite", this._jadeIniPath);
			// Replaces ConnectionParams with a new list built from the file.
			LoadNetworkSettings();
		}

		public string DatabaseRole
		{
			get { return _databaseRole; }
			set {
				if (!CheckPropertyChanged("DatabaseRole", ref _databaseRole, ref value)) return;
				RaiseEventPropertyChanged("DatabaseRole");
			}
		}

		public string MyName
		{
			get { return _myName; }
			set {
				if (!CheckPropertyChanged("MyName", ref _myName, ref value)) return;
				RaiseEventPropertyChanged("MyName");
				IniStatic.IniWriteValue("SyncDbService", "MyName", _myName, _jadeIniPath); 
			}
		}

		public string PrimaryName
		{
			get { return _primaryName; }
			set {
				if (!CheckPropertyChanged("PrimaryName", ref _primaryName, ref value)) return;
				RaiseEventPropertyChanged("PrimaryName");
			}
		}

		public string SyncMode
		{
			get { return _syncMode; }
			set {
				if (!CheckPropertyChanged("SyncMode", ref _syncMode, ref value)) return;
				RaiseEventPropertyChanged("SyncMode");
				IniStatic.IniWriteValue("SyncDbService", "SyncMode", _syncMode, _jadeIniPath); 
			}
		}

        public string DatabaseSubrole
		{
			get { return _databaseSubrole; }
			set {
				if (CheckPropertyChanged("DatabaseSubrole", ref _databaseSubrole, ref value))
				{
					RaiseEventPropertyChanged("DatabaseSubrole");
				}
			}
		}

		public string MaxDeferredTransactions
		{
			get { return _maxDeferredTransactions; }
			set {
				if (!CheckPropertyChanged("MaxDeferredTransactions", ref _maxDeferredTransactions, ref value)) return;
				RaiseEventPropertyChanged("MaxDeferredTransactions");
			}
		}

		public int ConnectionPollInterval {
			get { return _connectionPollInterval; }
			set {
				if (!CheckPropertyChanged("ConnectionPollInterval", ref _connectionPollInterval, ref value)) return;
				RaiseEventPropertyChanged("ConnectionPollInterval");
				IniStatic.IniWriteValue("SyncDbService", "ConnectionPollInterval", _connectionPollInterval, _jadeIniPath); 
			}
		}

		public int ReconnectInterval {
			get { return _reconnectInterval; }
			set {
				if (!CheckPropertyChanged("ReconnectInterval", ref _reconnectInterval, ref value)) return;
				RaiseEventPropertyChanged("ReconnectInterval");
				IniStatic.IniWriteValue("SyncDbService", "ReconnectInterval", _reconnectInterval, _jadeIniPath); 
			}
		}

		/// <summary>
		/// Comparison ignores case; the "Stand Alone" default is neither primary nor secondary.
		/// </summary>
		public bool IsSDSPrimary()
		{
			return DatabaseRole.EqualsI("PrimaryRole");
		}

		public bool IsSDSSecondary()
		{
			return DatabaseRole.EqualsI("SecondaryRole");
		}

		public bool IsSDSDatabase()
		{
            // True for any non-empty stored DatabaseRole, whatever its value.
            string dbRole = IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", this._jadeIniPath);
            return (dbRole.Length > 0);
        }

		/// <summary>
		/// List connectionparam names. IE: Server, Client
		/// </summary>
		/// <returns>Connectionparam names</returns>
		private IEnumerable<string> GetConnectionParamNames()
		{
			var cpnames = new List<string>();

			try
			{
				// Scans raw lines, so section names are found without being known in advance. Any
				// exception is swallowed, and because names are added only after the whole query
				// finishes, the result is then empty.
				var lines = IoUtil.FileContentsAsStrings(_jadeIniPath, false);

				// Remove issues, keep good lines.
				var goodLines = lines
					.Select(line => line.Trim()) // Sometimes the file has leading garbage.
					.Where(lineTrimmed => lineTrimmed.StartsWithI("[ConnectionParams.") && lineTrimmed.EndsWith("]"))
					.Select(lineTrimmed => lineTrimmed.Split('.')) // [ConnectionParams.], [ConnectionParams.{connectionParam}], Sections.
					.Where(lineTrimmedParts => lineTrimmedParts.Length >= 1)
					.Select(lineTrimmedParts => lineTrimmedParts[1].Replace("]", string.Empty))
					.ToList();

				// "[ConnectionParams.Server]" yields "Server", and "[ConnectionParams.A.B]" yields
				// "A", since only the second dot-separated part is kept.
				cpnames.AddRange(goodLines);
			}
			catch { }

			return cpnames;
		}

		private void LoadNetworkSettings()
		{
			// A section header repeated in the file gives a repeated entry, and the lookups below
			// return only the first.
			ConnectionParams = new List<SDSConnectionParams>();

			foreach (var connectionName in GetConnectionParamNames())
			{
				ConnectionParams.Add(new SDSConnectionParams(connectionName, _jadeIniPath));
			}
		}

		public int GetPrimaryPort(bool local = false, bool remote = false)
		{
			return GetPort(PrimaryName, local, remote);
		}

		public int GetMyPort(bool local = false, bool remote = false)
		{
			return GetPort(MyName, local, remote);
		}

		/// <summary>
		/// Checks matching entries in order, ignoring case. With local set, the listener port is
		/// tried first; with remote set, the ServerNodeSpecifications port is tried next. The first
		/// port that parses is returned. With both flags false, no matching name, or no parseable
		/// port, the result is -1.
		/// </summary>
		public int GetPort(string connectionName, bool local = false, bool remote = false)
		{
			foreach (var connectionParam in ConnectionParams.Where(connectionParam => connectionParam.ConnectionName.EqualsI(connectionName)))
			{
				int port = -1;
				if (local && int.TryParse(connectionParam.NetworkSpecifications.Port, out port))
				{
					return port;
				}
				if (remote && int.TryParse(connectionParam.ServerNodeSpecifications.Port, out port))
				{
					return port;
				}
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
		/// Returns the first entry whose name matches ignoring case, or null; the Primary and My
		/// variants pass in PrimaryName and MyName.
		/// </summary>
		public SDSConnectionParams GetConnectionParam(string connectionName)
		{
			foreach (var connectionParam in ConnectionParams.Where(connectionParam => connectionParam.ConnectionName.EqualsI(connectionName)))
			{
				return connectionParam;
			}

			return null;
		}

	}

	[Serializable]
	public class SDSConnectionParams : NotifyPropertyChangedBase
	{
		/// <summary>
		/// The shared Instance comes from the private parameterless constructor, so its name and
		/// path are empty and AllowedHosts and both specifications are null.
		/// </summary>
		static readonly SDSConnectionParams _instance;
		internal readonly string JadeIniPath = "";
		public readonly string ConnectionName = "";
		public NetworkSpecification NetworkSpecifications;
		public NetworkSpecification ServerNodeSpecifications;
		public bool RestrictedHostAccess;
		public readonly List<KeyValuePair<string, string>> AllowedHosts;

		private SDSConnectionParams()
		{
		}

		static SDSConnectionParams()
		{
			_instance = new SDSConnectionParams();
		}

		public static SDSConnectionParams Instance
		{
			get { return _instance; }
		}

		public SDSConnectionParams(string name, string jadeIniPath)
		{
			// Path and name must be set before LoadSettings, which builds the section name from
			// the name and reads from the path.
			JadeIniPath = jadeIniPath;
			ConnectionName = name;
			AllowedHosts = new List<KeyValuePair<string, string>>();
			LoadSettings();
		}

		public void LoadSettings()
		{
			// With name "Server" the section is [ConnectionParams.Server].
			var section = "ConnectionParams." + ConnectionName;
								
			// Only NetworkSpecification1 is read, as a listener; a missing key gives type Unknown
			// with an empty Port, which GetPort skips.
			var ns = IniStatic.IniReadValue(section, "NetworkSpecification1", string.Empty, JadeIniPath);
			NetworkSpecifications = new NetworkSpecification(ns, true);
			
			RestrictedHostAccess = IniStatic.IniReadValue(section, "RestrictedHostAccess", false, JadeIniPath);

			LoadAllowedHosts(section);
			
			var sns = IniStatic.IniReadValue(section, "ServerNodeSpecifications", string.Empty, JadeIniPath);
			// Parsed as a non-listener, so "TcpIp,host,7000" fills Address and Port rather than
			// Enabled.
			ServerNodeSpecifications = new NetworkSpecification(sns, false);
		}

		public void LoadAllowedHosts(string section)
		{
			// Scans AllowedHost1 to 99 without stopping at gaps, reading "<default>" for absent
			// keys and skipping values for which IsDefault is true. The list is never cleared, so
			// each further call appends the same hosts again.
			for (int i = 1; i <= 99; i++)
			{
				var key = string.Format("AllowedHost{0}", i);
				var value = IniStatic.IniReadValue(section, key, "<default>", JadeIniPath);
				if (!value.IsDefault()) AllowedHosts.Add(new KeyValuePair<string, string>(key, value));
			}
		}

		public void SaveSettings()
		{
		}
	}
}
