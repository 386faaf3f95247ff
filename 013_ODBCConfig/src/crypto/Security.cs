/*
 * Static BouncyCastle helpers for salted PBKDF2 hashing, symmetric encryption and decryption of
 * UTF-8 text, and random token generation. Keys, salts, IVs and results all travel as Base64
 * strings. Encrypt and Decrypt share CreateCipher, so text round-trips only when both calls use
 * the same Base64 key and IV.
 */
using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.Crypto.Modes;
namespace crypto
{
    public class Security
    {
        public static string ComputeHash(string text, string salt)
        {
            byte[] password = Encoding.UTF8.GetBytes(text);
            Sha256Digest digest = new Sha256Digest();
            Org.BouncyCastle.Crypto.Generators.Pkcs5S2ParametersGenerator pbe = new Org.BouncyCastle.Crypto.Generators.Pkcs5S2ParametersGenerator(digest);

            // PBKDF2 with HMAC-SHA256 and 2048 iterations; the salt must be valid Base64.
            pbe.Init(password, Base64.Decode(salt), 2048);

            // The requested length is the digest size in bits, 32 × 8 = 256, so the key is 32
            // bytes and its Base64 form is 44 characters.
            KeyParameter key = (KeyParameter)pbe.GenerateDerivedParameters(digest.GetDigestSize() * 8);
            return Base64.ToBase64String(key.GetKey());
        }        
        public static string Decrypt(string cipherText, string key, string iv)
        {
            var cipher = CreateCipher(false, key, iv);
            byte[] cipheredBytes = Base64.Decode(cipherText);
            byte[] clearBytes = cipher.DoFinal(cipheredBytes);
            return Encoding.UTF8.GetString(clearBytes, 0, clearBytes.Length);
        }
        public static string Encrypt(string plainText, string key, string iv)
        {
            var cipher = CreateCipher(true, key, iv);
            byte[] clearBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] cipheredBytes = cipher.DoFinal(clearBytes);
            return Convert.ToBase64String(cipheredBytes);
        }

        public static string GenerateText(int size)
        {
            SecureRandom random = SecureRandom.GetInstance("SHA256PRNG", true);
            // size counts random bytes, not output characters; size 16, for example, gives a
            // 24-character Base64 string.
            byte[] bytes = new byte[size];
            random.NextBytes(bytes);
            return Base64.ToBase64String(bytes);
        }
        private static IBufferedCipher CreateCipher(bool isEncryption, string key, string iv)
        {
            // Rijndael in CBC mode with ISO 10126 padding. The key length is whatever the decoded
            // key holds, so it must be a size the engine accepts.
            PaddedBufferedBlockCipher cipher =
                new PaddedBufferedBlockCipher(
                new CbcBlockCipher(new Org.BouncyCastle.Crypto.Engines.RijndaelEngine()),
                new Org.BouncyCastle.Crypto.Paddings.ISO10126d2Padding());

            KeyParameter keyParam = new KeyParameter(Base64.Decode(key));
            // A null or empty iv initialises the cipher with the key alone.
            ICipherParameters parameters = !String.IsNullOrEmpty(iv) ? (ICipherParameters)new ParametersWithIV(keyParam, Base64.Decode(iv)) : (ICipherParameters)keyParam;
            cipher.Init(isEncryption, parameters);
            return cipher;
            
        }
    }
}
