/*
 * Loads a PKCS#12 (.pfx) file with BouncyCastle and turns it into a CertificateData value. The
 * constructor first asks FindPrivateKey for an alias that holds a private key. If there is one,
 * that key and the chain CreateCertificateChain builds for the same alias are passed on. If there
 * is none, the certificate of every alias is gathered without a key. Both paths leave the result
 * in the public CertificateData field.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace BrasaTec.Common.Crypto.Certificate
{
    public class BrasaTecPkcs12Store
    {
        /// <summary>
        /// Set by the constructor on both paths; a file that cannot be opened or decrypted throws
        /// before it is assigned.
        /// </summary>
        public CertificateData CertificateData;

        public BrasaTecPkcs12Store(string pfxPath, string password = "")
        {
            // Opened read-only with FileShare.Read so other readers may keep the file open; the
            // stream is disposed once the store has been parsed.
            using (FileStream fileStream = new FileStream(pfxPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The default empty password becomes an empty char array; a wrong password makes
                // the Pkcs12Store constructor throw.
                var store = new Pkcs12Store(fileStream, password.ToCharArray());
                var privateKey = FindPrivateKey(store);
                if (string.IsNullOrEmpty(privateKey))
                {
                    var certs = new List<X509Certificate>();
                    foreach (object alias in store.Aliases)
                    {
                        privateKey = alias as string ?? string.Empty;
                        if (!string.IsNullOrEmpty(privateKey))
                        {
                            var certificate = store.GetCertificate(privateKey);
                            AsymmetricKeyEntry key = store.GetKey(privateKey);
                            var certificate1 = certificate.Certificate;
                            certs.Add(certificate1);
                        }
                    }

                    CertificateData = new CertificateData(certs);
                }
                else
                {
                    var privKey = store.GetKey(privateKey).Key;

                    var certs = CreateCertificateChain(store, privateKey);

                    CertificateData = new CertificateData(certs, privKey);
                }
            }
        }

        private static List<X509Certificate> CreateCertificateChain(Pkcs12Store store, string alias)
        {
            return store.GetCertificateChain(alias).Select(entry => entry.Certificate).ToList();
        }

        private static string FindPrivateKey(Pkcs12Store pkcs12Store)
        {
            // Takes the first alias that is a key entry whose key is private; returns an empty
            // string when there is none, which sends the constructor to the certificate-only path.
            foreach (var alias in from string entry in pkcs12Store.Aliases where (pkcs12Store.IsKeyEntry(entry) && pkcs12Store.GetKey(entry).Key.IsPrivate) select entry)
            {
                return alias;
            }
            return string.Empty;
        }
    }
}
