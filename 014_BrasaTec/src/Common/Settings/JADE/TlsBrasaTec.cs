#region using
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;
#endregion

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>Class TlsBrasaTec.</summary>
    public class TlsBrasaTec : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Created at type load through the parameterless constructor, so first use of the class
        /// already reads the INI file and may write to it.
        /// </summary>
        private static readonly TlsBrasaTec _instance = new TlsBrasaTec();

        /// <value>The instance.</value>
        public static TlsBrasaTec Instance
        {
            get { return _instance; }
        }
        private readonly string _jadeIniPath;
        private readonly string _basePath;
        private readonly int _jadeVersion;

        // CA
        /// <value>The ca friendly name.</value>
        private string _caFriendlyName = "";

        /// <value>The ca PFX password.</value>
        private string _caPfxPassword = "";

        /// <value>The ca thumbprint.</value>
        private string _caThumbprint = "";

        // Client
        /// <value>The client friendly name.</value>
        private string _clientFriendlyName = "";

        /// <value>The client PFX password.</value>
        private string _clientPfxPassword = "";

        /// <value>The client thumbprint.</value>
        private string _clientThumbprint = "";
        /// <value>The server certificate only.</value>
        private bool _serverCertificateOnly;
        /// <value>The server certificate only enabled.</value>
        private bool _serverCertificateOnlyEnabled;

        /// <value>The server dns address.</value>
        private string _serverDnsAddress = "";

        // Server
        /// <value>The server friendly name.</value>
        private string _serverFriendlyName = "";

        /// <value>The server hostname.</value>
        private string _serverHostname = "";

        /// <value>The server name.</value>
        private string _serverName = "";

        /// <value>The server PFX password.</value>
        private string _serverPfxPassword = "";

        /// <value>The server thumbprint.</value>
        private string _serverThumbprint = "";

        /// <summary>Initializes a new instance of the <see cref="TlsBrasaTec" /> class.</summary>
        /// <param name="basePath">The base path.</param>
        public TlsBrasaTec(string basePath)
        {
            _basePath = basePath;
            // All setters write to this path, which is derived from the base path given to the
            // constructor.
            _jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(_basePath);
            _jadeVersion = Util.VersionUtil.GetJadeVersionMajor;

            // Loading goes through the public setters. Any loaded value that differs from the
            // field's initial value is written back to the INI and raises a change notification.
            // For example, a missing ServerHostname key stores and writes the machine name.
            LoadBrasaTecTls();
        }

        /// <summary>Initializes a new instance of the <see cref="TlsBrasaTec" /> class.</summary>
        public TlsBrasaTec()
            : this(JadeServerIO.GetJadeServerBasePath)
        {
        }

        /// <value>The brasatec TLS ini version const.</value>
        public const int BrasaTecTlsIniVersionConst = 4;
        /// <value>The brasatec custom TLS configuration.</value>
        private bool _brasatecCustomTlsConfig;
        /// <value>The brasatec TLS ini version.</value>
        private int _brasatecTlsIniVersion;

        /// <value><c>true</c> if [brasatec TLS need migration]; otherwise, <c>false</c>.</value>
        public bool BrasaTecTlsNeedMigration
        {
            // A missing version key reads as 0, so 0 < 4 reports that migration is needed. Version
            // 4 or higher reports false.
            get { return BrasaTecTlsIniVersion < BrasaTecTlsIniVersionConst; }
        }

        /// <summary>Loads the brasatec TLS.</summary>
        public void LoadBrasaTecTls()
        {
            // Missing keys fall back to the defaults given here: 0 for the version, and false for
            // both flags.
            BrasaTecTlsIniVersion = IniStatic.IniReadValue<int>(JADEIniNames.SectionBrasaTecTls, "BrasaTecTlsIniVersion", 0, _jadeIniPath);
            BrasaTecCustomTlsConfig = IniStatic.IniReadValue<bool>(JADEIniNames.SectionBrasaTecTls, "BrasaTecCustomTlsConfig", false, _jadeIniPath);
            ServerCertificateOnly = IniStatic.IniReadValue<bool>(JADEIniNames.SectionBrasaTecTls, "ServerCertificateOnly", false, _jadeIniPath);
            // With no stored hostname, the local machine name is used, and it is then persisted by
            // the setter.
            ServerHostname = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls, "ServerHostname", System.Environment.MachineName, _jadeIniPath);
            ServerDnsAddress = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls, "ServerDnsAddress", "", _jadeIniPath);

            // The PFX password keys default to the literal "password" when absent. The thumbprint
            // and friendly-name keys default to empty.
            CaPfxPassword = LoadBrasaTecTlsValue("CaPfxPassword", "password");
            CaThumbprint = LoadBrasaTecTlsValue("CaThumbprint", "");
            CaFriendlyName = LoadBrasaTecTlsValue("CaFriendlyName", "");

            ClientPfxPassword = LoadBrasaTecTlsValue("ClientPfxPassword", "password");
            ClientThumbprint = LoadBrasaTecTlsValue("ClientThumbprint", "");
            ClientFriendlyName = LoadBrasaTecTlsValue("ClientFriendlyName", "");

            ServerName = LoadBrasaTecTlsValue("ServerName", "");
            ServerPfxPassword = LoadBrasaTecTlsValue("ServerPfxPassword", "password");
            ServerThumbprint = LoadBrasaTecTlsValue("ServerThumbprint", "");
            ServerFriendlyName = LoadBrasaTecTlsValue("ServerFriendlyName", "");
        }

        /// <summary>Loads the brasatec TLS value.</summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>System.String.</returns>
        private string LoadBrasaTecTlsValue(string key, string defaultValue)
        {
            // This reads a string key from the BrasaTec TLS section, returning defaultValue when
            // the key is missing.
            return IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls, key, defaultValue, _jadeIniPath);
        }

        /// <value>The ca friendly name.</value>
        /// <summary>CA</summary>
        public string CaFriendlyName
        {
            get { return _caFriendlyName; }
            set
            {
                // When CheckPropertyChanged reports no change, the setter returns early. Nothing
                // is written to the INI and no event is raised. The same pattern is used by every
                // persisted setter below.
                if (!CheckPropertyChanged("CaFriendlyName", ref _caFriendlyName, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "CaFriendlyName", _caFriendlyName, _jadeIniPath);
                RaiseEventPropertyChanged("CaFriendlyName");
            }
        }
        /// <value>The ca PFX password.</value>
        public string CaPfxPassword
        {
            get { return _caPfxPassword; }
            set
            {
                if (!CheckPropertyChanged("CaPfxPassword", ref _caPfxPassword, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "CaPfxPassword", _caPfxPassword, _jadeIniPath);
                RaiseEventPropertyChanged("CaPfxPassword");
            }
        }

        /// <value>The ca thumbprint.</value>
        public string CaThumbprint
        {
            get { return _caThumbprint; }
            set
            {
                if (!CheckPropertyChanged("CaThumbprint", ref _caThumbprint, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "CaThumbprint", _caThumbprint, _jadeIniPath);
                RaiseEventPropertyChanged("CaThumbprint");
            }
        }

        /// <value>The client friendly name.</value>
        /// <summary>Client</summary>
        public string ClientFriendlyName
        {
            get { return _clientFriendlyName; }
            set
            {
                if (!CheckPropertyChanged("ClientFriendlyName", ref _clientFriendlyName, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ClientFriendlyName", _clientFriendlyName, _jadeIniPath);
                RaiseEventPropertyChanged("ClientFriendlyName");
            }
        }
        /// <value>The client PFX password.</value>
        public string ClientPfxPassword
        {
            get { return _clientPfxPassword; }
            set
            {
                if (!CheckPropertyChanged("ClientPfxPassword", ref _clientPfxPassword, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ClientPfxPassword", _clientPfxPassword, _jadeIniPath);
                RaiseEventPropertyChanged("ClientPfxPassword");
            }
        }

        /// <value>The client thumbprint.</value>
        public string ClientThumbprint
        {
            get { return _clientThumbprint; }
            set
            {
                if (!CheckPropertyChanged("ClientThumbprint", ref _clientThumbprint, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ClientThumbprint", _clientThumbprint, _jadeIniPath);
                RaiseEventPropertyChanged("ClientThumbprint");
            }
        }

        /// <summary>Gets or sets a value indicating whether [server certificate only].</summary>
        /// <value><c>true</c> if [server certificate only]; otherwise, <c>false</c>.</value>
        public bool ServerCertificateOnly
        {
            get { return _serverCertificateOnly; }
            set
            {
                if (!CheckPropertyChanged("ServerCertificateOnly", ref _serverCertificateOnly, ref value))
                    return;
                // The bool is written to the INI in the same way as the string settings.
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerCertificateOnly", _serverCertificateOnly, _jadeIniPath);
                RaiseEventPropertyChanged("ServerCertificateOnly");
            }
        }

        /// <summary>Gets or sets a value indicating whether [server certificate only enabled].</summary>
        /// <value><c>true</c> if [server certificate only enabled]; otherwise, <c>false</c>.</value>
        public bool ServerCertificateOnlyEnabled
        {
            // This reads true whenever ServerCertificateOnly is true, whatever the stored flag
            // holds. Changing ServerCertificateOnly does not raise a notification for this
            // property.
            get { return _serverCertificateOnly || _serverCertificateOnlyEnabled; }
            set
            {
                // Unlike the other settings, this flag is kept only in memory and never written to
                // the INI.
                if (!CheckPropertyChanged("ServerCertificateOnlyEnabled", ref _serverCertificateOnlyEnabled, ref value))
                    return;
                RaiseEventPropertyChanged("ServerCertificateOnlyEnabled");
            }
        }

        /// <value>The server dns address.</value>
        public string ServerDnsAddress
        {
            get { return _serverDnsAddress; }
            set
            {
                if (!CheckPropertyChanged("ServerDnsAddress", ref _serverDnsAddress, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerDnsAddress", _serverDnsAddress, _jadeIniPath);
                RaiseEventPropertyChanged("ServerDnsAddress");
            }
        }

        /// <value>The server friendly name.</value>
        /// <summary>Server</summary>
        public string ServerFriendlyName
        {
            get { return _serverFriendlyName; }
            set
            {
                if (!CheckPropertyChanged("ServerFriendlyName", ref _serverFriendlyName, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerFriendlyName", _serverFriendlyName, _jadeIniPath);
                RaiseEventPropertyChanged("ServerFriendlyName");
            }
        }

        /// <value>The server hostname.</value>
        public string ServerHostname
        {
            get { return _serverHostname; }
            set
            {
                if (!CheckPropertyChanged("ServerHostname", ref _serverHostname, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerHostname", _serverHostname, _jadeIniPath);
                RaiseEventPropertyChanged("ServerHostname");
            }
        }

        /// <value>The name of the server.</value>
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if (!CheckPropertyChanged("ServerName", ref _serverName, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerName", _serverName, _jadeIniPath);
                RaiseEventPropertyChanged("ServerName");
            }
        }

        /// <value>The server PFX password.</value>
        public string ServerPfxPassword
        {
            get { return _serverPfxPassword; }
            set
            {
                if (!CheckPropertyChanged("ServerPfxPassword", ref _serverPfxPassword, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerPfxPassword", _serverPfxPassword, _jadeIniPath);
                RaiseEventPropertyChanged("ServerPfxPassword");
            }
        }

        /// <value>The server thumbprint.</value>
        public string ServerThumbprint
        {
            get { return _serverThumbprint; }
            set
            {
                if (!CheckPropertyChanged("ServerThumbprint", ref _serverThumbprint, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ServerThumbprint", _serverThumbprint, _jadeIniPath);
                RaiseEventPropertyChanged("ServerThumbprint");
            }
        }

        /// <summary>Gets or sets a value indicating whether [brasatec custom TLS configuration].</summary>
        /// <value><c>true</c> if [brasatec custom TLS configuration]; otherwise, <c>false</c>.</value>
        public bool BrasaTecCustomTlsConfig
        {
            get { return _brasatecCustomTlsConfig; }
            set
            {
                if (!CheckPropertyChanged("BrasaTecCustomTlsConfig", ref _brasatecCustomTlsConfig, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "BrasaTecCustomTlsConfig", _brasatecCustomTlsConfig, _jadeIniPath);
                RaiseEventPropertyChanged("BrasaTecCustomTlsConfig");
            }
        }

        /// <summary>Gets or sets the brasatec TLS ini version.</summary>
        /// <value>The brasatec TLS ini version.</value>
        public int BrasaTecTlsIniVersion
        {
            get { return _brasatecTlsIniVersion; }
            set
            {
                if (!CheckPropertyChanged("BrasaTecTlsIniVersion", ref _brasatecTlsIniVersion, ref value))
                    return;
                // Storing the version here is what makes BrasaTecTlsNeedMigration turn false once
                // it reaches BrasaTecTlsIniVersionConst.
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "BrasaTecTlsIniVersion", _brasatecTlsIniVersion, _jadeIniPath);
                RaiseEventPropertyChanged("BrasaTecTlsIniVersion");
            }
        }
    }
}
