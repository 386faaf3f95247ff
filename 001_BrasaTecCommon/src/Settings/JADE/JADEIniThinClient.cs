/*
 * Writes thin-client settings into a Jade ini file, drawing on a wrapper ini file and a ThinClient
 * settings object. Both public writers call WriteCommonJadeIni first. It sets the RPC encryption
 * hook, the SSL flag and the secure port, rebuilds the JadeSound section, and sets four download
 * flags from its isServer argument. The client writer then copies the SSL method, proxy and
 * certificate entries from the wrapper file into the JadeThinClient section. The server writer
 * instead copies SSLMethodName from the JadeAppServer section of the same Jade file.
 */
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Settings.JADE
{
	public static class JADEIniThinClient
	{
		public static void WriteThinClientIni(IniFile jadeInifile, IniFile wrapperIniFile, ThinClient settings)
		{
			// Passing isServer false selects the client download flags: AutomaticDownload and
			// RemovePreDownloadFiles become true, and both Ask flags become false.
			WriteCommonJadeIni(jadeInifile, settings.ServerPort, settings.ServerSSL, false);

			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "PostInstallExe", "jade.exe");

			// ReSharper disable InvertIf
			if (wrapperIniFile.IniIsDefaultOrEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLMethodName"))
				jadeInifile.IniDeleteValue(JADEIniNames.SectionJadeThinClient, "SSLMethodName");
			else
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLMethodName", wrapperIniFile.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLMethodName", ""));
			// SSLProxyDetect is always written, read from the wrapper with a default of true.
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLProxyDetect", wrapperIniFile.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLProxyDetect", true));
			// An unset SSLMethodName is deleted, but unset proxy host and port are written as
			// empty strings, so those keys stay present.
			if (wrapperIniFile.IniIsDefaultOrEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLProxyHost"))
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLProxyHost", "");
			else
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLProxyHost", wrapperIniFile.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLProxyHost", ""));
			if (wrapperIniFile.IniIsDefaultOrEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLProxyPort"))
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLProxyPort", "");
			else
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLProxyPort", wrapperIniFile.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLProxyPort", ""));
			
			// The certificate and private key paths are copied only when mutual auth is on and the
			// wrapper holds a value. Otherwise the key is blanked, so turning mutual auth off
			// clears a path written earlier.
			if (settings.SSLMutualAuth && !wrapperIniFile.IniIsDefaultOrEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile"))
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", wrapperIniFile.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", "client.pem"));
			else
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLCertificateFile", "");
			if (settings.SSLMutualAuth && !wrapperIniFile.IniIsDefaultOrEmptyValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile"))
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", wrapperIniFile.IniReadValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", "client.pem"));
			else
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLPrivateKeyFile", "");
			// ReSharper restore InvertIf
		}

		/// <summary>
		/// isServer drives four flags in opposite pairs. With true, AskToDownload and
		/// AskToPreDownload are true, and AutomaticDownload and RemovePreDownloadFiles are false;
		/// with false it is the reverse.
		/// </summary>
		internal static void WriteCommonJadeIni(IniFile jadeInifile, string port, bool useSSL, bool isServer)
		{
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, JADEIniNames.RPCEncryptionHookDLL, JADEIniNames.RPCEncryptionHookDLL_Default);
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, JADEIniNames.RPCEncryptionEnabled, useSSL ? "true" : "false");
			// The port string is written exactly as passed in, with no check that it is numeric or
			// non-empty.
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLSecurePort", port);

			// default jade install writes a troubled section, remove it and dummy it back
			jadeInifile.IniDeleteSectionContents("JadeSound");
			// The section's contents are cleared just before this write, so any keys it held are
			// dropped and only this one is added back.
			jadeInifile.IniWriteValue("JadeSound", "EnableSoundSupport", "false");
			
			// set download by client or by server settings
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "AskToDownload", isServer);
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "AskToPreDownload", isServer);
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "AutomaticDownload", !isServer);
			jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "RemovePreDownloadFiles", !isServer);
		}

		public static void WriteServerThinClientJadeIni(IniFile jadeInifile, string port, bool useSSL)
		{
			WriteCommonJadeIni(jadeInifile, port, useSSL, true);

			// The server takes SSLMethodName from the JadeAppServer section of the same file, not
			// from a wrapper file. An empty source value removes the key from the thin-client
			// section.
			if (!jadeInifile.IniIsEmptyValue(JADEIniNames.SectionJadeAppServer, "SSLMethodName"))
				jadeInifile.IniWriteValue(JADEIniNames.SectionJadeThinClient, "SSLMethodName", jadeInifile.IniReadValue(JADEIniNames.SectionJadeAppServer, "SSLMethodName", ""));
			else
				jadeInifile.IniDeleteValue(JADEIniNames.SectionJadeThinClient, "SSLMethodName");

			// A true SkipShowUserInterrupt in the BrasaTec section leaves the existing Jade
			// ShowUserInterrupt value untouched.
			if (!jadeInifile.IniReadValue(JADEIniNames.SectionBrasaTec, "SkipShowUserInterrupt", false))
				jadeInifile.IniWriteValue("Jade", "ShowUserInterrupt", "false");
		}
	}
}
