namespace BrasaTec.Common.Service
{
	/// <summary>
	/// The account a Windows service logs on as.
	/// </summary>
	public enum RunAsEnum
	{
		LocalSystem,
		NetworkService,
		User
	}

	/// <summary>
	/// A service's start mode, with the delayed automatic start that ServiceStartMode lacks.
	/// </summary>
	public enum ServiceStartModeX
	{
		Unknown,
		Automatic,
		AutomaticDelayed,
		Manual,
		Disabled
	}
}
