namespace BrasaTec
{
	/// <summary>
	/// How a backup is restored: the choice made on first start or in the restore form (namespace BrasaTec: the
	/// start-up choice form sees it without a using).
	/// </summary>
	public enum RestoreType
	{
		None,
		Standard,
		Overwrite,
		Secondary,
		Demo,
		Skip
	}

}

namespace BrasaTec.Common.DatabaseRestore
{
	/// <summary>
	/// The steps at which a restore failed (flags; GetFailureMessage lists each one set), or 0 when
	/// it succeeded.
	/// </summary>
	[System.Flags]
	public enum RestoreFailureReason
	{
		NoFailure = 0,
		OK = NoFailure,
		RestoreSucceeded = NoFailure,
		InvalidBackup = 1 << 0,
		ServiceStopDisallowed = 1 << 1,
		ServiceStopFailure = 1 << 2,
		ServiceStartFailure = 1 << 3,
		RestoreBinFailure = 1 << 4,
		RestoreThin32Failure = 1 << 5,
		RestoreThin64Failure = 1 << 6,
		RestoreJournalsFailure = 1 << 7,
		RestoreDatabaseFailure = 1 << 8,
		RestoreIniFailure = 1 << 9,
		RestoreXMLFailure = 1 << 10
	}
}
