/*
 * Reads and maintains JADE server settings kept in ini files, and the start mode and logon account
 * of a Windows service. Server.Reload pulls schema, application, title, version, flags and node
 * name into change-notifying properties, rewrites fixed cache-coherency keys, and keeps the
 * ServerApplication1 to ServerApplication19 entries in step with an in-memory list; several
 * property setters write their new value straight back to the ini. ServerApplication parses one
 * "schema,app" entry, and ServerApplicationEqualityComparer compares entries by that text so
 * duplicates can be found. Service loads a service's current settings, keeps a snapshot of them so
 * pending edits can be detected, and SaveSettings applies the edits and reloads.
 */
using System.Collections.Generic;
using System.Linq;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.JADE;
using BrasaTec.Common.Machine;
using BrasaTec.Common.Security;
using BrasaTec.Common.Service;
using BrasaTec.Common.UI;
using BrasaTec.Common.Util;

namespace BrasaTec.Common.Settings.JADE
{
    public class Server : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built once by the static constructor; the public constructor still allows further
        /// instances, each of which reads and writes the same ini files.
        /// </summary>
        private static readonly Server _instance;

        static Server()
        {
            _instance = new Server();
        }

        public static Server Instance
        {
            get { return _instance; }
        }

        private string _version = "";

        private string _schema = "";
        private string _app = "";
        private string _title = "";

        private bool _noScheduledTasks;

        private string _nodeName = "";
        private bool _backupIndexCrosscheckDisabled;

        // These are the applications ServerApplication1 = xx,yyy  through 19
        private List<ServerApplication> _serverApplications = new List<ServerApplication>();

        public Server()
        {
            // Reload runs before the spacing updates, so its own ini writes are already present
            // when the files are respaced.
            Reload();

            IniStatic.UpdateIniSpacing(JadeServerIO.GetJadeServerIniPath);
            IniStatic.UpdateIniSpacing(JadeServerIO.GetJadeServerBrasaTecIniPath);
        }

