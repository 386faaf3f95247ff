namespace BrasaTec.Common.Settings.JADE
{
	public static class JADEIniNames
	{
		/// <summary>
		/// Static fields here are not const, so they can be reassigned at run time; SectionBrasaTec
		/// stays const because nameof yields a compile-time string.
		/// </summary>
		public static string KeyBrasaTec_Version = "Version";
		public const string SectionBrasaTec = nameof(BrasaTec);
		public const string ObjectCacheSizeLimit = nameof(ObjectCacheSizeLimit);
		public const string TransientCacheSizeLimit = nameof(TransientCacheSizeLimit);
		public const string RemoteTransientCacheSizeLimit = nameof(RemoteTransientCacheSizeLimit);
		public const string DiskCacheBlocksPerSegment = nameof(DiskCacheBlocksPerSegment);
		public const string DiskCacheMinSegments = nameof(DiskCacheMinSegments);
		public const string DiskCacheMaxSegments = nameof(DiskCacheMaxSegments);
		public const string MethodCacheLimit = nameof(MethodCacheLimit);
		public const string StringPoolLimit = nameof(StringPoolLimit);
		public static string SectionJadeServer = "JadeServer";
		public static string SectionJadeClient = "JadeClient";
		public static string SectionJadeAppServer = "JadeAppServer";
		public static string SectionJadeThinClient = "JadeThinClient";
		public static string SectionJadeInterpreter = "JadeInterpreter";
		public static string SectionPersistentDb = "PersistentDb";
		/// <summary>
		/// Derived names are fixed once at type initialisation, so SectionBrasaTecTls reads
		/// "BrasaTec.Tls".
		/// </summary>
		public static string SectionBrasaTecTls = SectionBrasaTec + ".Tls";
		public static string SectionBrasaTecJadeAppServer = SectionBrasaTec + ".JadeAppServer";
		/// <summary>
		/// Yields "BrasaTec.JadeAppServer-JadeClient"; the interpreter variant below ends in
		/// "-JadeInterpreter".
		/// </summary>
		public static string SectionBrasaTec_AppServer_JadeClient = string.Concat(SectionBrasaTecJadeAppServer, "-JadeClient");
		public static string SectionBrasaTec_AppServer_JadeInterpreter = string.Concat(SectionBrasaTecJadeAppServer, "-JadeInterpreter");
		public const string SSLMethod = nameof(SSLMethod);
		public const string RPCEncryptionEnabled = nameof(RPCEncryptionEnabled);
		public const string RPCEncryptionHookDLL = nameof(RPCEncryptionHookDLL);
		/// <summary>
		/// Written as the RPCEncryptionHookDLL value by WriteCommonJadeIni whether or not
		/// encryption is enabled.
		/// </summary>
		public const string RPCEncryptionHookDLL_Default = "SSL_TLS";

		public const string SSLCertificateAuthorityFile = nameof(SSLCertificateAuthorityFile);
		public const string SSLCertificateFile = nameof(SSLCertificateFile);
		public const string SSLPrivateKeyFile = nameof(SSLPrivateKeyFile);

		public const string SSLRemoteCertCheck = nameof(SSLRemoteCertCheck);
		public const string SSLRemoteVerify = nameof(SSLRemoteVerify);
	}
}
