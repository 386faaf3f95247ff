using System;
using System.IO;
using System.Security.Cryptography;

namespace BrasaTec.Common.Crypto
{
    public static class HashUtil
    {
        #region Private Methods

        /// <summary>
        /// Returns lowercase hex with no separators, e.g. bytes 0xAB 0x01 give "ab01"; any failure,
        /// including a missing file, gives "".
        /// </summary>
        private static string GetFileChecksum(HashAlgorithm hashAlgorithm, string filePath)
        {
            try
            {
                // FileShare.ReadWrite lets a file be read while another process holds it open for
                // writing.
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    hashAlgorithm.ComputeHash(fileStream);
                    return BitConverter.ToString(hashAlgorithm.Hash).Replace("-", string.Empty).ToLowerInvariant();
                }
            }
            catch {
            }
            return "";
        }

        /// <summary>
        /// A null array makes MemoryStream throw, and that is caught and returned as "".
        /// </summary>
        private static string GetChecksum(HashAlgorithm hashAlgorithm, byte[] data)
        {
            try
            {
                using (var memStream = new MemoryStream(data))
                {
                    hashAlgorithm.ComputeHash(memStream);
                    return BitConverter.ToString(hashAlgorithm.Hash).Replace("-", string.Empty).ToLowerInvariant();
                }
            }
            catch
            {
            }
            return "";
        }

        #endregion //Private Methods

        #region Public Methods

        /// <summary>
        /// Creates a hash from a <paramref name="filePath" />.
        /// If the file is locked, the <see cref="FileShare.ReadWrite"/> should handle that.
        /// </summary>
        /// <param name="filePath">Path to a file to create a hash on.</param>
        /// <returns>a Hash, or an empty string if it could not be created</returns>
        public static string DoSHA1(string filePath)
        {
            // Each call creates and disposes its own hash instance, so calls do not share state.
            using (var sha1 = SHA1.Create())
            {
                return GetFileChecksum(sha1, filePath);
            }
        }

        /// <summary>
        /// Creates a hash from a <paramref name="filePath" />.
        /// </summary>
        /// <param name="filePath">Path to a file to create a hash on.</param>
        /// <returns>a Hash, or an empty string if it could not be created</returns>
        public static string DoSHA256(string filePath)
        {
            using (var sha256 = SHA256.Create())
            {
                return GetFileChecksum(sha256, filePath);
            }
        }

        /// <summary>
        /// Creates a hash from a <paramref name="filePath" />.
        /// </summary>
        /// <param name="filePath">Path to a file to create a hash on.</param>
        /// <returns>a Hash, or an empty string if it could not be created</returns>
        public static string DoSHA512(string filePath)
        {
            using (var sha512 = SHA512.Create())
            {
                return GetFileChecksum(sha512, filePath);
            }
        }

        /// <summary>
        /// Creates a hash from a byte array.
        /// </summary>
        /// <param name="data">Data to create a hash on.</param>
        /// <returns>a Hash, or an empty string if it could not be created</returns>
        public static string DoSHA1(byte[] data)
        {
            using (var sha1 = SHA1.Create())
            {
                return GetChecksum(sha1, data);
            }
        }

        /// <summary>
        /// Creates a hash from a byte array.
        /// </summary>
        /// <param name="data">Data to create a hash on.</param>
        /// <returns>a Hash, or an empty string if it could not be created</returns>
        public static string DoSHA256(byte[] data)
        {
            using (var sha256 = SHA256.Create())
            {
                return GetChecksum(sha256, data);
            }
        }

        /// <summary>
        /// Creates a hash from a byte array.
        /// </summary>
        /// <param name="data">Data to create a hash on.</param>
        /// <returns>a Hash, or an empty string if it could not be created</returns>
        public static string DoSHA512(byte[] data)
        {
            using (var sha512 = SHA512.Create())
            {
                return GetChecksum(sha512, data);
            }
        }

        #endregion //Public Methods
    }
}
