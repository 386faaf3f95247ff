/*
 * Helpers for finding, inspecting and ending processes. They list children through WMI, kill
 * processes by object or by image name, and collect executable paths, argument strings and command
 * lines for groups of processes. Most list builders swallow access and already-exited errors one
 * process at a time, so processes that cannot be read are simply left out of the results. Command
 * lines come from ProcessCommandLine.Retrieve, or from a separate WMI query in one variant, and
 * GetProcessArgs strips the program part off that line.
 */
namespace BrasaTec.Common.Processes
{
   using System;
   using System.Diagnostics;
   using System.IO;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using System.Management;
   using Extension;

   public static class ProcessUtil
   {
      /// <summary>
      /// True when the executable path begins with a double backslash, which is the form of a UNC
      /// share path.
      /// </summary>
      public static bool RunningOffUnc
      {
         get
         {
            return ApplicationX.ExecutablePath.StartsWith(@"\\");
         }
      }

      public static void ShowUrl(string url)
      {
         ProcessStartInfo info = new ProcessStartInfo(url);
         Process.Start(info);
      }

      /// <summary>
      /// Only direct children of the current process are found, so grandchildren are not killed
      /// here.
      /// </summary>
      public static void KillAllChildProcesses()
      {
         var messages = new List<string>();
         IEnumerable<Process> childProcesses = GetChildProcesses(Process.GetCurrentProcess());
         foreach (Process childProcess in childProcesses)
         {
            string messageKill;
            KillProcess(childProcess, out messageKill);
            if (!messageKill.IsNullOrEmpty())
               messages.Add(messageKill);
         }
         string message = string.Join("\r\n", messages);
      }

      public static void KillNamedProcess(string name, out string exception)
      {
         exception = "";
         try
         {
            //taskkill /IM notepad.exe /f    OR   taskkill /F /IM notepad.exe
            var args = "/F /IM \"" + (name ?? "").Replace("\"", "") + "\"";
            var info = new ProcessStartInfo
                          {
                             FileName = "taskkill.exe",
                             Arguments = args,
                             CreateNoWindow = true,
                             UseShellExecute = false
                          };

            var process = new Process { StartInfo = info };
            process.Start();
            process.WaitForExit();
         }
         catch (Exception x)
         {
            exception = string.Format("{0}", x);
         }
      }

      public static IEnumerable<Process> GetChildProcesses(Process process)
      {
         var children = new List<Process>();
         try
         {
            // Matches direct children only. A WMI error, or a child that exits before
            // GetProcessById, ends the loop through the empty catch and returns the children
            // gathered so far.
            var mos = new ManagementObjectSearcher(string.Format("Select * From Win32_Process Where ParentProcessID={0}", process.Id));
            foreach (ManagementObject mo in mos.Get())
            {
               // The query already selects the children by their parent id.
               var p = Process.GetProcessById(Convert.ToInt32(mo["ProcessID"]));
               children.Add(p);
            }
         }
         catch
         {
         }
         return children;
      }

      /// <summary>
      /// Returns false for null. Otherwise it returns true only when the id no longer resolves
      /// after Kill and an unbounded WaitForExit. Access denial (Win32Exception) or a process that
      /// already exited (InvalidOperationException) gives false with the exception text. A new
      /// process reusing the id would also give false.
      /// </summary>
      public static bool KillProcess(Process process, out string exception)
      {
         exception = "";
         if (process == null)
            return false;

         var pid = process.Id;
         var success = false;
         string processName = string.Empty;
         try
         {
            processName = process.ProcessName;
            process.Kill();
            process.WaitForExit();
            var p = GetProcess(process.Id);
            success = (p == null);
         }
         catch (Win32Exception x)
         {
            success = false;
            exception = string.Format("{0}", x);
         }
         catch (InvalidOperationException x)
         {
            success = false;
            exception = string.Format("{0}", x);
         }
         return success;
      }

      /// <summary>
      /// Maps both "no such process" (ArgumentException) and InvalidOperationException to null
      /// instead of throwing.
      /// </summary>
      public static Process GetProcess(int pid)
      {
         try
         {
            return Process.GetProcessById(pid);
         }
         catch (ArgumentException)
         {
            return null;
         }
         catch (InvalidOperationException)
         {
            return null;
         }
      }

      /// <summary>
      /// First finds candidates by file name without extension, then compares full paths
      /// case-insensitively. For example, C:\App\tool.exe checks the path of every process named
      /// "tool".
      /// </summary>
      public static bool HasRunningExe(string exePath)
      {
         var processes = GetProcessesFilePathByName(Path.GetFileNameWithoutExtension(exePath));
         foreach (var processPath in processes)
         {
            if (exePath.EqualsI(processPath))
               return true;
         }
         return false;
      }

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

      public static IEnumerable<string> GetProcessesFilePath(Process[] processes)
      {
         var files = new List<string>();
         foreach (var p in processes)
         {
            // Ids of 100 or less are skipped. Entries can be null when MainModule is null, so the
            // list may contain nulls.
            if (p.Id > 100)
            {
               try
               {
                  files.Add(p.MainModule?.FileName);
               }
               catch (Win32Exception)
               {
               }
               catch (InvalidOperationException)
               {
               }
            }
         }
         return files;
      }

