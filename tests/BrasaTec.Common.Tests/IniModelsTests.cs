/*
 * Tests the ini-backed models Server, Tls, Journal and JadeSsl against the files TestInstall
 * writes into its system folder. Each test starts with ResetIni, because all tests share one
 * install and the models write into those files. A test builds a model, checks what it read, sets
 * properties and reads the files back with IniStatic or as text.
 */
using System.IO;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Settings.JADE;
using Xunit;

namespace BrasaTecCommonTests
{
    public class IniModelsTests
    {
        static string JadeIniPath => Path.Combine(TestInstall.SystemPath, "jade.ini");

        [Fact]
        public void ServerModel_ReadsJadeBrasaTecAndSetupIni_AndWritesNodeNameBack()
        {
            TestInstall.ResetIni();

            var server = new Server();

            // NodeName comes from jade.ini [JadeServer]; Schema comes from setup.ini in the bin
            // folder.
            Assert.Equal("Farm", server.NodeName);
            Assert.Equal("Payroll", server.Schema);
            Assert.True(server.NoScheduledTasks);               // brasatec.ini [Payroll]
            Assert.True(server.BackupIndexCrosscheckDisabled);  // [persistentdb]: any case
            server.NodeName = "Barn";
            server.NoScheduledTasks = false;

            // One NodeName set writes two keys: nodename in JADESERVER and AppServerGroupName in
            // JadeAppServer, whatever the case of the section names.
            Assert.Equal("Barn", IniStatic.IniReadValue("JADESERVER", "nodename", "", JadeIniPath));
            Assert.Equal("Barn", IniStatic.IniReadValue("JadeAppServer", "AppServerGroupName", "", JadeIniPath));
            Assert.False(IniStatic.IniReadValue("Payroll", "NoScheduledTasks", true, Path.Combine(TestInstall.SystemPath, "brasatec.ini")));
            // The rewrite keeps lines that were not changed, such as the network specification.
            Assert.Contains("NetworkSpecification1=TcpIp,Enabled,6005", File.ReadAllText(JadeIniPath));
        }

        [Fact]
        public void ServerModel_RemovesADuplicateServerApplicationStoredUnderAHighKey()
        {
            TestInstall.ResetIni();
            // Three server applications under keys 1, 5 and 10, where 10 repeats 1.
            File.WriteAllText(JadeIniPath, "[JadeServer]\r\nNodeName=Farm\r\nServerApplication1=Payroll,App\r\n" +
                "ServerApplication5=Payroll,Web\r\nServerApplication10=Payroll,App\r\n");

            new Server();

            var ini = File.ReadAllText(JadeIniPath);
            // Building the Server drops the duplicate and renumbers the rest without gaps, so key
            // 5 becomes key 2.
            Assert.Contains("ServerApplication2=Payroll,Web", ini);
            Assert.DoesNotContain("ServerApplication5=", ini);
            Assert.DoesNotContain("ServerApplication10=", ini);
        }

        [Fact]
        public void TlsModel_KeepsTheAppServerRpcEncryptionFlag_WhenTheThinClientSectionDiffers()
        {
            TestInstall.ResetIni();
            // Two sections with opposite RPCEncryptionEnabled values.
            File.AppendAllText(JadeIniPath, "\r\n[JadeAppServer]\r\nRPCEncryptionEnabled=false\r\n\r\n[JadeThinClient]\r\nRPCEncryptionEnabled=true\r\n");

            var tls = new Tls(TestInstall.BasePath);

            // The model takes the JadeAppServer value and does not write the thin client's true
            // over it.
            Assert.False(tls.RpcEncryptionEnabled);
            Assert.False(IniStatic.IniReadValue("JadeAppServer", "RPCEncryptionEnabled", true, JadeIniPath));
        }

        [Fact]
        public void JournalModel_WritesTheArchiveAndRootDirectoriesToTheIni()
        {
            TestInstall.ResetIni();
            var journal = new Journal(JadeIniPath, Path.Combine(TestInstall.SystemPath, "brasatec.ini"));

            journal.JournalArchiveDirectory = @"d:\journals\archive";
            journal.JournalRootDirectory = @"d:\journals";

            // Both keys go into PersistentDb, while the file holds a lower-case persistentdb
            // section.
            Assert.Equal(@"d:\journals\archive", IniStatic.IniReadValue("PersistentDb", "JournalArchiveDirectory", "", JadeIniPath));
            Assert.Equal(@"d:\journals", IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "", JadeIniPath));
        }

        [Fact]
        public void JadeSslModel_ReadsConnections_AndWritesSectionChoiceBack()
        {
            TestInstall.ResetIni();
            var sslIni = Path.Combine(TestInstall.SystemPath, "jadesslconfig.ini");

            var jadeSsl = new JadeSsl();

            // SDS names the section from [Connections]; UseEncryption is then read from
            // SDSConfiguration.
            Assert.Equal("SDSConfiguration", jadeSsl.SDSSection);
            Assert.True(jadeSsl.SDSUseEncryption);
            Assert.Contains("JadeHttpToClientConfiguration", jadeSsl.SectionList);   // added when missing
            jadeSsl.SDSSection = "ClientToRapConfiguration";

            // Setting SDSSection writes the SDS key of [Connections].
            Assert.Equal("ClientToRapConfiguration", IniStatic.IniReadValue("Connections", "SDS", "", sslIni));
        }
    }
}
