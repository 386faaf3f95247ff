namespace BrasaTec.Common.Update
{
	/// <summary>
	/// Exit code of the update steps (the updater's process exit code).
	/// </summary>
	public enum UpdateExitCode
	{
		Ok = 0,
		Error = 1
	}
}