      /// <summary>
      /// Uses StartInfo.Arguments when it is non-empty. Otherwise it parses the real command line;
      /// if both fail, it returns "".
      /// </summary>
      public static string GetProcessArgs(Process process)
      {
         try
         {
            var args = process.StartInfo.Arguments;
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
      /// Drops the program part of a command line. For example, "\"C:\\My App\\a.exe\" -x 1" gives
      /// "-x 1", "a.exe -x" gives "-x", and "a.exe" or an unclosed opening quote gives "".
      /// </summary>
      private static string GetArgsFromCommandLine(string cmdLine)
      {
         cmdLine = (cmdLine ?? "").TrimStart();
         if (cmdLine.StartsWith("\""))
         {
            var end = cmdLine.IndexOf('"', 1);
            return end < 0 ? "" : cmdLine.Substring(end + 1).TrimStart();
         }
         var space = cmdLine.IndexOfAny(new[] { ' ', '\t' });
         return space < 0 ? "" : cmdLine.Substring(space + 1).TrimStart();
      }

      /// <summary>
      /// A Retrieve result of 0 means success; any other result gives "". The single Win32Exception
      /// error code tested also gives "", but other Win32Exceptions propagate, so list builders
      /// such as GetProcessesCommandLine catch them per process.
      /// </summary>
      public static string GetProcessCommandLine(Process process)
      {
         try
         {
            string argList;
            if (ProcessCommandLine.Retrieve(process, out argList, ProcessCommandLine.Parameter.CommandLine) == 0)
               return argList;

            return "";
         }
         catch (Win32Exception x)
         {
            //Win32Exception: The requested operation requires elevation
            if (x.ErrorCode == -2147467259)
               return "";

            throw;
         }
         catch (InvalidOperationException)
         {
         }
         return "";
      }

      public static string GetProcessCommandLineWMI(Process process)
      {
         try
         {
            string w = string.Format("SELECT CommandLine FROM Win32_Process WHERE ProcessId = {0}", process.Id);
            using (var searcher = new ManagementObjectSearcher(w))
            using (var results = searcher.Get())
            {
               // A process id matches at most one instance. No row, for example after the process
               // exits, or a missing CommandLine, returns null rather than "".
               ManagementObject mo = results.Cast<ManagementObject>().SingleOrDefault();
               return mo?["CommandLine"]?.ToString();
            }
         }
         catch (Win32Exception x)
         {
            //Win32Exception: The requested operation requires elevation
            if (x.ErrorCode == -2147467259)
               return "";

            throw;
         }
         catch (InvalidOperationException)
         {
         }
         return "";
      }

      public static IEnumerable<string> GetProcessesCommandLine(IEnumerable<Process> processes)
      {
         var argsCommandLine = new List<string>();
         foreach (var p in processes)
         {
            // Uses the same id filter as the path list. Empty command lines are dropped, so the
            // result can be shorter than the input.
            if (p.Id > 100)
            {
               try
               {
                  string commandLine = GetProcessCommandLine(p);
                  if (!commandLine.IsNullOrEmpty())
                     argsCommandLine.Add(commandLine);
               }
               catch (Win32Exception)
               {
               }
               catch (InvalidOperationException)
               {
               }
            }
         }
         return argsCommandLine;
      }

      public static IEnumerable<string> GetProcessesArgs(IEnumerable<Process> processes)
      {
         var argsRunning = new List<string>();
         foreach (var p in processes)
         {
            if (p.Id > 100)
            {
               try
               {
                  // Unlike GetProcessesCommandLine, empty argument strings are added as they are.
                  argsRunning.Add(p.StartInfo.Arguments);
               }
               catch (ArgumentNullException)
               {
               }
               catch (Win32Exception)
               {
               }
               catch (InvalidOperationException)
               {
               }
            }
         }
         return argsRunning;
      }

      public static IEnumerable<string> GetProcessesFilePathRunning()
      {
         var processes = Process.GetProcesses();
         return GetProcessesFilePath(processes);
      }

      public static IEnumerable<string> GetProcessesFilePathByName(string processName)
      {
         var processes = Process.GetProcessesByName(processName);
         return GetProcessesFilePath(processes);
      }

      public static IEnumerable<string> GetProcessesArgsByName(string processName)
      {
         var processes = Process.GetProcessesByName(processName);
         return GetProcessesArgs(processes);
      }

      /// <summary>
      /// Takes one process snapshot, then for each non-blank name appends every process with a
      /// case-insensitive name match. A name that is listed twice adds the same processes twice.
      /// </summary>
      public static List<Process> GetProcessesByNames(List<string> processNames)
      {
         var processes = Process.GetProcesses();
         var results = new List<Process>();
         foreach (var processName in processNames.Where(processName => !string.IsNullOrWhiteSpace(processName)))
         {
            results.AddRange(processes.Where(process => string.Equals(processName, process.ProcessName,
               StringComparison.InvariantCultureIgnoreCase)));
         }
         return results;
      }
   }
}
