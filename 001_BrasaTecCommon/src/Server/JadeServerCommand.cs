using System;
using System.Diagnostics;
using System.IO;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.Server
{
	/// <summary>
	/// Runs a tool of the install's bin folder with its output shown in a console window.
	/// </summary>
	public static class JadeServerCommand
	{
		/// <param name="exeName">a file in the install's bin folder</param>
		/// <param name="arguments">the tool's arguments</param>
		/// <param name="waitForExit">wait and return the exit code (else 0 once started)</param>
		/// <param name="hideWindow">run without a window</param>
		/// <param name="runAsAdministrator">start elevated (Windows)</param>
		/// <param name="addInstallArguments">prefix the install's path= and ini= arguments</param>
		/// <param name="keepOpen">keep the console open after the tool ends (Windows)</param>
		/// <returns>the exit code; -1 when the tool is missing or does not start</returns>
		public static int RunCommandShowOutput(string exeName, string arguments, bool waitForExit, bool hideWindow,
			bool runAsAdministrator, bool addInstallArguments, bool keepOpen)
		{
			var exePath = JadeServerIO.GetJadeServerBinChildPath(exeName);
			if (!IoUtil.CheckExistsFile(exePath))
				return -1;
			if (addInstallArguments)
				arguments = JadeServerIO.GetJadeServerDeployPathCommand + " " + JadeServerIO.GetJadeServerIniPathCommand + " " + arguments;

			ProcessStartInfo startInfo;
			if (!Arch.IsRunningOnMono && !hideWindow)
				startInfo = new ProcessStartInfo("cmd.exe", (keepOpen ? "/k " : "/c ") + "\"\"" + exePath + "\" " + arguments + "\"");
			else
				startInfo = new ProcessStartInfo(exePath, arguments);
			startInfo.WorkingDirectory = Path.GetDirectoryName(exePath) ?? string.Empty;
			startInfo.CreateNoWindow = hideWindow;
			startInfo.UseShellExecute = runAsAdministrator && !Arch.IsRunningOnMono;
			if (startInfo.UseShellExecute)
				startInfo.Verb = "runas";

			try
			{
				using (var process = Process.Start(startInfo))
				{
					if (process == null)
						return -1;
					if (!waitForExit)
						return 0;
					process.WaitForExit();
					return process.ExitCode;
				}
			}
			catch (Exception)
			{
				return -1;
			}
		}
	}
}
