namespace BrasaTec.Common.Crypto.Certificate
{
	/// <summary>
	/// The subject alternative name kinds a GeneralNameX holds, by their tag numbers (the ones
	/// GeneralNameX.GetSanEntry writes).
	/// </summary>
	public static class GeneralNameXType
	{
		public const int DnsName = 2;
		public const int IPAddress = 7;
	}
}
