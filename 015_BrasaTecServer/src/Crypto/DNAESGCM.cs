/*
 * Wraps an AES-GCM engine so callers can encrypt and decrypt either raw bytes or Base64 text with
 * a Base64 key. The Base64 methods decode their input, pass the bytes to the binary methods, and
 * encode the result. The binary methods decode the key and call the engine held in one field.
 * Setup and SetupKeySize replace that engine, so they must be called before encrypting or
 * decrypting, and both sides of an exchange need the same sizes.
 */
using System;
using AESGCMInBouncyCastle;

namespace BrasaTec.Server.Crypto
{
	public class DNAESGCM
	{
		/// <summary>
		/// Shared by every encrypt, decrypt and key call, and replaced as a whole by the Setup
		/// methods rather than changed in place.
		/// </summary>
		private EncryptionService _engine;

		public DNAESGCM()
		{
			_engine = new EncryptionService();
		}

		public void SetupKeySize(int keyBitSize)
		{
			// Only the key size is chosen here; the MAC and nonce sizes are fixed at 128 bits.
			_engine = new EncryptionService(keyBitSize, 128, 128);
		}

		public void Setup(int keyBitSize, int macBitSize, int nonceBitSize)
		{
			_engine = new EncryptionService(keyBitSize, macBitSize, nonceBitSize);
        }

        public string DecryptBase64(string base64EncryptedData, string base64Key)
        {
            if (string.IsNullOrEmpty(base64EncryptedData))
                throw new ArgumentException("Missing required data to decrypt", nameof(base64EncryptedData));

            if (string.IsNullOrEmpty(base64Key))
                throw new ArgumentException("Missing required key for decryption", nameof(base64Key));

            // Convert.FromBase64String throws FormatException on text that is not valid Base64,
            // before any decryption is tried.
            var binaryEncryptedData = Convert.FromBase64String(base64EncryptedData);
            var binaryRawData = DecryptBinary(binaryEncryptedData, base64Key);
            // The plaintext comes back Base64-encoded, mirroring EncryptBase64, which also expects
            // its input data in Base64.
            return Convert.ToBase64String(binaryRawData);
		}
		
        public byte[] DecryptBinary(byte[] binaryEncryptedData, string base64Key)
        {
            if (binaryEncryptedData == null || binaryEncryptedData.Length == 0)
            {
                throw new ArgumentException("Missing required data to decrypt", nameof(binaryEncryptedData));
            }

            if (string.IsNullOrEmpty(base64Key))
            {
                throw new ArgumentException("Missing required key for decryption", nameof(base64Key));
            }

            //Decrypting
            var binaryKey = Convert.FromBase64String(base64Key);
            var dataRaw = _engine.DecryptWithKey(binaryEncryptedData, binaryKey);

	        return dataRaw;
        }

        public string EncryptBase64(string base64Data, string base64Key)
        {
            if (string.IsNullOrEmpty(base64Data))
                throw new ArgumentException("Missing required data to encrypt", nameof(base64Data));

            if (string.IsNullOrEmpty(base64Key))
                throw new ArgumentException("Missing required key for encryption", nameof(base64Key));

            var binaryData = Convert.FromBase64String(base64Data);
            var binaryEncryptedData = EncryptBinary(binaryData, base64Key);
            return Convert.ToBase64String(binaryEncryptedData);
		}
		
        public byte[] EncryptBinary(byte[] data, string base64Key)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("Missing required data to encrypt", nameof(data));
            }

            if (string.IsNullOrEmpty(base64Key))
            {
                throw new ArgumentException("Missing required key for encryption", nameof(base64Key));
            }

            //Encrypting
            var binaryKey = Convert.FromBase64String(base64Key);
            return _engine.EncryptWithKey(data, binaryKey);
        }
		
		public string NewKeyBase64()
		{
			var key = _engine.NewKey();

            return key;
        }
	}
}
