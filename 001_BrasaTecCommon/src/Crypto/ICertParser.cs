using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.Crypto
{
	/// <summary>
	/// Loads a PEM certificate file; the TLS settings take one to check PEM-only certificates.
	/// </summary>
	public interface ICertParser
	{
		X509Certificate2 LoadCertificatePem(string certPath);
	}
}
