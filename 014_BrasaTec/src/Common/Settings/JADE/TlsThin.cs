/*
 * Holds the thin-client TLS settings of the JADE ini and writes each changed property straight
 * back to that ini through IniStatic. The parameterless constructor, which the static Instance
 * uses, first chains to the path-only constructor and then loads everything. That loading fills
 * empty SSL keys with defaults, reads the current values and loads the client certificate. The
 * constructor that takes only a path stores the path and an empty certificate, and reads nothing.
 * The two PEM path setters move relative paths into the server bin folder, write only files that
 * exist, and reload the certificate. That reload raises change notifications for the read-only
 * properties derived from the certificate.
 */
#region using
using System.IO;
using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;
#endregion

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>Class TlsThin.</summary>
    public class TlsThin : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built with the parameterless constructor, so first use of the type already reads the ini
        /// and may write seeded defaults into it.
        /// </summary>
        private static readonly TlsThin _instance = new TlsThin();

        /// <summary>
        /// Every setter writes to this path, fixed at construction.
        /// </summary>
        private readonly string _jadeIniPath = "";
        private string _clientCertPemFilePath = "";
        private string _clientCertPemKeyFilePath = "";
        private string _thinTlsMethod = "";
        /// <summary>The client certificate</summary>
        private CertificateDetails _clientCertificate;

        /// <value>The instance.</value>
        public static TlsThin Instance
        {
            get { return _instance; }
        }

        /// <summary>TLS Initialization</summary>
        /// <param name="jadeIniPath">The jade ini path.</param>
        public TlsThin(string jadeIniPath)
        {
            _jadeIniPath = jadeIniPath;
            // Starts with an empty CertificateDetails so the certificate getters have an object
            // even when no certificate is loaded yet.
            _clientCertificate = new CertificateDetails();
        }

        /// <summary>Initializes a new instance of the <see cref="TlsThin"/> class.</summary>
        public TlsThin()
            : this(JadeServerIO.GetJadeServerIniPath)
        {
            // Assigned through the property, so the setter's writes run only when
            // CheckPropertyChanged reports a change from the initial false. Such a change also
            // writes RPCEncryptionHookDLL back to the ini.
            ThinRpcEncryptionEnabled = IniStatic.IniReadValue<bool>(JADEIniNames.SectionJadeThinClient, "RPCEncryptionEnabled", false, _jadeIniPath);
            string defaultClientCert = JadeServerIO.GetJadeServerBinChildPath("BrasaTecCertificateClient.pem");
            // Default PEM seeding happens only when the custom TLS flag is off and the bundled
            // client PEM exists in the bin folder. With this constructor the server ini path is
            // the same as _jadeIniPath.
            if (!IniStatic.IniReadValue<bool>(JADEIniNames.SectionBrasaTecTls, "BrasaTecCustomTlsConfig", false, JadeServerIO.GetJadeServerIniPath) && defaultClientCert.CheckExistsFile())
            {
                // Only empty keys are filled, so a certificate path already set in the ini is
                // kept.
                if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", _jadeIniPath))
                {
                    IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", defaultClientCert, _jadeIniPath);
                }

                if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", _jadeIniPath))
                {
                    // The same bundled PEM path is written as the private key file, so one file
                    // supplies both keys.
                    IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", defaultClientCert, _jadeIniPath);
                }
            }

            // Assigned to the fields rather than the properties, so loading does not normalise
            // paths, rewrite the ini or reload the certificate a second time.
            _clientCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", "", _jadeIniPath);
            _clientCertPemKeyFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", "", _jadeIniPath);

            // Seeding "<default>" first means the read below finds a value in the ini.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", _jadeIniPath))
            {
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", "<default>", _jadeIniPath);
            }
            // Any non-empty value differs from the initial empty field, so the setter writes the
            // same value back to the ini.
            ThinTLSMethod = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", "<default>", _jadeIniPath);

            // Read into the fields directly so that loading does not trigger the setters' ini
            // writes.
            _clientCertificateThumbprint = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls, "ClientCertificateThumbprint", "", JadeServerIO.GetJadeServerIniPath);
            _clientCertificateName = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls, "ClientCertificateName", "", JadeServerIO.GetJadeServerIniPath);

            LoadCertificateDetails();
        }
        /// <summary>Loads the certificate details.</summary>
        public void LoadCertificateDetails()
        {
            // A fresh object each time drops any previously loaded certificate when the current
            // path no longer exists.
            _clientCertificate = new CertificateDetails();
            if (IoUtil.Exists(ClientCertPemFilePath))
            {
                // Loaded with an empty password string.
                _clientCertificate.LoadCertificate(ClientCertPemFilePath, "");
            }
            // These properties have no backing fields and are computed from the certificate or the
            // file system, so they are notified by hand here.
            RaiseEventPropertyChanged("HasClientPem");
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");
        }

        /// <value>The client cert PFX file path.</value>
        public string ClientCertPfxFilePath
        {
            // Fixed file name in the server bin folder, independent of any ini value.
            get { return JadeServerIO.GetJadeServerBinChildPath("BrasaTecCertificateClient.pfx"); }
        }

        /// <value>The client cert CRT file path.</value>
        public string ClientCertCrtFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPath("BrasaTecCertificateClient.crt"); }
        }

        /// <value>The default client cert file path.</value>
        public string DefaultClientCertPemFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPath("BrasaTecCertificateClient.pem"); }
        }

        /// <value><c>true</c> if [has client pem]; otherwise, <c>false</c>.</value>
        public bool HasClientPem
        {
            // Checks the file system on each read; nothing is cached.
            get { return IoUtil.CheckExistsFile(ClientCertPemFilePath); }
        }

        /// <value><c>true</c> if [has client key]; otherwise, <c>false</c>.</value>
        public bool HasClientKey
        {
            get { return IoUtil.CheckExistsFile(ClientCertPemKeyFilePath); }
        }

        /// <value><c>true</c> if [has client PFX]; otherwise, <c>false</c>.</value>
        public bool HasClientPfx
        {
            get { return IoUtil.CheckExistsFile(ClientCertPfxFilePath); }
        }

        /// <value><c>true</c> if [client CRT]; otherwise, <c>false</c>.</value>
        public bool HasClientCrt
        {
            get { return IoUtil.CheckExistsFile(ClientCertCrtFilePath); }
        }

        /// <value><c>true</c> if [has default client pem]; otherwise, <c>false</c>.</value>
        public bool HasDefaultClientPem
        {
            get { return IoUtil.CheckExistsFile(DefaultClientCertPemFilePath); }
        }

        /// <value>The certificate details.</value>
        public string CertificateDetails
        {
            get { return _clientCertificate.GetDetails; }
        }

        /// <value><c>true</c> if [certificate loaded]; otherwise, <c>false</c>.</value>
        public bool CertificateLoaded
        {
            // Treated as loaded when the certificate reports a non-empty strength string.
            get { return _clientCertificate.GetStrength.Length > 0; }
        }

        /// <summary>Shows the client certificate details.</summary>
        public void ShowClientCertificateDetails()
        {
            _clientCertificate.ShowX509Certificate2UI();
        }

        /// <value>The client certificate thumbprint.</value>
        private string _clientCertificateThumbprint = "";

        /// <value>The client certificate thumbprint.</value>
        public string ClientCertificateThumbprint
        {
            get { return _clientCertificateThumbprint; }
            set
            {
                if (!CheckPropertyChanged("ClientCertificateThumbprint", ref _clientCertificateThumbprint, ref value))
                    return;
                // Written to _jadeIniPath, while the constructor read this key from the server ini
                // path.
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ClientCertificateThumbprint", _clientCertificateThumbprint, _jadeIniPath);
                RaiseEventPropertyChanged("ClientCertificateThumbprint");
            }
        }

        /// <value>The client friendly name.</value>
        private string _clientCertificateName = "";

        /// <value>The client friendly name.</value>
        public string ClientCertificateName
        {
            get { return _clientCertificateName; }
            set
            {
                if (!CheckPropertyChanged("ClientCertificateName", ref _clientCertificateName, ref value))
                    return;
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls, "ClientCertificateName", _clientCertificateName, _jadeIniPath);
                RaiseEventPropertyChanged("ClientCertificateName");
            }
        }

        /// <value>The thin RPC encryption enabled.</value>
        private bool _thinRpcEncryptionEnabled;

        /// <value>The thin RPC encryption enabled.</value>
        public bool ThinRpcEncryptionEnabled
        {
            get { return _thinRpcEncryptionEnabled; }
            set
            {
                if (!CheckPropertyChanged("ThinRpcEncryptionEnabled", ref _thinRpcEncryptionEnabled, ref value)) return;
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "RPCEncryptionEnabled", _thinRpcEncryptionEnabled, _jadeIniPath);
                // Any change to the flag, on or off, also writes SSL_TLS as the hook DLL.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "RPCEncryptionHookDLL", "SSL_TLS", _jadeIniPath);
                RaiseEventPropertyChanged("ThinRpcEncryptionEnabled");
            }
        }

        /// <summary>Gets or sets the thin TLS method.</summary>
        /// <value>The thin TLS method.</value>
        public string ThinTLSMethod
        {
            get { return _thinTlsMethod; }
            set
            {
                if (!CheckPropertyChanged("ThinTLSMethod", ref _thinTlsMethod, ref value)) return;
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", _thinTlsMethod, _jadeIniPath);
                RaiseEventPropertyChanged("ThinTLSMethod");
            }
        }

        /// <summary>Gets or sets the client cert PEM file path.</summary>
        /// <value>The client cert PEM file path.</value>
        public string ClientCertPemFilePath
        {
            get { return _clientCertPemFilePath; }
            set
            {
                if (!CheckPropertyChanged("ClientCertPemFilePath", ref _clientCertPemFilePath, ref value)) return;
                // A relative path keeps only its file name and is placed in the bin folder. For
                // example, "certs\client.pem" becomes GetJadeServerBinChildPath("client.pem"). The
                // normalised value replaces the field after the change check.
                if (!IoUtil.IsAbsoluteLocalPath(_clientCertPemFilePath))
                {
                    _clientCertPemFilePath = JadeServerIO.GetJadeServerBinChildPath(Path.GetFileName(_clientCertPemFilePath));
                }
                // A path to a missing file is written as an empty string, but the property still
                // holds the path.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile",
                    _clientCertPemFilePath.CheckExistsFile() ? _clientCertPemFilePath : "", _jadeIniPath);
                // HasClientKey tests the current key path. When no key file exists there, the
                // certificate PEM is also written as the private key file.
                if (!HasClientKey)
                {
                    IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile",
                        _clientCertPemFilePath.CheckExistsFile() ? _clientCertPemFilePath : "", _jadeIniPath);
                }
                // The certificate authority file is cleared whenever the certificate path changes.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateAuthorityFile", "", _jadeIniPath);
                RaiseEventPropertyChanged("ClientCertPemFilePath");
                // The reload runs after the path notification and re-raises HasClientPem,
                // CertificateDetails and CertificateLoaded.
                LoadCertificateDetails();
            }
        }

        /// <summary>Gets or sets the client cert PEM key file path.</summary>
        /// <value>The client cert PEM key file path.</value>
        public string ClientCertPemKeyFilePath
        {
            get { return _clientCertPemKeyFilePath; }
            set
            {
                if (!CheckPropertyChanged("ClientCertPemKeyFilePath", ref _clientCertPemKeyFilePath, ref value)) return;
                if (!IoUtil.IsAbsoluteLocalPath(_clientCertPemKeyFilePath))
                {
                    _clientCertPemKeyFilePath = JadeServerIO.GetJadeServerBinChildPath(Path.GetFileName(_clientCertPemKeyFilePath));
                }
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", _clientCertPemKeyFilePath.CheckExistsFile() ? _clientCertPemKeyFilePath : "", _jadeIniPath);
                RaiseEventPropertyChanged("ClientCertPemKeyFilePath");
                LoadCertificateDetails();
            }
        }
    }
}
