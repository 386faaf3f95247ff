// Stand-in for jadregb.exe, the database server's registration tool (a host that can't be had).
// Registration is a licence check, so this stand-in never accepts a key: it checks the arguments
// as the server manager passes them and answers with the tool's error codes
// (5513 bad parameters, 5500 bad name, 5502 incomplete key, 5501 key refused; -111 when an online
// run can't reach the server's TCP port). "report" prints the licences held: none.
using System;
using System.Linq;
using System.Net.Sockets;

namespace JadeServerExes
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var named = Args.Parse(args);
            if (!named.TryGetValue("path", out var path) || !System.IO.Directory.Exists(path))
                return 5513;

            if (args.Any(a => a.Equals("online", StringComparison.OrdinalIgnoreCase)) && !CanReachServer(named))
                return -111;

            if (args.Any(a => a.Equals("report", StringComparison.OrdinalIgnoreCase)))
            {
                Console.WriteLine("Primary Database");
                Console.WriteLine("0 Processes, 0 Developer");
                return 0;
            }

            if (!named.TryGetValue("name", out var name) || !named.TryGetValue("key", out var key))
                return 5513;
            // The name is [Organization]:[UserId].
            var parts = name.Split(':');
            if (parts.Length != 2 || parts.Any(string.IsNullOrWhiteSpace))
                return 5500;
            if (key.Length < 32)
                return 5502;
            return 5501;
        }

        /// <summary>
        /// Online runs pass JadeClient.ServerNodeSpecifications="TcpIp,host,port".
        /// </summary>
        private static bool CanReachServer(System.Collections.Generic.Dictionary<string, string> named)
        {
            if (!named.TryGetValue("JadeClient.ServerNodeSpecifications", out var spec))
                return false;
            var parts = spec.Split(',');
            if (parts.Length < 3 || !int.TryParse(parts[2], out var port))
                return false;
            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(parts[1], port).Wait(2000) && client.Connected;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
