/*
 * Forwards Ed448 key generation, signing and verification to the static Ed448Util, for data held
 * in memory or named by a file path. It keeps no state, and keys and signatures are passed as
 * strings, with the verifying key in Base64.
 */
using BrasaTec.Common.Crypto.Signature.ECC;

namespace BrasaTec.Server.Crypto
{
	public class DNSignatureEd448
	{
		public void GenerateKey(out string privateKey, out string publicKey)
		{
			Ed448Util.GenerateKey(out privateKey, out publicKey);
		}

		public string SignBinary(string privateKey, byte[] data)
		{
			return Ed448Util.Sign(privateKey, data);
		}

		public string SignFile(string privateKey, string filePath)
		{
			return Ed448Util.Sign(privateKey, filePath);
		}

		public bool VerifyBinary(string publicKeyBase64, byte[] data, string signature)
		{
			return Ed448Util.Verify(publicKeyBase64, data, signature);
		}

		public bool VerifyFile(string publicKeyBase64, string filePath, string signature)
		{
			return Ed448Util.Verify(publicKeyBase64, filePath, signature);
		}
	}
}
