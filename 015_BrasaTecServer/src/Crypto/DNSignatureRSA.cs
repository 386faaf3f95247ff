/*
 * Offers static RSA key generation, key detection, and SHA-256 or SHA-1 signing and verification,
 * each done by a single call to RSAUtil with keys and signatures passed as strings. Every
 * operation comes in a byte-array form and a file-path form, and the two forms differ only in that
 * argument. Nothing is stored, so the methods can be called in any order.
 */
using BrasaTec.Common.Crypto.Signature.RSA;

namespace BrasaTec.Server.Crypto
{
    public class DNSignatureRSA
    {
        #region Generate Key

        /// <summary>
        /// The keySize goes to RSAUtil unchanged, and both keys come back through the out
        /// parameters.
        /// </summary>
        public static void GenerateKey(int keySize, out string privateKey, out string publicKey)
        {
            RSAUtil.GenerateKey(keySize, out privateKey, out publicKey);
        }

        public static bool IsRSAKey(string key)
        {
            return RSAUtil.IsRSAKey(key);
        }

        #endregion

        #region SHA256/SHA1 Sign

        public static string SignSHA256Binary(string privateKey, byte[] data)
        {
            return RSAUtil.SignSHA256(privateKey, data);
        }

        public static string SignSHA256File(string privateKey, string filePath)
        {
            return RSAUtil.SignSHA256(privateKey, filePath);
        }

        public static string SignSHA1Binary(string privateKey, byte[] data)
        {
            return RSAUtil.SignSHA1(privateKey, data);
        }

        public static string SignSHA1File(string privateKey, string filePath)
        {
            return RSAUtil.SignSHA1(privateKey, filePath);
        }

        #endregion

        #region SHA256/SHA1 Verify Signature

        /// <summary>
        /// Pair this with SignSHA256Binary or SignSHA256File; each verify method uses the same hash
        /// name as its sign counterpart.
        /// </summary>
        public static bool VerifySHA256Binary(string publicKey, byte[] data, string signature)
        {
            return RSAUtil.VerifySHA256(publicKey, data, signature);
        }

        public static bool VerifySHA256File(string publicKey, string filePath, string signature)
        {
            return RSAUtil.VerifySHA256(publicKey, filePath, signature);
        }

        public static bool VerifySHA1Binary(string publicKey, byte[] data, string signature)
        {
            return RSAUtil.VerifySHA1(publicKey, data, signature);
        }

        public static bool VerifySHA1File(string publicKey, string filePath, string signature)
        {
            return RSAUtil.VerifySHA1(publicKey, filePath, signature);
        }

        #endregion
    }
}
