/*
 * Reads and writes a TLS settings ini file that maps four connections (Default, JadeHttpToClient,
 * SDS, ClientToRap) to named sections, and exposes each connection's section name and its
 * UseEncryption and RequireClientAuthentication flags as change-notifying properties. The
 * parameterless constructor writes the file from a template when it is absent, appends any missing
 * standard sections, fills empty connection keys with NoSslConfiguration, and then loads
 * everything through ReloadAll. Setting a section-name property writes the [Connections] key and
 * reloads that connection's spec and flags. Setting a flag writes it into the selected section,
 * but NoSslConfiguration is never written; the user is instead asked to switch to the connection's
 * own section. The section-name fields are the shared state that every Load and Check method
 * reads, so they must be set before the flags are loaded.
 */
using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.UI;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrasaTec.Common.Settings.JADE
{
    public class JadeSsl: NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built once by the static constructor through the parameterless constructor, so the first
        /// use of the type reads, and possibly creates, the ini file at the default path.
        /// </summary>
        internal static readonly JadeSsl _instance;
        static JadeSsl()
        {
            _instance = new JadeSsl();
        }

        public static JadeSsl Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// This is a constructor for the JadeSsl settings object.  It uses the default path to retrieve a
        /// JADE ini file that follows the general structure of the JADE TLS conf specificaton.
        /// </summary>
        public JadeSsl()
            : this(JadeServerIO.GetJadeServerJadeSslIniDefaultPath)
        {
            // A missing file gets the whole template first, so EnsureJadeSslConfig then only
            // repairs files that exist but lack sections or connection keys.
            if (!IoUtil.Exists(_jadeSslIniPath)) GenerateJadeSslConfigBlank(_jadeSslIniPath);

            EnsureJadeSslConfig(_jadeSslIniPath);
            // ReloadAll has to run after the file is ensured, because it reads the [Connections]
            // keys and then each selected section.
            ReloadAll();
        }

        /// <summary>
        /// One specification per connection, each loaded from the section named for it in
        /// [Connections]. ReloadAll and the Reload methods replace these with new instances, so a
        /// reference kept elsewhere stops tracking later reloads.
        /// </summary>
        public JadeSslSpecification DefaultSpec = new JadeSslSpecification();
        public JadeSslSpecification SDSSpec = new JadeSslSpecification();
        public JadeSslSpecification JadeHttpToClientSpec = new JadeSslSpecification();
        public JadeSslSpecification ClientToRapSpec = new JadeSslSpecification();

        public CertificateDetails SDSCertificate = new CertificateDetails();
        public CertificateDetails JadeHttpToClientCertificate = new CertificateDetails();
        public CertificateDetails ClientToRapCertificate = new CertificateDetails();

        /// <summary>
        /// Section names read from the [Connections] keys, such as NoSslConfiguration or
        /// SDSConfiguration. The Load and Check methods compare them with NoSslConfiguration
        /// case-insensitively, and an absent key reads back as an empty string.
        /// </summary>
        internal string _default = string.Empty; 
        internal string _sds = string.Empty;
        internal string _jadeHttpToClient = string.Empty;
        internal string _clientToRap = string.Empty;

        /// <summary>
        /// Names of every section in the file except [Connections], rebuilt as a new list by
        /// ReloadSections.
        /// </summary>
        internal List<string> _sections = new List<string>();

        /// <summary>
        /// Only stores the path. It neither creates nor reads the file, so the properties keep
        /// their field defaults until EnsureJadeSslConfig and ReloadAll are called for this path.
        /// </summary>
        public JadeSsl(string jadeSslIniPath)
        {
            _jadeSslIniPath = jadeSslIniPath;
        }

        public string JadeSslIniPath
        {
            get { return _jadeSslIniPath; }
        }

        /// <summary>
        /// Returns the current list object; after ReloadSections, a list obtained earlier keeps its
        /// old contents.
        /// </summary>
        public List<string> SectionList
        {
            get { return _sections; }
        }

        public string DefaultSection
        {
            get { return _default; }
            set
            {
                // Returns early when CheckPropertyChanged reports no change. Otherwise the order
                // matters: the new name is written to [Connections], the spec is reloaded from
                // that section, and only then does LoadDefault re-read the flags, which raises
                // their own change events.
                if (!CheckPropertyChanged("DefaultSection", ref _default, ref value)) return;

                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyDefault, _default, _jadeSslIniPath);
                DefaultSpec.Load(ConnectionsKeyDefault, _jadeSslIniPath, _default);
                RaiseEventPropertyChanged("DefaultSection");
                LoadDefault();
            }
        }

        public string JadeHttpToClientSection
        {
            get { return _jadeHttpToClient; }
            set
            {
                // Same sequence as DefaultSection: write the [Connections] key, reload the spec
                // from the new section, then re-read the flags.
                if (!CheckPropertyChanged("JadeHttpToClientSection", ref _jadeHttpToClient, ref value)) return;

                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, _jadeHttpToClient, _jadeSslIniPath);
                JadeHttpToClientSpec.Load(ConnectionsKeyJadeHttpToClient, _jadeSslIniPath, _jadeHttpToClient);
                RaiseEventPropertyChanged("JadeHttpToClientSection");
                LoadJadeHttpToClient();
            }
        }

        public string SDSSection
        {
            get { return _sds; }
            set
            {
                // Same sequence as DefaultSection. CheckSDS relies on this to move the SDS
                // connection onto SDSConfiguration.
                if (!CheckPropertyChanged("SDSSection", ref _sds, ref value)) return;

                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeySDS, _sds, _jadeSslIniPath);
                SDSSpec.Load(ConnectionsKeySDS, _jadeSslIniPath, _sds);
                RaiseEventPropertyChanged("SDSSection");
                LoadSDS();
            }
        }

        public string ClientToRapSection
        {
            get { return _clientToRap; }
            set
            {
                // Same sequence as DefaultSection, for the ClientToRap key and its flags.
                if (!CheckPropertyChanged("ClientToRapSection", ref _clientToRap, ref value)) return;

                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyClientToRap, _clientToRap, _jadeSslIniPath);
                ClientToRapSpec.Load(ConnectionsKeyClientToRap, _jadeSslIniPath, _clientToRap);
                RaiseEventPropertyChanged("ClientToRapSection");
                LoadClientToRap();
            }
        }


        /// <summary>
        /// Section and key names used in the ini file. [Connections] holds one key per connection,
        /// and its value names the section that holds that connection's TLS settings.
        /// </summary>
        public const string ConnectionsSection = "Connections";
        public const string ConnectionsNoSslSection = "NoSslConfiguration";
        public const string ConnectionsJadeHttpToClientSection = "JadeHttpToClientConfiguration";
        public const string ConnectionsSDSSection = "SDSConfiguration";
        public const string ConnectionsClientToRapSection = "ClientToRapConfiguration";

        public const string ConnectionsKeyDefault = "Default";
        public const string ConnectionsKeyJadeHttpToClient = "JadeHttpToClient";
        public const string ConnectionsKeySDS = "SDS";
        public const string ConnectionsKeyClientToRap = "ClientToRap";
        
        // ReSharper disable InconsistentNaming

        public const string KeyUseEncryption = "UseEncryption";
        /// <summary>
        /// Keys inside a per-connection section. Both flag keys are read with false as the default
        /// when a value is absent.
        /// </summary>
        public const string KeyRequireClientAuthentication = "RequireClientAuthentication";
        public const string KeyServerCertificateToSendName = "ServerCertificateToSendName";
        public const string KeyAcceptableClientCertificateToReceiveNames = "AcceptableClientCertificateToReceiveNames";
        public const string KeyClientCertificateToSendName = "ClientCertificateToSendName";
        public const string KeyBrasaTecServerCertificateThumbprint = "BrasaTec.ServerCertificateThumbprint";
        public const string KeyBrasaTecClientCertificateThumbprint = "BrasaTec.ClientCertificateThumbprint";

        // ReSharper restore InconsistentNaming
        internal const string DefaultConnectionsSection = @"[Connections]
