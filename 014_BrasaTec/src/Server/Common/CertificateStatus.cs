/*
 * Describes one certificate on disk through its pem, pfx and crt file paths, and reports what the
 * pfx holds and whether it is installed in the local machine stores. The constructor works out the
 * sibling paths from the pem or pfx path it is given, then calls LoadDetails. LoadDetails clears
 * the flags, loads the pfx with an empty password, and fills in the thumbprint, usage, date and
 * verification fields. Store lookups by thumbprint happen only after a certificate has loaded. The
 * Has... properties check the disk each time they are read, so they reflect the files at that
 * moment.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Server.Common
{
    public class CertificateStatus
    {
        public string PathPem = "";
        public string PathPfx = "";
        public string PathCrt = "";

        public bool IsInstalledInLocalRootStore;
        public bool IsInstalledInLocalRootStoreKey;
        
        public bool IsInstalledInLocalMyStore;
        public bool IsInstalledInLocalMyStoreKey;

        public bool IsCACert;
        public bool IsServerCert;
        public bool IsClientCert;

        public bool IsValidDate;
        public bool IsVerified;
        public string Thumbprint = "";

        /// <summary>
        /// An extension other than pem or pfx leaves all three paths empty, so LoadDetails finds no
        /// pfx and the status stays blank. For example, "certs/ca.pem" gives the absolute path of
        /// ca.pem, plus ca.pfx and ca.crt in the same folder.
        /// </summary>
        public CertificateStatus(string path)
        {
            
            string ext = IoUtil.GetExtension(path);
            if (ext.EqualsI("pem"))
            {
                PathPem = BrasaTec.Common.FileIO.IoUtil.GetAbsolutePath(path);
                PathPfx = System.IO.Path.ChangeExtension(PathPem, "pfx");
                PathCrt = System.IO.Path.ChangeExtension(PathPem, "crt");
            }

            if (ext.EqualsI("pfx"))
            {
                PathPfx = BrasaTec.Common.FileIO.IoUtil.GetAbsolutePath(path);
                PathPem = System.IO.Path.ChangeExtension(PathPfx, "pem");
                // The crt path comes from PathPem, which already shares the pfx's folder and base
                // name, so this branch gives the same crt path as the pem branch.
                PathCrt = System.IO.Path.ChangeExtension(PathPem, "crt");
            }

            LoadDetails();
        }

        public bool HasCertificateFilePem
        {
            get { return IoUtil.CheckExistsFile(PathPem); }
        }

        /// <summary>
        /// The pem file's existence is checked first, so PemHasPrivateKey is called only on an
        /// existing file, with an empty password.
        /// </summary>
        public bool HasCertificateFilePemWithKey
        {
            get { return HasCertificateFilePem && CertificateUtil.PemHasPrivateKey(PathPem, ""); }
        }
        
        public bool HasCertificateFilePfx
        {
            get { return IoUtil.CheckExistsFile(PathPfx); }
        }

        public bool HasCertificateFileCrt
        {
            get { return IoUtil.CheckExistsFile(PathCrt); }
        }

        /// <summary>
        /// IsValidDate and IsVerified are not reset here, so they change only when a pfx loads
        /// successfully.
        /// </summary>
        public void LoadDetails()
        {
            Thumbprint = "";
            IsServerCert = false;
            IsClientCert = false;
            IsCACert = false;
            IsInstalledInLocalRootStore = false;
            IsInstalledInLocalMyStore = false;
            IsInstalledInLocalRootStoreKey = false;
            IsInstalledInLocalMyStoreKey = false;

            if (HasCertificateFilePfx)
            {
                X509Certificate2 cert = CertificateUtil.PfxLoad(PathPfx, "");
                if (cert != null)
                {
                    Thumbprint = cert.Thumbprint;
                    
                    IsServerCert = cert.IsServerAuthCert();
                    IsClientCert = cert.IsClientAuthCert();
                    IsCACert = cert.IsCACert();
                    
                    // True only when the current time lies strictly between NotBefore and
                    // NotAfter.
                    IsValidDate =  cert.NotBefore < DateTime.UtcNow && DateTime.UtcNow < cert.NotAfter;
                    // X509Certificate2.Verify runs chain validation under the platform's basic
                    // policy, so a certificate whose chain cannot be built or trusted gives false.
                    IsVerified = cert.Verify();
                }
            }

            // Without a thumbprint there is nothing to look up, and the store flags stay false
            // from the reset above.
            if (Thumbprint.IsNullOrEmpty())
            {
                return;
            }

            // Each lookup also returns a key flag through its out parameter, which is written
            // straight into the matching ...Key field.
            IsInstalledInLocalRootStore = CertificateUtil.HasCertificateInstalled(StoreName.Root, StoreLocation.LocalMachine, Thumbprint, out IsInstalledInLocalRootStoreKey);
            IsInstalledInLocalMyStore = CertificateUtil.HasCertificateInstalled(StoreName.My, StoreLocation.LocalMachine, Thumbprint, out IsInstalledInLocalMyStoreKey);
                

        }

    }
}
