using System;
using System.IO;
using BrasaTec.Common.Crypto.Signature.ECC;
using BrasaTec.Common.Crypto.Signature.RSA;

namespace BrasaTec.Common.Update
{
	/// <summary>
	/// Checks a downloaded update file against its line in the update signature file, with the
	/// public keys of the update settings (BrasaTecWrappersConstants). A missing file, key or
	/// signature, or a signature of another kind, does not verify.
	/// </summary>
	public static class UpdateVerify
	{
		public static bool VerifyUpdateEd448(this string filePath, string signaturePath) =>
			Verify(filePath, signaturePath, BrasaTecWrappersConstants.UpdatePublicKeyEd448, Ed448Util.Verify);

		public static bool VerifyUpdateRsaSha256(this string filePath, string signaturePath) =>
			Verify(filePath, signaturePath, BrasaTecWrappersConstants.UpdatePublicKeyRsa, RSAUtil.VerifySHA256);

		public static bool VerifyUpdateRsaSha1(this string filePath, string signaturePath) =>
			Verify(filePath, signaturePath, BrasaTecWrappersConstants.UpdatePublicKeyRsa, RSAUtil.VerifySHA1);

		static bool Verify(string filePath, string signaturePath, string publicKey, Func<string, byte[], string, bool> verify)
		{
			if (string.IsNullOrEmpty(publicKey) || !File.Exists(filePath) || !File.Exists(signaturePath))
				return false;

			string signature = UpdateSignatureVersion.ReadSignature(signaturePath, Path.GetFileName(filePath));
			if (signature.Length == 0)
				return false;

			try
			{
				return verify(publicKey, File.ReadAllBytes(filePath), signature);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
