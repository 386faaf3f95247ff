/*
 * Loads the database-server settings from the setup, server and BrasaTec ini files into a shared
 * Server object and keeps its ServerApplication list in the numbered ServerApplicationN keys of
 * the JadeServer section. The constructor runs Reload, which derives Schema, App and Title from a
 * SchemaDetails lookup and then assigns flags and the node name through setters that write changed
 * values back to the ini files. Reload also overwrites a few cache-coherency keys and then
 * reconciles the application list. That reconciliation uses LoadServerApplications and
 * SaveServerApplications as a pair, so the list always mirrors what the file holds after each
 * change. ServerApplication parses one "schema,application" entry, and
 * ServerApplicationEqualityComparer defines when two entries count as duplicates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.JADE;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
	/// <summary>
	/// Settings for the database server: values come from the setup, server and BrasaTec ini files,
	/// and some property setters write straight back to those files.
	/// </summary>
	public class Server : NotifyPropertyChangedBase
	{
		/// <summary>
		/// Created once by the static constructor; the instance constructor is public, so any other
		/// Server built also reloads and rewrites the ini files.
		/// </summary>
		internal static readonly Server _instance;
		static Server()
		{
			_instance = new Server();
		}

		public static Server Instance
		{
			get { return _instance;}	
		}

		/// <summary>
		/// These fields start as empty strings or false, so on the first Reload a non-default value
		/// read from the ini differs from the field, and the persisting setters write it straight
		/// back.
		/// </summary>
		internal string _version = "";
		internal string _schema = "";
		internal string _app = "";
		internal string _title = "";
		internal string _nodeName = "";
		internal bool _noScheduledTasks;
		internal bool _backupIndexCrosscheckDisabled;

		/// <summary>
		/// Replaced with a new list by every LoadServerApplications call, so references held from
		/// before a reload go stale.
		/// </summary>
		internal List<ServerApplication> _serverApplications = new List<ServerApplication>();

		public Server()
		{
			Reload();
			// Runs after Reload, so it also covers the keys Reload has just written or deleted.
			IniStatic.UpdateIniSpacing(JadeServerIO.GetJadeServerIniPath);
			IniStatic.UpdateIniSpacing(JadeServerIO.GetJadeServerBrasaTecIniPath);
		}

		/// <summary>
		///     Reload settings.
		/// </summary>
		public void Reload()
		{

			// Only used as a fallback when the executable name gives no title.
			var schema = IniStatic.IniReadValue("SETUP", "Schema", string.Empty, JadeServerIO.GetJadeServerSetupIniPath);
			_version = IniStatic.IniReadValue("SETUP", "Version", string.Empty, JadeServerIO.GetJadeServerSetupIniPath);

			// The executable's file name is tried first; an empty title means it is not a known
			// schema, and the schema from the setup ini is used instead.
			var schemaDetails = 
				new SchemaDetails(Path.GetFileNameWithoutExtension(Extension.ApplicationX.ExecutablePath), false);
			if (string.IsNullOrEmpty(schemaDetails.GetTitle))
				schemaDetails = new SchemaDetails(schema, true);

			Schema = schemaDetails.GetSchema;
			App = schemaDetails.GetApplication;
			Title = schemaDetails.GetTitle;

			BackupIndexCrosscheckDisabled = IniStatic.IniReadValue<bool>("PersistentDb", "BackupIndexCrosscheckDisabled", false, JadeServerIO.GetJadeServerIniPath);
			// NoScheduledTasks is read from the section named by Schema, the same section its
			// setter writes to; Schema can come from the executable name instead of the setup ini.
			NoScheduledTasks = IniStatic.IniReadValue<bool>(Schema, "NoScheduledTasks", false, JadeServerIO.GetJadeServerBrasaTecIniPath);

			// Defaults to "JadeService". Going through the setter means that any change also
			// rewrites NodeNameDescription and AppServerGroupName and sets RunAsService to false.
			NodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", JadeServerIO.GetJadeServerIniPath);

			// Fix some settings.
			IniStatic.IniWriteValue("JadeServer", "AutomaticCacheCoherency", "ServerDefault", JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniWriteValue("JadeServer", "AutomaticCacheCoherencyDefault", "true", JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniWriteValue("JadeClient", "AutomaticCacheCoherency", "ServerDefault", JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniWriteValue("JadeClient", "TerminateProcessOnDisconnect", "true", JadeServerIO.GetJadeServerIniPath);

			IniStatic.IniDeleteValue("JadeServer", "NodeNameFriendly", JadeServerIO.GetJadeServerIniPath);

			// With no slot filled, one default entry is written to slot 1 and read back, so the
			// list is seeded rather than left empty.
			LoadServerApplications();
			if (_serverApplications.Count == 0)
			{
				var serverApplication = new ServerApplication("Brasatec_base,StartJadApp");
				_serverApplications.Add(serverApplication);
				SaveServerApplications();
				LoadServerApplications();
			}

			// Duplicates are judged on the combined "Schema,Application" text by the comparer, and
			// Distinct keeps the first occurrence. Because Distinct yields a lazy sequence rather
			// than an IList, the cast fails and ToList materializes it.
			var distinctServerApplications = _serverApplications.Distinct(new ServerApplicationEqualityComparer());
			var serverApplicationsList = distinctServerApplications as IList<ServerApplication> ?? distinctServerApplications.ToList();
			if (serverApplicationsList.Count < _serverApplications.Count)
			{
				// Remove unused entries from InI
				var i = 19;
				// Entries are saved again from slot 1, so slots above the new count would keep old
				// values; those are deleted first, up to the last slot read. For example, 5 entries
				// with 2 duplicates leave 3, and slots 4 to 19 are removed.
				for (var j = serverApplicationsList.Count + 1; j <= i; j++)
				{
					var key = string.Format("ServerApplication{0}", j);
					IniStatic.IniDeleteValue("JadeServer", key, JadeServerIO.GetJadeServerIniPath);
				}

				// The deduplicated list is then written from slot 1 and re-read, which also closes
				// any gaps.
				_serverApplications = serverApplicationsList.ToList();
				SaveServerApplications();
				LoadServerApplications();
			}
		}

		internal void LoadServerApplications()
		{
			// Reads slots 1 to 19 in order and skips empty or missing ones. Filled slots 1, 3 and
			// 7 therefore load as three entries, and saving them again packs them into slots 1 to
			// 3.
			_serverApplications = new List<ServerApplication>();
			for (var ii = 1; ii <= 19; ii++)
			{
				var key = string.Format("ServerApplication{0}", ii);
				var serverApplicationText = IniStatic.IniReadValue("JadeServer", key, string.Empty, JadeServerIO.GetJadeServerIniPath);
				if (string.IsNullOrEmpty(serverApplicationText)) continue;
				var serverApplication = new ServerApplication(serverApplicationText);
				_serverApplications.Add(serverApplication);
			}
		}

		/// <summary>
		/// Numbers entries from 1 in list order and never deletes keys. If the list is shorter than
		/// what the file holds, the higher slots keep their old text unless the caller removes
		/// them, as Reload does.
		/// </summary>
		internal void SaveServerApplications()
		{
			var i = 1;
			foreach (var serverApplication in _serverApplications)
				IniStatic.IniWriteValue("JadeServer", string.Format("ServerApplication{0}", i++), serverApplication.ToString(), JadeServerIO.GetJadeServerIniPath);
		}

		/// <summary>
		/// Does nothing if an equal entry already exists. Otherwise it appends the entry, saves and
		/// reloads, so the list reflects the file.
		/// </summary>
		public void EnableServerApplication(string schema, string app)
		{
			var serverApplication = new ServerApplication(schema + "," + app);
			if (_serverApplications.Contains(serverApplication, new ServerApplicationEqualityComparer())) return;
			_serverApplications.Add(serverApplication);
			SaveServerApplications();
			LoadServerApplications();
		}

		public bool HasEnabledServerApplication(string schema, string app)
		{
			var serverApplication = new ServerApplication(schema + "," + app);
			return _serverApplications.Contains(serverApplication, new ServerApplicationEqualityComparer());
		}

		/// <summary>
		/// Schema, Version, Title and App only raise change notifications; none of them is written
		/// back to an ini file.
		/// </summary>
		public string Schema
		{
			get { return _schema; }
			set { if (!CheckPropertyChanged("Schema", ref _schema, ref value)) return; RaiseEventPropertyChanged("Schema"); }
		}

		public string Version
		{
			get { return _version; }
			set { if (!CheckPropertyChanged("Version", ref _version, ref value)) return; RaiseEventPropertyChanged("Version"); }
		}

		public string Title
		{
			get { return _title; }
			set { if (!CheckPropertyChanged("Title", ref _title, ref value)) return; RaiseEventPropertyChanged("Title"); }
		}

		public string App
		{
			get { return _app; }
			set { if (!CheckPropertyChanged("App", ref _app, ref value)) return; RaiseEventPropertyChanged("App"); }
		}

		public bool NoScheduledTasks
		{
			get { return _noScheduledTasks; }
			set
			{
				if (!CheckPropertyChanged("NoScheduledTasks", ref _noScheduledTasks, ref value)) return;
				RaiseEventPropertyChanged("NoScheduledTasks");
				// The value is stored under the section named by the current Schema. Changing
				// Schema afterwards does not move a value that was already stored.
				IniStatic.IniWriteValue(Schema, "NoScheduledTasks", NoScheduledTasks, JadeServerIO.GetJadeServerBrasaTecIniPath);
			}
		}

		public bool BackupIndexCrosscheckDisabled
		{
			get { return _backupIndexCrosscheckDisabled; }
			set
			{
				if (!CheckPropertyChanged("BackupIndexCrosscheckDisabled", ref _backupIndexCrosscheckDisabled, ref value)) return;
				RaiseEventPropertyChanged("BackupIndexCrosscheckDisabled");
				IniStatic.IniWriteValue("PersistentDb", "BackupIndexCrosscheckDisabled", BackupIndexCrosscheckDisabled, JadeServerIO.GetJadeServerIniPath);
			}
		}

		public string NodeName
		{
			get { return _nodeName; }
			set
			{
				if (!CheckPropertyChanged("NodeName", ref _nodeName, ref value)) return;
				RaiseEventPropertyChanged("NodeName");
				IniStatic.IniWriteValue("JadeServer", "NodeName", NodeName, JadeServerIO.GetJadeServerIniPath);
				IniStatic.IniWriteValue("JadeServer", "NodeNameDescription", NodeName, JadeServerIO.GetJadeServerIniPath);
				// NodeName is also used as the app-server group name, so all of these keys change
				// together.
				IniStatic.IniWriteValue("JadeAppServer", "AppServerGroupName", NodeName, JadeServerIO.GetJadeServerIniPath);
				IniStatic.IniWriteValue("JadeAppServer", "RunAsService", "false", JadeServerIO.GetJadeServerIniPath);
			}
		}
	}

	/// <summary>
	/// Parses one "schema,application" entry. For example, "Brasatec_base,StartJadApp" gives Schema
	/// "Brasatec_base" and Application "StartJadApp". Text with no comma leaves Application empty,
	/// and anything after a second comma is dropped.
	/// </summary>
	[Serializable]
	public class ServerApplication
	{
		public readonly string Schema = string.Empty;
		public readonly string Application = string.Empty;

		public ServerApplication(string serverApplication)
		{
			var splitString = serverApplication.Split(',');
			if (splitString.Length < 1) return;
			Schema = splitString[0];
			if (splitString.Length >= 2)
				Application = splitString[1];
		}

		public override string ToString()
		{
			return Schema + "," + Application;
		}
	}

	/// <summary>
	/// Equality compares the combined "Schema,Application" text with EqualsI. The hash lowercases
	/// that text first, and two nulls count as equal.
	/// </summary>
	internal class ServerApplicationEqualityComparer : IEqualityComparer<ServerApplication>
	{
		public bool Equals(ServerApplication ns1, ServerApplication ns2)
		{
			if (ns2 == null && ns1 == null)
				return true;
			if (ns1 == null || ns2 == null)
				return false;
			return ns1.ToString().EqualsI(ns2.ToString());
		}

		public int GetHashCode(ServerApplication ns)
		{
			return ns.ToString().ToLowerInvariant().GetHashCode();
		}
	}
}
