using System;
using System.Diagnostics;

namespace BrasaTec.Common.Processes
{
	public static class ProcessRun
	{
		/// <summary>
		/// Characters listed here are rejected even inside double quotes, because cmd.exe expands
		/// them regardless of quoting.
		/// </summary>
		internal static readonly char[] CmdExpansionCharacters = { '%', '!' };
		/// <summary>
		/// Characters rejected only outside double quotes; the expansion characters and line breaks
		/// also appear here, and the validator rejects those everywhere.
		/// </summary>
		internal static readonly char[] DangerousCmdMetaCharacters = { '&', '|', '<', '>', '^', '%', '!', '\r', '\n' };

		/// <summary>
		/// Run command through cmd (Shell)
		/// </summary>
		/// <param name="command"></param>
		/// <param name="exception"></param>
		/// <param name="timeout"></param>
		/// <param name="hideWindow"></param>
		/// <param name="modal"></param>
		public static int ExecuteCommand(string command, out string exception, int timeout = 0, bool hideWindow = true, bool modal = true)
		{
		    exception = "";
			try
			{
				// Reject cmd.exe metacharacters (especially % which enables %VAR% and !VAR!
				// environment-variable expansion under delayed expansion mode).
				ValidateShellArguments(command);

				// The command runs through cmd.exe /C, so it has already been validated.
				// UseShellExecute is false so that CreateNoWindow takes effect.
				var procCommand = new Process
				{
					StartInfo =
					{
						FileName = "cmd.exe",
						Arguments = "/C " + command,
						CreateNoWindow = hideWindow,
						UseShellExecute = false
					}
				};
				procCommand.Start();

				// A non-modal call returns 0 as soon as the process starts, so that 0 does not
				// mean the command succeeded.
				if (!modal)
					return 0;

				// When the timeout elapses the process may still be running, and reading ExitCode
				// then throws. The catch below turns that into -1.
				if (timeout <= 0)
					procCommand.WaitForExit();
				else
					procCommand.WaitForExit(timeout);

				int exitCode = procCommand.ExitCode;
				procCommand.Close();

				return exitCode;
			}
			catch (Exception exc) {
				// Any failure, including validation rejecting the command, is reported as -1 with
				// the exception text.
				exception = string.Format("{0}", exc);
				return -1;
			}
		}

		/// <summary>
		/// Run process
		/// </summary>
		/// <param name="exePath"></param>
		/// <param name="workingDirectory"></param>
		/// <param name="arguments"></param>
		/// <param name="exception"></param>
		/// <param name="modal"></param>
		/// <param name="showMessageBox"></param>
		/// <param name="createNoWindow"></param>
		/// <param name="hideOutput"></param>
		public static int RunProcess(string exePath, string workingDirectory, string arguments, out string exception, bool modal = true, bool showMessageBox = false, bool createNoWindow = true, bool hideOutput = true)
		{
			exception = "";

			// Both the working directory and the exe must exist before anything is started.
			if (!BrasaTec.Common.FileIO.IoUtil.CheckExistsDirectory(workingDirectory) ||
				!BrasaTec.Common.FileIO.IoUtil.Exists(exePath))
			{
				// With showMessageBox false, the exception text stays empty even though -1 is
				// returned.
				if (!showMessageBox)
					return -1;

				string exepathError = string.Empty;
				string dirError = string.Empty;

				if (!BrasaTec.Common.FileIO.IoUtil.Exists(exePath))
					exepathError = "\nexe: " + exePath;
				if (!BrasaTec.Common.FileIO.IoUtil.Exists(workingDirectory))
					dirError = "\ndir: " + workingDirectory;

				exception = "Missing required component(s): " + dirError + exepathError;
				return -1;
			}

			Process p = null;

			try
			{
				// Pass exePath and arguments as separate constructor parameters.
				// The exe path is quoted by ProcessStartInfo (CreateProcess handles
				// quoting for explicit file names).
				p = Process.Start(new ProcessStartInfo(exePath, arguments)
				{
					WorkingDirectory = workingDirectory,
					RedirectStandardOutput = hideOutput,
					UseShellExecute = false,
					CreateNoWindow = createNoWindow
				});
				// Process.Start can return null without throwing, and this is treated as a
				// failure.
				if (p == null)
				    return -1;

				// Drain redirected output so the child never blocks on a full pipe.
				if (hideOutput)
					p.BeginOutputReadLine();

                // A non-modal call returns 0 once started. The finally block still closes the
                // handle, and the child process keeps running.
                if (!modal)
                    return 0;

				p.WaitForExit();
				return p.ExitCode;
			}
			catch (Exception exc)
			{
				exception = string.Format("Failed to RunProcess: {0}\r\nException:{1}", exePath, exc);
				return -1;
			}
			finally
			{
				// Close frees the handle on every exit path, and the ?. covers a null from Start
				// or a throw before the assignment.
				p?.Close();
			}
		}

		/// <summary>
		/// Scan command-line arguments for cmd.exe metacharacters that would either
		/// trigger command chaining, redirection, or environment-variable expansion
		/// (% and ! are expanded by cmd.exe even when inside double-quoted strings
		/// when delayed variable expansion is enabled). Throws ArgumentException if
		/// an argument contains an unsafe sequence. Quoting-aware: the remaining
		/// metachars (| < > ^ &) are allowed inside double quotes.
		/// </summary>
		/// <param name="arguments">Arguments string passed to /C.</param>
		internal static void ValidateShellArguments(string arguments)
		{
			// A null or empty command passes validation, and cmd.exe then runs "/C " with nothing
			// after it.
			if (string.IsNullOrEmpty(arguments))
				return;

			// Always rejected — these are dangerous even inside double quotes.
			// % and ! expand environment variables (test by appending "%USERNAME%").
			// newline can split the cmd.exe command into multiple statements.
			// Quote state is tracked, but never used to disable expansion protection.
			bool inQuotes = false;
			foreach (char c in arguments)
			{
				// The quote characters themselves are never rejected; each one only flips the
				// quoted state.
				if (c == '"')
				{
					inQuotes = !inQuotes;
					continue;
				}

				// %, !, CR and LF are rejected regardless of quoting. The rest of the list is
				// rejected only outside quotes, so "a|b" passes but a|b throws.
				if (Array.IndexOf(CmdExpansionCharacters, c) >= 0 || c == '\r' || c == '\n' ||
					(!inQuotes && Array.IndexOf(DangerousCmdMetaCharacters, c) >= 0))
				{
					throw new ArgumentException(
						"Command arguments contain shell metacharacters that are unsafe to pass " +
						"through cmd.exe. This includes environment-variable expansion characters " +
						"like % and !. Use RunProcess() with explicit exe path and arguments " +
						"instead.",
						nameof(arguments));
				}
			}

			// An odd number of quotes is rejected, because the last quote would otherwise leave
			// trailing metacharacters unchecked.
			if (inQuotes)
				throw new ArgumentException("Command arguments contain unbalanced quotes.", nameof(arguments));
		}
	}
}
