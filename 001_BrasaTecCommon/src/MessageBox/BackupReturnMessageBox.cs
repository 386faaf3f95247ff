namespace BrasaTec.Common.MessageBox
{
	/// <summary>
	/// Result of a backup or restore step; the *_MESSAGE_SHOWN values tell the caller that the
	/// user has already been told.
	/// </summary>
	public enum BackupReturnMessageBox
	{
		OK,
		OK_MESSAGE_SHOWN,
		CANCELLED,
		ERROR,
		ERROR_MESSAGE_SHOWN
	}
}
