// Stand-in for jadserv.exe, the database server node that runs as a Windows service (a host that
// can't be had). Only its presence and version are read by the server manager; run by hand it
// checks its path=/ini= arguments, logs the call to logs/jadserv.log and exits.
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
                Console.Error.WriteLine("jadserv: missing or invalid path=");
                return 1;
            }
            var line = $"{DateTime.Now:yyyy/MM/dd HH:mm:ss} jadserv {string.Join(" ", args)}";
            // Logged first: the caller may not read the output it redirected.
            Args.AppendLog(path, "jadserv.log", line);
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
