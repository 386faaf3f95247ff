/*
 * Handles the server certificate part of the TLS settings, together with the RPC encryption,
 * remote verify and TLS method switches shared with the client part. LoadServerDetails reads these
 * from the app-server ini section, then, when the certificate or key path is not the default one,
 * copies the certificate to the default location and folds a separate key into the certificate PEM
 * so one file holds both. It finishes with LoadServerCertificateDetails, which prefers the PFX
 * under the bin folder and falls back to parsing the PEM through CertParser. Every setter writes
 * its changed value to the ini before raising its change event.
 */
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.JadeServer;
using BrasaTec.Common.Crypto;

namespace BrasaTec.Common.Settings.JADE
{
    public partial class Tls
    {

        /// <summary>
        /// Empty when GetFileName gives null for the current PEM path.
        /// </summary>
        public string ServerPemFilename
        {
            get { return ServerCertPemFilePath.GetFileName() ?? string.Empty; }
        }

        public string DefaultServerCertPemFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultServerCertPemFilename); }
        }

        /// <summary>
        /// Set only by LoadServerCertificateDetails and reset to false at the start of each load.
        /// </summary>
        public bool ServerCertIsValidDateTime { get; set; }
        public bool ServerCertIsVerified { get; set; }
        public bool ServerCertIsValidAndVerified { get; set; }

        public void LoadServerDetails()
        {


            // Both the server and the client load read RpcEncryptionEnabled from the app-server
            // section into the same property.
            RpcEncryptionEnabled = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "RPCEncryptionEnabled", false, _jadeIniPath);
            // Read here, before LoadClientDetails runs, because the client path setters only write
            // a path to the ini when this flag is on.
            SslRemoteVerify = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLRemoteVerify", false, _jadeIniPath);
            // An empty SSLMethod is filled with "<default>" first, so the entry exists in the ini
            // after every load.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeAppServer, "SSLMethod", _jadeIniPath)) IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer, "SSLMethod", "<default>", _jadeIniPath);
            TlsMethod = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLMethod", "<default>", _jadeIniPath);

            
            // When the entry is absent the default server PEM path is used; whenever the value
            // read differs from the field, starting from an empty field on a new instance, the
            // setter writes it back to the ini.
            ServerCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLCertificateFile", this.DefaultServerCertPemFilePath, _jadeIniPath);
            // The key falls back to the certificate's own default PEM path, meaning one file that
            // carries both certificate and key.
            ServerCertPemKeyFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLPrivateKeyFile", this.DefaultServerCertPemFilePath, _jadeIniPath);

            
            // Consolidation runs only when at least one of the two paths is not the default one.
            if (!ServerPemFilePathIsDefault || !ServerPemKeyFilePathIsDefault)
            {
                // If both custom key and cert file locations exist then move to default and change INI to reflect it
                string outFile;
                
                // The copy never overwrites: it runs only when the default file is absent, and the
                // path switches to the default only if the copy succeeds.
                if (ServerCertPemFilePath.CheckExistsFile() && !DefaultServerCertPemFilePath.CheckExistsFile())
                {
                    if (IoUtil.CopyFile(ServerCertPemFilePath, DefaultServerCertPemFilePath, overwrite: false, outFile: out outFile))
                    {
                        ServerCertPemFilePath = DefaultServerCertPemFilePath;
                    }
                }

                // If both valid, that default cert contains key already, that neither are default paths... move.
                if (ServerCertPemKeyFilePath.CheckExistsFile() && !ServerCertPemFilePath.EqualsI(ServerCertPemKeyFilePath))
                {
                    
                    // If PEM key not present in the certificate file, append it.
                    var pemContents = ServerCertPemFilePath.FileContentsAsString(useStreamReader: true);
                    var pemKeyContents = ServerCertPemKeyFilePath.FileContentsAsString(useStreamReader: true);

                    // The key is appended after a CRLF so it starts on its own line; if the
                    // certificate file already holds a private key block it is left unchanged, yet
                    // the key path is still pointed at the certificate file.
                    if (!pemContents.ContainsI("PRIVATE KEY"))
                        System.IO.File.AppendAllText(ServerCertPemFilePath, "\r\n" + pemKeyContents);

                    // Change to server file

                    ServerCertPemKeyFilePath = ServerCertPemFilePath;
                }

                // If no key exists, the certificate contained one in a unified structure then use same file.

                if (!ServerCertPemKeyFilePath.CheckExistsFile()
                    && !ServerCertPemFilePath.EqualsI(ServerCertPemKeyFilePath)
                    && ServerCertPemFilePath.FileContentsAsString(useStreamReader: true).ContainsI("PRIVATE KEY"))
                {
                    // Example: the key entry names a file that no longer exists while the
                    // certificate PEM holds its own key, so the key path is redirected to that
                    // PEM.
                    ServerCertPemKeyFilePath = ServerCertPemFilePath;
                }
            }

            // Runs after the paths are settled so the PEM fallback reads the consolidated file.
            LoadServerCertificateDetails();
        }

        /// <summary>
        /// Unlike the client checks, an empty path gets no shortcut here; the answer rests on
        /// FilePathIsDefault alone.
        /// </summary>
        public bool ServerPemFilePathIsDefault
        {
            get { return ServerCertPemFilePath.FilePathIsDefault(this.DefaultServerCertPemFilePath); }
        }

        public bool ServerPemKeyFilePathIsDefault
        {
            get { return ServerCertPemKeyFilePath.FilePathIsDefault(this.DefaultServerCertPemFilePath); }
        }

        public string ServerCertPemFilePath
        {
            get { return _serverCertPemFilePath; }
            set
            {
                if (!CheckPropertyChanged("ServerCertPemFilePath",
                                ref _serverCertPemFilePath, ref value)) return;
                    
                // The path is written as given, with no existence check, unlike the CA and client
                // setters which write an empty entry for a missing file.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer, "SSLCertificateFile", _serverCertPemFilePath, _jadeIniPath);

                RaiseEventPropertyChanged("ServerCertPemFilePath");
            }
        }

        public string ServerCertPemKeyFilePath
        {
            get { return _serverCertCertPemKeyFilePath; }
            set
            {
                if (!CheckPropertyChanged("ServerCertPemKeyFilePath",
                                ref _serverCertCertPemKeyFilePath, ref value)) return;

                // After consolidation in LoadServerDetails this can be the same path as the
                // certificate file.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer, "SSLPrivateKeyFile",
                                        _serverCertCertPemKeyFilePath, _jadeIniPath);
                
                RaiseEventPropertyChanged("ServerCertPemKeyFilePath");
            }
        }

        public bool HasServerPem
        {
            get { return IoUtil.CheckExistsFile(ServerCertPemFilePath); }
        }

        public bool HasServerPemKey
        {
            get { return IoUtil.CheckExistsFile(ServerCertPemKeyFilePath); }
        }

        public bool HasServerPfx
        {
            get { return IoUtil.CheckExistsFile(ServerCertPfxFilePath); }
        }

        public bool HasServerCrt
        {
            get { return IoUtil.CheckExistsFile(ServerCertCrtFilePath); }
        }

        public bool ServerCertInMyStore
        {
            get { return CertUtil.IsInCertificateStoreMy(ServerCertificate); }
        }

        public bool ServerCertInTrustedRootsStore
        {
            get { return CertUtil.IsInCertificateStoreTrustedRoots(ServerCertificate); }
        }

        public string ServerCertPfxFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultServerCertPfxFilename); }
        }

        public string ServerCertCrtFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultServerCertCrtFilename); }
        }

        /// <summary>
        /// Reports the server certificate only; the CA and client details are reached through their
        /// own CertificateDetails fields.
        /// </summary>
        public string CertificateDetails
        {
            get { return ServerCertificate.GetDetails; }
        }

        public bool CertificateLoaded
        {
            // Loaded is judged by the server certificate having a non-empty strength text.
            get { return ServerCertificate.GetStrength.Length > 0; }
        }

        public bool RpcEncryptionEnabled
        {
            get { return _rpcEncryptionEnabled; }
            set
            {
                if (!CheckPropertyChanged("RpcEncryptionEnabled",
                                ref _rpcEncryptionEnabled, ref value)) return;

                // Writes the flag and the SSL_TLS hook name to both the app-server and thin client
                // sections, so the two sides carry the same settings after each change.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                                        "RPCEncryptionEnabled",
                                        _rpcEncryptionEnabled,
                                        _jadeIniPath);

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer, "RPCEncryptionHookDLL", "SSL_TLS", _jadeIniPath);
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "RPCEncryptionEnabled", _rpcEncryptionEnabled, _jadeIniPath);
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "RPCEncryptionHookDLL", "SSL_TLS", _jadeIniPath);

                RaiseEventPropertyChanged("RpcEncryptionEnabled");
            }
        }

        public bool SslRemoteVerify
        {
            get { return _sslRemoteVerify; }
            set
            {
                if (!CheckPropertyChanged("SslRemoteVerify",
                          ref _sslRemoteVerify, ref value)) return;

                // Written only to the app-server section; the client part reads it to decide
                // whether its own paths are written to the ini.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer, "SSLRemoteVerify", _sslRemoteVerify, _jadeIniPath);
                RaiseEventPropertyChanged("SslRemoteVerify");
            }
        }

        public string TlsMethod
        {
            get { return _tlsMethod; }
            set
            {
                if (!CheckPropertyChanged("TlsMethod",
                           ref _tlsMethod, ref value)) return;

                // This writes only the server section, which both loads read.
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer, "SSLMethod", _tlsMethod, _jadeIniPath);
                RaiseEventPropertyChanged("TlsMethod");
            }
        }

        public void LoadServerCertificateDetails()
        {
            // Reset first so that with no PFX and no PEM the details are empty and all flags
            // false.
            ServerCertificate = new CertificateDetails();
            ServerCertIsValidDateTime = false;
            ServerCertIsVerified = false;
            ServerCertIsValidAndVerified = false;

            // Load PFX if exists first

            var pfxLoaded = false;
            if (!string.IsNullOrEmpty(ServerCertPfxFilePath) && IoUtil.Exists(ServerCertPfxFilePath))
            {
                // The PFX wins when LoadCertificate returns true; a false result lets the PEM path
                // be tried below.
                pfxLoaded = ServerCertificate.LoadCertificate(ServerCertPfxFilePath, TlsBrasaTec.Instance.ServerPfxPassword);

                ServerCertIsValidDateTime = ServerCertificate.IsValidDate;
                ServerCertIsVerified = ServerCertificate.IsVerified;
                ServerCertIsValidAndVerified = (ServerCertIsValidDateTime && ServerCertIsVerified);
            }

            // If no PFX, load PEM if exists

            if (!pfxLoaded && !string.IsNullOrEmpty(ServerCertPemFilePath) && IoUtil.Exists(ServerCertPemFilePath))
            {
                // A fresh object discards whatever a failed PFX attempt left behind before the PEM
                // is parsed.
                ServerCertificate = new CertificateDetails();

                // Sometimes this file (s) may have the chain as well, so need to parse the PEM fully

                var serverCert = CertParser != null ? CertParser.LoadCertificatePem(ServerCertPemFilePath) : null;

                // Null when no parser was supplied or it returned none, leaving the new empty
                // details in place.
                if (serverCert != null)
                {
                    ServerCertificate.LoadCertificate(serverCert);

                    ServerCertIsValidDateTime = ServerCertificate.IsValidDate;
                    ServerCertIsVerified = ServerCertificate.IsVerified;
                    ServerCertIsValidAndVerified = (ServerCertIsValidDateTime && ServerCertIsVerified);
                }
            }



            // Raised after the load so views bound to the computed properties read the new
            // certificate.
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");
            RaiseEventPropertyChanged("ServerCertInMyStore");
            RaiseEventPropertyChanged("ServerCertInTrustedRootsStore");
            RaiseEventPropertyChanged("ServerCertIsValidAndVerified");

            RaiseEventPropertyChanged("HasServerPem");
            RaiseEventPropertyChanged("HasServerPfx");
            RaiseEventPropertyChanged("HasServerCrt");
        }

        public void ShowServerCertificateDetails()
        {
            var cert = ServerCertificate;
            // Nothing is shown when no certificate object is set.
            if (cert != null)
            {
                cert.ShowX509Certificate2UI();
            }
        }
    }
}
