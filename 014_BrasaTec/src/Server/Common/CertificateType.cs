namespace BrasaTec.Server.Common
{
	/// <summary>
	/// The role of a certificate chosen in CertificateSelectionForm.
	/// </summary>
	public enum CertificateType
	{
		CA,
		Server,
		Client
	}
}
