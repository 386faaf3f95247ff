using System;
using System.CodeDom.Compiler;
using System.IO;
using BrasaTec.Common.FileIO;
using Microsoft.CSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrasaTecCommonTests
{
    /// <summary>
    /// One database server install in a temp folder (bin with a jade.exe of version 20.0.2.15,
    /// system with the ini files), found by JadeServerIO from its bin folder as the server manager
    /// finds it from where it runs. The install is shared: the library caches the base path.
    /// </summary>
    public static class TestInstall
    {
        public const string JadeIni =
            "[JadeServer]\r\nNodeName=Farm\r\nNetworkSpecification1=TcpIp,Enabled,6005\r\n\r\n" +
            "[persistentdb]\r\nBackupIndexCrosscheckDisabled=true\r\nJournalMaxSize=8M\r\n";
        public const string BrasaTecIni = "[Payroll]\r\nNoScheduledTasks=true\r\n";
        public const string SetupIni = "[SETUP]\r\nSchema=Payroll\r\nVersion=3.1\r\n";
        public const string JadeSslIni =
            "[Connections]\r\nDefault=NoSslConfiguration\r\nSDS=SDSConfiguration\r\n\r\n" +
            "[NoSslConfiguration]\r\nUseEncryption=true\r\nServerCertificateToSendName=old\r\n\r\n" +
            "[SDSConfiguration]\r\nUseEncryption=true\r\nRequireClientAuthentication=false\r\n";

        public static readonly string BasePath = Create();

        public static string BinPath => Path.Combine(BasePath, "bin");
        public static string SystemPath => Path.Combine(BasePath, "system");

        static string Create()
        {
            var basePath = Path.Combine(Path.GetTempPath(), "brasatec-common-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(basePath, "bin"));
            Directory.CreateDirectory(Path.Combine(basePath, "system"));
            Directory.CreateDirectory(Path.Combine(basePath, "logs"));
            CompileExe(Path.Combine(basePath, "bin", "jade.exe"), "20.0.2.15");
            File.Copy(Path.Combine(basePath, "bin", "jade.exe"), Path.Combine(basePath, "bin", "jadserv.exe"));
            File.WriteAllText(Path.Combine(basePath, "bin", "setup.ini"), SetupIni);
            ResetIni(basePath);
            // The program runs from bin: the base is the parent holding a database folder.
            JadeServerIO.GetJadeServerBasePathIntSelect(Path.Combine(basePath, "bin"), "");
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(basePath, true); } catch (IOException) { } };
            return basePath;
        }

        public static void ResetIni(string basePath = null)
        {
            var system = Path.Combine(basePath ?? BasePath, "system");
            File.WriteAllText(Path.Combine(system, "jade.ini"), JadeIni);
            File.WriteAllText(Path.Combine(system, "brasatec.ini"), BrasaTecIni);
            File.WriteAllText(Path.Combine(system, "jadesslconfig.ini"), JadeSslIni);
        }

        /// <summary>A tiny executable whose version resource carries fileVersion.</summary>
        public static void CompileExe(string path, string fileVersion)
        {
            var parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = path };
            var source = "[assembly: System.Reflection.AssemblyFileVersion(\"" + fileVersion + "\")]\n" +
                         "static class Program { static int Main() { return 0; } }";
            using (var provider = new CSharpCodeProvider())
            {
                var results = provider.CompileAssemblyFromSource(parameters, source);
                Assert.False(results.Errors.HasErrors, string.Join("\n", results.Output));
            }
        }
    }
}
