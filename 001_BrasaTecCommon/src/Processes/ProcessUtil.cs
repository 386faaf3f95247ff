/*
 * Static helpers that find, inspect and end Windows processes, through the Process API or WMI
 * Win32_Process queries. The readers for paths, arguments and command lines catch access errors.
 * They return "" or skip that process, so callers get partial lists instead of exceptions. Command
 * lines come from ProcessCommandLine.Retrieve. GetProcessArgs falls back to splitting that line
 * when StartInfo.Arguments is empty. A process is ended either through its Process object, as
 * KillAllChildProcesses does for the children WMI finds, or by image name through taskkill once
 * the name passes SafeProcessImageNameRegex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management; // Need to add a reference to System.Management.dll in the project
using System.Text.RegularExpressions;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Processes
	{
	public static class ProcessUtil
	    {
        /// <summary>
        /// True when the executable path starts with two backslashes, which is the form of a UNC
        /// share path such as \\host\share\app.exe.
        /// </summary>
        public static bool RunningOffUnc => ApplicationX.ExecutablePath.StartsWith(@"\\");

	    /// <summary>
	    /// Allows only letters, digits, underscore, dot and hyphen. "my-app.exe" matches, but "a
	    /// b.exe" or "x&amp;y" do not, so no quote or space can get into taskkill's quoted /IM
	    /// argument.
	    /// </summary>
	    internal static readonly Regex SafeProcessImageNameRegex = new Regex(@"^[A-Za-z0-9_.-]+(?:\.exe)?$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

	    /// <summary>
	    /// Show URL in browser
	    /// </summary>
	    public static void ShowUrl(string url)
			{
				// Only absolute http and https URIs pass. A relative path, a file: URI or a
				// mailto: URI throws ArgumentException before anything is started.
				if (!Uri.TryCreate(url, UriKind.Absolute, out Uri parsedUrl) ||
					(parsedUrl.Scheme != Uri.UriSchemeHttp && parsedUrl.Scheme != Uri.UriSchemeHttps))
					throw new ArgumentException("Only absolute http:// and https:// URLs are allowed.", nameof(url));

				// The parsed, normalized AbsoluteUri is opened through the shell, not the raw
				// input string.
				Process.Start(new ProcessStartInfo(parsedUrl.AbsoluteUri)
				{
					UseShellExecute = true
				});
			}

		/// <summary>
		/// Only direct children, those whose ParentProcessID is the current process, are visited.
		/// Grandchildren are not.
		/// </summary>
		public static void KillAllChildProcesses()
			{
			List<string>
				processErrors = new List<string>();

			foreach (var childProcess in GetChildProcesses(Process.GetCurrentProcess()))
				{
				string
				exception;

				// A failed kill only adds its text to processErrors, and the loop goes on to the
				// next child.
				KillProcess(childProcess, out exception);

				if (!exception.IsNullOrEmpty())
					processErrors.Add(exception);
				}

			string
			msg = String.Join("\r\n", processErrors);
			}

		public static void KillNamedProcess(string name, out string exception)
			{
			exception = "";

			if (string.IsNullOrWhiteSpace(name))
				{
				exception = "Process name is required.";
				return;
				}

			if (!SafeProcessImageNameRegex.IsMatch(name))
				{
				exception = "Process name contains unsafe characters.";
				return;
				}

			// "notepad" becomes "notepad.exe". "NOTEPAD.EXE" is kept as it is, because the suffix
			// check ignores case.
			string imageName = name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name : name + ".exe";
			string taskKillPath = Path.Combine(Environment.SystemDirectory, "taskkill.exe");

			try
				{
				using (Process killProcess = new Process())
					{
					killProcess.StartInfo.FileName = taskKillPath;
					// /F forces termination and /IM matches by image name, so every process with
					// that image name is ended. Only exceptions from starting or waiting set
					// exception; taskkill's own exit code is not read.
					killProcess.StartInfo.Arguments = "/F /IM \"" + imageName + "\"";
					killProcess.StartInfo.CreateNoWindow = true;
					killProcess.StartInfo.UseShellExecute = false;

					killProcess.Start();
					killProcess.WaitForExit();
					}
				}
			catch (Exception exc)
				{
				exception = string.Format("{0}", exc);
				}
			}

		/// <summary>
		/// The catch sits outside the loop. A WMI failure, or a child exiting before
		/// GetProcessById, ends the scan and returns the children gathered so far, possibly none.
		/// </summary>
		public static IEnumerable<Process> GetChildProcesses(Process process)
			{
			List<Process>
			processes = new List<Process>();

			try
				{
				using (ManagementObjectCollection.ManagementObjectEnumerator
				childProcesses = new ManagementObjectSearcher(string.Format("Select * From Win32_Process Where ParentProcessID={0}", process.Id)).Get().GetEnumerator())
					{
					while (childProcesses.MoveNext())
						{
						Process
						childProcess = Process.GetProcessById(Convert.ToInt32(childProcesses.Current["ProcessID"]));

						processes.Add(childProcess);
						}
					}
				}
			catch
				{
				}

			return processes;
			}

		/// <summary>
		/// A null process returns false and leaves exception empty. Success means no process with
		/// the same id is found after Kill and WaitForExit. A Win32Exception or
		/// InvalidOperationException gives false with its text; other exception types propagate.
		/// </summary>
		public static bool KillProcess(Process process, out string exception)
			{
			exception = "";

			if (process == null)
			    return false;

		    // ReSharper disable once UnusedVariable
			// ReSharper disable once NotAccessedVariable
			int
			processId = process.Id;

			bool
			success = false;

		    // ReSharper disable once UnusedVariable
			// ReSharper disable once JoinDeclarationAndInitializer
			string
            name = string.Empty;

			try
				{
			    // ReSharper disable once UnusedVariable
				string
				processName = process.ProcessName;

				process.Kill();
				process.WaitForExit();

				success = (GetProcess(process.Id) == null);
				}
			catch (Win32Exception exc)
				{
				success = false;
				exception = string.Format("{0}", exc);
				}
			catch (InvalidOperationException exc)
				{
				success = false;
				exception = string.Format("{0}", exc);
				}

			return success;
			}

		/// <summary>
		/// Returns null instead of throwing when no process has that id (ArgumentException) or when
		/// the lookup throws InvalidOperationException.
		/// </summary>
		public static Process GetProcess(int pid)
			{
			try
				{
				return Process.GetProcessById(pid);
				}
			catch (ArgumentException)
				{
				}
			catch (InvalidOperationException)
				{
				}

			return null;
			}

		/// <summary>
		/// Searches by file name without extension, then compares full paths. "C:\Apps\Tool.exe"
		/// searches for "Tool" and is true only if one of those processes' main-module paths equals
		/// it. Processes whose path cannot be read never match.
		/// </summary>
		public static bool HasRunningExe(string exePath)
			{
			var
			processesFilePaths = GetProcessesFilePathByName(Path.GetFileNameWithoutExtension(exePath));

			foreach (string processesFilePath in processesFilePaths)
			    if (exePath.EqualsI(processesFilePath))
					return true;

			return false;
			}

		/// <summary>
		/// Returns "" when MainModule throws, but null when MainModule itself is null.
		/// </summary>
		public static string GetProcessFilePath(Process process)
			{
			try
				{
				return process.MainModule?.FileName;
				}
			catch (Win32Exception)
				{
				}
			catch (InvalidOperationException)
				{
				}

			return "";
			}

		/// <summary>
		/// Processes with Id 100 or lower, unreadable modules and empty paths are skipped, so the
		/// result does not line up index by index with the input.
		/// </summary>
		public static IEnumerable<string> GetProcessesFilePath(Process[] processes)
			{
			List<string>
			filePaths = new List<string>();

			foreach (Process process in processes)
			    if (process.Id > 100)
					{
					try
						{
						string filePath = process.MainModule?.FileName;

						if (!string.IsNullOrEmpty(filePath))
							filePaths.Add(filePath);
						}
					catch (Win32Exception)
						{
						// Ignore errors in retrieving file paths from processes
						}
					catch (InvalidOperationException)
						{
						// ignore errors retrieving file paths for processes
						}
					}

			return filePaths;
			}

		/// <summary>
		/// An empty or unreadable StartInfo.Arguments falls through to parsing the full command
		/// line.
		/// </summary>
		public static string GetProcessArgs(Process process)
			{
			try
				{
				string args = process.StartInfo.Arguments;

				if (!string.IsNullOrEmpty(args))
					return args;
				}
			catch (Win32Exception)
				{
				}
			catch (InvalidOperationException)
				{
				}

			try
				{
				return GetArgsFromCommandLine(GetProcessCommandLine(process));
				}
			catch (Win32Exception)
				{
				}
			catch (InvalidOperationException)
				{
				}

			return "";
			}

		/// <summary>
		/// Drops the program part of the command line. "\"C:\Program Files\a.exe\" -x 1" gives "-x
		/// 1", "a.exe -x" gives "-x", and "a.exe" or an unclosed leading quote gives "".
		/// </summary>
		private static string GetArgsFromCommandLine(string cmdLine)
			{
			cmdLine = (cmdLine ?? "").TrimStart();

			if (cmdLine.StartsWith("\""))
				{
				int end = cmdLine.IndexOf('"', 1);
				return end < 0 ? "" : cmdLine.Substring(end + 1).TrimStart();
				}

			int space = cmdLine.IndexOfAny(new[] { ' ', '\t' });
			return space < 0 ? "" : cmdLine.Substring(space + 1).TrimStart();
			}

		/// <summary>
		/// The command line is used only when Retrieve returns 0; any other result gives "". Only
		/// Win32Exception with that one ErrorCode and InvalidOperationException are swallowed, and
		/// other exceptions reach the caller.
		/// </summary>
		public static string GetProcessCommandLine(Process process)
			{
			try
				{
				if (ProcessCommandLine.Retrieve(process, out string cmdLine, ProcessCommandLine.Parameter.CommandLine) == 0)
				    return cmdLine ?? "";
				}
			catch (Win32Exception exc)
				when(exc.ErrorCode == -2147467259)
				{
				}
			catch (InvalidOperationException)
				{
				}

			return "";
			}

		/// <summary>
		/// Reads CommandLine from WMI for the process id. No matching row, or a null CommandLine,
		/// gives "".
		/// </summary>
		public static string GetProcessCommandLineWMI(Process process)
			{
			try
				{
				using (ManagementObjectSearcher WmiProcessSearcher =
					new ManagementObjectSearcher($"SELECT CommandLine FROM Win32_Process WHERE ProcessId = {process.Id}"))
					{
					using (ManagementObjectCollection WmiProcesses = WmiProcessSearcher.Get())
						{
						ManagementBaseObject
						WmiProcess = WmiProcesses.Cast<ManagementBaseObject>().SingleOrDefault(p => true);

						return WmiProcess?["CommandLine"]?.ToString() ?? "";
						}
					}
				}
			catch (Win32Exception exc)
				when(exc.ErrorCode == -2147467259)
				{
				}
			catch (InvalidOperationException)
				{
				}

			return "";
			}

		/// <summary>
		/// Same filtering as GetProcessesFilePath: ids of 100 or lower are skipped, empty lines are
		/// dropped, and a failing process is left out.
		/// </summary>
		public static IEnumerable<string> GetProcessesCommandLine(IEnumerable<Process> processes)
			{
			List<string>
			cmdLines = new List<string>();

			foreach (Process process in processes)
			    if (process.Id > 100)
					{
					try
						{
						string
						cmdLine = GetProcessCommandLine(process);

						if (!cmdLine.IsNullOrEmpty())
							cmdLines.Add(cmdLine);
						}
					catch (Win32Exception)
						{
						// Ignore errors in retrieving command lines from processes
						}
					catch (InvalidOperationException)
						{
						// ignore errors retrieving command lines for processes
						}
					}

			return cmdLines;
			}

		/// <summary>
		/// Unlike the command-line variant, this keeps empty argument strings, so it can return one
		/// "" for each listed process.
		/// </summary>
		public static IEnumerable<string> GetProcessesArgs(IEnumerable<Process> processes)
			{
			List<string>
			cmdLines = new List<string>();

			foreach (Process process in processes)
			    if (process.Id > 100)
					{
					try
						{
						cmdLines.Add(process.StartInfo.Arguments);
						}
					catch (ArgumentNullException)
						{
						// ignore errors retrieving command lines for processes
						}
					catch (Win32Exception)
						{
						// ignore errors retrieving command lines for processes
						}
					catch (InvalidOperationException)
						{
						// ignore errors retrieving command lines for processes
						}
					}

			return cmdLines;
			}

		public static IEnumerable<string> GetProcessesFilePathRunning()
				{
				return GetProcessesFilePath(Process.GetProcesses());
				}

		public static IEnumerable<string> GetProcessesFilePathByName(string processName)
				{
				return GetProcessesFilePath(Process.GetProcessesByName(processName));
				}

		public static IEnumerable<string> GetProcessesArgsByName(string processName)
				{
				return GetProcessesArgs(Process.GetProcessesByName(processName));
				}

		/// <summary>
		/// A name given twice adds its processes twice, because each name's results are appended
		/// without removing duplicates.
		/// </summary>
		public static List<Process> GetProcessesByNames(List<string> processNames)
			{
			List<Process>
			processInstances = new List<Process>();

			// Names are compared case-insensitively against ProcessName, which has no ".exe"
			// extension. Blank names are skipped. GetProcessesByName reads each name as it lists the
			// processes, so one that exits meanwhile is left out (reading ProcessName of an exited
			// process afterwards throws under Mono).
			foreach (string processName in processNames.Where(processName => !string.IsNullOrWhiteSpace(processName)))
				processInstances.AddRange(Process.GetProcessesByName(processName));

			return processInstances;
			}
		}
	}
