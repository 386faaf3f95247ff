namespace BrasaTec.Common.Settings.JADE
{
	/// <summary>
	/// The transport named in the first field of a jade.ini network specification.
	/// </summary>
	public enum NetworkType
	{
		Unknown,
		TCPIP,
		JadeLocal,
		HPSM
	}
}
