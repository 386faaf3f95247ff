/*
 * Keeps the TLS settings of an application server and its thin clients in step with an ini file,
 * and exposes them as change-notifying properties for a settings screen. Construction records the
 * base path, ini path and major version, then ReloadAll reads the CA, server and client settings
 * in that order. Each property setter that sees a changed value writes it straight back to the ini
 * file, so loading can also rewrite entries. The server and client loads may copy a PEM file into
 * the bin folder and append a separate key file into the certificate file. They then re-read
 * certificate details from a PFX first and from a PEM through CertParser second.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
// ReSharper disable once InconsistentNaming
    public class Tls : NotifyPropertyChangedBase
    {
        // ReSharper disable once NotNullMemberIsNotInitialized
        public Tls(string basePath, ICertParser certParser = null)
        {
            _basePath = basePath;
            _jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(_basePath);
            // Captured once here; HasAllRequiredCerts compares it with 7 to choose which files
            // count as required.
            _jadeVersion = Util.VersionUtil.GetJadeVersionMajor;
            // May be null, in which case the PEM fallback in both certificate loaders yields no
            // certificate because the parser call is null-conditional.
            CertParser = certParser;

            // Loading through the setters writes to the ini file, so constructing an instance can
            // change it: if RPCEncryptionEnabled reads true, the setter sees a change from the
            // false default and writes that flag plus the hook DLL name to both sections.
            ReloadAll();
        }

        /// <summary>
        /// Used by the static singleton; it passes no CertParser, so that instance reads
        /// certificate details only from PFX files unless CertParser is assigned and the loads are
        /// rerun.
        /// </summary>
        public Tls()
            : this(JadeServerIO.GetJadeServerBasePath) { }

        /// <summary>
        /// Order matters: LoadServerDetails sets SslRemoteVerify before LoadClientDetails assigns
        /// the client paths, and the client path setters write a path to the ini file only when
        /// SslRemoteVerify is true.
        /// </summary>
        public void ReloadAll()
        {
            LoadCaDetails();
            LoadServerDetails();
            LoadClientDetails();
        }

        /// <summary>
        /// LoadCaCertificateDetails assigns this field directly, bypassing the setter, so a value
        /// read from the ini is never echoed back or blanked.
        /// </summary>
        private string _caCertPemFilePath = "";
        public string DefaultCaCertPemFilePath => JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultCaCertPemFilename);

        private readonly int _jadeVersion;

        private readonly string _basePath = "";
        private readonly string _jadeIniPath = "";

        /// <summary>
        /// Public and replaceable; it is used only for the PEM fallback in
        /// LoadServerCertificateDetails and LoadClientCertificateDetails.
        /// </summary>
        public ICertParser CertParser;

        public void LoadCaDetails() { LoadCaCertificateDetails(); }

        /// <summary>
        /// HasCaPem tests the path configured in the ini, while the PFX and CRT checks test fixed
        /// file names in the bin folder.
        /// </summary>
        public bool HasCaPem => IoUtil.CheckExistsFile(CaCertPemFilePath);
        public bool HasCaPfx => IoUtil.CheckExistsFile(CaCertPfxFilePath);
        public bool HasCaCrt => IoUtil.CheckExistsFile(CaCertCrtFilePath);

        /// <summary>
        /// Evaluated against whatever CaCertificate the last LoadCaCertificateDetails produced,
        /// which is an empty CertificateDetails when no PFX was loaded.
        /// </summary>
        public bool CaCertInMyStore => CertUtil.IsInCertificateStoreMy(CaCertificate);
        public bool CaCertInTrustedRootsStore => CertUtil.IsInCertificateStoreTrustedRoots(CaCertificate);

        // ReSharper disable once MemberCanBePrivate.Global
        public string CaCertPfxFilePath =>
            JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultCaCertPfxFilename);

        // ReSharper disable once MemberCanBePrivate.Global
        public string CaCertCrtFilePath =>
            JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultCaCertCrtFilename);

        // ReSharper disable once UnusedMember.Global
        public string CaCertPemFilePath
        {
            get { return _caCertPemFilePath; }
            set
            {
                // Returns early when the value is unchanged, so an identical assignment neither
                // writes the ini nor raises an event; the code below reads the field as the new
                // value.
                if (!CheckPropertyChanged("CaCertPemFilePath", ref _caCertPemFilePath, ref value)) return;

                // A path to a missing file is kept in memory but written as an empty string; for
                // example, choosing a PEM that does not exist leaves SSLCertificateAuthorityFile
                // blank in the ini.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "SSLCertificateAuthorityFile",
                    CertFileExists(_caCertPemFilePath) ? _caCertPemFilePath : "",
                    _jadeIniPath);

                RaiseEventPropertyChanged("CaCertPemFilePath");
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public void LoadCaCertificateDetails()
        {
            _caCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "SSLCertificateAuthorityFile",
                "",
                _jadeIniPath);

            // A fresh object on each reload, so a certificate from an earlier load does not linger
            // once the PFX is gone.
            CaCertificate = new CertificateDetails();

            // The load runs only if the path built from the base path and the CA PFX path exists.
            var pathLoadCertDetails = JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, CaCertPfxFilePath);
            if (!string.IsNullOrEmpty(CaCertPfxFilePath) && IoUtil.Exists(pathLoadCertDetails))
            {
                // The PFX password comes from the separate TLS settings singleton, not from
                // TlsConstants.
                CaCertificate.LoadCertificate(pathLoadCertDetails, TlsBrasaTec.Instance.CaPfxPassword);
            }

            // Raised by hand because the field was set directly above and the setter's own
            // notification never ran.
            RaiseEventPropertyChanged("CaCertPemFilePath");

            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");

            // None of these computed properties raises its own notification, so each is refreshed
            // by name after the CA certificate is replaced.
            RaiseEventPropertyChanged("CaCertInMyStore");
            RaiseEventPropertyChanged("CaCertInTrustedRootsStore");
            RaiseEventPropertyChanged("HasCaPem");
            RaiseEventPropertyChanged("HasCaPfx");
            RaiseEventPropertyChanged("HasCaCrt");
        }

        // ReSharper disable once UnusedMember.Global
        public void ShowCaCertificateDetails() { CaCertificate?.ShowX509Certificate2UI(); }


        /// <summary>
        /// Derived from the configured PEM path, which LoadClientDetails may have redirected to the
        /// default file in the bin folder.
        /// </summary>
        public string ClientPemFilename => ClientCertPemFilePath.GetFileName();
        public string DefaultClientCertPemFilePath => JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultClientCertPemFilename);

        public void LoadClientDetails()
        {
            // The setter writes the app-server entry first and mirrors it to the thin-client
            // section, so the flag is read from the app-server section here as well.
            RpcEncryptionEnabled = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "RPCEncryptionEnabled",
                false,
                _jadeIniPath);

            // Seeds the thin-client SSLMethod with <default> only when it is empty, and leaves any
            // existing value alone.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", _jadeIniPath))
            {
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLMethod",
                    "<default>",
                    _jadeIniPath);
            }

            // TlsMethod always writes to the app-server section, so it is read from that section
            // here as well.
            TlsMethod = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "SSLMethod",
                "<default>",
                _jadeIniPath);

            // The certificate and key entries both fall back to the same default PEM, so a missing
            // key entry means the key is expected inside the certificate file. The setter writes
            // an empty entry when SslRemoteVerify is false.
            ClientCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient,
                "SSLCertificateFile",
                DefaultClientCertPemFilePath,
                _jadeIniPath);

            ClientCertPemKeyFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient,
                "SSLPrivateKeyFile",
                DefaultClientCertPemFilePath,
                _jadeIniPath);


            // Putting all certs into a single file within \jade\bin is not supported.
            // Default this case to separate cert files within \jade\bin.
            if (!(ClientPemFilePathIsDefault && ClientPemKeyFilePathIsDefault )) 
            {
                // Copies a custom PEM into the default bin location only if nothing is there yet,
                // and switches the path only when the copy succeeds; the copy error text is
                // discarded. For example, an existing D:\certs\client.pem with no default file
                // present is copied, and the path becomes the default.
                if (ClientCertPemFilePath.CheckExistsFile() && !(DefaultClientCertPemFilePath.CheckExistsFile()))
                {
                    string sDstError;
                    if (IoUtil.CopyFile(ClientCertPemFilePath, DefaultClientCertPemFilePath, false, out sDstError ))
                        ClientCertPemFilePath = DefaultClientCertPemFilePath;
                }

                // Merges a separate key file into the certificate file and points the key path at
                // it. Because this runs after the copy, the key is appended to the bin copy rather
                // than to the user's original file.
                if (ClientCertPemKeyFilePath.CheckExistsFile() && !ClientCertPemFilePath.EqualsI(ClientCertPemKeyFilePath))
                {
                    var strClientCertPemFileContents = ClientCertPemFilePath.FileContentsAsString();
                    var strClientCertPemKeyFileContents = ClientCertPemKeyFilePath.FileContentsAsString();

                    // Skips the append when the certificate file already holds a PEM private-key
                    // block, so repeated loads do not add the key twice.
                    if ((!strClientCertPemFileContents.ContainsI("PRIVATE KEY")))
                        File.AppendAllText(ClientCertPemFilePath, "\r\n" + strClientCertPemKeyFileContents);

                    ClientCertPemKeyFilePath = ClientCertPemFilePath;
                }

                // Covers a key path whose file is missing: if the certificate file itself contains
                // a private key, the key path is redirected to that file.
                if ((!ClientCertPemKeyFilePath.CheckExistsFile()) && (!ClientCertPemFilePath.EqualsI(ClientCertPemKeyFilePath) && ClientCertPemFilePath.FileContentsAsString().ContainsI("PRIVATE KEY")))
                    ClientCertPemKeyFilePath = ClientCertPemFilePath;
            }


            // Runs whether or not the merge block ran, so a path the user has just picked is read
            // as well.
            LoadClientCertificateDetails();
        }

        /// <summary>
        /// A null or empty path counts as default here, so an unset entry skips the merge block in
        /// LoadClientDetails.
        /// </summary>
        public bool ClientPemFilePathIsDefault => string.IsNullOrEmpty(ClientCertPemFilePath) || ClientCertPemFilePath.FilePathIsDefault(DefaultClientCertPemFilePath);

        public bool ClientPemKeyFilePathIsDefault => string.IsNullOrEmpty(ClientCertPemKeyFilePath) || ClientCertPemKeyFilePath.FilePathIsDefault(DefaultClientCertPemFilePath);

        // ReSharper disable once UnusedMember.Global
        public string ClientCertPemFilePath
        {
            get { return _clientCertPemFilePath; }
            set
            {
                if (!CheckPropertyChanged("ClientCertPemFilePath", ref _clientCertPemFilePath, ref value)) return;

                // Because this write depends on SslRemoteVerify at the moment the path changes,
                // toggling SslRemoteVerify later does not rewrite this entry until the path is set
                // again.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLCertificateFile",
                    SslRemoteVerify && CertFileExists(_clientCertPemFilePath)
                        ? _clientCertPemFilePath
                        : "",
                    _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertPemFilePath");
            }
        }

        // ReSharper disable once UnusedMember.Global
        public string ClientCertPemKeyFilePath
        {
            get { return _clientCertPemKeyFilePath; }
            set
            {
                if (!CheckPropertyChanged("ClientCertPemKeyFilePath", ref _clientCertPemKeyFilePath, ref value)) return;

                // Uses the same rule as the certificate path: the key path is written only when
                // remote verification is on and the file exists, otherwise an empty value is
                // written.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "SSLPrivateKeyFile",
                    SslRemoteVerify && CertFileExists(_clientCertPemKeyFilePath)
                        ? _clientCertPemKeyFilePath
                        : "",
                    _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertPemKeyFilePath");
            }
        }

        /// <summary>
        /// The PEM and key flags test the configured paths, while the PFX and CRT flags test fixed
        /// names in the bin folder.
        /// </summary>
        public bool HasClientPem => IoUtil.CheckExistsFile(ClientCertPemFilePath);
        public bool HasClientPemKey => IoUtil.CheckExistsFile(ClientCertPemKeyFilePath);
        public bool HasClientPfx => IoUtil.CheckExistsFile(ClientCertPfxFilePath);
        public bool HasClientCrt => IoUtil.CheckExistsFile(ClientCertCrtFilePath);

        public bool ClientCertInMyStore => CertUtil.IsInCertificateStoreMy(ClientCertificate);
        public bool ClientCertInTrustedRootsStore => CertUtil.IsInCertificateStoreTrustedRoots(ClientCertificate);

        // ReSharper disable once MemberCanBePrivate.Global
        public string ClientCertPfxFilePath =>
             JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultClientCertPfxFilename);

        // ReSharper disable once MemberCanBePrivate.Global
        public string ClientCertCrtFilePath =>
             JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultClientCertCrtFilename);

        // ReSharper disable once MemberCanBePrivate.Global
        public void LoadClientCertificateDetails()
        {
            // Resets the certificate and all three flags first, so that when no file loads
            // everything reads false rather than keeping values from a previous load.
            ClientCertificate = new CertificateDetails();
            ClientCertIsValidDateTime = false;
            ClientCertIsVerified = false;
            ClientCertIsValidAndVerified = false;
            var certLoadResult = false;

            // A PFX in the bin folder takes priority, and its load result decides whether the PEM
            // fallback runs.
            if (!string.IsNullOrEmpty(ClientCertPfxFilePath) && IoUtil.Exists(ClientCertPfxFilePath))
            {
                certLoadResult = ClientCertificate.LoadCertificate(ClientCertPfxFilePath, TlsBrasaTec.Instance.ClientPfxPassword);
                ClientCertIsValidDateTime = ClientCertificate.IsValidDate;
                ClientCertIsVerified = ClientCertificate.IsVerified;
                ClientCertIsValidAndVerified = ClientCertIsValidDateTime && ClientCertIsVerified;
            }

            // Falls back to the configured PEM, parsed by CertParser; a null parser or a null
            // result leaves an empty certificate.
            if (!certLoadResult && !string.IsNullOrEmpty(ClientCertPemFilePath) && IoUtil.Exists(ClientCertPemFilePath))
            {
                // Replaces the object from the failed PFX attempt, but the flags set by that
                // attempt stay unless the PEM parse succeeds.
                ClientCertificate = new CertificateDetails();
                var xCert = CertParser?.LoadCertificatePem(ClientCertPemFilePath);
                if (xCert != null)
                {
                    ClientCertificate.LoadCertificate(xCert);
                    ClientCertIsValidDateTime = ClientCertificate.IsValidDate;
                    ClientCertIsVerified = ClientCertificate.IsVerified;
                    ClientCertIsValidAndVerified = ClientCertIsValidDateTime && ClientCertIsVerified;
                }
            }

            // CertificateDetails and CertificateLoaded both read ServerCertificate, so raising
            // them here only refreshes bindings that show server data.
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");

            RaiseEventPropertyChanged("ClientCertInMyStore");
            RaiseEventPropertyChanged("ClientCertInTrustedRootsStore");
            RaiseEventPropertyChanged("ClientCertIsValidAndVerified");
            RaiseEventPropertyChanged("HasClientPem");
            RaiseEventPropertyChanged("HasClientPfx");
        }

        // ReSharper disable once UnusedMember.Global
        public void ShowClientCertificateDetails() { ClientCertificate?.ShowX509Certificate2UI(); }


        /// <summary>
        /// Built by the static constructor through the parameterless constructor, so it uses the
        /// default base path and has no CertParser.
        /// </summary>
        private static readonly Tls _instance;

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static Tls() { _instance = new Tls(); }

        // ReSharper disable once UnusedMember.Global

        public static Tls Instance => _instance;

        public string ServerPemFilename => ServerCertPemFilePath.GetFileName();
        public string DefaultServerCertPemFilePath => JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath,
            TlsConstants.DefaultServerCertPemFilename);

        private string _clientCertPemFilePath = "";
        private string _clientCertPemKeyFilePath = "";
        public void LoadServerDetails()
        {
            // This loads the app-server value, which LoadClientDetails reads again after it.
            RpcEncryptionEnabled = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "RPCEncryptionEnabled",
                false,
                _jadeIniPath);

            // Read before the client load because the client path setters check it when they
            // decide what to write.
            SslRemoteVerify = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "SSLRemoteVerify",
                false,
                _jadeIniPath);


            // Seeds the app-server SSLMethod with <default> when it is empty; LoadClientDetails
            // later reads TlsMethod from this same entry.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeAppServer, "SSLMethod", _jadeIniPath))
            {
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "SSLMethod",
                    "<default>",
                    _jadeIniPath);
            }

            // Assigning through TlsMethod writes back only when the value differs from the current
            // field, which starts as an empty string.
            TlsMethod = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "SSLMethod",
                "<default>",
                _jadeIniPath);

            // Both entries default to the server PEM in the bin folder when they are absent from
            // the ini.
            ServerCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "SSLCertificateFile",
                DefaultServerCertPemFilePath,
                _jadeIniPath);

            ServerCertPemKeyFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer,
                "SSLPrivateKeyFile",
                DefaultServerCertPemFilePath,
                _jadeIniPath);


            // Putting all certs into a single file within \jade\bin is not supported.
            // Default this case to separate cert files within \jade\bin.
            if (!(ServerPemFilePathIsDefault && ServerPemKeyFilePathIsDefault)) 
            {
                // Follows the same copy-then-merge steps as LoadClientDetails: copy a custom PEM
                // into the bin folder if none is there, and switch the path only if the copy
                // succeeds.
                if (ServerCertPemFilePath.CheckExistsFile() && !(DefaultServerCertPemFilePath .CheckExistsFile()))
                {
                    string sDstError;
                    if (IoUtil.CopyFile(ServerCertPemFilePath, DefaultServerCertPemFilePath, false, out sDstError))
                        ServerCertPemFilePath = DefaultServerCertPemFilePath;
                }

                // Appends the key after CRLF unless the certificate already contains a private
                // key, then points the key path at the certificate file.
                if (ServerCertPemKeyFilePath.CheckExistsFile() && !ServerCertPemFilePath.EqualsI(ServerCertPemKeyFilePath))
                {
                    var strServerCertPemFileContents = ServerCertPemFilePath.FileContentsAsString();
                    var strServerCertPemKeyFileContents = ServerCertPemKeyFilePath.FileContentsAsString();
                    if (!(strServerCertPemFileContents.ContainsI("PRIVATE KEY")))
                        File.AppendAllText(ServerCertPemFilePath, "\r\n" + strServerCertPemKeyFileContents);

                    ServerCertPemKeyFilePath = ServerCertPemFilePath;
                }

                //recheck ServerKeyPemFilePath changes, if they were made
                if (!ServerCertPemKeyFilePath.CheckExistsFile() && !(ServerCertPemFilePath.EqualsI(ServerCertPemKeyFilePath)) && ServerCertPemFilePath.FileContentsAsString().ContainsI("PRIVATE KEY"))
                    ServerCertPemKeyFilePath = ServerCertPemFilePath;
            }

            // Load details in all cases, in case user picked a file
            LoadServerCertificateDetails();
        }


        /// <summary>
        /// Does the nominated path match the DefaultServerCertPemFilePath?
        /// </summary>
        public bool ServerPemFilePathIsDefault => ServerCertPemFilePath.FilePathIsDefault(DefaultServerCertPemFilePath);

        /// <summary>
        /// Does the nominated path match the DefaultServerCertPemFilePath?
        /// </summary>
        public bool ServerPemKeyFilePathIsDefault => ServerCertPemKeyFilePath.FilePathIsDefault(DefaultServerCertPemFilePath);


        private string _serverCertPemFilePath = "";
        // ReSharper disable once UnusedMember.Global
        public string ServerCertPemFilePath
        {
            get { return _serverCertPemFilePath; }
            set
            {
                if (!CheckPropertyChanged("ServerCertPemFilePath", ref _serverCertPemFilePath, ref value)) return;

                // Unlike the client setters, this writes the path whether or not the file exists
                // and regardless of SslRemoteVerify.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "SSLCertificateFile",
                    _serverCertPemFilePath,
                    _jadeIniPath);

                RaiseEventPropertyChanged("ServerCertPemFilePath");
            }
        }

        private string _serverCertCertPemKeyFilePath = "";
        // ReSharper disable once UnusedMember.Global
        public string ServerCertPemKeyFilePath
        {
            get { return _serverCertCertPemKeyFilePath; }
            set
            {
                if (!CheckPropertyChanged("ServerCertPemKeyFilePath", ref _serverCertCertPemKeyFilePath, ref value)) return;

                // Also written unconditionally, including an empty or missing path.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "SSLPrivateKeyFile",
                    _serverCertCertPemKeyFilePath,
                    _jadeIniPath);

                RaiseEventPropertyChanged("ServerCertPemKeyFilePath");
            }
        }

        // ReSharper disable once UnusedMember.Global
        public bool HasServerPem => IoUtil.CheckExistsFile(ServerCertPemFilePath);
        // ReSharper disable once UnusedMember.Global
        public bool HasServerPemKey => IoUtil.CheckExistsFile(ServerCertPemKeyFilePath);
        // ReSharper disable once UnusedMember.Global
        public bool HasServerPfx => IoUtil.CheckExistsFile(ServerCertPfxFilePath);
        // ReSharper disable once UnusedMember.Global
        public bool HasServerCrt => IoUtil.CheckExistsFile(ServerCertCrtFilePath);

        /// <summary>
        /// Evaluated against the ServerCertificate left by the last LoadServerCertificateDetails.
        /// </summary>
        public bool ServerCertInMyStore => CertUtil.IsInCertificateStoreMy(ServerCertificate);
        public bool ServerCertInTrustedRootsStore => CertUtil.IsInCertificateStoreTrustedRoots(ServerCertificate);

        // ReSharper disable once MemberCanBePrivate.Global
        public string ServerCertPfxFilePath =>
             JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultServerCertPfxFilename);

        // ReSharper disable once MemberCanBePrivate.Global
        public string ServerCertCrtFilePath =>
             JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultServerCertCrtFilename);

        // ReSharper disable once UnusedMember.Global
        public string CertificateDetails => ServerCertificate.GetDetails;

        // ReSharper disable once UnusedMember.Global
        public bool CertificateLoaded => ServerCertificate.GetStrength.Length > 0;

        /// <summary>
        /// Its value is mirrored to both ini sections on every change.
        /// </summary>
        private bool _rpcEncryptionEnabled;
        // ReSharper disable once UnusedMember.Global
        public bool RpcEncryptionEnabled
        {
            get { return _rpcEncryptionEnabled; }
            set
            {
                if (!CheckPropertyChanged("RpcEncryptionEnabled", ref _rpcEncryptionEnabled, ref value)) return;

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "RPCEncryptionEnabled",
                    _rpcEncryptionEnabled,
                    _jadeIniPath);

                // The hook DLL name SSL_TLS is written on every change, including when encryption
                // is switched off.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "RPCEncryptionHookDLL",
                    "SSL_TLS",
                    _jadeIniPath);

                // Update client equivalents
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "RPCEncryptionEnabled",
                    _rpcEncryptionEnabled,
                    _jadeIniPath);

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                    "RPCEncryptionHookDLL",
                    "SSL_TLS",
                    _jadeIniPath);

                RaiseEventPropertyChanged("RpcEncryptionEnabled");
            }
        }

        private bool _sslRemoteVerify;
        // ReSharper disable once UnusedMember.Global
        public bool SslRemoteVerify
        {
            get { return _sslRemoteVerify; }
            set
            {
                if (!CheckPropertyChanged("SslRemoteVerify", ref _sslRemoteVerify, ref value)) return;

                // Only the app-server entry is written; nothing here copies this flag to the
                // thin-client section.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "SSLRemoteVerify",
                    _sslRemoteVerify,
                    _jadeIniPath);

                RaiseEventPropertyChanged("SslRemoteVerify");
            }
        }

        private string _tlsMethod = "";
        // ReSharper disable once UnusedMember.Global
        public string TlsMethod
        {
            get { return _tlsMethod; }
            set
            {
                if (!CheckPropertyChanged("TlsMethod", ref _tlsMethod, ref value)) return;

                // Written to the app-server section only; the thin-client SSLMethod entry is
                // seeded solely by LoadClientDetails.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                    "SSLMethod",
                    _tlsMethod,
                    _jadeIniPath);

                RaiseEventPropertyChanged("TlsMethod");
            }
        }

        public void LoadServerCertificateDetails()
        {
            // Starts from a fresh certificate and false flags, so a load that fails leaves no
            // stale values behind.
            ServerCertificate = new CertificateDetails();
            ServerCertIsValidDateTime = false;
            ServerCertIsVerified = false;
            ServerCertIsValidAndVerified = false;
            var certLoadResult = false;

            // A PFX in the bin folder is tried first, with the server password from the TLS
            // settings singleton.
            if (!string.IsNullOrEmpty(ServerCertPfxFilePath) && IoUtil.Exists(ServerCertPfxFilePath))
            {
                certLoadResult = ServerCertificate.LoadCertificate(ServerCertPfxFilePath, TlsBrasaTec.Instance.ServerPfxPassword);
                ServerCertIsValidDateTime = ServerCertificate.IsValidDate;
                ServerCertIsVerified = ServerCertificate.IsVerified;
                ServerCertIsValidAndVerified = ServerCertIsValidDateTime && ServerCertIsVerified;
            }

            // The PEM fallback runs only if the PFX load reported failure and the configured PEM
            // exists; a null CertParser skips it.
            if (!certLoadResult && !string.IsNullOrEmpty(ServerCertPemFilePath) && IoUtil.Exists(ServerCertPemFilePath))
            {
                ServerCertificate = new CertificateDetails();
                var xCert = CertParser?.LoadCertificatePem(ServerCertPemFilePath);
                if (xCert != null)
                {
                    ServerCertificate.LoadCertificate(xCert);
                    ServerCertIsValidDateTime = ServerCertificate.IsValidDate;
                    ServerCertIsVerified = ServerCertificate.IsVerified;
                    ServerCertIsValidAndVerified = ServerCertIsValidDateTime && ServerCertIsVerified;
                }
            }

            // Refreshes the server-dependent computed properties, including CertificateDetails and
            // CertificateLoaded, which read ServerCertificate.
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");

            RaiseEventPropertyChanged("ServerCertInMyStore");
            RaiseEventPropertyChanged("ServerCertInTrustedRootsStore");
            RaiseEventPropertyChanged("ServerCertIsValidAndVerified");
            RaiseEventPropertyChanged("HasServerPem");
            RaiseEventPropertyChanged("HasServerPfx");
            RaiseEventPropertyChanged("HasServerCrt");
        }

        // ReSharper disable once UnusedMember.Global
        public void ShowServerCertificateDetails() { ServerCertificate?.ShowX509Certificate2UI(); }


        /// <summary>
        /// These are plain public fields, so assigning them raises no notification; the loaders
        /// raise the combined flag by name afterwards.
        /// </summary>
        public bool ClientCertIsValidAndVerified;
        public bool ClientCertIsValidDateTime;
        public bool ClientCertIsVerified;

        /// <summary>
        /// Replaced with a new object on each load, so a caller holding an earlier reference will
        /// not see later loads.
        /// </summary>
        public CertificateDetails CaCertificate;
        public CertificateDetails ClientCertificate;

        public CertificateDetails ServerCertificate;


        public bool ServerCertIsValidAndVerified;
        public bool ServerCertIsValidDateTime;
        public bool ServerCertIsVerified;

        /// <summary>
        /// Are all certificate files required for the JADE version present? (Versions up to 7 need only PEM files.)
        /// </summary>
        public bool HasAllRequiredCerts
        {
            get
            {
                // For example, with version 7 and SslRemoteVerify false only the server PEM is
                // needed; with version 8 all seven listed files must exist, whatever
                // SslRemoteVerify says.
                if (_jadeVersion <= 7)
                {
                    return SslRemoteVerify ? HasServerPem && HasClientPem : HasServerPem;
                }

                return HasCaPfx && HasServerPfx && HasClientPfx && HasCaPem && HasServerPem && HasClientPem && HasCaCrt;
            }
        }

        public bool MissingSomeRequiredCerts => !HasAllRequiredCerts;

        private bool CertFileExists(string path)
        {
            // A null or empty path counts as missing before the file system is queried; the CA,
            // server-key and client setters rely on this.
            if (path.IsNullOrEmpty()) return false;

            return IoUtil.CheckExistsFile(path);
        }
    }

}
