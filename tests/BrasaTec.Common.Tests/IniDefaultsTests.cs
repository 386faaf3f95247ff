/*
 * Tests the jade.ini and jadesslconfig.ini default checkers against the shared install's ini
 * files. Each test starts with ResetIni, because tests share the files and the first one writes
 * into jade.ini.
 */
using System.IO;
using System.Linq;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Settings;
using Xunit;

namespace BrasaTecCommonTests
{
    public class IniDefaultsTests
    {
        [Fact]
        public void JadeDefaults_ListsTheNodeSpecification_ThenNothingOnceWritten()
        {
            TestInstall.ResetIni();
            var jadeIni = Path.Combine(TestInstall.SystemPath, "jade.ini");

            var defaults = new JadeDefaults(jadeIni);

            Assert.True(defaults.NeedsIniUpdate);
            // On the fresh jade.ini exactly one update is listed, the server node specification.
            var update = Assert.Single(defaults.GetUpdatedValues());
            Assert.Equal("ServerNodeSpecifications", update.Key);
            Assert.Equal("HPSM,JadeFarm", update.NewValue);           // jade.exe 20: HPSM
            foreach (var entry in defaults.GetUpdatedValues())          // as IniDefaultsForm.DoUpdates
                IniStatic.IniWriteValue(entry.Section, entry.Key, entry.NewValue, jadeIni);
            // A new checker built after the writes finds nothing left to update.
            Assert.False(new JadeDefaults(jadeIni).NeedsIniUpdate);
            // Neither the JadeLog nor the JadeAppServer section is in TestInstall.JadeIni, yet
            // both values are expected in the file after this test.
            Assert.Equal(Path.Combine(TestInstall.BasePath, "logs"), IniStatic.IniReadValue("JadeLog", "LogDirectory", "", jadeIni));
            Assert.NotEmpty(IniStatic.IniReadValue("JadeAppServer", "DownLoadVersion", "", jadeIni));
        }

        [Fact]
        public void JadeDefaults_ListsTheJadeDefaults_ForAFileOfAnOlderIniVersion()
        {
            TestInstall.ResetIni();
            var jadeIni = Path.Combine(TestInstall.SystemPath, "jade.ini");

            // The base values list more than GetUpdatedValues does: MethodCache and JournalMaxSize
            // are missing from the single update checked in the test above.
            var updates = new JadeDefaults(jadeIni).GetUpdatedBaseValues();

            Assert.Contains(updates, entry => entry.Key == "MethodCache" && entry.NewValue == "Multiple");
            Assert.Contains(updates, entry => entry.Key == "JournalMaxSize" && entry.NewValue == "64M");   // 8M is below 16M
        }

        [Fact]
        public void JadeSslDefaults_TurnEncryptionOff_AndDropTheCertificateNames()
        {
            TestInstall.ResetIni();
            var sslIni = Path.Combine(TestInstall.SystemPath, "jadesslconfig.ini");

            // Only the constructor runs here, yet the reads below see UseEncryption changed from
            // the true that ResetIni wrote, so building the checker has rewritten the file.
            var defaults = new JADESslDefaults(sslIni);

            Assert.False(defaults.NeedsIniUpdate);
            Assert.False(IniStatic.IniReadValue("NoSslConfiguration", "UseEncryption", true, sslIni));
            Assert.Equal("<none>", IniStatic.IniReadValue("NoSslConfiguration", "ServerCertificateToSendName", "<none>", sslIni));
            // The SDS connection keeps its encryption; only the default connection's settings
            // change.
            Assert.True(IniStatic.IniReadValue("SDSConfiguration", "UseEncryption", false, sslIni));
        }
    }
}
