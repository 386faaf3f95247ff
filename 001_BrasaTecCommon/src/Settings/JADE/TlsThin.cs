/*
 * Exposes the thin-client TLS settings as bindable properties: the JadeThinClient section of the
 * JADE server INI file, plus a client certificate name and thumbprint from the BrasaTecTls
 * section. The parameterless constructor, used by the shared Instance, reads those keys. Before
 * reading, it fills empty certificate and key entries with a default PEM from the server bin
 * folder, but only when no custom TLS configuration is set and that file exists, and it fills an
 * empty SSLMethod with "<default>". Setters write back to the INI. The two PEM path setters also
 * move relative paths into the bin folder and reload the certificate through
 * LoadCertificateDetails, which refreshes the three certificate-derived properties. The
 * constructor that takes only a path loads nothing.
 */
using System.IO;
using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public class TlsThin : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built through the parameterless constructor, so the first use of the class reads the
        /// server INI and may write to it.
        /// </summary>
        internal static readonly TlsThin _instance = new TlsThin();

        public static TlsThin Instance => _instance;

        #region Fields
        internal readonly string _jadeIniPath = "";

        internal string _clientCertPemFilePath = "";
        internal string _clientCertPemKeyFilePath = "";
        internal string _thinTlsMethod = "";

        internal string _clientCertificateThumbprint = "";
        internal string _clientCertificateName = "";

        /// <summary>
        /// Replaced with a new object on each LoadCertificateDetails call, so details from a
        /// previously loaded file are not kept.
        /// </summary>
        internal CertificateDetails _clientCertificate;
        internal bool _thinRpcEncryptionEnabled;
        #endregion

        #region Constructors
        public TlsThin(string jadeIniPath)
        {
            // Stores only the path and an empty certificate; no INI key is read, so every setting
            // stays at its field default until it is set.
            _jadeIniPath = jadeIniPath;
            _clientCertificate = new CertificateDetails();
        }

        public TlsThin() : this(JadeServerIO.GetJadeServerIniPath)
        {
            // Assigned through the setter. A stored true differs from the field's false, so the
            // load also rewrites RPCEncryptionEnabled and sets RPCEncryptionHookDLL to SSL_TLS.
            ThinRpcEncryptionEnabled = IniStatic.IniReadValue(
                JADEIniNames.SectionJadeThinClient, "RPCEncryptionEnabled", false,
                _jadeIniPath);

            // Full path of the default client PEM in the server bin folder, the same file that
            // DefaultClientCertPemFilePath names.
            string BrasaTecCertificateClient =
                JadeServerIO.GetJadeServerBinChildPath("BrasaTecCertificateClient.pem");

            // if no custom TLS config, Check Defaults
            if (!IniStatic.IniReadValue(JADEIniNames.SectionBrasaTecTls,
                    "BrasaTecCustomTlsConfig", false,
                    JadeServerIO.GetJadeServerIniPath)
                && Extensions.CheckExistsFile(BrasaTecCertificateClient))
            {
                // The same PEM file is used for both the certificate entry and the private key
                // entry. Only entries that are empty get filled, so existing paths are kept.
                if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient,
                    "SSLCertificateFile", _jadeIniPath))
                    IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                        "SSLCertificateFile", BrasaTecCertificateClient, _jadeIniPath);

                if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient,
                    "SSLPrivateKeyFile", _jadeIniPath))
                    IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                        "SSLPrivateKeyFile", BrasaTecCertificateClient, _jadeIniPath);
            }

            // Set on the fields directly, bypassing the setters. Loaded paths are therefore
            // neither normalised nor written back, and no certificate is loaded until the end of
            // the constructor.
            _clientCertPemFilePath = IniStatic.IniReadValue(
                JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", "",
                _jadeIniPath);

            _clientCertPemKeyFilePath = IniStatic.IniReadValue(
                JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", "",
                _jadeIniPath);

            // Runs before the read, so a blank SSLMethod is stored as "<default>". The read then
            // assigns through ThinTLSMethod, whose setter writes the same value again because the
            // field starts empty.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient,
                    "SSLMethod", _jadeIniPath))
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLMethod", "<default>", _jadeIniPath);

            ThinTLSMethod = IniStatic.IniReadValue(
                JADEIniNames.SectionJadeThinClient, "SSLMethod",
                "<default>", _jadeIniPath);

            // Read from the default server INI path, while the setters write to _jadeIniPath; in
            // this constructor both are the same path.
            _clientCertificateThumbprint = IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "ClientCertificateThumbprint", "",
                JadeServerIO.GetJadeServerIniPath);

            _clientCertificateName = IniStatic.IniReadValue(
                JADEIniNames.SectionBrasaTecTls, "ClientCertificateName", "",
                JadeServerIO.GetJadeServerIniPath);

            // Called last so that the certificate loads from the paths read above.
            LoadCertificateDetails();
        }
        #endregion

        #region Methods
        public void LoadCertificateDetails()
        {
            // A new object is created first, so when the file is missing the previous
            // certificate's details are dropped.
            _clientCertificate = new CertificateDetails();

            if (IoUtil.Exists(ClientCertPemFilePath))
                _clientCertificate.LoadCertificate(ClientCertPemFilePath, "");

            // Raised whether or not a file was loaded, so bound views re-read all three properties
            // after every call.
            RaiseEventPropertyChanged("HasClientPem");
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");
        }

        public string ClientCertPfxFilePath => JadeServerIO
            .GetJadeServerBinChildPath("BrasaTecCertificateClient.pfx");

        public string ClientCertCrtFilePath => JadeServerIO
            .GetJadeServerBinChildPath("BrasaTecCertificateClient.crt");

        public string DefaultClientCertPemFilePath => JadeServerIO
            .GetJadeServerBinChildPath("BrasaTecCertificateClient.pem");

        public bool HasClientPem => IoUtil.CheckExistsFile(ClientCertPemFilePath);

        /// <summary>
        /// The PEM certificate setter consults this to decide whether the private key entry should
        /// point at the certificate file.
        /// </summary>
        public bool HasClientKey => IoUtil.CheckExistsFile(ClientCertPemKeyFilePath);

        public bool HasClientPfx => IoUtil.CheckExistsFile(ClientCertPfxFilePath);

        public bool HasClientCrt => IoUtil.CheckExistsFile(ClientCertCrtFilePath);

        public bool HasDefaultClientPem => IoUtil.CheckExistsFile(
            DefaultClientCertPemFilePath);

        public string CertificateDetails => _clientCertificate.GetDetails;

        /// <summary>
        /// A certificate counts as loaded when its details report a non-empty strength string, not
        /// merely when the file exists.
        /// </summary>
        public bool CertificateLoaded => _clientCertificate.GetStrength.Length > 0;

        public void ShowClientCertificateDetails() => _clientCertificate
            .ShowX509Certificate2UI();
        #endregion

        #region Properties
        public string ClientCertificateThumbprint
        {
            get => _clientCertificateThumbprint;
            set
            {
                if (!CheckPropertyChanged("ClientCertificateThumbprint",
                    ref _clientCertificateThumbprint, ref value)) return;

                // Written to _jadeIniPath, while the constructor reads this key from the default
                // server INI path.
                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ClientCertificateThumbprint", _clientCertificateThumbprint,
                    _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertificateThumbprint");
            }
        }

        public string ClientCertificateName
        {
            get => _clientCertificateName;
            set
            {
                if (!CheckPropertyChanged("ClientCertificateName",
                    ref _clientCertificateName, ref value)) return;

                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTecTls,
                    "ClientCertificateName", _clientCertificateName,
                    _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertificateName");
            }
        }

        public bool ThinRpcEncryptionEnabled
        {
            get => _thinRpcEncryptionEnabled;
            set
            {
                if (!CheckPropertyChanged("ThinRpcEncryptionEnabled",
                    ref _thinRpcEncryptionEnabled, ref value)) return;

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "RPCEncryptionEnabled", _thinRpcEncryptionEnabled, _jadeIniPath);

                // The hook entry is rewritten as SSL_TLS on every change, whether encryption is
                // being enabled or disabled.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "RPCEncryptionHookDLL", "SSL_TLS",
                    _jadeIniPath);

                RaiseEventPropertyChanged("ThinRpcEncryptionEnabled");
            }
        }

        public string ThinTLSMethod
        {
            get => _thinTlsMethod;
            set
            {
                if (!CheckPropertyChanged("ThinTLSMethod", ref _thinTlsMethod,
                    ref value)) return;

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLMethod", _thinTlsMethod, _jadeIniPath);

                RaiseEventPropertyChanged("ThinTLSMethod");
            }
        }

        public string ClientCertPemFilePath
        {
            get => _clientCertPemFilePath;
            set
            {
                if (!CheckPropertyChanged("ClientCertPemFilePath",
                    ref _clientCertPemFilePath, ref value)) return;

                // A relative path keeps only its file name and is placed in the server bin folder.
                // For example, "certs\client.pem" becomes the bin folder's client.pem, and the
                // field keeps that path even if no file exists there.
                if (!IoUtil.IsAbsoluteLocalPath(_clientCertPemFilePath))
                    _clientCertPemFilePath = JadeServerIO.GetJadeServerBinChildPath(
                        Path.GetFileName(_clientCertPemFilePath));

                // The INI receives the path only if the file exists, and an empty entry otherwise,
                // so the field and the INI can differ.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLCertificateFile",
                    (Extensions.CheckExistsFile(_clientCertPemFilePath)) ?
                        _clientCertPemFilePath : "",
                    _jadeIniPath);

                // When no key file exists, the private key entry also points at this certificate
                // file, treating it as a combined PEM.
                if (!HasClientKey)
                    IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                        "SSLPrivateKeyFile",
                        (Extensions.CheckExistsFile(_clientCertPemFilePath)) ?
                            _clientCertPemFilePath : "",
                        _jadeIniPath);

                // The certificate authority file entry is cleared whenever the certificate path
                // changes.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLCertificateAuthorityFile", "", _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertPemFilePath");

                // Runs after the path notification, so the HasClientPem, CertificateDetails and
                // CertificateLoaded notifications follow the path change.
                LoadCertificateDetails();
            }
        }

        public string ClientCertPemKeyFilePath
        {
            get => _clientCertPemKeyFilePath;
            set
            {
                if (!CheckPropertyChanged("ClientCertPemKeyFilePath",
                    ref _clientCertPemKeyFilePath, ref value)) return;

                // Uses the same relative-path rule as the certificate setter. A missing key file
                // is written as an empty SSLPrivateKeyFile entry.
                if (!IoUtil.IsAbsoluteLocalPath(_clientCertPemKeyFilePath))
                    _clientCertPemKeyFilePath = JadeServerIO.GetJadeServerBinChildPath(
                        Path.GetFileName(_clientCertPemKeyFilePath));

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLPrivateKeyFile",
                    (Extensions.CheckExistsFile(_clientCertPemKeyFilePath)) ?
                        _clientCertPemKeyFilePath : "",
                    _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertPemKeyFilePath");

                // Reloads the certificate even though only the key path changed, which refreshes
                // the bound certificate properties.
                LoadCertificateDetails();
            }
        }
        #endregion
    }
}
