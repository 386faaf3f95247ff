/*
 * Issues RSA X.509 v3 certificates with BouncyCastle and hands each one back as a .NET
 * X509Certificate2 that carries its private key. The public fields are set first and serve as
 * shared settings for both creation methods: validity window, serial, key size, signature
 * algorithm, key usage and extended key usage flags, and alternative names. CreateCertificate also
 * reads the issuer certificate and the issuer key pair. Each call generates a fresh subject key
 * pair, adds the extensions and signs. It then converts the BouncyCastle private key into a .NET
 * RSA key, or on Mono reloads the certificate from PFX bytes instead. The new keys and the
 * BouncyCastle certificate also come back through out parameters.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.Crypto.Certificate
{
    public class CertificateBuilder
    {
        public string Subject = "";
        /// <summary>
        /// Evaluated when the builder is constructed, giving the start of the previous UTC day. For
        /// a builder made at 10:00 UTC on some day, validity starts at midnight UTC of the day
        /// before.
        /// </summary>
        public DateTime NotBefore = DateTime.UtcNow.Date.AddDays(-1);
        /// <summary>
        /// Also fixed at construction, at 30 years after today's UTC midnight. CreateCertificate
        /// trims it to the issuer's expiry; CreateCACertificate uses it unchanged.
        /// </summary>
        public DateTime NotAfter = DateTime.UtcNow.Date.AddYears(30);
        /// <summary>
        /// Left null, each Create call takes a new random serial number; a serial set here is
        /// used as given.
        /// </summary>
        public BigInteger SerialNumber;
        /// <summary>
        /// RSA modulus size in bits, passed to RsaKeyPairGenerator through KeyGenerationParameters
        /// for every new subject key pair.
        /// </summary>
        public int KeyStrength = 4096;
        /// <summary>
        /// All entries go into one SubjectAlternativeName extension, marked non-critical; an empty
        /// list adds no such extension.
        /// </summary>
        public List<GeneralName> SubjectAlternativeNamesList = new List<GeneralName>();
        /// <summary>
        /// Purposes in this list form a critical ExtendedKeyUsage extension and those in the next
        /// list a non-critical one. Each extension is added only when its list has entries.
        /// </summary>
        public List<KeyPurposeID> ExtendedKeyUsageCriticalList = new List<KeyPurposeID>();
        public List<KeyPurposeID> ExtendedKeyUsageList = new List<KeyPurposeID>();
        /// <summary>
        /// KeyUsage bit flags in the form BouncyCastle's KeyUsage constructor takes. Null adds
        /// nothing; KeyUsageCriticalValue works the same way but marks its extension critical.
        /// </summary>
        public int? KeyUsageValue;
        public int? KeyUsageCriticalValue;
        /// <summary>
        /// Algorithm name parsed by Asn1SignatureFactory; it must name a scheme usable with the
        /// signing key's type.
        /// </summary>
        public string SignatureAlgorithm = "SHA512WITHRSA";
        /// <summary>
        /// Used only by CreateCertificate: the subject name becomes the issuer DN, and NotAfter
        /// caps the new certificate's expiry. IssuerPrivateKey signs and IssuerPublicKey feeds the
        /// authority key identifier; nothing here checks that the three belong together.
        /// </summary>
        public X509Certificate2 Issuer;
        public AsymmetricKeyParameter IssuerPublicKey;
        public AsymmetricKeyParameter IssuerPrivateKey;

        /// <summary>
        /// Creates an end-entity certificate for subjectName, signed by the configured issuer. The
        /// issuer fields are validated before anything else. The private key is attached to the
        /// returned X509Certificate2 only after the BouncyCastle certificate has been signed.
        /// </summary>
        public X509Certificate2 CreateCertificate(string subjectName, out AsymmetricKeyParameter PublicKey, out AsymmetricKeyParameter PrivateKey, out Org.BouncyCastle.X509.X509Certificate Certificate)
        {
            // All three issuer inputs must be present before any key generation starts; a missing
            // one throws ArgumentException naming that field.
            if (Issuer?.SubjectName?.Name == null)
            {
                throw new ArgumentException("Missing the Issuer", "Issuer");
            }

            if (IssuerPublicKey == null)
            {
                throw new ArgumentException("Missing the IssuerPublicKey", "IssuerPublicKey");
            }

            if (IssuerPrivateKey == null)
            {
                throw new ArgumentException("Missing the IssuerPrivateKey", "IssuerPrivateKey");
            }

            // A single SecureRandom feeds the random serial, the signature and the key pair
            // generation.
            SecureRandom Random = new SecureRandom(new CryptoApiRandomGenerator());
            // The factory signs with the issuer's key, so the resulting certificate chains to
            // Issuer rather than being self-signed.
            Asn1SignatureFactory SignatureFactory = new Asn1SignatureFactory(SignatureAlgorithm, IssuerPrivateKey, Random);
            // Serial below: SerialNumber when set; otherwise a random integer from 1 to 2^127
            // inclusive, so it is never zero or negative.
            X509V3CertificateGenerator CertificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            CertificateGenerator.SetSerialNumber(SerialNumber ?? BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.One.ShiftLeft(127), Random));

            // Subject Name
            var subjectDN = new X509Name(subjectName);
            CertificateGenerator.SetSubjectDN(subjectDN);

            // Issuer Name
            var issuerDN = X509Name.GetInstance(Asn1Object.FromByteArray(Issuer.SubjectName.RawData));
            // The issuer DN is decoded from the issuer certificate's raw subject bytes, not from
            // its string form. It therefore keeps exactly the encoding of Issuer's subject name.
            CertificateGenerator.SetIssuerDN(issuerDN);

            // Not Before
            CertificateGenerator.SetNotBefore(NotBefore);

            // Not After
            DateTime NotAfterNew = (NotAfter > Issuer.NotAfter ? Issuer.NotAfter : NotAfter);
            // Clamp example: NotAfter 30 years ahead with an issuer expiring in 10 years yields
            // the issuer's expiry. A NotAfter earlier than the issuer's expiry is kept as given.
            CertificateGenerator.SetNotAfter(NotAfterNew);
            // Critical BasicConstraints with cA false marks the result as an end-entity
            // certificate that may not sign other certificates.
            CertificateGenerator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(false));

            // Key Usage
            if (KeyUsageCriticalValue.HasValue == true)
            {
                // KeyUsageCriticalValue produces a critical KeyUsage extension and KeyUsageValue
                // below a non-critical one; each is added only when it has a value.
                CertificateGenerator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsageCriticalValue.Value));
            }

            if (KeyUsageValue.HasValue == true)
            {
                CertificateGenerator.AddExtension(X509Extensions.KeyUsage, false, new KeyUsage(KeyUsageValue.Value));
            }

            // Subject Alternative Names            
            if (SubjectAlternativeNamesList.Any())
            {
                var gNames = new GeneralNames(SubjectAlternativeNamesList.ToArray());
                CertificateGenerator.AddExtension(X509Extensions.SubjectAlternativeName, false, gNames);
            }

            // Extended Key Usage 
            if (ExtendedKeyUsageCriticalList.Any())
            {
                CertificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(ExtendedKeyUsageCriticalList));
            }

            if (ExtendedKeyUsageList.Any())
            {
                CertificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(ExtendedKeyUsageList));
            }

            // KeyPair 
            var keyGenerationParameters = new KeyGenerationParameters(Random, KeyStrength);
            RsaKeyPairGenerator KeyPairGenerator = new RsaKeyPairGenerator();
            KeyPairGenerator.Init(keyGenerationParameters);
            // The subject key pair is new on every call. Both halves leave through the out
            // parameters, and the public half is embedded in the certificate.
            AsymmetricCipherKeyPair SubjectKeyPair = KeyPairGenerator.GenerateKeyPair();
            PrivateKey = SubjectKeyPair.Private;
            PublicKey = SubjectKeyPair.Public;
            CertificateGenerator.SetPublicKey(SubjectKeyPair.Public);

            // Authority Key Identifier
            CertificateGenerator.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifierStructure(IssuerPublicKey));
            // The authority key identifier is computed from IssuerPublicKey and the subject key
            // identifier from the new public key.
            CertificateGenerator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(PublicKey));

            // Create cert
            Certificate = CertificateGenerator.Generate(SignatureFactory);

            // The private key is re-encoded as PKCS#8 PrivateKeyInfo. Its inner RSAPrivateKey
            // sequence is then decoded and rebuilt as RsaPrivateCrtKeyParameters, the form
            // DotNetUtilities.ToRSA converts.
            PrivateKeyInfo EncodedPrivateKeyInfo = PrivateKeyInfoFactory.CreatePrivateKeyInfo(SubjectKeyPair.Private);
            // The .NET certificate is built from the DER encoding of the signed BouncyCastle
            // certificate, so both objects hold the same certificate bytes.
            X509Certificate2 NativeCertificate = new X509Certificate2(Certificate.GetEncoded());

            Asn1Sequence Asn1Seq = (Asn1Sequence)Asn1Object.FromByteArray(EncodedPrivateKeyInfo.ParsePrivateKey().GetDerEncoded());
            int nSequenceCount = Asn1Seq.Count;

            var Key = RsaPrivateKeyStructure.GetInstance(Asn1Seq);
            RsaPrivateCrtKeyParameters RsaPrivateCrtKey = new RsaPrivateCrtKeyParameters(Key.Modulus, Key.PublicExponent, Key.PrivateExponent, Key.Prime1, Key.Prime2, Key.Exponent1, Key.Exponent2, Key.Coefficient);
            // On this path the returned object is a separate instance, opened from PFX bytes with
            // an empty password and the Exportable flag; NativeCertificate is not returned.
            if (BrasaTec.Common.Machine.Arch.IsRunningOnMono) // Mono cannot set PrivateKey: the key comes in through a PFX
                return new X509Certificate2(CertificateUtil.ExportCertificateAsPfx(Certificate, SubjectKeyPair.Private), "", X509KeyStorageFlags.Exportable);
            // On other runtimes the converted RSA key is attached directly to the certificate
            // built from DER.
            NativeCertificate.PrivateKey = DotNetUtilities.ToRSA(RsaPrivateCrtKey);

            return NativeCertificate;
        }

        /// <summary>
        /// Creates a self-signed CA certificate: subjectName serves as both subject and issuer DN,
        /// and the new key pair signs it. The Issuer, IssuerPublicKey and IssuerPrivateKey fields
        /// are never read here, and NotAfter is used without any cap.
        /// </summary>
        public X509Certificate2 CreateCACertificate(string subjectName, out AsymmetricKeyParameter PublicKey, out AsymmetricKeyParameter PrivateKey, out Org.BouncyCastle.X509.X509Certificate Certificate)
        {
            SecureRandom Random = new SecureRandom(new CryptoApiRandomGenerator());
            X509V3CertificateGenerator CertificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            CertificateGenerator.SetSerialNumber(SerialNumber ?? BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.One.ShiftLeft(127), Random));            
       
            // Not Before
            CertificateGenerator.SetNotBefore(NotBefore);
                                 
            // Not After
            CertificateGenerator.SetNotAfter(NotAfter);

            // Subject Name
            var subjectDN = new X509Name(subjectName);
            CertificateGenerator.SetSubjectDN(subjectDN);

            // Issuer Name
            CertificateGenerator.SetIssuerDN(subjectDN);

            // Critical BasicConstraints with cA true and no path length limit allows this
            // certificate to sign others.
            CertificateGenerator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));

            // Key Usage
            if (KeyUsageCriticalValue.HasValue == true)
            {
                CertificateGenerator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsageCriticalValue.Value));
            }

            if (KeyUsageValue.HasValue == true)
            {
                CertificateGenerator.AddExtension(X509Extensions.KeyUsage, false, new KeyUsage(KeyUsageValue.Value));
            }

            // Subject Alternative Names
            if (SubjectAlternativeNamesList.Any())
            {
                var gNames = new GeneralNames(SubjectAlternativeNamesList.ToArray());
                CertificateGenerator.AddExtension(X509Extensions.SubjectAlternativeName, false, gNames);
            }

            // Extended Key Usage 
            if (ExtendedKeyUsageCriticalList.Any())
            {
                CertificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(ExtendedKeyUsageCriticalList));
            }

            if (ExtendedKeyUsageList.Any())
            {
                CertificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(ExtendedKeyUsageList));
            }

            // KeyPair           
            var keyGenerationParameters = new KeyGenerationParameters(Random, KeyStrength);
            RsaKeyPairGenerator KeyPairGenerator = new RsaKeyPairGenerator();
            KeyPairGenerator.Init(keyGenerationParameters);
            AsymmetricCipherKeyPair SubjectKeyPair = KeyPairGenerator.GenerateKeyPair();      

            // Set the public key
            CertificateGenerator.SetPublicKey(SubjectKeyPair.Public);

            var SelfSigned = SubjectKeyPair;
            PrivateKey = SelfSigned.Private;
            PublicKey = SelfSigned.Public;

            // The signature factory can only be created after key generation, because the signing
            // key is the subject's own new private key.
            Asn1SignatureFactory SignatureFactory = new Asn1SignatureFactory(SignatureAlgorithm, SelfSigned.Private, Random);

            // Authority Key Identifier -- Self-Signed
            CertificateGenerator.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifierStructure(PublicKey));
            // Both key identifiers come from the same public key, as fits a self-signed root. A
            // certificate later issued by CreateCertificate with this CA's public key as
            // IssuerPublicKey gets an authority key identifier computed from that same key.
            CertificateGenerator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(PublicKey));

            // Create CA cert
            Certificate = CertificateGenerator.Generate(SignatureFactory);

            // The private key conversion and the Mono fallback below follow the same steps as in
            // CreateCertificate.
            PrivateKeyInfo EncodedPrivateKeyInfo = PrivateKeyInfoFactory.CreatePrivateKeyInfo(SubjectKeyPair.Private);
            X509Certificate2 NativeCertificate = new X509Certificate2(Certificate.GetEncoded());

            Asn1Sequence Asn1Seq = (Asn1Sequence)Asn1Object.FromByteArray(EncodedPrivateKeyInfo.ParsePrivateKey().GetDerEncoded());
            int nSequenceCount = Asn1Seq.Count;

            var Key = RsaPrivateKeyStructure.GetInstance(Asn1Seq);
            RsaPrivateCrtKeyParameters RsaPrivateCrtKey = new RsaPrivateCrtKeyParameters(Key.Modulus, Key.PublicExponent, Key.PrivateExponent, Key.Prime1, Key.Prime2, Key.Exponent1, Key.Exponent2, Key.Coefficient);
            if (BrasaTec.Common.Machine.Arch.IsRunningOnMono) // Mono cannot set PrivateKey: the key comes in through a PFX
                return new X509Certificate2(CertificateUtil.ExportCertificateAsPfx(Certificate, SubjectKeyPair.Private), "", X509KeyStorageFlags.Exportable);
            NativeCertificate.PrivateKey = DotNetUtilities.ToRSA(RsaPrivateCrtKey);

            return NativeCertificate;
        }
    }
}
