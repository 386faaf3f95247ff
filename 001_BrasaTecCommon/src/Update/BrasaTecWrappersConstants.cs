using System;
using System.IO;
using System.Text.RegularExpressions;

namespace BrasaTec.Common.Update
{
	/// <summary>
	/// Names and update-server settings of the wrappers updater (BrasaTecWrappers.exe). The server
	/// address and the public keys that updates are checked against are settings, read from the
	/// environment: BRASATEC_UPDATE_URL (base address the update files are fetched from),
	/// BRASATEC_UPDATE_ED448_KEY (Base64 Ed448 public key) and BRASATEC_UPDATE_RSA_KEY (PEM RSA
	/// public key). Unset, nothing is fetched and no signature verifies.
	/// </summary>
	public static class BrasaTecWrappersConstants
	{
		public const string UpdateUrlSetting = "BRASATEC_UPDATE_URL";
		public const string Ed448KeySetting = "BRASATEC_UPDATE_ED448_KEY";
		public const string RsaKeySetting = "BRASATEC_UPDATE_RSA_KEY";

		public const string BrasaTecWrapperName = "BrasaTecWrappers.exe";
		public const string BrasaTecWrapperArchiveName = "BrasaTecWrappers.7z";
		public const string BrasaTecWrapperArchiveSignatureName = "BrasaTecWrappers.sig";

		public static string UpdateBaseUrl => Environment.GetEnvironmentVariable(UpdateUrlSetting) ?? string.Empty;
		public static string UpdatePublicKeyEd448 => Environment.GetEnvironmentVariable(Ed448KeySetting) ?? string.Empty;
		public static string UpdatePublicKeyRsa => Environment.GetEnvironmentVariable(RsaKeySetting) ?? string.Empty;

		public static string BrasaTecWrapperNameUrl => GetUrl(BrasaTecWrapperName);
		public static string BrasaTecWrapperArchiveUrl => GetUrl(BrasaTecWrapperArchiveName);
		public static string BrasaTecWrapperArchiveSignatureUrl => GetUrl(BrasaTecWrapperArchiveSignatureName);

		static string GetUrl(string fileName)
		{
			string baseUrl = UpdateBaseUrl;
			if (baseUrl.Length == 0)
				return string.Empty;
			return baseUrl.TrimEnd('/') + "/" + fileName;
		}

		/// <summary>
		/// The file name without the copy marks a browser or Explorer adds ("BrasaTecWrappers (1).exe"),
		/// with the known names in their own casing.
		/// </summary>
		public static string GetCleanedName(string fileName)
		{
			string extension = Path.GetExtension(fileName ?? string.Empty);
			string name = Path.GetFileNameWithoutExtension(fileName ?? string.Empty);
			name = Regex.Replace(name, @"(\s*\(\d+\))+$", string.Empty, RegexOptions.IgnoreCase);
			string cleaned = name + extension;
			if (cleaned.Equals(BrasaTecWrapperName, StringComparison.OrdinalIgnoreCase))
				return BrasaTecWrapperName;
			if (cleaned.Equals("BrasaTecWrappersUpdate.exe", StringComparison.OrdinalIgnoreCase))
				return "BrasaTecWrappersUpdate.exe";
			return cleaned;
		}
	}
}
