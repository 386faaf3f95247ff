/*
 * Takes a snapshot of one process: its id and, when the main module can be read, its name, module
 * file, folder and command line. If reading fails, those fields keep their empty defaults. The
 * second constructor also sets SingleUser and MultiUser from the command line.
 */
using System.Diagnostics;
using System.IO;

namespace BrasaTec.Common.Processes
{
	/// <summary>
	/// Values for writing process/monitor status
	/// </summary>
	public class ProcessStatus
	{
		public int Id = -1;

		public string FilePath = "";
		public string DirectoryPath = "";
		public string ProcessName = "";
		public string ModuleName = "";

		public string CommandLine = "";

		public bool SingleUser;
		public bool MultiUser;

		public Process Process;

		public ProcessStatus() { }

		public ProcessStatus(Process process)
		{
			Process = process;
			Id = process.Id;

			try
			{
				var mainModule = process.MainModule;
				if (mainModule == null)
					return;

				ProcessName = process.ProcessName;
				ModuleName = mainModule.ModuleName;
				FilePath = mainModule.FileName;
				DirectoryPath = Path.GetDirectoryName(FilePath) ?? string.Empty;

				CommandLine = ProcessUtil.GetProcessCommandLine(process);
			}
			catch
			{
				// ignore
			}
		}

		public ProcessStatus(Process process, bool IsJade) : this(process)
		{
			if (IsJade)
			{
				// Spaces next to "=" are removed before matching, so "server = MultiUser" becomes
				// "server=MultiUser" and matches case-insensitively. Each Replace makes one pass,
				// so two spaces become one and that text does not match.
				string cmdLine = CommandLine.Replace(" =", "=").Replace("= ", "=");

				SingleUser = cmdLine.IndexOf("server=singleuser", System.StringComparison.InvariantCultureIgnoreCase) >= 0;
				MultiUser = cmdLine.IndexOf("server=multiuser", System.StringComparison.InvariantCultureIgnoreCase) >= 0;
			}
		}
	}
}
