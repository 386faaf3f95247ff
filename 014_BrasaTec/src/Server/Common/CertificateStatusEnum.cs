using System;

namespace BrasaTec.Server.Common
{
	/// <summary>
	/// Problems found by TlsUtil.CheckTlsCerts. None is 0 (nothing found yet); every other value is
	/// its own bit, Ok included, so that HasAnySetFlag and HasFlag can test each one.
	/// </summary>
	[Flags]
	public enum CertificateStatusEnum
	{
		None = 0,
		Ok = 1 << 0,
		Error = 1 << 1,

		MissingCAPfxFile = 1 << 2,
		MissingCAPfxPrivateKey = 1 << 3,
		MissingCAPemFile = 1 << 4,
		MissingCACrtFile = 1 << 5,

		MissingServerPfxFile = 1 << 6,
		MissingServerPfxPrivateKey = 1 << 7,
		MissingServerPemFile = 1 << 8,
		MissingServerPemPrivateKeyFile = 1 << 9,
		MissingServerPemPrivateKey = 1 << 10,

		MissingClientPfxFile = 1 << 11,
		MissingClientPfxPrivateKey = 1 << 12,
		MissingClientPemFile = 1 << 13,
		MissingClientPemPrivateKeyFile = 1 << 14,
		MissingClientPemPrivateKey = 1 << 15,

		CACertificateNotInStore = 1 << 16,
		ServerCertificateNotInStore = 1 << 17,
		ClientCertificateNotInStore = 1 << 18
	}
}
