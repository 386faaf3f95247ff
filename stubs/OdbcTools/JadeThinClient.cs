// Stand-in for the thin client's jade.exe, which is a host program that cannot be had here. For the
// self update that the program starts (appServer=<host> appServerPort=<port> ... app=<app>
// schema=<schema> ini="<ini file>") it checks its ini file and reaches the application server over
// TCP; it cannot download a thin client, so it changes nothing. Exit code 0 when the server answered,
// 1 when the ini file is missing or the server cannot be reached, 2 for missing arguments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace OdbcTools
{
    internal static class JadeThinClient
    {
        internal static int Run(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq > 0)
                    options[arg.Substring(0, eq)] = arg.Substring(eq + 1).Trim('"');
            }

            string server, portText, ini;
            int port;
            if (!options.TryGetValue("appServer", out server) || !options.TryGetValue("appServerPort", out portText) ||
                !int.TryParse(portText, out port) || !options.TryGetValue("ini", out ini))
            {
                Console.Error.WriteLine("Usage: jade.exe appServer=<host> appServerPort=<port> app=<app> schema=<schema> ini=\"<ini file>\"");
                return 2;
            }

            if (!File.Exists(ini))
            {
                Console.Error.WriteLine("ini file not found: " + ini);
                return 1;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(server, port).Wait(5000))
                        throw new TimeoutException("no answer within 5 seconds");
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Cannot reach the application server " + server + ":" + port + ": " + (ex.InnerException ?? ex).Message);
                return 1;
            }

            Console.WriteLine("Application server " + server + ":" + port + " answered; app " +
                              (options.TryGetValue("app", out string app) ? app : "") + " (stand-in: nothing downloaded)");
            return 0;
        }
    }
}