; Default
Default=NoSslConfiguration
; JadeHttpToClient
JadeHttpToClient=NoSslConfiguration
;JadeHttpToClient=JadeHttpToClientConfiguration
; SDS
SDS=NoSslConfiguration
;SDS=SDSConfiguration
; ClientToRap
ClientToRap=NoSslConfiguration
;ClientToRap=ClientToRapConfiguration";

        /// <summary>
        /// Templates that EnsureJadeSslConfig appends when the matching section is missing. Each
        /// mirrors the corresponding part of the blank file written by GenerateJadeSslConfigBlank.
        /// </summary>
        internal const string DefaultNoSslSection = @";No TLS
[NoSslConfiguration]
UseEncryption=false";

        /// <summary>
        /// The three connection templates turn on encryption with a server certificate only:
        /// RequireClientAuthentication is false and the certificate name keys are blank, ready to
        /// be filled in.
        /// </summary>
        internal const string DefaultJadeHttpSection = @";Using only server cert
[JadeHttpToClientConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; IIS side
ClientCertificateToSendName=
; BrasaTec Settings
";

        internal const string DefaultSDSSection = @";Using only server cert
[SDSConfiguration]
; Server
UseEncryption=true
; Primary side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Secondary side
ClientCertificateToSendName=
; BrasaTec Settings
";

        internal const string DefaultClientToRapSection = @";Using only server cert
[ClientToRapConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Client side
ClientCertificateToSendName=
; BrasaTec Settings
";

        /// <summary>
        /// The Default flags are display-only: their setters never write the file, and only
        /// LoadDefault sets them from the ini.
        /// </summary>
        internal bool _defaultUseEncryption = false;
        public bool DefaultUseEncryption
        {
            get { return _defaultUseEncryption; }
            set
            {
                if (!CheckPropertyChanged("DefaultUseEncryption", ref _defaultUseEncryption, ref value)) return;

                // Writes nothing. It shows an error naming the current section and raises the
                // change event so bound views re-read the property.
                BrasaTecMessageBox.Show("You can't edit the " + DefaultSection + " settings.", "Error", BrasaTecMessageBoxButtons.OK);
                RaiseEventPropertyChanged("DefaultUseEncryption");
            }
        }

        internal bool _defaultRequireClientAuthentication = false;
        public bool DefaultRequireClientAuthentication
        {
            get { return _defaultRequireClientAuthentication; }
            set
            {
                if (!CheckPropertyChanged("DefaultRequireClientAuthentication", ref _defaultRequireClientAuthentication, ref value)) return;

                BrasaTecMessageBox.Show("You can't edit the " + DefaultSection + " settings.", "Error", BrasaTecMessageBoxButtons.OK);
                RaiseEventPropertyChanged("DefaultRequireClientAuthentication");
            }
        }

        internal bool _sdsUseEncryption = false;
        public bool SDSUseEncryption
        {
            get { return _sdsUseEncryption; }
            set
            {
                // If the user accepts the switch away from NoSslConfiguration, CheckSDS has
                // already reloaded both flags from SDSConfiguration, so the setter returns without
                // writing. If the user declines, the next check stops the write so
                // NoSslConfiguration stays untouched.
                if (!CheckPropertyChanged("SDSUseEncryption", ref _sdsUseEncryption, ref value)) return;

                if (CheckSDS()) return;
                if (SDSSection.EqualsI(ConnectionsNoSslSection)) return;
                IniStatic.IniWriteValue(SDSSection, KeyUseEncryption, _sdsUseEncryption, _jadeSslIniPath);
                RaiseEventPropertyChanged("SDSUseEncryption");
            }
        }

        internal bool _sdsRequireClientAuthentication = false;
        public bool SDSRequireClientAuthentication
        {
            get { return _sdsRequireClientAuthentication; }
            set
            {
                if (!CheckPropertyChanged("SDSRequireClientAuthentication", ref _sdsRequireClientAuthentication, ref value)) return;

                // Same switch-or-refuse rule as SDSUseEncryption, applied to the
                // client-authentication key.
                if (CheckSDS()) return;
                if (SDSSection.EqualsI(ConnectionsNoSslSection)) return;
                IniStatic.IniWriteValue(SDSSection, KeyRequireClientAuthentication, _sdsRequireClientAuthentication, _jadeSslIniPath);
                RaiseEventPropertyChanged("SDSRequireClientAuthentication");
            }
        }

        /// <summary>
        /// Returns true only when the connection currently uses NoSslConfiguration and the user
        /// answers Yes. It then points the connection at JadeHttpToClientConfiguration, and the
        /// section setter writes [Connections], reloads the spec and reloads the flags. Returns
        /// false for any other section, or when the user answers No.
        /// </summary>
        internal bool CheckJadeHttpToClient()
        {
            if (JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection)
                && BrasaTecMessageBox.Show(
                    @"You can't edit the NoSslConfiguration settings.
Do you want to change this to JadeHttpToClientConfiguration and continue to edit",
                    "Error", BrasaTecMessageBoxButtons.YesNo) == BrasaTecDialogResult.Yes)
            {
                JadeHttpToClientSection = ConnectionsJadeHttpToClientSection;
                LoadJadeHttpToClient();
                return true;
            }
            return false;
        }

        internal bool CheckSDS()
        {
            // Same prompt-and-switch rule as CheckJadeHttpToClient, moving the SDS connection onto
            // SDSConfiguration.
            if (SDSSection.EqualsI(ConnectionsNoSslSection)
                && BrasaTecMessageBox.Show(
                    @"You can't edit the NoSslConfiguration settings.
Do you want to change this to SDSConfiguration and continue to edit",
                    "Error", BrasaTecMessageBoxButtons.YesNo) == BrasaTecDialogResult.Yes)
            {
                SDSSection = ConnectionsSDSSection;
                LoadSDS();
                return true;
            }
            return false;
        }

        internal bool CheckClientToRap()
        {
            // Same prompt-and-switch rule as CheckJadeHttpToClient, moving the ClientToRap
            // connection onto ClientToRapConfiguration.
            if (ClientToRapSection.EqualsI(ConnectionsNoSslSection)
                && BrasaTecMessageBox.Show(
                    @"You can't edit the NoSslConfiguration settings.
Do you want to change this to ClientToRapConfiguration and continue to edit",
                    "Error", BrasaTecMessageBoxButtons.YesNo) == BrasaTecDialogResult.Yes)
            {
                ClientToRapSection = ConnectionsClientToRapSection;
                LoadClientToRap();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads both flags from the selected section, using false when a key is absent.
        /// NoSslConfiguration is not read and forces both flags to false. Example:
        /// Default=SDSConfiguration with the template's UseEncryption=true and
        /// RequireClientAuthentication=false yields true and false. Change events are raised for
        /// both properties either way.
        /// </summary>
        internal void LoadDefault()
        {
            if (!DefaultSection.EqualsI(ConnectionsNoSslSection))
            {
                _defaultUseEncryption = IniStatic.IniReadValue(DefaultSection, KeyUseEncryption, false, _jadeSslIniPath);
                _defaultRequireClientAuthentication = IniStatic.IniReadValue(DefaultSection,
                                                                            KeyRequireClientAuthentication, false,
                                                                            _jadeSslIniPath);
            }
            else
            {
                _defaultUseEncryption = false;
                _defaultRequireClientAuthentication = false;
            }
            RaiseEventPropertyChanged("DefaultUseEncryption");
            RaiseEventPropertyChanged("DefaultRequireClientAuthentication");
        }

        /// <summary>
        /// Same rule as LoadDefault, applied to the SDS section and its two flags.
        /// </summary>
        internal void LoadSDS()
        {
            if (!SDSSection.EqualsI(ConnectionsNoSslSection))
            {
                _sdsUseEncryption = IniStatic.IniReadValue(SDSSection, KeyUseEncryption, false, _jadeSslIniPath);
                _sdsRequireClientAuthentication = IniStatic.IniReadValue(SDSSection,
                                                                            KeyRequireClientAuthentication, false,
                                                                            _jadeSslIniPath);
            }
            else
            {
                _sdsUseEncryption = false;
                _sdsRequireClientAuthentication = false;
            }

            RaiseEventPropertyChanged("SDSUseEncryption");
            RaiseEventPropertyChanged("SDSRequireClientAuthentication");
        }

        /// <summary>
        /// Same rule as LoadDefault, applied to the JadeHttpToClient section and its two flags.
        /// </summary>
        internal void LoadJadeHttpToClient()
        {
            if (!JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection))
            {
                _jadeHttpToClientUseEncryption = IniStatic.IniReadValue(JadeHttpToClientSection, KeyUseEncryption, false, _jadeSslIniPath);
                _jadeHttpToClientRequireClientAuthentication = IniStatic.IniReadValue(JadeHttpToClientSection,
                                                                            KeyRequireClientAuthentication, false,
                                                                            _jadeSslIniPath);
            }
            else
            {
                _jadeHttpToClientUseEncryption = false;
                _jadeHttpToClientRequireClientAuthentication = false;
            }
            RaiseEventPropertyChanged("JadeHttpToClientUseEncryption");
            RaiseEventPropertyChanged("JadeHttpToClientRequireClientAuthentication");
        }


        /// <summary>
        /// Same rule as LoadDefault, applied to the ClientToRap section and its two flags.
        /// </summary>
        internal void LoadClientToRap()
        {
            if (!ClientToRapSection.EqualsI(ConnectionsNoSslSection))
            {
                _clientToRapUseEncryption = IniStatic.IniReadValue(ClientToRapSection, KeyUseEncryption, false, _jadeSslIniPath);
                _clientToRapRequireClientAuthentication = IniStatic.IniReadValue(ClientToRapSection,
                                                                            KeyRequireClientAuthentication, false,
                                                                            _jadeSslIniPath);
            }
            else
            {
                _clientToRapUseEncryption = false;
                _clientToRapRequireClientAuthentication = false;
            }
            RaiseEventPropertyChanged("ClientToRapUseEncryption");
            RaiseEventPropertyChanged("ClientToRapRequireClientAuthentication");
        }


        /// <summary>
        /// Rebuilds all in-memory state from the file in a fixed order: section names first, then
        /// the section list, then flags and specs, because the Load methods and specs read the
        /// selected names. The name fields are set directly, so no change events fire for the
        /// section-name properties, only for the flags through the Load methods.
        /// </summary>
        public void ReloadAll()
        {
            // Only the Default key is repaired here. An empty value for any of the other three
            // keys is read as an empty string, which the Load methods do not treat as
            // NoSslConfiguration.
            if (IniStatic.IniIsEmptyValue(ConnectionsSection, ConnectionsKeyDefault, _jadeSslIniPath))
                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyDefault, ConnectionsNoSslSection,
                                        _jadeSslIniPath);

            _default = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyDefault, string.Empty, _jadeSslIniPath);
            _jadeHttpToClient = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, string.Empty, _jadeSslIniPath);
            _sds = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeySDS, string.Empty, _jadeSslIniPath);
            _clientToRap = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyClientToRap, string.Empty, _jadeSslIniPath);

            ReloadSections();

            LoadDefault();
            LoadJadeHttpToClient();
            LoadSDS();
            LoadClientToRap();
            // New spec instances replace the old ones rather than being reloaded in place.
            DefaultSpec = new JadeSslSpecification();
            DefaultSpec.Load(ConnectionsKeyDefault, _jadeSslIniPath, _default);

            JadeHttpToClientSpec = new JadeSslSpecification();
            JadeHttpToClientSpec.Load(ConnectionsKeyJadeHttpToClient, _jadeSslIniPath, _jadeHttpToClient);
            SDSSpec = new JadeSslSpecification();
            SDSSpec.Load(ConnectionsKeySDS, _jadeSslIniPath, _sds);

            ClientToRapSpec = new JadeSslSpecification();
            ClientToRapSpec.Load(ConnectionsKeyClientToRap, _jadeSslIniPath, _clientToRap);


        }


        /// <summary>
        /// Skips [Connections] case-insensitively, so the list holds only the per-connection
        /// setting sections, NoSslConfiguration included.
        /// </summary>
        public void ReloadSections()
        {
            _sections = new List<string>();

            string[] sections = IniStatic.IniGetSections(_jadeSslIniPath);
            foreach (string section in sections)
            {
                if (!section.EqualsI(ConnectionsSection)) _sections.Add(section);
            }
        }

        /// <summary>
        /// Refreshes only the JadeHttpToClient connection. It re-reads its [Connections] key, the
        /// section list, its flags and a fresh spec, and leaves the other connections as they were.
        /// </summary>
        public void ReloadJadeHttpToClient()
        {
            _jadeHttpToClient = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, string.Empty, _jadeSslIniPath);


            ReloadSections();
            LoadJadeHttpToClient();
            JadeHttpToClientSpec = new JadeSslSpecification();
            JadeHttpToClientSpec.Load(ConnectionsKeyJadeHttpToClient, _jadeSslIniPath, _jadeHttpToClient);

        }

        /// <summary>
        /// Same single-connection refresh as ReloadJadeHttpToClient, for SDS.
        /// </summary>
        public void ReloadSDS()
        {
            _sds = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeySDS, string.Empty, _jadeSslIniPath);


            ReloadSections();
            LoadSDS();
            SDSSpec = new JadeSslSpecification();
            SDSSpec.Load(ConnectionsKeySDS, _jadeSslIniPath, _sds);
        }

        /// <summary>
        /// Same single-connection refresh as ReloadJadeHttpToClient, for ClientToRap.
        /// </summary>
        public void ReloadClientToRap()
        {
            _clientToRap = IniStatic.IniReadValue(ConnectionsSection, ConnectionsKeyClientToRap, string.Empty, _jadeSslIniPath);


            ReloadSections();
            LoadClientToRap();
            ClientToRapSpec = new JadeSslSpecification();
            ClientToRapSpec.Load(ConnectionsKeyClientToRap, _jadeSslIniPath, _clientToRap);
        }

        /// <summary>
        /// Saves only the three editable connection specs. DefaultSpec is not saved here, in line
        /// with the Default setters refusing edits.
        /// </summary>
        public void SaveSettings()
        {
            JadeHttpToClientSpec.Save();
            SDSSpec.Save();
            ClientToRapSpec.Save();
        }

        internal readonly string _jadeSslIniPath;

        /// <summary>
        /// Repairs an ini file in place. For each of the five required sections that is missing
        /// (compared case-insensitively), it appends the standard template, and then it writes
        /// NoSslConfiguration into any empty [Connections] key. Example: a file holding only
        /// [Connections] and [NoSslConfiguration] gets the JadeHttpToClient, SDS and ClientToRap
        /// templates appended, in that order. Existing sections are never rewritten, so user edits
        /// survive.
        /// </summary>
        public static void EnsureJadeSslConfig(string iniPath)
        {
            EnsureDirectoryPathForFile(iniPath);

            // Grab all of the sections that are in the current SSL ini
            List<string> sections = IoUtil.CheckExistsFile(iniPath) ? IniStatic.IniGetSections(iniPath).ToList() : new List<string>();

            bool toAppend = false;
            // The leading blank lines keep the first appended header off the last line of the
            // existing text. Each template ends with two line breaks to separate it from the next.
            const string sslHeader = "\r\n\r\n";
            string contents = "";

            if (!sections.Contains(ConnectionsSection, System.StringComparer.OrdinalIgnoreCase))
            {
                toAppend = true;
                contents += DefaultConnectionsSection;
                contents += "\r\n\r\n";
            }

            if (!sections.Contains(ConnectionsNoSslSection, System.StringComparer.OrdinalIgnoreCase))
            {
                toAppend = true;
                contents += DefaultNoSslSection;
                contents += "\r\n\r\n";
            }

            if (!sections.Contains(ConnectionsJadeHttpToClientSection, System.StringComparer.OrdinalIgnoreCase))
            {
                toAppend = true;
                contents += DefaultJadeHttpSection;
                contents += "\r\n\r\n";
            }

            if (!sections.Contains(ConnectionsSDSSection, System.StringComparer.OrdinalIgnoreCase))
            {
                toAppend = true;
                contents += DefaultSDSSection;
                contents += "\r\n\r\n";
            }

            if (!sections.Contains(ConnectionsClientToRapSection, System.StringComparer.OrdinalIgnoreCase))
            {
                toAppend = true;
                contents += DefaultClientToRapSection;
                contents += "\r\n\r\n";
            }



            if (toAppend)
            File.AppendAllText(iniPath, sslHeader + contents);


            // Runs after the append, so [Connections] exists by now. Any connection key whose
            // value is empty is pointed at NoSslConfiguration.
            if (IniStatic.IniIsEmptyValue(ConnectionsSection, ConnectionsKeyDefault, iniPath))
                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyDefault, ConnectionsNoSslSection, iniPath);

            if (IniStatic.IniIsEmptyValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, iniPath))
                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyJadeHttpToClient, ConnectionsNoSslSection, iniPath);

            if (IniStatic.IniIsEmptyValue(ConnectionsSection, ConnectionsKeySDS, iniPath))
                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeySDS, ConnectionsNoSslSection, iniPath);

            if (IniStatic.IniIsEmptyValue(ConnectionsSection, ConnectionsKeyClientToRap, iniPath))
                IniStatic.IniWriteValue(ConnectionsSection, ConnectionsKeyClientToRap, ConnectionsNoSslSection, iniPath);
        }

        /// <summary>
        /// Writes the full template to iniPath: every connection on NoSslConfiguration, the three
        /// connection sections, and a commented example section. Any exception is swallowed, which
        /// can leave the file absent or partly written.
        /// </summary>
        public static void GenerateJadeSslConfigBlank(string iniPath)
        {
            try
            {
                EnsureDirectoryPathForFile(iniPath);
                string contents =
@"[Connections]
; Default
Default=NoSslConfiguration
; JadeHttpToClient
JadeHttpToClient=NoSslConfiguration
;JadeHttpToClient=JadeHttpToClientConfiguration
; SDS
SDS=NoSslConfiguration
;SDS=SDSConfiguration
; ClientToRap
ClientToRap=NoSslConfiguration
;ClientToRap=ClientToRapConfiguration


;No TLS
[NoSslConfiguration]
UseEncryption=false


;Using only server cert
[JadeHttpToClientConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; IIS side
ClientCertificateToSendName=
; BrasaTec Settings



;Using only server cert
[SDSConfiguration]
; Server
UseEncryption=true
; Primary side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Secondary side
ClientCertificateToSendName=
; BrasaTec Settings



;Using only server cert
[ClientToRapConfiguration]
; Server
UseEncryption=true
; JADE db server side
RequireClientAuthentication=false
ServerCertificateToSendName=
AcceptableClientCertificateToReceiveNames=
; Client side
ClientCertificateToSendName=
; BrasaTec Settings



; Example

;Using a pair of certs
;[ServerClientPairConfiguration]
; Server and Client
;UseEncryption=true
; JADE db server side
;RequireClientAuthentication=true
;ServerCertificateToSendName=OblaTixServer.yyyy.zzzzzz.example
;AcceptableClientCertificateToReceiveNames=OblaTixClient
; Client side
;ClientCertificateToSendName=OblaTixClient
; BrasaTec Settings
";
                // Create a file to write to.
                StreamWriter sw = new StreamWriter(iniPath);
                // The StreamWriter(path) constructor truncates an existing file, so earlier
                // contents are replaced, not appended to.
                sw.Write(contents);
                sw.Close();
            }
            catch
            {
                // Not important, just don't crash
            }
        }

        /// <summary>
        /// Creates the parent directory of a file path when it does not exist. A null parent skips
        /// creation.
        /// </summary>
        internal static void EnsureDirectoryPathForFile(string path)
        {
            string parent = IoUtil.GetParentDirectory(path);
            if (parent != null)
            {
                string directory = parent;
                if (!IoUtil.CheckExistsDirectory(directory))
                    IoUtil.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// JadeHttpToClient flag backing fields. Only LoadJadeHttpToClient sets them from the file,
        /// and only their setters write them back.
        /// </summary>
        internal bool _jadeHttpToClientUseEncryption = false;

        /// <summary>
        /// Does the client(s) for this connection require TLS (SSL) on all traffic from the iis?
        /// </summary>
        public bool JadeHttpToClientUseEncryption
        {
            get { return _jadeHttpToClientUseEncryption; }
            set
            {
                if (!CheckPropertyChanged("JadeHttpToClientUseEncryption", ref _jadeHttpToClientUseEncryption,
                                            ref value)) return;
                // Same switch-or-refuse rule as the SDS setters. Accepting the prompt reloads the
                // flags from JadeHttpToClientConfiguration and skips the write; declining leaves
                // NoSslConfiguration unwritten.
                if (CheckJadeHttpToClient()) return;
                if (JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection)) return;
                IniStatic.IniWriteValue(JadeHttpToClientSection, KeyUseEncryption, _jadeHttpToClientUseEncryption,
                                        _jadeSslIniPath);
                RaiseEventPropertyChanged("JadeHttpToClientUseEncryption");
            }
        }

        internal bool _jadeHttpToClientRequireClientAuthentication = false;

        /// <summary>
        /// Does the client(s) for this connection require TLS ClientAuth
        /// </summary>
        public bool JadeHttpToClientRequireClientAuthentication
        {
            get { return _jadeHttpToClientRequireClientAuthentication; }
            set
            {
                if (!CheckPropertyChanged("JadeHttpToClientRequireClientAuthentication", ref _jadeHttpToClientRequireClientAuthentication, ref value)) return;

                // Same switch-or-refuse rule, applied to the client-authentication key of the
                // selected section.
                if (CheckJadeHttpToClient()) return;
                if (JadeHttpToClientSection.EqualsI(ConnectionsNoSslSection)) return;
                IniStatic.IniWriteValue(JadeHttpToClientSection, KeyRequireClientAuthentication, _jadeHttpToClientRequireClientAuthentication, _jadeSslIniPath);
                RaiseEventPropertyChanged("JadeHttpToClientRequireClientAuthentication");
            }
        }

        internal bool _clientToRapUseEncryption = false;

        /// <summary>
        /// Does the client(s) for this connection require TLS (SSL) on all traffic?
        /// </summary>
        public bool ClientToRapUseEncryption
        {
            get { return _clientToRapUseEncryption; }
            set
            {
                if (!CheckPropertyChanged("ClientToRapUseEncryption", ref _clientToRapUseEncryption, ref value)) return;

                // Same switch-or-refuse rule as the SDS setters, using ClientToRapConfiguration as
                // the section to switch to.
                if (CheckClientToRap()) return;
                if (ClientToRapSection.EqualsI(ConnectionsNoSslSection)) return;
                IniStatic.IniWriteValue(ClientToRapSection, KeyUseEncryption, _clientToRapUseEncryption, _jadeSslIniPath);
                RaiseEventPropertyChanged("ClientToRapUseEncryption");
            }
        }

        internal bool _clientToRapRequireClientAuthentication = false;

        /// <summary>
        /// Does the client(s) for this connection require TLS ClientAuth
        /// </summary>
        public bool ClientToRapRequireClientAuthentication
        {
            get { return _clientToRapRequireClientAuthentication; }
            set
            {
                if (!CheckPropertyChanged("ClientToRapRequireClientAuthentication", ref _clientToRapRequireClientAuthentication, ref value)) return;

                // Same switch-or-refuse rule, applied to the ClientToRap client-authentication
                // key.
                if (CheckClientToRap()) return;
                if (ClientToRapSection.EqualsI(ConnectionsNoSslSection)) return;
                IniStatic.IniWriteValue(ClientToRapSection, KeyRequireClientAuthentication, _clientToRapRequireClientAuthentication, _jadeSslIniPath);
                RaiseEventPropertyChanged("ClientToRapRequireClientAuthentication");
            }
        }

        /// <summary>
        /// 
        /// Triggers a ui Update of the jadeSslSettings
        /// 
        /// </summary>
        public void TriggerUIUpdate()
        {
            // Copies each spec's values through the public setters. A value that differs from the
            // current flag is written to the ini, or, when the connection is on
            // NoSslConfiguration, can prompt the user to switch; equal values stop at
            // CheckPropertyChanged. The Default flags are not touched.
            JadeHttpToClientUseEncryption = JadeHttpToClientSpec.UseEncryption;
            JadeHttpToClientRequireClientAuthentication = JadeHttpToClientSpec.RequireClientAuthentication;
            SDSUseEncryption = SDSSpec.UseEncryption;
            SDSRequireClientAuthentication = SDSSpec.RequireClientAuthentication;
            ClientToRapUseEncryption = ClientToRapSpec.UseEncryption;
            ClientToRapRequireClientAuthentication = ClientToRapSpec.RequireClientAuthentication;

            // Notifies all six editable flags afterwards, so views also refresh the flags whose
            // setters returned early.
            RaisePropertyChanged();
        }

        /// <summary>
        /// 
        /// Raises Events for jadeSslSettings
        /// 
        /// </summary>
        public void RaisePropertyChanged()
        {
            // Raises change events for the six editable flags only; the Default flags and the
            // section names are not included.
            RaiseEventPropertyChanged("JadeHttpToClientUseEncryption");
            RaiseEventPropertyChanged("JadeHttpToClientRequireClientAuthentication");
            RaiseEventPropertyChanged("SDSUseEncryption");
            RaiseEventPropertyChanged("SDSRequireClientAuthentication");
            RaiseEventPropertyChanged("ClientToRapUseEncryption");
            RaiseEventPropertyChanged("ClientToRapRequireClientAuthentication");
        }
    }
}