        public void Reload()
        {
            // Read app-schema from app.ini.  This was likely pumped out by the Install Wizard, so should be correct.
            var schemaApp = IniStatic.IniReadValue("SETUP", "Schema", string.Empty, JadeServerIO.GetJadeServerSetupIniPath);
            _version = IniStatic.IniReadValue("SETUP", "Version", string.Empty, JadeServerIO.GetJadeServerSetupIniPath);

            // The first lookup is keyed on the running executable's file name; the setup ini's
            // schema is used only when that lookup yields no title.
            SchemaDetails sd = new SchemaDetails(System.IO.Path.GetFileNameWithoutExtension(Extension.ApplicationX.ExecutablePath), false);

            if (string.IsNullOrEmpty(sd.GetTitle))
            {
                // Couldn't get schema details by calling another schema, so get it ourself.  Older schemas (before 2016) didn't have these exe's present.
                sd = new SchemaDetails(schemaApp, true);
            }

            // Assigned through the properties so listeners are notified; Schema must be set before
            // NoScheduledTasks, because that flag is read from, and written back to, the section
            // named after the schema.
            Schema = sd.GetSchema;
            App = sd.GetApplication;
            Title = sd.GetTitle;

            // Reading through the setter writes the value back whenever it differs from the field,
            // so a missing key is written out as false on the first load.
            BackupIndexCrosscheckDisabled = IniStatic.IniReadValue("PersistentDb", "BackupIndexCrosscheckDisabled", false, JadeServerIO.GetJadeServerIniPath);

            // We get the NoScheduledTasks flag from the BrasaTec.ini standard ini
            NoScheduledTasks = IniStatic.IniReadValue(Schema, "NoScheduledTasks", false, JadeServerIO.GetJadeServerBrasaTecIniPath);

            // Get prefix name for services.
            NodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", JadeServerIO.GetJadeServerIniPath);

            // Set AutomaticCacheCoherency settings.  The old ones cause problems with cache coherency, leading to deadlock crash.
            IniStatic.IniWriteValue("JadeServer", "AutomaticCacheCoherency", "ServerDefault", JadeServerIO.GetJadeServerIniPath);
            // These keys are written on every Reload whatever they held before, so hand edits to
            // them do not survive the next load.
            IniStatic.IniWriteValue("JadeServer", "AutomaticCacheCoherencyDefault", "true", JadeServerIO.GetJadeServerIniPath);

            IniStatic.IniWriteValue("JadeClient", "AutomaticCacheCoherency", "ServerDefault", JadeServerIO.GetJadeServerIniPath);
            IniStatic.IniWriteValue("JadeClient", "TerminateProcessOnDisconnect", "true", JadeServerIO.GetJadeServerIniPath);

            IniStatic.IniDeleteValue("JadeServer", "NodeNameFriendly", JadeServerIO.GetJadeServerIniPath);

            // Rebuilds the list from the ini, discarding whatever the list held before.
            LoadServerApplications();

            // Needed to add the following lines because Brasatec_base was deleted from ini manually, if both were added,
            // the other entry would be duplicated. So check for duplication afterward.
            if (_serverApplications.Count == 0)
            {
                // With no entry at all the server would start nothing, so a single Brasatec_base
                // entry is written and reloaded, making the list match the ini.
                ServerApplication serverApplication = new ServerApplication("Brasatec_base,StartJadApp");
                // The ServerApplication constructor splits the text at the comma, so this adds
                // Schema "Brasatec_base" and Application "StartJadApp".
                _serverApplications.Add(serverApplication);
                SaveServerApplications();
                LoadServerApplications();
            }

            var results = _serverApplications.Distinct(new ServerApplicationEqualityComparer());
            // Distinct yields a lazy sequence rather than a list, so the ToList branch runs and
            // the result is a List<ServerApplication>.
            var brasatecServerApplications = results as IList<ServerApplication> ?? results.ToList();

            // Distinct keeps the first occurrence of each entry, compared case-insensitively on
            // "schema,app", so the deduplicated list is never longer than the one read. Example:
            // five entries with two duplicates leave three, and ServerApplication4 to
            // ServerApplication19 are deleted before the three are saved back as 1 to 3.
            if (brasatecServerApplications.Count < _serverApplications.Count)
            {
                // Clean up the empty entries from the ini
                for (int count = 19, pos = brasatecServerApplications.Count + 1; pos <= count; pos++)
                {
                    // The upper bound 19 matches the slot range LoadServerApplications reads, so
                    // every slot past the shortened list is cleared.
                    string saName = string.Format("ServerApplication{0}", pos);
                    IniStatic.IniDeleteValue("JadeServer", saName, JadeServerIO.GetJadeServerIniPath);
                }
                // The cast succeeds because ToList produced a List; the following save and load
                // write slots 1 to n and read them back.
                _serverApplications = brasatecServerApplications as List<ServerApplication>;
                SaveServerApplications();
                LoadServerApplications();
            }
        }

        /// <summary>
        /// Slots 1 to 19 are read in order and empty or missing slots are skipped, so the list
        /// holds only filled entries in slot order, for example slots 1, 2 and 5 give a three-item
        /// list.
        /// </summary>
        private void LoadServerApplications()
        {
            _serverApplications = new List<ServerApplication>();
            for (int count = 1; count <= 19; count++)
            {
                string saName = string.Format("ServerApplication{0}", count);

                string ServerApp = IniStatic.IniReadValue("JadeServer", saName, string.Empty, JadeServerIO.GetJadeServerIniPath);

                if (string.IsNullOrEmpty(ServerApp))
                {
                    continue;
                }

                var serverApplication = new ServerApplication(ServerApp);
                _serverApplications.Add(serverApplication);
            }
        }

        /// <summary>
        /// Writes the list to consecutive slots starting at 1 and deletes nothing, so when the list
        /// has shrunk, higher slots keep their old values unless the caller clears them, as Reload
        /// does.
        /// </summary>
        private void SaveServerApplications()
        {
            var appNum = 1;
            foreach (var serverApplication in _serverApplications)
            {
                IniStatic.IniWriteValue("JadeServer", string.Format("ServerApplication{0}", appNum++), serverApplication.ToString(), JadeServerIO.GetJadeServerIniPath);
            }
        }

        /// <summary>
        /// Appends at the end of the list, writes the list back and reloads it, so the in-memory
        /// list matches the ini after the call; an entry already present, compared as text by the
        /// comparer, leaves the ini untouched.
        /// </summary>
        public void EnableServerApplication(string schema, string app)
        {
            var ss = new ServerApplication(schema + "," + app);
            if (_serverApplications.Contains(ss, new ServerApplicationEqualityComparer())) // Exists in server.ini already, don't duplicate it
            {
                return;
            }
            _serverApplications.Add(ss);
            SaveServerApplications();
            LoadServerApplications();
        }

