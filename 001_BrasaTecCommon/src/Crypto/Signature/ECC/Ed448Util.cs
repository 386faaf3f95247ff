/*
 * Creates Ed448 key pairs and signs or checks data with them, holding keys and signatures as
 * Base64 text. Every signer and verifier is built with the same empty context, so signatures from
 * this class verify here. A signature made under any other context will not verify. Each call
 * builds a new BouncyCastle signer, and the file overloads read the whole file into memory and
 * hand its bytes to the byte overloads.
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
    /// Ed448 signatures over BouncyCastle. Keys are the raw 57-byte keys and signatures the raw
    /// 114-byte signatures, all in Base64.
    /// </summary>
    public static class Ed448Util
    {
        /// <summary>Ed448 signs with a context string; this one uses the empty context.</summary>
        private static readonly byte[] Context = new byte[0];

        public static void GenerateKey(out string privateKey, out string publicKey)
        {
            var generator = new Ed448KeyPairGenerator();
            // The private key comes from a new SecureRandom, and the public key is derived from
            // it.
            generator.Init(new Ed448KeyGenerationParameters(new SecureRandom()));
            var pair = generator.GenerateKeyPair();
            privateKey = Convert.ToBase64String(((Ed448PrivateKeyParameters)pair.Private).GetEncoded());
            publicKey = Convert.ToBase64String(((Ed448PublicKeyParameters)pair.Public).GetEncoded());
        }

        public static string Sign(string privateKey, byte[] data)
        {
            // The context is part of what gets signed, so Verify must pass the same Context for
            // the signature to match.
            var signer = new Ed448Signer(Context);
            // The decoded Base64 bytes are read as the key, starting at offset 0.
            signer.Init(true, new Ed448PrivateKeyParameters(Convert.FromBase64String(privateKey), 0));
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        public static string Sign(string privateKey, string filePath)
        {
            return Sign(privateKey, File.ReadAllBytes(filePath));
        }

        public static bool Verify(string publicKeyBase64, byte[] data, string signature)
        {
            var verifier = new Ed448Signer(Context);
            // The context here must match the one Sign used. It does, because both use the shared
            // Context field.
            verifier.Init(false, new Ed448PublicKeyParameters(Convert.FromBase64String(publicKeyBase64), 0));
            verifier.BlockUpdate(data, 0, data.Length);
            // Wrong data or the wrong key gives false. A signature string that is not valid Base64
            // throws a FormatException instead.
            return verifier.VerifySignature(Convert.FromBase64String(signature));
        }

        public static bool Verify(string publicKeyBase64, string filePath, string signature)
        {
            // Reads the whole file, so the result matches verifying that file's bytes directly.
            return Verify(publicKeyBase64, File.ReadAllBytes(filePath), signature);
        }
    }
}
