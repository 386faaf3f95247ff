/*
 * Static BouncyCastle helpers for PBKDF2 hashing with SHA-512, Rijndael CBC encryption with ISO
 * 10126 padding, and random Base64 text. Keys, IVs, salts and ciphertext all travel as Base64
 * strings, and plaintext as UTF-8. Encrypt and Decrypt share CreateCipher, so both use the same
 * mode and padding.
 */
using System;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;

namespace crypto
{
    public class Security
    {
        public static string ComputeHash(string text, string salt)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            Sha512Digest digest = new Sha512Digest();
            Pkcs5S2ParametersGenerator generator = new Pkcs5S2ParametersGenerator(digest);
            // This is PBKDF2 with 2048 iterations, and the salt must be Base64.
            generator.Init(bytes, Org.BouncyCastle.Utilities.Encoders.Base64.Decode(salt), 2048);

            // Requests 64 * 8 = 512 bits, one SHA-512 output, so the hash is 64 bytes, or 88
            // Base64 characters.
            KeyParameter key = (KeyParameter)generator.GenerateDerivedParameters(digest.GetDigestSize() * 8);
            return Org.BouncyCastle.Utilities.Encoders.Base64.ToBase64String(key.GetKey());
        }

        public static string Decrypt(string cipherText, string key, string iv)
        {
            byte[] bytes = CreateCipher(false, key, iv).DoFinal(Base64.Decode(cipherText));

            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
        public static string Encrypt(string plainText, string key, string iv)
        {
            // Convert's Base64 output uses the standard alphabet that BouncyCastle's Base64.Decode
            // reads in Decrypt.
            return System.Convert.ToBase64String(
                CreateCipher(true, key, iv).DoFinal(System.Text.Encoding.UTF8.GetBytes(plainText)));
        }

        public static string GenerateText(int size)
        {
            byte[] number = new byte[size];
            SecureRandom.GetInstance("SHA256PRNG", true).NextBytes(number);
            // size counts random bytes, not characters: for example, 16 bytes become 24 Base64
            // characters.
            return Org.BouncyCastle.Utilities.Encoders.Base64.ToBase64String(number);
        }

        static PaddedBufferedBlockCipher CreateCipher(bool isEncryption, string key, string iv)
        {
            // RijndaelEngine() uses a 128-bit block, and the decoded key length sets the key size.
            // ISO 10126 padding fills with random bytes, so the final ciphertext block can differ
            // between runs on the same input.
            PaddedBufferedBlockCipher bbc = new PaddedBufferedBlockCipher(
                new CbcBlockCipher(
                    new RijndaelEngine()),
                new ISO10126d2Padding());

            KeyParameter kp = new KeyParameter(Base64.Decode(key));
            ICipherParameters cp;
            // A null or empty iv sends the key alone to Init. Any other value is decoded as the
            // IV, which must be one 16-byte block long.
            if (iv != null && iv.Length >= 1)
            {
                ParametersWithIV pwiv = new ParametersWithIV(kp, Base64.Decode(iv));
                cp = pwiv;
            }
            else
            {
                cp = kp;
            }

            bbc.Init(isEncryption, cp);
            return bbc;
        }
    }
}
