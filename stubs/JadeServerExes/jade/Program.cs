// Stand-in for jade.exe, the database server's client and single-user runner (a whole engine
// that can't be had). The server manager reads its file version and starts it for a single-user
// run (path=… ini=… server=singleUser app=… schema=…). The stand-in checks those arguments the way
// the code passes them and writes the run to logs/jade.log beside the deploy folder.
using System;
using System.IO;

namespace JadeServerExes
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var named = Args.Parse(args);
            if (!named.TryGetValue("path", out var path) || !Directory.Exists(path))
            {
                Console.Error.WriteLine("jade: missing or invalid path=");
                return 1;
            }
            if (!named.TryGetValue("ini", out var ini) || !File.Exists(ini))
            {
                Console.Error.WriteLine("jade: missing or invalid ini=");
                return 1;
            }
            named.TryGetValue("server", out var server);
            named.TryGetValue("app", out var app);
            named.TryGetValue("schema", out var schema);
            var line = $"{DateTime.Now:yyyy/MM/dd HH:mm:ss} server={server} app={app} schema={schema}";
            // Logged first: the caller may not read the output it redirected.
            Args.AppendLog(path, "jade.log", line);
            try
            {
                Console.WriteLine(line);
            }
            catch (System.IO.IOException)
            {
            }
            return 0;
        }
    }
}
