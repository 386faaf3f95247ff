/*
 * Starts external programs. ExecuteCommand runs a command line through cmd.exe /C. RunProcess
 * starts an executable directly in a working directory, after first checking that both the
 * executable and the directory exist. Both methods report failures through an out string rather
 * than throwing, and non-modal calls return without waiting.
 */
namespace BrasaTec.Common.Processes
{
   using System;
   using System.Diagnostics;
   using FileIO;

   public static class ProcessRun
   {
      /// <summary>
      /// As in the PowerShell runner, a timeout that elapses before the command exits makes
      /// ExitCode throw, so the result is -1 with the exception text.
      /// </summary>
      public static int ExecuteCommand(string command, out string exception, int timeout = 0, bool hideWindow = true, bool modal = true)
      {
         exception = "";
         try
         {
            var info = new ProcessStartInfo
            {
               FileName = "cmd.exe",
               Arguments = "/C " + command,
               CreateNoWindow = hideWindow,
               UseShellExecute = false
            };

            var process = new Process { StartInfo = info };
            process.Start();
            if (!modal)
               return 0;

            if (timeout <= 0)
               process.WaitForExit();
            else
               process.WaitForExit(timeout);

            int exitCode = process.ExitCode;
            process.Close();
            return exitCode;
         }
         catch (Exception x)
         {
            exception = string.Format("{0}", x);
            return -1;
         }
      }

      /// <summary>
      /// Returns the exit code when modal and 0 when non-modal. It returns -1 when a path is
      /// missing or Process.Start yields null.
      /// </summary>
      public static int RunProcess(string exePath, string workingDirectory, string arguments,
         out string exception, bool modal = true, bool showMessageBox = false, bool createNoWindow = true, bool hideOutput = true)
      {
         exception = "";
         if (!IoUtil.CheckExistsDirectory(workingDirectory) || !IoUtil.Exists(exePath))
         {
            // Without showMessageBox, missing paths return -1 with an empty exception text. The
            // detail text is built only when the flag is set; nothing here displays a box itself.
            if (!showMessageBox)
               return -1;

            string detailExe = string.Empty;
            string detailDir = string.Empty;

            if (!IoUtil.Exists(exePath))
               detailExe = string.Format("\n{0}{1}","exe: ", exePath);

            if (!IoUtil.Exists(workingDirectory))
               detailDir = "\ndir: " + workingDirectory;

            exception = "Missing required component(s): " + detailDir + detailExe;

            return -1;
         }

         var exitCode = 0;
         Process process = null;
         try
         {
            var processStartInfo = new ProcessStartInfo(exePath, arguments)
            {
               WorkingDirectory = workingDirectory,
               RedirectStandardOutput = hideOutput,
               UseShellExecute = false,
               CreateNoWindow = createNoWindow
            };

            process = Process.Start(processStartInfo);
            if (process == null)
               return -1;

            if (modal)
            {
               // Standard output is drained before WaitForExit. If the order were reversed, a
               // child writing more than the pipe buffer would block on the full pipe and both
               // processes would wait on each other.
               if (hideOutput)
                  process.StandardOutput.ReadToEnd();
               process.WaitForExit();
               exitCode = process.ExitCode;
            }
         }
         catch (Exception x)
         {
            exception = string.Format("Failed to RunProcess: {0}\r\nException:{1}",
               exePath, x);
         }
         finally
         {
            if (process != null)
               process.Close();
         }
         return exitCode;
      }
   }
}
