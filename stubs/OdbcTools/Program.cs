// Stand-in entry point for the Windows ODBC tools and the thin client that BrasaTecODBCConfig starts
// (odbcinst, odbcconf.exe, jade.exe): the build copies this program under each name, and it does the
// work of the tool whose name it is started as.
using System;
using System.IO;
using System.Reflection;

namespace OdbcTools
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string name = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).ToLowerInvariant();
            switch (name)
            {
                case "odbcinst":
                    return OdbcInst.Run(args);
                case "odbcconf":
                    return OdbcConf.Run(args);
                case "jade":
                    return JadeThinClient.Run(args);
                default:
                    Console.Error.WriteLine("Start this program as odbcinst, odbcconf.exe or jade.exe.");
                    return 2;
            }
        }
    }
}
