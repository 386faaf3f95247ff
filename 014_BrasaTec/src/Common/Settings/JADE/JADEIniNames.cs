/*
 * Holds the section and key names used when reading and writing JADE ini files, plus one default
 * value. The const members are copied into callers at compile time, while the static fields are
 * read at run time and can be reassigned.
 */
namespace BrasaTec.Common.Settings.JADE
{
    public static class JADEIniNames
    {
        public const string SectionBrasaTec = @"BrasaTec";
        public const string ObjectCacheSizeLimit = @"ObjectCacheSizeLimit";
        public const string TransientCacheSizeLimit = @"TransientCacheSizeLimit";
        public const string RemoteTransientCacheSizeLimit = @"RemoteTransientCacheSizeLimit";
        public const string DiskCacheBlocksPerSegment = @"DiskCacheBlocksPerSegment";
        public const string DiskCacheMinSegments = @"DiskCacheMinSegments";
        public const string DiskCacheMaxSegments = @"DiskCacheMaxSegments";
        public const string MethodCacheLimit = @"MethodCacheLimit";
        public const string StringPoolLimit = @"StringPoolLimit";

        /// <summary>
        /// These are plain static fields, not const or readonly, so any code can change them at run
        /// time.
        /// </summary>
        public static string SectionJadeServer = @"JadeServer";
        public static string SectionJadeClient = @"JadeClient";
        public static string SectionJadeAppServer = @"JadeAppServer";
        public static string SectionJadeThinClient = @"JadeThinClient";
        public static string SectionJadeInterpreter = @"JadeInterpreter";
        public static string SectionPersistentDb = @"PersistentDb";

        public static string SectionBrasaTecTls = @"BrasaTec.Tls";
        public static string SectionBrasaTecJadeAppServer = @"BrasaTec.JadeAppServer";
        /// <summary>
        /// Derived name, fixed when the type is initialised: "BrasaTec.JadeAppServer-JadeClient".
        /// </summary>
        public static string SectionBrasaTec_AppServer_JadeClient = SectionBrasaTecJadeAppServer + @"-JadeClient";
        /// <summary>
        /// Static initialisers run in declaration order, so SectionBrasaTecJadeAppServer must stay
        /// above both derived names. Changing it later does not update them.
        /// </summary>
        public static string SectionBrasaTec_AppServer_JadeInterpreter = SectionBrasaTecJadeAppServer + @"-JadeInterpreter";

        public static string KeyBrasaTec_Version = @"Version";

        public const string SSLMethod = @"SSLMethod";

        public const string RPCEncryptionEnabled = @"RPCEncryptionEnabled";

        public const string RPCEncryptionHookDLL = @"RPCEncryptionHookDLL";

        /// <summary>
        /// A value, not a key name: WriteCommonJadeIni writes it as the RPCEncryptionHookDLL
        /// setting whether or not encryption is enabled.
        /// </summary>
        public const string RPCEncryptionHookDLL_Default = "SSL_TLS";

        public const string SSLCertificateAuthorityFile = @"SSLCertificateAuthorityFile";

        public const string SSLCertificateFile = @"SSLCertificateFile";

        public const string SSLPrivateKeyFile = @"SSLPrivateKeyFile";

        public const string SSLRemoteCertCheck = @"SSLRemoteCertCheck";

        public const string SSLRemoteVerify = @"SSLRemoteVerify";
    }
}
