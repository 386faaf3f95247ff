/*
 * Looks up certificates by thumbprint in the local machine's personal (My) and trusted root
 * stores. The two IsInCertificateStore helpers return false when the details, the certificate or
 * its thumbprint is null. Otherwise they delegate to the store-specific wrappers, which all lead
 * into HasCertificateInstalled.
 */
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.Settings
{
    class CertUtil
    {
        public static bool IsInCertificateStoreMy(BrasaTec.Common.Crypto.CertificateDetails certificateDetails)
        {
            if (certificateDetails != null && certificateDetails.Certificate != null)
            {
                var thumbprint = certificateDetails.Certificate.Thumbprint;
                // The private-key flag is read but not returned; only presence in the store counts
                // here.
                if (thumbprint != null) { bool HasPrivateKey; return HasMyCertificateInstalled(StoreLocation.LocalMachine, thumbprint, out HasPrivateKey); }
            }
            return false;
        }
        public static bool IsInCertificateStoreTrustedRoots(BrasaTec.Common.Crypto.CertificateDetails certificateDetails)
        {
            if (certificateDetails != null && certificateDetails.Certificate != null)
            {
                var thumbprint = certificateDetails.Certificate.Thumbprint;
                if (thumbprint != null) return HasRootCertificateInstalled(StoreLocation.LocalMachine, thumbprint);
            }
            return false;
        }
        /// <summary>
        /// Opens the store read-only and scans its certificates, comparing thumbprints with case
        /// ignored, so a hex thumbprint in either case matches. HasPrivateKey reflects the first
        /// match and stays false when none is found. Errors from opening the store reach the
        /// caller. Errors from closing it in the finally block are swallowed.
        /// </summary>
        public static bool HasCertificateInstalled(StoreName storeName, StoreLocation storeLocation, string thumbprint, out bool HasPrivateKey)
        {
            HasPrivateKey = false;
            X509Store store = null;
            try
            {
                store = new X509Store(storeName, storeLocation);
                store.Open(OpenFlags.ReadOnly);

                var col = store.Certificates;
                var en = col.GetEnumerator();
                while (en.MoveNext())
                {
                    var cert = en.Current;
                    if (System.String.Equals(thumbprint, cert.Thumbprint, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        HasPrivateKey = cert.HasPrivateKey;
                        return true; // found the certificate using the thumbprint
                    }
                }
            }
            finally
            {
                try { store?.Close(); }
                catch { }
            }
            return false;
        }
        public static bool HasRootCertificateInstalled(StoreLocation storeLocation, string thumbprint)
        {
            bool HasPrivateKey; return HasCertificateInstalled(StoreName.Root, storeLocation, thumbprint, out HasPrivateKey);
        }
        public static bool HasMyCertificateInstalled(StoreLocation storeLocation, string thumbprint, out bool HasPrivateKey)
        {
            return HasCertificateInstalled(StoreName.My, storeLocation, thumbprint, out HasPrivateKey);
        }
    }
}
