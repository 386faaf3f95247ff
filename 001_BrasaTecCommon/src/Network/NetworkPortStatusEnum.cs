namespace BrasaTec.Common.Network
{
	/// <summary>
	/// State of a local TCP port: free, listened on, or used by a connection.
	/// </summary>
	public enum NetworkPortStatusEnum
	{
		Free,
		Listening,
		Connected,
		Used
	}
}