        /// <summary>
        /// Checks only the in-memory list loaded by the last Reload or Enable call; the ini is not
        /// read again here.
        /// </summary>
        public bool HasEnabledServerApplication(string schema, string app)
        {
            var ss = new ServerApplication(schema + "," + app);
            return _serverApplications.Contains(ss, new ServerApplicationEqualityComparer());
        }

        /// <summary>
        /// The setters below share one pattern: they return early unless CheckPropertyChanged
        /// reports a change, then raise PropertyChanged; Schema, Version, Title and App stay in
        /// memory only.
        /// </summary>
        public string Schema
        {
            get { return _schema; }
            set
            {
                if (!CheckPropertyChanged("Schema", ref _schema, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("Schema");
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                if (!CheckPropertyChanged("Version", ref _version, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("Version");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (!CheckPropertyChanged("Title", ref _title, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("Title");
            }
        }

        public string App
        {
            get { return _app; }
            set
            {
                if (!CheckPropertyChanged("App", ref _app, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("App");
            }
        }

        public bool NoScheduledTasks
        {
            get { return _noScheduledTasks; }
            set
            {
                // Only a real change reaches the write below, and the section written is whatever
                // Schema holds at that moment.
                if (!CheckPropertyChanged("NoScheduledTasks", ref _noScheduledTasks, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("NoScheduledTasks");
                IniStatic.IniWriteValue(Schema, "NoScheduledTasks", NoScheduledTasks, JadeServerIO.GetJadeServerBrasaTecIniPath);
            }
        }

        public bool BackupIndexCrosscheckDisabled
        {
            get { return _backupIndexCrosscheckDisabled; }
            set
            {
                if (!CheckPropertyChanged("BackupIndexCrosscheckDisabled", ref _backupIndexCrosscheckDisabled, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("BackupIndexCrosscheckDisabled");
                // The flag goes to the PersistentDb section of the server ini, the same key Reload
                // reads it from.
                IniStatic.IniWriteValue("PersistentDb", "BackupIndexCrosscheckDisabled", BackupIndexCrosscheckDisabled, JadeServerIO.GetJadeServerIniPath);
            }
        }

        public string NodeName
        {
            get { return _nodeName; }
            set
            {
                if (!CheckPropertyChanged("NodeName", ref _nodeName, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("NodeName");
                // One node name feeds four keys: the name itself, its description, the app-server
                // group name, and a fixed RunAsService value of false written together with them.
                IniStatic.IniWriteValue("JadeServer", "NodeName", NodeName, JadeServerIO.GetJadeServerIniPath);
                IniStatic.IniWriteValue("JadeServer", "NodeNameDescription", NodeName, JadeServerIO.GetJadeServerIniPath);
                IniStatic.IniWriteValue("JadeAppServer", "AppServerGroupName", NodeName, JadeServerIO.GetJadeServerIniPath);
                IniStatic.IniWriteValue("JadeAppServer", "RunAsService", "false", JadeServerIO.GetJadeServerIniPath);
            }
        }
    }

    /// <summary>
    /// Holds one "schema,app" entry; both fields are readonly, so a changed entry means a new
    /// instance.
    /// </summary>
    [System.Serializable]
    public class ServerApplication
    {
        public readonly string Schema = string.Empty;
        public readonly string Application = string.Empty;

        /// <summary>
        /// The input is split on every comma; text after a second comma is dropped, and with no
        /// comma Application stays empty, so "Brasatec_base" becomes "Brasatec_base,".
        /// </summary>
        public ServerApplication(string serverApplication)
        {
            // Split always returns at least one element, so Schema is always assigned, even when
            // the input is an empty string.
            string[] serverArray = serverApplication.Split(new[] { "," }, System.StringSplitOptions.None);
            if (serverArray.Length < 1)
            {
                return;
            }

            Schema = serverArray[0];
            if (serverArray.Length >= 2)
            {
                Application = serverArray[1];
            }
        }

        /// <summary>
        /// The same text is written to the ini and used by the comparer, so two entries are equal
        /// exactly when these strings match.
        /// </summary>
        public override string ToString()
        {
            return Schema + "," + Application;
        }
    }
    /// <summary>
    /// Used by Distinct and Contains so that entries are matched on their text rather than on
    /// object identity.
    /// </summary>
    internal class ServerApplicationEqualityComparer : IEqualityComparer<ServerApplication>
    {
        public bool Equals(ServerApplication ns1, ServerApplication ns2)
        {
            // Two nulls count as equal and a single null as unequal, so the ToString calls below
            // never see null.
            if (ns2 == null && ns1 == null)
            {
                return true;
            }

            if ((ns1 == null) | (ns2 == null))
            {
                return false;
            }

            return ns1.ToString().EqualsI(ns2.ToString());
        }

        public int GetHashCode(ServerApplication ns)
        {
            // The hash is taken on the lowercased text, so entries that differ only in letter case
            // land in the same bucket, which Distinct needs when Equals treats them as equal.
            return ns.ToString().ToLowerInvariant().GetHashCode();
        }
    }

    /// <summary>
    /// Wraps the configuration of one Windows service named at construction: edits go to the
    /// fields, the *current fields keep what was last loaded, and SaveSettings pushes the edits and
    /// reloads.
    /// </summary>
    public class Service : NotifyPropertyChangedBase
    {
        public string ErrorMessages = "";

        private readonly string _defaultlogonname = "";
        private readonly string _servicename = "";

        /// <summary>
        /// RunAsUser, RunAsUserString and the Boolean helpers all derive from this one field.
        /// </summary>
        private RunAsEnum _runasuser;

        private string _logonname = "";
        private string _logonpassword = "";
        private string _startmode = "";
        private string _startmodecurrent = "";
        private RunAsEnum _runasusercurrent;
        /// <summary>
        /// Set only while LoadSettings is inside its own SaveSettings call, so that the nested load
        /// does not start another save.
        /// </summary>
        private bool _savingChangedStartMode;

        public Service(string servicename)
        {
            _servicename = servicename;
            LoadSettings();
            // Assigned after LoadSettings, so during the first load the LogonName fallback is
            // empty; this has no effect there, because the load picks User only for a non-empty
            // name.
            _defaultlogonname = GetDefaultLogonName();
        }

        public string GetErrorMessage
        {
            get { return ErrorMessages; }
        }

        public string LogonName
        {
            get
            {
                // Built-in accounts report no logon name, and a user account with no name set
                // shows the domain prefix from GetDefaultLogonName for the user to complete.
                if (_runasuser != RunAsEnum.User)
                {
                    return string.Empty;
                }

                if (!string.IsNullOrEmpty(_logonname))
                {
                    return _logonname;
                }

                return _defaultlogonname;
            }
            set
            {
                if (!CheckPropertyChanged("LogonName", ref _logonname, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("LogonName");
            }
        }

        public string LogonNameCurrent { get; private set; }

        public string LogonPassword
        {
            get { return _logonpassword; }
            set
            {
                if (!CheckPropertyChanged("LogonPassword", ref _logonpassword, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("LogonPassword");
            }
        }

        /// <summary>
        /// True when the run-as type or the start mode differs from the last load, or, for a user
        /// account, when the name differs from the loaded one.
        /// </summary>
        public bool Revert
        {
            get
            {
                if (_runasuser != _runasusercurrent)
                {
                    return true;
                }

                if (_startmode != _startmodecurrent)
                {
                    return true;
                }

                if (!RunAsUserBoolean)
                {
                    return false;
                }

                // Compares the raw field, not the LogonName getter, so a blank name counts as a
                // change against a loaded non-empty name.
                return _logonname != LogonNameCurrent;
            }
        }

        public bool RunAsLocalSystemBoolean
        {
            get { return RunAsUserString.IsLocalSystem(); }
        }

        public bool RunAsNetworkServiceBoolean
        {
            get { return RunAsUserString.IsNetworkService(); }
        }

        public string RunAsUserString
        {
            get { return _runasuser.ToEnumName(); }
            set
            {
                string temp = _runasuser.ToEnumName();
                // The check runs on a copy of the enum's name; the field is then rebuilt from that
                // copy, and both property names are raised because either one can be bound.
                if (!CheckPropertyChanged("RunAsUserString", ref temp, ref value))
                {
                    return;
                }

                _runasuser = temp.ConvertStringToEnum<RunAsEnum>();
                RaiseEventPropertyChanged("RunAsUser");
                RaiseEventPropertyChanged("RunAsUserString");
            }
        }

        public RunAsEnum RunAsUser
        {
            get { return _runasuser; }
            set
            {
                if (!CheckPropertyChanged("RunAsUser", ref _runasuser, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("RunAsUser");
                RaiseEventPropertyChanged("RunAsUserString");
            }
        }

        public bool RunAsUserBoolean
        {
            // Any run-as value other than the two built-in accounts counts as a user account.
            get { return !RunAsLocalSystemBoolean && !RunAsNetworkServiceBoolean; }
        }

        public bool Save
        {
            get
            {
                // For a user account, Save also needs a name other than the default prefix; for
                // example, RunAsUser with the name still equal to the default prefix gives false
                // even when Revert is true.
                return RunAsUserBoolean ? (IsDefaultLogon == false) && Revert : Revert;
            }
        }

        public bool RunAsUserSavedReverted
        {
            // True for a non-default name with nothing pending.
            get { return (IsDefaultLogon == false) && (Save == false) && (Revert == false); }
        }

        public string StartMode
        {
            get { return _startmode; }
            set
            {
                if (!CheckPropertyChanged("StartMode", ref _startmode, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("StartMode");
            }
        }

        /// <summary>
        /// A DNS domain wins and gives "@" followed by it; otherwise a NetBIOS domain gives that
        /// name uppercased followed by a backslash; with neither the result is empty.
        /// </summary>
        public static string GetDefaultLogonName()
        {
            var domain = Env.GetDomain();
            var dnsdomain = Env.GetDnsDomain();

            if (!string.IsNullOrEmpty(dnsdomain))
            {
                return "@" + dnsdomain;
            }

            return string.IsNullOrEmpty(domain) ? string.Empty : (domain.ToUpperI() + "\\");
        }

        public bool IsDefaultLogon
        {
            // An empty name also counts as the default, so clearing the field is treated the same
            // as leaving the prefix.
            get { return (string.IsNullOrEmpty(_logonname) || (_logonname == GetDefaultLogonName())); }
        }

        public void LoadSettings()
        {
            // No point continuing if JADE Server is not installed.
            if (!JADEServiceStatus.Instance.Installed)
            {
                return;
            }

            var changedStartMode = false;

            // Set through the property, so listeners are notified even while loading.
            StartMode = ServiceUtil.GetServiceStartMode(_servicename);

            // If it says Automatic, make it Automatic (Delayed Start) instead.  This flag should only be honored on Vista.
            if (WindowsVersionUtil.IsVistaPlus)
            {
                // Any value starting with "Auto" other than the delayed one is switched, for
                // example "Automatic" becomes "Automatic (Delayed Start)" and is then saved below.
                if (StartMode.StartsWithI("Auto") && (!StartMode.EqualsI("Automatic (Delayed Start)")))
                {
                    StartMode = "Automatic (Delayed Start)";
                    changedStartMode = true;
                }
            }

            var name = GetLoginName();
            LogonName = name;
            // The password is never read back from the service; it is cleared on each load and
            // must be entered again before a user-account save.
            LogonPassword = string.Empty;

            // An empty account name is treated as LocalSystem.
            if (string.IsNullOrEmpty(name) || name.IsLocalSystem())
            {
                RunAsUser = RunAsEnum.LocalSystem;
            }
            else if (name.IsNetworkService())
            {
                RunAsUser = RunAsEnum.NetworkService;
            }
            else
            {
                RunAsUser = RunAsEnum.User;
            }

            // The snapshot is taken after all properties are set, so Revert and Save are false
            // right after a load.
            _startmodecurrent = StartMode;
            // Taken from the getter, so for the built-in accounts the snapshot name is empty.
            LogonNameCurrent = LogonName;
            _runasusercurrent = RunAsUser;

            if (changedStartMode && !_savingChangedStartMode)
            {
                // SaveSettings calls LoadSettings again; by then the mode reads back as delayed,
                // so changedStartMode stays false, and if setting the delayed mode fails the
                // save is not attempted again within the same call.
                _savingChangedStartMode = true;
                try
                {
                    SaveSettings();
                }
                finally
                {
                    _savingChangedStartMode = false;
                }
            }
        }

        public bool RunAsAUser
        {
            get { return _runasuser == RunAsEnum.User; }
        }

        public bool SaveSettings()
        {
            // Messages are reset on each call; the Boolean result and this text together report
            // what failed.
            ErrorMessages = string.Empty;
            var anyerror = false;

            if (ServiceUtil.ServiceIsInstalled(_servicename) == false)
            {
                ErrorMessages = "The service is not installed.";
                return false;
            }

            // Starts at the automatic value, which also covers "Automatic (Delayed Start)": that
            // mode sends 2 with the delayed flag true, "Manual" sends 3 with the flag false, and a
            // string matching no case falls back to 2.
            uint startMode = 2;
            var startModeDelayed = _startmode == "Automatic (Delayed Start)";

            switch (_startmode)
            {
                case "Automatic":
                    startMode = 2;
                    break;
                case "Manual":
                    startMode = 3;
                    break;
                case "Disabled":
                    startMode = 4;
                    break;
            }

            var err = string.Empty;

            // A failed start-mode change is recorded, but the logon change below is still
            // attempted.
            if (ServiceUtil.SetStartMode(_servicename, startMode, startModeDelayed, ref err) == false)
            {
                anyerror = true;
                ErrorMessages += "Can't change the start mode to: " + _startmode;
            }

            // The built-in accounts are given these fixed names so the comparison below can tell
            // whether the service already runs under them.
            if (_runasuser == RunAsEnum.LocalSystem)
            {
                _logonname = "LocalSystem";
            }

            if (_runasuser == RunAsEnum.NetworkService)
            {
                _logonname = "NetworkService";
            }

            // The logon is changed only when the wanted name differs from the service's current
            // one, compared with EqualsI, so saving without a logon change does not call the logon
            // setters.
            if (_logonname.EqualsI(GetLoginName()) == false)
            {
                var result = false;
                switch (RunAsUser)
                {
                    case RunAsEnum.LocalSystem:
                        result = ServiceUtil.SetLogonToLocalSystem(_servicename, ref err);
                        break;
                    case RunAsEnum.NetworkService:
                        result = ServiceUtil.SetLogonToNetworkService(_servicename, ref err);
                        break;
                    case RunAsEnum.User:
                        // For a user account the password entered since the last load is sent
                        // along with the name.
                        result = ServiceUtil.SetLogonToSpecificUser(_servicename, _logonname, _logonpassword, ref err);
                        break;
                    default:
                        // Reached only for a RunAsEnum value outside the three handled members.
                        throw new System.ArgumentOutOfRangeException();
                }

                if (result == false)
                {
                    anyerror = true;
                    ErrorMessages += "Can't change the Logon As User to " + _logonname + ".";
                }
            }

            // Reloading refreshes the snapshot from the service itself, so after a partial failure
            // Revert shows what did not take effect.
            LoadSettings();

            return (anyerror == false);
        }

        private string GetLocalSystemSidName()
        {
            // Translates the well-known LocalSystem SID into its account name as the local system
            // reports it, so the name follows the system language; Translate throws when the SID
            // cannot be mapped.
            return new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null).Translate(typeof(System.Security.Principal.NTAccount)).Value;
        }

        private string GetNetworkServiceSidName()
        {
            // Same translation for the NetworkService SID.
            return new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.NetworkServiceSid, null).Translate(typeof(System.Security.Principal.NTAccount)).Value;
        }

        // Take the short name combined with the short domain
        private string GetLoginName()
        {
            // The service's configured start name is shortened before use, so LoadSettings and
            // SaveSettings compare the same short form.
            return ServiceUtil.GetServiceStartName(_servicename).GetShortNTName();
        }
    }

    // These are local copies of PBA constants from the PaybizBase.lib
    internal static class BrasaTecJADE
    {
        /// <summary>
        /// Certificate is a compile-time constant that is copied into each caller, while the other
        /// names are static fields that are read at run time.
        /// </summary>
        public const string Certificate = "BrasaTec.Certificate";

        public static string CertificateCountryCode = "CountryCode";
        public static string CertificateOrg = "Org";
        public static string CertificateCACommonName = "CACommonName";
        public static string CertificateCertCommonName = "CertCommonName";
        public static string CertificateCertSubjectAlt = "CertSubjectAlt";
    }
}
