namespace BrasaTec.Common.Update.Download
{
	/// <summary>Result of fetching an update (signature file and archive) from the update server.</summary>
	public enum FetchUpdateReturn
	{
		Ok,
		Cancelled,
		Error
	}
}
