// Stand-in for the database server's executables (jade.exe, jadserv.exe, jadregb.exe): the
// server itself is a host that can't be had. The file version is what the server manager reads
// from bin\jade.exe (major 20: a server with per-connection TLS settings in jadesslconfig.ini).
using System.Reflection;

[assembly: AssemblyVersion("20.0.2.0")]
[assembly: AssemblyFileVersion("20.0.2.0")]
[assembly: AssemblyProduct("Database server stand-in")]
