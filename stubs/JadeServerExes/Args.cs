// Stand-in for the database server's executables: shared argument handling (name=value pairs,
// quotes already removed by the runtime).
using System;
using System.Collections.Generic;
using System.IO;

namespace JadeServerExes
{
    internal static class Args
    {
        public static Dictionary<string, string> Parse(string[] args)
        {
            var named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var arg in args)
            {
                var i = arg.IndexOf('=');
                if (i > 0)
                    named[arg.Substring(0, i)] = arg.Substring(i + 1).Trim('"');
            }
            return named;
        }

        /// <summary>
        /// Appends to logs/&lt;name&gt; in the base folder, the parent of the deploy (system) folder.
        /// </summary>
        public static void AppendLog(string deployPath, string name, string line)
        {
            try
            {
                var logs = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(deployPath).TrimEnd('/', '\\')) ?? ".", "logs");
                Directory.CreateDirectory(logs);
                File.AppendAllText(Path.Combine(logs, name), line + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
