/*
 * Captures one process's id, executable path, names and command line. It can also flag whether a
 * JADE server command line asks for single-user or multi-user mode. If reading the module or
 * command line throws, the fields not yet filled keep their defaults, while Id and Process are
 * always set.
 */
namespace BrasaTec.Common.Processes
{
   using System.Diagnostics;
   using System.IO;

   public class ProcessStatus
   {
      public int Id = -1;
      public string FilePath = "";
      public string DirectoryPath = "";
      public string ProcessName = "";
      public string ModuleName = "";
      public string CommandLine = "";

      public bool SingleUser = false;
      public bool MultiUser = false;

      public Process Process = null;

      public ProcessStatus() { }

      public ProcessStatus(Process process)
      {
         Process = process;
         Id = process.Id;
         try
         {
            // MainModule can throw for processes this code cannot open. The empty catch then
            // leaves ProcessName, paths and CommandLine empty.
            ProcessModule module = process.MainModule;
            if (module == null)
               return;

            ProcessName = process.ProcessName;
            ModuleName = module.ModuleName;
            FilePath = module.FileName;

            DirectoryPath = Path.GetDirectoryName(FilePath) ?? string.Empty;
            CommandLine = ProcessUtil.GetProcessCommandLine(process);
         }
         catch
         {
         }
      }

      public ProcessStatus(Process process, bool IsJade) : this(process)
      {
         if (IsJade)
         {
            // Removing spaces beside "=" lets spaced and unspaced forms match alike. For example,
            // "jadserv server = multiuser" becomes "jadserv server=multiuser" before the
            // case-insensitive search.
            string q = CommandLine.Replace(" =", "=").Replace("= ", "=");

            SingleUser = (q.IndexOf("server=singleuser", System.StringComparison.InvariantCultureIgnoreCase) >= 0);
            MultiUser = (q.IndexOf("server=multiuser", System.StringComparison.InvariantCultureIgnoreCase) >= 0);
         }
      }
   }
}
