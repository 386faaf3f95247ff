using System.Globalization;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Processes;

namespace BrasaTec.Common.JadeBatch
{
	/// <summary>
	/// Runs the database server's batch database utility (bin\jdbutilb.exe) on the install found by
	/// JadeServerIO. The tool belongs to the Windows host; each call returns its exit code, or -1
	/// when the tool or the install is missing.
	/// </summary>
	public static class JdbUtilb
	{
		public const string ExeName = "jdbutilb.exe";

		static string ExePath => JadeServerIO.GetJadeServerBinChildPath(ExeName);

		static string InstallArguments => JadeServerIO.GetJadeServerDeployPathCommand + " " + JadeServerIO.GetJadeServerIniPathCommand;

		/// <summary>Runs one utility action with the install's path= and ini= arguments.</summary>
		public static int Run(string action)
		{
			string exception;
			return ProcessRun.RunProcess(ExePath, JadeServerIO.GetJadeServerBinPath,
				InstallArguments + " " + action, out exception);
		}

		/// <summary>Rolls the journals numbered start to end in journalsDirectory into the database.</summary>
		public static int RestoreJournals(string journalsDirectory, int start, int end) =>
			Run(string.Format(CultureInfo.InvariantCulture,
				"restoreJournals journalsPath=\"{0}\" firstJournal={1} lastJournal={2}",
				(journalsDirectory ?? string.Empty).TrimEnd('\\', '/'), start, end));

		/// <summary>
		/// Restores the backup in single-user mode up to journal lastJournal; restoreBackupInfo keeps
		/// the backup's own information file, makeDemo marks the result as a demonstration copy.
		/// </summary>
		public static int RestoreDbSU(string backupDirectory, int lastJournal, bool restoreBackupInfo, bool makeDemo) =>
			Run(string.Format(CultureInfo.InvariantCulture,
				"restoreDb backupPath=\"{0}\" lastJournal={1} restoreBackupInfo={2} makeDemo={3} server=singleUser",
				(backupDirectory ?? string.Empty).TrimEnd('\\', '/'), lastJournal, restoreBackupInfo, makeDemo));
	}
}
