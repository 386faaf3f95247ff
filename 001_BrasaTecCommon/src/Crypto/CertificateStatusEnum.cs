namespace BrasaTec.Server.Common
{
	/// <summary>
	/// Outcome of the TLS certificate checks of a server install.
	/// </summary>
	public enum CertificateStatusEnum
	{
		None,
		Ok,
		Error,
		MissingCACrtFile,
		MissingCAPemFile,
		MissingCAPfxFile,
		MissingCAPfxPrivateKey,
		CACertificateNotInStore,
		MissingServerPemFile,
		MissingServerPemPrivateKey,
		MissingServerPemPrivateKeyFile,
		MissingServerPfxFile,
		MissingServerPfxPrivateKey,
		ServerCertificateNotInStore,
		MissingClientPemFile,
		MissingClientPemPrivateKey,
		MissingClientPemPrivateKeyFile,
		MissingClientPfxFile,
		MissingClientPfxPrivateKey,
		ClientCertificateNotInStore
	}
}
