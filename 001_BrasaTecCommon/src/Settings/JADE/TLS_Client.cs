using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.JadeServer;
using BrasaTec.Common.Crypto;

namespace BrasaTec.Common.Settings.JADE
{
    public partial class Tls
    {
        public string ClientPemFilename
        {
            // A missing file name gives an empty string, never null.
            get { return ClientCertPemFilePath.GetFileName() ?? string.Empty; }
        }

        public string DefaultClientCertPemFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultClientCertPemFilename); }
        }

        public bool ClientCertIsValidDateTime { get; set; }
        public bool ClientCertIsVerified { get; set; }
        public bool ClientCertIsValidAndVerified { get; set; }

        public void LoadClientDetails()
        {
            // RpcEncryptionEnabled writes the app-server section first and mirrors it to the thin
            // client section, so it is read from the app-server section here as well.
            RpcEncryptionEnabled = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "RPCEncryptionEnabled", false, _jadeIniPath);
            // An empty SSLMethod entry is filled with "<default>", so the entry always exists
            // afterwards. TlsMethod writes to the app-server section, so it is read from there.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", _jadeIniPath)) IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLMethod", "<default>", _jadeIniPath);
            TlsMethod = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLMethod", "<default>", _jadeIniPath);

            // Default JADE paths

            ClientCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", this.DefaultClientCertPemFilePath, _jadeIniPath);
            // The key path falls back to the certificate's default path, because the certificate
            // and key may share one file.
            ClientCertPemKeyFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", this.DefaultClientCertPemFilePath, _jadeIniPath);

            // If custom paths, copy over to default paths, and set file paths same as client cert

            if (!ClientPemFilePathIsDefault || !ClientPemKeyFilePathIsDefault)
            {
                // If both custom key and cert file locations exist then move to default and change INI to reflect it
                string outFile;

                // The certificate is copied to the default location only if nothing is there yet,
                // so an existing default file is never overwritten.
                if (ClientCertPemFilePath.CheckExistsFile() && !DefaultClientCertPemFilePath.CheckExistsFile())
                {
                    // If the copy fails, the custom certificate path stays in place.
                    if (IoUtil.CopyFile(ClientCertPemFilePath, DefaultClientCertPemFilePath, overwrite: false, outFile: out outFile))
                    {
                        ClientCertPemFilePath = DefaultClientCertPemFilePath;
                    }
                }

                // If both valid, that default cert contains key already, that neither are default paths... move.
                if (ClientCertPemKeyFilePath.CheckExistsFile() && !ClientCertPemFilePath.EqualsI(ClientCertPemKeyFilePath))
                {
                    // If PEM key not present in the certificate file, append it.
                    var pemContents = ClientCertPemFilePath.FileContentsAsString(useStreamReader: true);
                    var pemKeyContents = ClientCertPemKeyFilePath.FileContentsAsString(useStreamReader: true);

                    // The key is appended only when the certificate file has no "PRIVATE KEY"
                    // block, so repeated loads never add it twice.
                    if (!pemContents.ContainsI("PRIVATE KEY"))
                        System.IO.File.AppendAllText(ClientCertPemFilePath, "\r\n" + pemKeyContents);

                    // Change to client file

                    ClientCertPemKeyFilePath = ClientCertPemFilePath;
                }

                // If no key exists, the certificate contained one in a unified structure then use same file.

                if (!ClientCertPemKeyFilePath.CheckExistsFile()
                    && !ClientCertPemFilePath.EqualsI(ClientCertPemKeyFilePath)
                    && ClientCertPemFilePath.FileContentsAsString(useStreamReader: true).ContainsI("PRIVATE KEY"))
                {
                    ClientCertPemKeyFilePath = ClientCertPemFilePath;
                }

                
            }                       

            // Load all cert details
            LoadClientCertificateDetails();
        }

        public bool ClientPemFilePathIsDefault
        {
            get
            {
                // Unlike the server check, an empty client path counts as default, so it skips the
                // move-and-merge step.
                return string.IsNullOrEmpty(ClientCertPemFilePath) ||
                    ClientCertPemFilePath.FilePathIsDefault(this.DefaultClientCertPemFilePath);
            }
        }

        public bool ClientPemKeyFilePathIsDefault
        {
            get
            {
                // The key is compared with the certificate's default path, because the default
                // layout keeps both in one file.
                return string.IsNullOrEmpty(ClientCertPemKeyFilePath) ||
                       ClientCertPemKeyFilePath.FilePathIsDefault(this.DefaultClientCertPemFilePath);
            }
        }

        public string ClientCertPemFilePath
        {
            get { return _clientCertPemFilePath; }
            set
            {
                if (!CheckPropertyChanged("ClientCertPemFilePath",
                     // ReSharper disable once RedundantAssignment
                                ref _clientCertPemFilePath, ref value)) return;

                // Must be enabled, exist, and be .pem to include
                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                                        "SSLCertificateFile",
                                        (SslRemoteVerify && CertFileExists(_clientCertPemFilePath)
                                         ? _clientCertPemFilePath
                                         : ""),
                                        _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertPemFilePath");
            }
        }

        public string ClientCertPemKeyFilePath
        {
            get { return _clientCertPemKeyFilePath; }
            set
            {
                if (!CheckPropertyChanged("ClientCertPemKeyFilePath",
                     // ReSharper disable once RedundantAssignment
                                ref _clientCertPemKeyFilePath, ref value)) return;

                // Must be enabled, exist, and be .pem to include

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeThinClient,
                                        "SSLPrivateKeyFile",
                                        (SslRemoteVerify && CertFileExists(_clientCertPemKeyFilePath)
                                         ? _clientCertPemKeyFilePath
                                         : ""),
                                        _jadeIniPath);

                RaiseEventPropertyChanged("ClientCertPemKeyFilePath");
            }
        }

        public bool HasClientPem
        {
            get { return IoUtil.CheckExistsFile(ClientCertPemFilePath); }
        }

        public bool HasClientPemKey
        {
            get { return IoUtil.CheckExistsFile(ClientCertPemKeyFilePath); }
        }

        public bool HasClientPfx
        {
            get { return IoUtil.CheckExistsFile(ClientCertPfxFilePath); }
        }

        public bool HasClientCrt
        {
            get { return IoUtil.CheckExistsFile(ClientCertCrtFilePath); }
        }

        public bool ClientCertInMyStore
        {
            get { return CertUtil.IsInCertificateStoreMy(ClientCertificate); }
        }

        public bool ClientCertInTrustedRootsStore
        {
            get { return CertUtil.IsInCertificateStoreTrustedRoots(ClientCertificate); }
        }

        public string ClientCertPfxFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultClientCertPfxFilename); }
        }

        public string ClientCertCrtFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultClientCertCrtFilename); }
        }

        public void LoadClientCertificateDetails()
        {
            ClientCertificate = new CertificateDetails();
            ClientCertIsValidDateTime = false;
            ClientCertIsVerified = false;
            ClientCertIsValidAndVerified = false;

            // Load PFX if exists first

            var pfxLoaded = false;
            // The PFX file takes priority; the PEM is tried only when the PFX is absent or fails
            // to load.
            if (!string.IsNullOrEmpty(ClientCertPfxFilePath) && IoUtil.Exists(ClientCertPfxFilePath))
            {
                pfxLoaded = ClientCertificate.LoadCertificate(ClientCertPfxFilePath,TlsBrasaTec.Instance.ClientPfxPassword);

                ClientCertIsValidDateTime = ClientCertificate.IsValidDate;
                ClientCertIsVerified = ClientCertificate.IsVerified;
                ClientCertIsValidAndVerified = (ClientCertIsValidDateTime && ClientCertIsVerified);
            }

            // If no PFX, load PEM if exists

            if (!pfxLoaded && !string.IsNullOrEmpty(ClientCertPemFilePath) && IoUtil.Exists(ClientCertPemFilePath))
            {
                // A fresh object discards anything a failed PFX load left behind.
                ClientCertificate = new CertificateDetails();

                // Sometimes this file (s) may have the chain as well, so need to parse the PEM fully

                var clientCert = CertParser != null ? CertParser.LoadCertificatePem(ClientCertPemFilePath) : null;

                if (clientCert != null)
                {
                    ClientCertificate.LoadCertificate(clientCert);

                    ClientCertIsValidDateTime = ClientCertificate.IsValidDate;
                    ClientCertIsVerified = ClientCertificate.IsVerified;
                    ClientCertIsValidAndVerified = (ClientCertIsValidDateTime && ClientCertIsVerified);
                }
            }

            
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");
            RaiseEventPropertyChanged("ClientCertInMyStore");
            RaiseEventPropertyChanged("ClientCertInTrustedRootsStore");
            RaiseEventPropertyChanged("ClientCertIsValidAndVerified");

            RaiseEventPropertyChanged("HasClientPem");
            RaiseEventPropertyChanged("HasClientPfx");
        }

        public void ShowClientCertificateDetails()
        {
            var cert = ClientCertificate;
            if (cert != null)
            {
                cert.ShowX509Certificate2UI();
            }
        }
    }
}
