/*
 * Runs a PowerShell script by passing it as a Base64-encoded UTF-16 command, which keeps the
 * script's quotes and special characters out of command-line parsing. The method returns the
 * process exit code, or -1 with the exception text in the out parameter.
 */
namespace BrasaTec.Common.Processes
{
   using System;
   using System.Diagnostics;
   using System.Text;

   public static class ProcessPowerShell
   {
      public static string GetEncodedCommand(string command)
      {
         // Encoding.Unicode is UTF-16LE, the form -EncodedCommand expects. For example, "A"
         // becomes the bytes 41 00, which encode to "QQA=".
         var encodedCommand = Convert.ToBase64String(Encoding.Unicode.GetBytes(command));

         return encodedCommand;
      }

      public static int ExecuteScript(string script, out string exception, int timeout = 0, bool modal = true)
      {
         exception = "";
         Process process = null;
         try
         {
            string encodedCommand = GetEncodedCommand(script);
            process = new Process
               {
                  StartInfo =
                     {
                        FileName = "powershell.exe",
                        Arguments = string.Format("-EncodedCommand {0}", encodedCommand)
                     }
               };

            process.Start();
            // A non-modal call returns 0 right after the start, not the script's result.
            if (!modal)
               return 0;

            // With a positive timeout, the wait can end before the script exits. ExitCode then
            // throws InvalidOperationException, which the catch turns into a return of -1.
            if (timeout <= 0)
               process.WaitForExit();
            else
               process.WaitForExit(timeout);

            return process.ExitCode;
         }
         catch (Exception x)
         {
            exception = string.Format("{0}", x);
            return -1;
         }
         finally
         {
            if (process != null)
               process.Close();
         }
      }
   }
}
