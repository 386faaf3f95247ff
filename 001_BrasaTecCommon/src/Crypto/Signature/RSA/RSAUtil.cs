/*
 * Makes RSA key pairs as PEM text and signs or verifies data with SHA-256 or SHA-1 under PKCS#1
 * v1.5. Every public sign and verify method passes an algorithm name to the private Sign or
 * Verify. Those turn the PEM text into a key through ReadKey and throw ArgumentException when it
 * yields none. Because ReadKey accepts several PEM kinds, a private key's PEM also works where a
 * public key is asked for, and so does a certificate. ToPem writes generated keys back out as
 * text.
 */
using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace BrasaTec.Common.Crypto.Signature.RSA
{
    /// <summary>
    /// RSA (PKCS#1 v1.5) signatures over BouncyCastle. Keys are PEM text (the private key as
    /// "RSA PRIVATE KEY", the public key as "PUBLIC KEY"); signatures are Base64.
    /// </summary>
    public static class RSAUtil
    {
        public static void GenerateKey(int keySize, out string privateKey, out string publicKey)
        {
            var generator = new RsaKeyPairGenerator();
            // keySize is in bits, for example 2048. The generator uses its default public
            // exponent.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), keySize));
            var pair = generator.GenerateKeyPair();
            // Writing the whole pair gives the "RSA PRIVATE KEY" block, which also carries the
            // modulus and public exponent, so ReadKey can take the public half back out of it.
            privateKey = ToPem(pair);
            // Only the public half is written, so this text can never sign.
            publicKey = ToPem(pair.Public);
        }

        /// <summary>True when the text is a PEM RSA private or public key.</summary>
        public static bool IsRSAKey(string key)
        {
            try
            {
                // Either half is enough. A private key PEM passes the first test, and a public key
                // or certificate passes the second.
                return ReadKey(key, true) != null || ReadKey(key, false) != null;
            }
            catch (Exception)
            {
                // Malformed PEM text can make the reader throw, and that counts as not a key.
                return false;
            }
        }

        /// <summary>
        /// These names choose the hash for SignerUtilities. Verify must use the same hash as Sign,
        /// or every check returns false.
        /// </summary>
        public static string SignSHA256(string privateKey, byte[] data) => Sign("SHA-256withRSA", privateKey, data);

        public static string SignSHA256(string privateKey, string filePath) => Sign("SHA-256withRSA", privateKey, File.ReadAllBytes(filePath));

        public static string SignSHA1(string privateKey, byte[] data) => Sign("SHA-1withRSA", privateKey, data);

        public static string SignSHA1(string privateKey, string filePath) => Sign("SHA-1withRSA", privateKey, File.ReadAllBytes(filePath));

        public static bool VerifySHA256(string publicKey, byte[] data, string signature) => Verify("SHA-256withRSA", publicKey, data, signature);

        public static bool VerifySHA256(string publicKey, string filePath, string signature) => Verify("SHA-256withRSA", publicKey, File.ReadAllBytes(filePath), signature);

        public static bool VerifySHA1(string publicKey, byte[] data, string signature) => Verify("SHA-1withRSA", publicKey, data, signature);

        public static bool VerifySHA1(string publicKey, string filePath, string signature) => Verify("SHA-1withRSA", publicKey, File.ReadAllBytes(filePath), signature);

        private static string Sign(string algorithm, string privateKey, byte[] data)
        {
            // A public key or certificate gives null here, so the call fails before any data is
            // hashed.
            var key = ReadKey(privateKey, true) ?? throw new ArgumentException("Not an RSA private key", nameof(privateKey));
            var signer = SignerUtilities.GetSigner(algorithm);
            signer.Init(true, key);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        private static bool Verify(string algorithm, string publicKey, byte[] data, string signature)
        {
            var key = ReadKey(publicKey, false) ?? throw new ArgumentException("Not an RSA public key", nameof(publicKey));
            var verifier = SignerUtilities.GetSigner(algorithm);
            verifier.Init(false, key);
            verifier.BlockUpdate(data, 0, data.Length);
            // A signature that does not match gives false. A signature string that is not valid
            // Base64 throws a FormatException.
            return verifier.VerifySignature(Convert.FromBase64String(signature));
        }

        /// <summary>
        /// Reads a PEM key. Asked for the private part, a key pair or private key gives it; asked
        /// for the public part, a public key, a key pair or a certificate gives it.
        /// </summary>
        private static RsaKeyParameters ReadKey(string pem, bool wantPrivate)
        {
            // Blank or null text returns no key without being parsed.
            if (string.IsNullOrWhiteSpace(pem)) return null;
            using (var reader = new StringReader(pem))
            {
                // Only the first PEM object in the text is read; anything after it is ignored.
                var pemObject = new PemReader(reader).ReadObject();
                switch (pemObject)
                {
                    case AsymmetricCipherKeyPair pair:
                        // The as cast gives null when the pair is not RSA, for example an EC pair.
                        return (wantPrivate ? pair.Private : pair.Public) as RsaKeyParameters;
                    case RsaKeyParameters key:
                        // A single key is returned only when its private flag matches the request,
                        // so a public key asked for its private part gives null.
                        return key.IsPrivate == wantPrivate ? key : null;
                    case Org.BouncyCastle.X509.X509Certificate certificate:
                        // A certificate holds only a public key, so asking for the private part
                        // gives null.
                        return wantPrivate ? null : certificate.GetPublicKey() as RsaKeyParameters;
                    default:
                        // Any other PEM object, and text with no PEM block at all, gives null.
                        return null;
                }
            }
        }

        /// <summary>
        /// key is either a whole pair or a single key, and the PEM block type written follows from
        /// which it is.
        /// </summary>
        private static string ToPem(object key)
        {
            using (var writer = new StringWriter())
            {
                var pemWriter = new PemWriter(writer);
                pemWriter.WriteObject(key);
                pemWriter.Writer.Flush();
                return writer.ToString();
            }
        }
    }
}
