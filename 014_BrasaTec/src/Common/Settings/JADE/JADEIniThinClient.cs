/*
 * Writes thin-client connection settings into a JADE ini file. For a client they come from a
 * separate wrapper ini and ThinClient settings; for a server they come from the JADE ini's own
 * JadeAppServer section. Both public methods first call WriteCommonJadeIni, whose isServer flag
 * flips the download options, and then add the settings for their side. All writes go to the
 * JadeThinClient section, apart from JadeSound and, on the server, Jade.
 */
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Settings.JADE
{
    public static class JADEIniThinClient
    {
        public static void WriteThinClientIni(Ini jadeInifile, Ini wrapperIniFile, ThinClient settings)
        {
            // isServer is false here, so AutomaticDownload and RemovePreDownloadFiles become true
            // and both Ask options become false.
            WriteCommonJadeIni(jadeInifile, settings.ServerPort, settings.ServerSSL, false);

            jadeInifile.IniWriteValue(@"JadeThinClient", @"PostInstallExe", @"jade.exe");

            // An unset SSLMethodName is removed from the JADE ini, while an unset proxy host or
            // port below is written as an empty string instead.
            if (wrapperIniFile.IniIsDefaultOrEmptyValue(@"JadeThinClient", @"SSLMethodName"))
                jadeInifile.IniDeleteValue(@"JadeThinClient", @"SSLMethodName");
            else
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLMethodName", wrapperIniFile.IniReadValue(@"JadeThinClient", @"SSLMethodName", string.Empty));


            // Read with a default of true when the wrapper has no value.
            jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLProxyDetect", wrapperIniFile.IniReadValue(@"JadeThinClient", @"SSLProxyDetect", true));

            if (!wrapperIniFile.IniIsDefaultOrEmptyValue(@"JadeThinClient", @"SSLProxyHost"))
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLProxyHost", wrapperIniFile.IniReadValue(@"JadeThinClient", @"SSLProxyHost", string.Empty));
            else
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLProxyHost", string.Empty);

            if (!wrapperIniFile.IniIsDefaultOrEmptyValue(@"JadeThinClient", @"SSLProxyPort"))
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLProxyPort", wrapperIniFile.IniReadValue(@"JadeThinClient", @"SSLProxyPort", string.Empty));
            else
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLProxyPort", string.Empty);

            // The certificate and key are carried over only when mutual authentication is on;
            // otherwise they are blanked even if the wrapper has them. client.pem is only the
            // fallback for the read.
            if (settings.SSLMutualAuth && !wrapperIniFile.IniIsDefaultOrEmptyValue(@"JadeThinClient", @"SSLCertificateFile"))
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLCertificateFile", wrapperIniFile.IniReadValue(@"JadeThinClient", @"SSLCertificateFile", @"client.pem"));
            else
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLCertificateFile", string.Empty);

            if (settings.SSLMutualAuth && !wrapperIniFile.IniIsDefaultOrEmptyValue(@"JadeThinClient", @"SSLPrivateKeyFile"))
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLPrivateKeyFile", wrapperIniFile.IniReadValue(@"JadeThinClient", @"SSLPrivateKeyFile", @"client.pem"));
            else
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLPrivateKeyFile", string.Empty);
        }

        private static void WriteCommonJadeIni(Ini jadeInifile, string port, bool useSSL, bool isServer)
        {
            // The hook DLL is always set to SSL_TLS; only RPCEncryptionEnabled follows useSSL.
            jadeInifile.IniWriteValue(@"JadeThinClient", @"RPCEncryptionHookDLL", JADEIniNames.RPCEncryptionHookDLL_Default);
            jadeInifile.IniWriteValue(@"JadeThinClient", @"RPCEncryptionEnabled", useSSL ? @"true" : @"false");

            jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLSecurePort", port);

            // Clearing the section first leaves EnableSoundSupport=false as its only entry.
            jadeInifile.IniDeleteSectionContents(@"JadeSound");
            jadeInifile.IniWriteValue(@"JadeSound", @"EnableSoundSupport", @"false");

            // A server asks before download and pre-download, has no automatic download and keeps
            // pre-download files; a client gets the reverse.
            jadeInifile.IniWriteValue(@"JadeThinClient", @"AskToDownload", isServer);
            jadeInifile.IniWriteValue(@"JadeThinClient", @"AskToPreDownload", isServer);
            jadeInifile.IniWriteValue(@"JadeThinClient", @"AutomaticDownload", !isServer);
            jadeInifile.IniWriteValue(@"JadeThinClient", @"RemovePreDownloadFiles", !isServer);
        }

        public static void WriteServerThinClientJadeIni(Ini jadeInifile, string port, bool useSSL)
        {
            WriteCommonJadeIni(jadeInifile, port, useSSL, true);

            // SSLMethodName is copied within the same file from JadeAppServer to JadeThinClient,
            // and removed when the source is empty.
            if (!jadeInifile.IniIsEmptyValue(@"JadeAppServer", @"SSLMethodName"))
                jadeInifile.IniWriteValue(@"JadeThinClient", @"SSLMethodName", jadeInifile.IniReadValue(@"JadeAppServer", @"SSLMethodName", string.Empty));
            else
                jadeInifile.IniDeleteValue(@"JadeThinClient", @"SSLMethodName");

            // ShowUserInterrupt is forced off unless BrasaTec/SkipShowUserInterrupt is true.
            if (!jadeInifile.IniReadValue(@"BrasaTec", @"SkipShowUserInterrupt", false))
            {
                jadeInifile.IniWriteValue(@"Jade", @"ShowUserInterrupt", @"false");
            }
        }
    }
}
