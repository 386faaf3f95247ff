/*
 * Relaunches the current executable with elevation, re-quoting the original arguments, when files
 * could not be written. If the process is already elevated, it reports an error instead. The
 * public entry starts the process with `Process.Start`, while the internal overload takes the
 * starter as a delegate. `Ok` means only that the new process was launched; nothing waits for it.
 */
using System;
using System.Diagnostics;

namespace BrasaTec.Common.Update
{
    public static class AdministratorRelaunch
    {
        public static UpdateExitCode TryStart(string[] args, string executablePath, bool isAdministrator)
        {
            return TryStart(
                args,
                executablePath,
                isAdministrator,
                processStartInfo => Process.Start(processStartInfo));
        }

        internal static UpdateExitCode TryStart(
            string[] args,
            string executablePath,
            bool isAdministrator,
            Func<ProcessStartInfo, Process> startProcess)
        {
            // Elevation cannot help when already running as administrator, so this fails without
            // starting anything.
            if (isAdministrator)
            {
                Console.WriteLine("Unable to write one or more files while already running as administrator.");
                return UpdateExitCode.Error;
            }

            try
            {
                Console.WriteLine("Administrator access is required. Restarting as administrator...");
                // Shell execution with the "runas" verb asks Windows for elevation. A refused
                // prompt makes the start throw, which the catch turns into `Error`.
                var processStartInfo = new ProcessStartInfo(executablePath, BuildCommandLineArguments(args))
                {
                    UseShellExecute = true,
                    Verb = "runas"
                };
                startProcess(processStartInfo);
                return UpdateExitCode.Ok;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to restart as administrator:");
                Console.WriteLine(ex.Message);
                return UpdateExitCode.Error;
            }
        }

        public static string BuildCommandLineArguments(string[] args)
        {
            // A null argument array yields an empty command line.
            return string.Join(" ", Array.ConvertAll(args ?? new string[0], QuoteCommandLineArgument));
        }

        /// <summary>
        /// Quotes an argument so the standard Windows argument parser reads it back unchanged.
        /// Backslashes are literal except directly before a quote or the closing quote.
        /// </summary>
        internal static string QuoteCommandLineArgument(string argument)
        {
            if (string.IsNullOrEmpty(argument))
            {
                return "\"\"";
            }

            // Arguments without space, tab or quote pass through untouched, backslashes included.
            if (argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return argument;
            }

            string quoted = "\"";
            int backslashes = 0;
            foreach (char character in argument)
            {
                if (character == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (character == '"')
                {
                    // n backslashes before a quote become 2n+1: 2n rebuild the n literal ones and
                    // one escapes the quote. For example, `a"b` becomes `"a\"b"`.
                    quoted += new string('\\', (backslashes * 2) + 1);
                    quoted += character;
                    backslashes = 0;
                    continue;
                }

                quoted += new string('\\', backslashes);
                quoted += character;
                backslashes = 0;
            }

            // Trailing backslashes are doubled so they do not escape the closing quote. For
            // example, `C:\My Dir\` becomes `"C:\My Dir\\"`.
            quoted += new string('\\', backslashes * 2);
            return quoted + "\"";
        }
    }
}
