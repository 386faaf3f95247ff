/*
 * Loads a certificate file with BouncyCastle's X509CertificateParser and turns it into a .NET
 * X509Certificate2 by handing over the parsed certificate's encoded bytes. Any of these gives null
 * instead of an exception: an empty path, a missing file, a read or parse failure, or a
 * certificate whose public key is empty.
 */
using System;
using System.IO;
using Org.BouncyCastle.X509;
using BrasaTec.Common.Crypto;

namespace BrasaTec.Server.Common
{
    
    public class CertParser: ICertParser
    {
        /// <summary>
        /// Returns true only when characters 1 and 2 are a colon followed by a slash or a
        /// backslash. For example, "C:\data" gives ":\" and returns true. A null string, or a
        /// string of 3 characters or fewer such as "C:\", returns false.
        /// </summary>
        private static bool IsAbsoluteLocalPath(string path)
        {
            if (path == null || path.Length <= 3)
            {
                return false;
            }

            var path2 = path.Substring(1, 2);
            return (String.Equals(path2,@":\", StringComparison.OrdinalIgnoreCase) || String.Equals(path2, @":/", StringComparison.OrdinalIgnoreCase));
        }

        private static bool CheckExistsFile(string path)
        {
            return ( !string.IsNullOrEmpty(path) && File.Exists(path));
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 LoadCertificatePem(string certPath)
        {
            if (string.IsNullOrEmpty(certPath)) return null;

            IsAbsoluteLocalPath(certPath);
            if (!CheckExistsFile(certPath)) return null;

            try
            {
                X509CertificateParser certificateParser = new X509CertificateParser();
                // The parser reads the raw file bytes, and GetEncoded passes the certificate's
                // encoded form to the .NET constructor.
                var x509 = certificateParser.ReadCertificate(File.ReadAllBytes(certPath));
                var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(x509.GetEncoded());

                if (cert.GetPublicKey().Length > 0)
                {
                    return cert;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
        
    }
}
