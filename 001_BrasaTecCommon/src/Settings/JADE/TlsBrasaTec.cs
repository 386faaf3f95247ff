/*
 * Keeps the BrasaTecTls section of the JADE server INI file in memory as bindable properties and
 * writes each change straight back to that file. The constructor fixes the INI path and then calls
 * LoadBrasaTecTls. That method assigns every key through its property setter, so any loaded value
 * that differs from the field's starting value is also written back to the INI and raises
 * PropertyChanged. Each persisted setter runs the same sequence: CheckPropertyChanged, then
 * IniWriteValue of the field, then RaiseEventPropertyChanged. BrasaTecTlsIniVersion, compared with
 * BrasaTecTlsIniVersionConst, tells callers whether the stored layout needs migrating.
 * ServerCertificateOnlyEnabled is the only setter that writes nothing to the file.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.Settings.JADE
{
    //--------------------------------------------------------------------------
    public class TlsBrasaTec : UI.NotifyPropertyChangedBase
    {
        //----------------------------------------------------------------------
        internal static readonly TlsBrasaTec _instance = new TlsBrasaTec();

        /// <summary>
        /// The shared instance is built once through the parameterless constructor, so the first
        /// use of the class reads the INI at the default server base path and may write defaults
        /// back into it.
        /// </summary>
        public static TlsBrasaTec Instance => _instance;
        //----------------------------------------------------------------------
        internal string _caFriendlyName = "";
        /// <summary>
        /// LoadBrasaTecTls fills this field from the INI. When the CA, client or server password
        /// key is absent, it falls back to the same fixed non-empty default string, so the first
        /// load writes that default into the file.
        /// </summary>
        internal string _caPfxPassword = "";
        internal string _caThumbprint = "";

        internal string _clientFriendlyName = "";
        internal string _clientPfxPassword = "";
        internal string _clientThumbprint = "";

        /// <summary>
        /// Expected TLS settings layout number. A stored BrasaTecTlsIniVersion below this means the
        /// stored settings need migration.
        /// </summary>
        public const int BrasaTecTlsIniVersionConst = 4;
        internal bool _brasatecCustomTlsConfig;
        /// <summary>
        /// Starts at 0, which is also the read default, so a missing key leaves the field unchanged
        /// and nothing is written on load.
        /// </summary>
        internal int _brasatecTlsIniVersion;

        internal string _serverDnsAddress = "";
        internal bool _serverCertificateOnly;
        /// <summary>
        /// Held in memory only: no INI key is read or written for it, and its getter reports true
        /// whenever _serverCertificateOnly is set.
        /// </summary>
        internal bool _serverCertificateOnlyEnabled;
        internal string _serverFriendlyName = "";
        /// <summary>
        /// Loaded with the local machine name as the default, so on a machine without a
        /// ServerHostname key the first load stores that name in the INI.
        /// </summary>
        internal string _serverHostname = "";
        internal string _serverName = "";
        internal string _serverPfxPassword = "";
        internal string _serverThumbprint = "";

        /// <summary>
        /// Setters write to this path, and LoadBrasaTecTls reads from it.
        /// </summary>
        internal readonly string _jadeIniPath;
        /// <summary>
        /// Kept alongside the INI path derived from it; only the constructor uses it here.
        /// </summary>
        internal readonly string _basePath;
        internal readonly int _jadeVersion;

        //----------------------------------------------------------------------
        public TlsBrasaTec(string basePath)
        {
            _basePath = basePath;
            // This must be set before LoadBrasaTecTls runs, because both the reads and the
            // write-back in every setter use _jadeIniPath.
            _jadeIniPath = FileIO.JadeServerIO.GetJadeServerIniPathFromBase(_basePath);
            _jadeVersion = FileIO.JadeServer.JadeVersionUtil.GetJadeVersionMajor;

            // Loading runs inside the constructor, so creating an instance can already write to
            // the INI file through the setters.
            LoadBrasaTecTls();
        }

        /// <summary>
        /// Uses the default JADE server base path; this is the constructor the shared Instance goes
        /// through.
        /// </summary>
        public TlsBrasaTec() : this(FileIO.JadeServerIO.GetJadeServerBasePath) { }

        /// <summary>
        /// True when the stored version is missing or older. With no key, the value reads as 0 and
        /// 0 &lt; 4 gives true, while a stored 4 gives false.
        /// </summary>
        public bool BrasaTecTlsNeedMigration => BrasaTecTlsIniVersion < BrasaTecTlsIniVersionConst;

        //----------------------------------------------------------------------
        public void LoadBrasaTecTls()
        {
            // Initialize BrasaTecTlsIniVersion
            BrasaTecTlsIniVersion = FileIO.IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "BrasaTecTlsIniVersion", 0,
                _jadeIniPath);

            // check the BrasaTec Custom TLS flag
            BrasaTecCustomTlsConfig = FileIO.IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "BrasaTecCustomTlsConfig", false,
                _jadeIniPath);

            //------------------------------------------------------------------
            ServerCertificateOnly = FileIO.IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "ServerCertificateOnly", false,
                    _jadeIniPath);

            // Assigning through the property rather than the field is what carries a default such
            // as the machine name into the INI file. Each setter touches only its own key, so the
            // order of these loads does not change the result.
            ServerHostname = FileIO.IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "ServerHostname",
                Environment.MachineName,
                _jadeIniPath);

            // The empty default equals the field's starting value, so a missing key causes no
            // write.
            ServerDnsAddress = FileIO.IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "ServerDnsAddress", "",
                    _jadeIniPath);

            //------------------------------------------------------------------
            CaPfxPassword = LoadBrasaTecTlsValue("CaPfxPassword", "password");
            CaThumbprint = LoadBrasaTecTlsValue("CaThumbprint", "");
            CaFriendlyName = LoadBrasaTecTlsValue("CaFriendlyName", "");

            //------------------------------------------------------------------
            ClientPfxPassword = LoadBrasaTecTlsValue("ClientPfxPassword",
                "password");
            ClientThumbprint = LoadBrasaTecTlsValue("ClientThumbprint", "");
            ClientFriendlyName = LoadBrasaTecTlsValue("ClientFriendlyName", "");

            //------------------------------------------------------------------
            ServerName = LoadBrasaTecTlsValue("ServerName", "");
            ServerPfxPassword = LoadBrasaTecTlsValue("ServerPfxPassword",
                "password");
            ServerThumbprint = LoadBrasaTecTlsValue("ServerThumbprint", "");
            ServerFriendlyName = LoadBrasaTecTlsValue("ServerFriendlyName", "");
        }

        /// <summary>
        /// Reads one string value from the BrasaTecTls section, returning defaultValue when the key
        /// is absent.
        /// </summary>
        internal string LoadBrasaTecTlsValue(string key, string defaultValue)
        {
            // Every string key of this class is read from this one section and path. For example,
            // LoadBrasaTecTlsValue("ServerName", "") returns "" when the key is missing.
            return FileIO.IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls,
                key, defaultValue, _jadeIniPath);
        }

        public string CaFriendlyName
        {
            get => _caFriendlyName;
            set
            {
                // Both the field and the new value are passed by ref, and the field, not value, is
                // written next. CheckPropertyChanged must therefore store the value before
                // returning true. A false result skips both the INI write and the notification.
                if (!CheckPropertyChanged("CaFriendlyName",
                    ref _caFriendlyName, ref value)) return;

                // The INI is written on every accepted change, so the file follows the property
                // without any separate save call.
                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "CaFriendlyName", _caFriendlyName, _jadeIniPath);

                // Raised after the write, so a PropertyChanged handler that reads the INI sees the
                // new value.
                RaiseEventPropertyChanged("CaFriendlyName");
            }
        }

        public string CaPfxPassword
        {
            get => _caPfxPassword;
            set
            {
                if (!CheckPropertyChanged("CaPfxPassword",
                    ref _caPfxPassword, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "CaPfxPassword", _caPfxPassword, _jadeIniPath);

                RaiseEventPropertyChanged("CaPfxPassword");
            }
        }

        public string CaThumbprint
        {
            get => _caThumbprint;
            set
            {
                if (!CheckPropertyChanged("CaThumbprint", ref _caThumbprint,
                    ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "CaThumbprint", _caThumbprint, _jadeIniPath);

                RaiseEventPropertyChanged("CaThumbprint");
            }
        }

        public string ClientFriendlyName
        {
            get => _clientFriendlyName;
            set
            {
                if (!CheckPropertyChanged("ClientFriendlyName",
                    ref _clientFriendlyName, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ClientFriendlyName", _clientFriendlyName, _jadeIniPath);

                RaiseEventPropertyChanged("ClientFriendlyName");
            }
        }

        public string ClientPfxPassword
        {
            get => _clientPfxPassword;
            set
            {
                if (!CheckPropertyChanged("ClientPfxPassword",
                    ref _clientPfxPassword, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ClientPfxPassword", _clientPfxPassword, _jadeIniPath);

                RaiseEventPropertyChanged("ClientPfxPassword");
            }
        }

        public string ClientThumbprint
        {
            get => _clientThumbprint;
            set
            {
                if (!CheckPropertyChanged("ClientThumbprint",
                    ref _clientThumbprint, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ClientThumbprint", _clientThumbprint,
                    _jadeIniPath);

                RaiseEventPropertyChanged("ClientThumbprint");
            }
        }

        public bool ServerCertificateOnly
        {
            get => _serverCertificateOnly;
            set
            {
                if (!CheckPropertyChanged("ServerCertificateOnly",
                    ref _serverCertificateOnly, ref value))
                    return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerCertificateOnly", _serverCertificateOnly,
                    _jadeIniPath);

                RaiseEventPropertyChanged("ServerCertificateOnly");
            }
        }

        public bool ServerCertificateOnlyEnabled
        {
            // Reports true while ServerCertificateOnly is set, whatever was last assigned here.
            // For example, ServerCertificateOnly true with a stored false still reads true.
            get => _serverCertificateOnly ? true : _serverCertificateOnlyEnabled;
            set
            {
                // Only the backing flag changes; nothing is written to the INI. Changing
                // ServerCertificateOnly alters this getter's result but raises no notification for
                // this property.
                if (!CheckPropertyChanged("ServerCertificateOnlyEnabled",
                    ref _serverCertificateOnlyEnabled, ref value)) return;
                RaiseEventPropertyChanged("ServerCertificateOnlyEnabled");
            }
        }

        public string ServerDnsAddress
        {
            get => _serverDnsAddress;
            set
            {
                if (!CheckPropertyChanged("ServerDnsAddress",
                    ref _serverDnsAddress, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerDnsAddress", _serverDnsAddress, _jadeIniPath);

                RaiseEventPropertyChanged("ServerDnsAddress");
            }
        }

        public string ServerFriendlyName
        {
            get => _serverFriendlyName;
            set
            {
                if (!CheckPropertyChanged("ServerFriendlyName",
                    ref _serverFriendlyName, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerFriendlyName", _serverFriendlyName, _jadeIniPath);

                RaiseEventPropertyChanged("ServerFriendlyName");
            }
        }

        public string ServerHostname
        {
            get => _serverHostname;
            set
            {
                if (!CheckPropertyChanged("ServerHostname", ref _serverHostname,
                    ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerHostname", _serverHostname, _jadeIniPath);

                RaiseEventPropertyChanged("ServerHostname");
            }
        }

        public string ServerName
        {
            get => _serverName;
            set
            {
                if (!CheckPropertyChanged("ServerName", ref _serverName,
                    ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerName", _serverName, _jadeIniPath);

                RaiseEventPropertyChanged("ServerName");
            }
        }

        public string ServerPfxPassword
        {
            get => _serverPfxPassword;
            set
            {
                if (!CheckPropertyChanged("ServerPfxPassword",
                    ref _serverPfxPassword, ref value)) return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerPfxPassword", _serverPfxPassword, _jadeIniPath);

                RaiseEventPropertyChanged("ServerPfxPassword");
            }
        }

        public string ServerThumbprint
        {
            get => _serverThumbprint;
            set
            {
                if (!CheckPropertyChanged("ServerThumbprint",
                    ref _serverThumbprint, ref value))
                    return;

                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ServerThumbprint", _serverThumbprint, _jadeIniPath);

                RaiseEventPropertyChanged("ServerThumbprint");
            }
        }

        public bool BrasaTecCustomTlsConfig
        {
            get => _brasatecCustomTlsConfig;
            set
            {
                if (!CheckPropertyChanged("BrasaTecCustomTlsConfig",
                    ref _brasatecCustomTlsConfig, ref value))
                    return;

                // The TlsThin constructor reads this same key to decide whether to fill in the
                // default client certificate paths.
                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "BrasaTecCustomTlsConfig", _brasatecCustomTlsConfig, _jadeIniPath);

                RaiseEventPropertyChanged("BrasaTecCustomTlsConfig");
            }
        }

        /// <summary>
        /// Written back like the other settings. Raising it to BrasaTecTlsIniVersionConst makes
        /// BrasaTecTlsNeedMigration false.
        /// </summary>
        public int BrasaTecTlsIniVersion
        {
            get => _brasatecTlsIniVersion;
            set
            {
                if (!CheckPropertyChanged("BrasaTecTlsIniVersion",
                    ref _brasatecTlsIniVersion, ref value))
                    return;

                // Stored as an integer, which LoadBrasaTecTls reads back with a default of 0.
                FileIO.IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "BrasaTecTlsIniVersion",
                    _brasatecTlsIniVersion,
                    _jadeIniPath);

                RaiseEventPropertyChanged("BrasaTecTlsIniVersion");
            }
        }
    } // public class TlsBrasaTec //--------------------------------------------------

} // namespace BrasaTec.Common.Settings.JADE
