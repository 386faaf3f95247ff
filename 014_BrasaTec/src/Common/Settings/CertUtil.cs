/*
 * Checks whether a certificate, found by its thumbprint, is present in a certificate store. The
 * two CertificateDetails wrappers return false when there is no certificate or thumbprint.
 * Otherwise they look only in the LocalMachine My or Root store. Every path ends in
 * HasCertificateInstalled, which scans the opened store.
 */
using System.Security.Cryptography.X509Certificates;
using BrasaTec.Common.Crypto;

namespace BrasaTec.Common.Settings
{
	internal class CertUtil
    {

        public static bool IsInCertificateStoreMy(CertificateDetails certificateDetails) {
            if (certificateDetails != null && certificateDetails.Certificate != null) {
                string thumbprint = certificateDetails.Certificate.Thumbprint;
                if (thumbprint != null) {
                    bool useless;
                    // Whether the certificate has a private key is read but discarded here.
                    return HasMyCertificateInstalled(StoreLocation.LocalMachine, thumbprint, out useless);
                }
            }
            return false;
        }

        public static bool IsInCertificateStoreTrustedRoots(CertificateDetails certificateDetails) {
            if (certificateDetails != null && certificateDetails.Certificate != null) {
                string thumbprint = certificateDetails.Certificate.Thumbprint;
                if (thumbprint != null) {
                    return HasRootCertificateInstalled(StoreLocation.LocalMachine, thumbprint);
                }
            }
            return false;
        }


        /// <summary>
        /// Opens the store read-only and scans every certificate, comparing thumbprints
        /// case-insensitively. The first match sets HasPrivateKey from that certificate and returns
        /// true. Errors from opening propagate, while an error from closing is swallowed so it
        /// cannot replace the result.
        /// </summary>
        public static bool HasCertificateInstalled(StoreName storeName, StoreLocation storeLocation, string thumbprint, out bool HasPrivateKey) {
            // Assigned first, so the out value is false on every path that finds no match.
            HasPrivateKey = false;


            X509Store certStore = null;
            try {
                certStore = new X509Store(storeName, storeLocation);
                certStore.Open(OpenFlags.ReadOnly);

                var certCollection = certStore.Certificates;
                foreach (var cert in certCollection) {
                    if (string.Equals(thumbprint, cert.Thumbprint, System.StringComparison.InvariantCultureIgnoreCase)) {
                        HasPrivateKey = cert.HasPrivateKey;
                        return true;
                    }
                }
            } finally {
                try {
                    certStore?.Close();
                } catch { }
            }
            return false;
        }
        public static bool HasRootCertificateInstalled(StoreLocation storeLocation, string thumbprint) {
            return HasCertificateInstalled(StoreName.Root, storeLocation, thumbprint, out var useless);
        }
        public static bool HasMyCertificateInstalled(StoreLocation storeLocation, string thumbprint, out bool HasPrivateKey) {
            return HasCertificateInstalled(StoreName.My, storeLocation, thumbprint, out HasPrivateKey);
        }
    }
}
