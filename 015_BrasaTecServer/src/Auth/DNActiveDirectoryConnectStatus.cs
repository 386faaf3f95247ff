/*
 * Carries the step flags that DNActiveDirectory's connection methods fill as they progress.
 */
namespace BrasaTec.Server.Auth
{

	public class DNActiveDirectoryConnectStatus
	{
		public bool Success;
		public bool IsConnected;
		public bool IsUsingTls;
		public bool IsUsingStartTls;
		public bool IsBound;
	}
}
