/*
 * Holds a set of BouncyCastle certificates together with an optional private key, finds the
 * certificate whose RSA public key matches that key, and exports the result as PFX or PEM. Both
 * constructors fill X509Certificates and set the key. They run MatchCertificatePrivateKey when a
 * key exists and only then LoadOtherX509Certificates, because the match decides which certificates
 * count as the rest of the chain. All state is fixed during construction.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace BrasaTec.Common.Crypto.Certificate
{
    public class CertificateData
    {
        /// <summary>
        /// Without a key, X509Certificate stays null and every given certificate lands in
        /// OtherX509Certificates.
        /// </summary>
        public CertificateData(List<X509Certificate> certificates, AsymmetricKeyParameter privateKey = null)
        {
            X509Certificates = new List<X509Certificate>();
            X509Certificates.AddRange(certificates);

            OtherX509Certificates = new List<X509Certificate>();
            PrivateKey = privateKey;
            X509Certificate = null;

            if (HasPrivateKey == true)
            {
                MatchCertificatePrivateKey();
            }

            LoadOtherX509Certificates();
        }

        /// <summary>
        /// certificate counts as the main one only until a key is supplied. A key that matches no
        /// certificate leaves X509Certificate null and moves certificate into
        /// OtherX509Certificates. Entries of certificates are copied without comparison, so a copy
        /// of certificate among them stays there.
        /// </summary>
        public CertificateData(X509Certificate certificate, AsymmetricKeyParameter privateKey = null, List<X509Certificate> certificates = null)
        {
            X509Certificates = new List<X509Certificate>();
            X509Certificates.Add(certificate);

            OtherX509Certificates = new List<X509Certificate>();
            if (certificates?.Count > 0)
            {
                OtherX509Certificates.AddRange(certificates);
            }

            PrivateKey = privateKey;
            X509Certificate = certificate;

            if (HasPrivateKey == true)
            {
                MatchCertificatePrivateKey();
            }

            LoadOtherX509Certificates();
        }

        public List<X509Certificate> X509Certificates { get; private set; }

        public List<X509Certificate> OtherX509Certificates { get; private set; }

        public AsymmetricKeyParameter PrivateKey { get; private set; }

        /// <summary>
        /// The certificate matching the private key or, without a private key,
        /// the single certificate that was given.
        /// </summary>
        public X509Certificate X509Certificate { get; private set; }

        public bool HasPrivateKey
        {
            get { return PrivateKey != null; }
        }

        public bool IsRsaPrivateKey
        {
            get { return PrivateKey is RsaPrivateCrtKeyParameters; }
        }

        /// <summary>
        /// Unlike IsRsaPrivateKey, this also requires the CRT parameters to be flagged as private.
        /// </summary>
        public bool HasRsaPrivateKey
        {
            get
            {
                RsaPrivateCrtKeyParameters privateKey = PrivateKey as RsaPrivateCrtKeyParameters;
                return (privateKey?.IsPrivate == true);
            }
        }

        public byte[] ExportCertificateAsPfx(bool includeChain, string password = "")
        {
            List<X509Certificate> chain = null;

            if (includeChain == true)
            {
                chain = OtherX509Certificates;
            }

            // Chain certificates are passed only when includeChain is true; otherwise null goes in
            // their place.
            return CertificateUtil.ExportCertificateAsPfx(X509Certificate, PrivateKey, chain, password);
        }

        public byte[] ExportCertificateAsPem(bool publicKeyOnly = false)
        {
            if (X509Certificate == null)
            {
                return null;
            }

            // With publicKeyOnly set, a null key is passed so that the private key is left out.
            return X509Certificate.ExportAsPem(publicKeyOnly == true ? null : PrivateKey);
        }

        public byte[] ExportCertificatesAsPem()
        {
            if (X509Certificate == null)
            {
                // With no matched certificate, only the other certificates are exported, without
                // the private key.
                return OtherX509Certificates.ExportAsPem();
            }

            return X509Certificate.ExportAsPem(PrivateKey, OtherX509Certificates);
        }

        /// <summary>
        /// Skips the matched certificate by Equals. When nothing matched, every entry of
        /// X509Certificates is added.
        /// </summary>
        private void LoadOtherX509Certificates()
        {
            foreach (X509Certificate cert in X509Certificates)
            {
                if (X509Certificate == null)
                {
                    OtherX509Certificates.Add(cert);
                }
                else if (cert.Equals(X509Certificate) == false)
                {
                    OtherX509Certificates.Add(cert);
                }
            }
        }

        /// <summary>
        /// Matches on the RSA modulus and public exponent taken from the CRT key, so a non-RSA key
        /// or a certificate with a non-RSA key never matches. The loop does not stop at a hit: with
        /// two certificates sharing the key, the later one wins.
        /// </summary>
        private void MatchCertificatePrivateKey()
        {
            // Cleared first, so a failed match also drops the certificate set by the constructor.
            X509Certificate = null;

            RsaPrivateCrtKeyParameters privateKey = (PrivateKey as RsaPrivateCrtKeyParameters);
            if (privateKey?.IsPrivate == true)
            {
                // Validate Public Exponent 
                BigInteger publicExponent = privateKey.PublicExponent;

                // Validate the Modulus
                BigInteger modulus = privateKey.Modulus;

                // Validate
                foreach (X509Certificate cert in X509Certificates)
                {
                    RsaKeyParameters publickey = (cert.GetPublicKey() as RsaKeyParameters);
                    if (publickey != null && 
                        Object.Equals(publickey.Exponent, publicExponent) && 
                        Object.Equals(publickey.Modulus, modulus))
                    {
                        X509Certificate = cert;
                    }
                }
            }
        }
    }
}
