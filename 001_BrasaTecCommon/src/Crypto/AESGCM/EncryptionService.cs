using System;
using System.Linq;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace AESGCMInBouncyCastle
{
    /// <summary>
    /// AES-GCM over BouncyCastle. Sizes are in bits; the default is a 256-bit key with a 128-bit
    /// tag and a 128-bit nonce. The encrypted form is the nonce followed by the ciphertext with
    /// its tag.
    /// </summary>
    public class EncryptionService
    {
        private readonly SecureRandom _random = new SecureRandom();
        private readonly int _keyBitSize;
        private readonly int _macBitSize;
        private readonly int _nonceBitSize;

        public EncryptionService() : this(256, 128, 128)
        {
        }

        public EncryptionService(int keyBitSize, int macBitSize, int nonceBitSize)
        {
            _keyBitSize = keyBitSize;
            _macBitSize = macBitSize;
            _nonceBitSize = nonceBitSize;
        }

        /// <summary>A new random key of the set size, in Base64.</summary>
        public string NewKey()
        {
            var key = new byte[_keyBitSize / 8];
            _random.NextBytes(key);
            return Convert.ToBase64String(key);
        }

        public byte[] EncryptWithKey(byte[] data, byte[] key)
        {
            CheckKey(key);
            var nonce = new byte[_nonceBitSize / 8];
            _random.NextBytes(nonce);

            var cipher = new GcmBlockCipher(new AesEngine());
            cipher.Init(true, new AeadParameters(new KeyParameter(key), _macBitSize, nonce));
            var cipherText = new byte[cipher.GetOutputSize(data.Length)];
            var length = cipher.ProcessBytes(data, 0, data.Length, cipherText, 0);
            cipher.DoFinal(cipherText, length);

            return nonce.Concat(cipherText).ToArray();
        }

        /// <summary>Throws InvalidCipherTextException when the key is wrong or the data was changed.</summary>
        public byte[] DecryptWithKey(byte[] encryptedData, byte[] key)
        {
            CheckKey(key);
            var nonceLength = _nonceBitSize / 8;
            if (encryptedData == null || encryptedData.Length < nonceLength + _macBitSize / 8)
                throw new ArgumentException("The encrypted data is too short", nameof(encryptedData));

            var nonce = encryptedData.Take(nonceLength).ToArray();
            var cipher = new GcmBlockCipher(new AesEngine());
            cipher.Init(false, new AeadParameters(new KeyParameter(key), _macBitSize, nonce));
            var plainText = new byte[cipher.GetOutputSize(encryptedData.Length - nonceLength)];
            var length = cipher.ProcessBytes(encryptedData, nonceLength, encryptedData.Length - nonceLength, plainText, 0);
            cipher.DoFinal(plainText, length);

            return plainText;
        }

        private void CheckKey(byte[] key)
        {
            if (key == null || key.Length != _keyBitSize / 8)
                throw new ArgumentException($"Key needs to be {_keyBitSize} bit", nameof(key));
        }
    }
}
