/*
 * Handles the certificate authority part of the TLS settings. The CA PEM path comes from the
 * SSLCertificateAuthorityFile entry of the app-server ini section, while the PFX, CRT and default
 * PEM paths are fixed names under the server bin folder. LoadCaCertificateDetails resets the
 * details and status flags, loads the PFX with the password held by TlsBrasaTec.Instance when that
 * file exists, and raises change events so bound views re-read the derived properties.
 */
using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.JadeServer;

using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.Settings.JADE
{
    public partial class Tls
    {
        

        public string DefaultCaCertPemFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultCaCertPemFilename); }
        }


        public void LoadCaDetails()
        {
            LoadCaCertificateDetails();
        }

        

        public bool HasCaPem
        {
            get { return IoUtil.CheckExistsFile(CaCertPemFilePath); }
        }

        public bool HasCaPfx
        {
            get { return IoUtil.CheckExistsFile(CaCertPfxFilePath); }
        }

        public bool HasCaCrt
        {
            get { return IoUtil.CheckExistsFile(CaCertCrtFilePath); }
        }

        /// <summary>
        /// Evaluated on each read against whichever CaCertificate object the last load created.
        /// </summary>
        public bool CaCertInMyStore
        {
            get { return CertUtil.IsInCertificateStoreMy(CaCertificate); }
        }

        public bool CaCertInTrustedRootsStore
        {
            get { return CertUtil.IsInCertificateStoreTrustedRoots(CaCertificate); }
        }

        /// <summary>
        /// These three flags are set only by LoadCaCertificateDetails and stay false when no PFX is
        /// loaded.
        /// </summary>
        public bool CaCertIsValidDateTime { get; set; }
        public bool CaCertIsVerified { get; set; }
        public bool CaCertIsValidAndVerified { get; set; }

        public string CaCertPfxFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultCaCertPfxFilename); }
        }

        public string CaCertCrtFilePath
        {
            get { return JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, TlsConstants.DefaultCaCertCrtFilename); }
        }

        public string CaCertPemFilePath
        {
            get { return _caCertPemFilePath; }
            set
            {
                // Events are held back here so the single event below fires after the ini has been
                // updated. The property keeps whatever path is given, but the ini receives it only
                // when the file exists; for a missing file the entry is written as an empty
                // string.
                if (!CheckPropertyChanged("CaCertPemFilePath",
                                ref _caCertPemFilePath, ref value, raiseEventPropertyChanged:false)) return;

                // Must exist and be .pem to include

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeAppServer,
                                        "SSLCertificateAuthorityFile",
                                        (CertFileExists(_caCertPemFilePath)
                                         ? _caCertPemFilePath
                                         : ""),
                                        _jadeIniPath);

                RaiseEventPropertyChanged("CaCertPemFilePath");
            }
        }

        /// <summary>
        /// The ini value is stored straight into the field, bypassing the setter, so loading never
        /// rewrites the SSLCertificateAuthorityFile entry.
        /// </summary>
        public void LoadCaCertificateDetails()
        {

            // Pull from INI first
            _caCertPemFilePath = IniStatic.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLCertificateAuthorityFile", "", _jadeIniPath);

            
            // Reset first so that a missing PFX leaves empty details and all flags false rather
            // than values from an earlier load.
            CaCertificate = new CertificateDetails();
            CaCertIsValidDateTime = false;
            CaCertIsVerified = false;
            CaCertIsValidAndVerified = false;

            // Load PFX if exists next
            var pfxFilePath = JadeServerIO.GetJadeServerBinChildPathFromBase(_basePath, CaCertPfxFilePath);
            if (!string.IsNullOrEmpty(CaCertPfxFilePath) && IoUtil.Exists(pfxFilePath))
            {
                CaCertificate.LoadCertificate(pfxFilePath, TlsBrasaTec.Instance.CaPfxPassword);

                CaCertIsValidDateTime = CaCertificate.IsValidDate;
                CaCertIsVerified = CaCertificate.IsVerified;
                CaCertIsValidAndVerified = (CaCertIsValidDateTime && CaCertIsVerified);
            }


            // CertificateDetails and CertificateLoaded are computed from ServerCertificate; they
            // are raised here along with the CA properties.
            RaiseEventPropertyChanged("CaCertPemFilePath");
            RaiseEventPropertyChanged("CertificateDetails");
            RaiseEventPropertyChanged("CertificateLoaded");
            RaiseEventPropertyChanged("CaCertInMyStore");
            RaiseEventPropertyChanged("CaCertInTrustedRootsStore");

            RaiseEventPropertyChanged("HasCaPem");
            RaiseEventPropertyChanged("HasCaPfx");
            RaiseEventPropertyChanged("HasCaCrt");
        }

        public void ShowCaCertificateDetails()
        {
            var cert = CaCertificate;
            // Nothing is shown when no certificate object is set.
            if (cert != null)
            {
                cert.ShowX509Certificate2UI();
            }
        }
    }
}
