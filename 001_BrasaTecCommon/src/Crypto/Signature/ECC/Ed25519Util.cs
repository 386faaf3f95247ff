/*
 * Creates Ed25519 key pairs and signs or checks data with them, holding keys and signatures as
 * Base64 text. Each call builds its own BouncyCastle signer, so the class keeps no state between
 * calls. The file overloads read the whole file into memory and pass its bytes to the byte
 * overloads, so both forms give the same signature for the same content.
 */
using System;
using System.IO;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace BrasaTec.Common.Crypto.Signature.ECC
{
    /// <summary>
    /// Ed25519 signatures over BouncyCastle. Keys are the raw 32-byte keys and signatures the raw
    /// 64-byte signatures, all in Base64.
    /// </summary>
    public static class Ed25519Util
    {
        public static void GenerateKey(out string privateKey, out string publicKey)
        {
            var generator = new Ed25519KeyPairGenerator();
            // The private key comes from a new SecureRandom, and the public key is derived from
            // it.
            generator.Init(new Ed25519KeyGenerationParameters(new SecureRandom()));
            var pair = generator.GenerateKeyPair();
            privateKey = Convert.ToBase64String(((Ed25519PrivateKeyParameters)pair.Private).GetEncoded());
            publicKey = Convert.ToBase64String(((Ed25519PublicKeyParameters)pair.Public).GetEncoded());
        }

        public static string Sign(string privateKey, byte[] data)
        {
            var signer = new Ed25519Signer();
            // The decoded Base64 bytes are read as the key, starting at offset 0.
            signer.Init(true, new Ed25519PrivateKeyParameters(Convert.FromBase64String(privateKey), 0));
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        public static string Sign(string privateKey, string filePath)
        {
            return Sign(privateKey, File.ReadAllBytes(filePath));
        }

        /// <summary>
        /// Signing and verifying a file give the same result as passing that file's bytes here.
        /// </summary>
        public static bool Verify(string publicKeyBase64, byte[] data, string signature)
        {
            var verifier = new Ed25519Signer();
            verifier.Init(false, new Ed25519PublicKeyParameters(Convert.FromBase64String(publicKeyBase64), 0));
            verifier.BlockUpdate(data, 0, data.Length);
            // A signature made over other data or with another key gives false. A signature string
            // that is not valid Base64 throws a FormatException instead.
            return verifier.VerifySignature(Convert.FromBase64String(signature));
        }

        public static bool Verify(string publicKeyBase64, string filePath, string signature)
        {
            return Verify(publicKeyBase64, File.ReadAllBytes(filePath), signature);
        }
    }
}
