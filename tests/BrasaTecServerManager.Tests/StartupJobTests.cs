using System.IO;
using System.Windows.Forms;
using BrasaTec.Forms;
using BrasaTec.Server.Common.Forms;
using Xunit;

namespace BrasaTecServerManager.Tests
{
    /// <summary>Jobs that run on the way to the window: ini defaults, setup wizard, TLS setup and TLS errors.</summary>
    public class StartupJobTests
    {
        private static void SetIni(ServerBase server, string from, string to) =>
            File.WriteAllText(server.JadeIni, File.ReadAllText(server.JadeIni).Replace(from, to));

        // J014.4: without a node name the user names the service; the name is stored, letters and digits only.
        [Fact]
        public void WithoutANodeName_TheChosenServiceNameIsStored()
        {
            using (var server = new ServerBase())
            {
                SetIni(server, "NodeName=BrasaTecDemo", "");
                var proposed = server.Run(new string[0], d =>
                {
                    var form = d.WaitFor<ServiceNameForm>();
                    var name = ProgramDriver.Find<TextBox>(form, "tbServiceName");
                    var first = d.Ui(form, () => name.Text);
                    d.Ui(form, () => name.Text = "Demo Node 2");
                    d.Click(form, "btContinue");
                    // The new name changes the client's node specification: an ini update to confirm.
                    var update = d.WaitFor<IniDefaultsForm>();
                    d.WaitForMessage("setting updates pending");
                    d.Click(update, "btUpdate");
                    d.WaitForServerForm();
                    return first;
                });
                Assert.Equal("JadeService", proposed);
                Assert.Equal("DemoNode2", server.Ini(server.JadeIni, "JadeServer", "NodeName"));
                Assert.Equal("HPSM,JadeDemoNode2", server.Ini(server.JadeIni, "JadeClient", "ServerNodeSpecifications"));
            }
        }

        // J014.3: pending ini updates are listed and written after the user confirms them.
        [Fact]
        public void PendingIniDefaults_AreListed_AndWrittenOnUpdate()
        {
            using (var server = new ServerBase())
            {
                SetIni(server, "ServerNodeSpecifications=HPSM,JadeBrasaTecDemo", "ServerNodeSpecifications=TcpIp,127.0.0.1,6005");
                var rows = server.Run(new string[0], d =>
                {
                    var form = d.WaitFor<IniDefaultsForm>();
                    d.WaitForMessage("setting updates pending");
                    var count = d.Ui(form, () => ProgramDriver.Find<DataGridView>(form, "iniDefaultsDataGridView").Rows.Count);
                    d.Click(form, "btUpdate");
                    d.WaitForServerForm();
                    return count;
                });
                Assert.Equal(1, rows);
                Assert.Equal("HPSM,JadeBrasaTecDemo", server.Ini(server.JadeIni, "JadeClient", "ServerNodeSpecifications"));
            }
        }

        // J014.3 and J014.6: --tlssetup applies the ini defaults without asking, then asks about TLS.
        [Fact]
        public void TlsSetup_AppliesIniDefaultsSilently_AndAsksWhetherToEnableTls()
        {
            using (var server = new ServerBase())
            {
                SetIni(server, "ServerNodeSpecifications=HPSM,JadeBrasaTecDemo", "ServerNodeSpecifications=TcpIp,127.0.0.1,6005");
                var question = server.Run(new[] { "--tlssetup" }, d =>
                {
                    var asked = d.WaitForMessage("enable TLS", "No");
                    d.WaitFor<SetupForm>();
                    return asked;
                });
                Assert.Equal("Do you want to enable TLS?", question);
                Assert.Equal("HPSM,JadeBrasaTecDemo", server.Ini(server.JadeIni, "JadeClient", "ServerNodeSpecifications"));
                Assert.NotEqual("true", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled")?.ToLowerInvariant());
            }
        }

        // J014.5 and J014.6: --tlssetup, Yes to enabling TLS, then Continue keeps TLS on and the
        // configuration automatic.
        [Fact]
        public void TlsSetup_YesToEnablingTls_IsKeptOnContinue()
        {
            using (var server = new ServerBase())
            {
                server.Run(new[] { "--tlssetup" }, d =>
                {
                    d.Answers["correct it"] = "Cancel";
                    d.WaitForMessage("enable TLS", "Yes");
                    var setup = d.WaitFor<SetupForm>();
                    d.Click(setup, "btContinue");
                    d.WaitClosed<SetupForm>();
                    return 0;
                });
                Assert.Equal("true", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled"), true);
                Assert.NotEqual("true", server.Ini(server.JadeIni, "BrasaTec.Tls", "BrasaTecCustomTlsConfig")?.ToLowerInvariant());
            }
        }

        // J014.3 and J014.5: --setup brings the ini up to date without asking, opens the setup wizard
        // (after the certificate tool when asked to correct TLS), and Continue stores its TLS choices
        // and goes on to the window.
        [Fact]
        public void Setup_UpdatesTheIniSilently_OpensTheWizard_AndContinueStoresTheTlsChoice()
        {
            using (var server = new ServerBase())
            {
                SetIni(server, "ServerNodeSpecifications=HPSM,JadeBrasaTecDemo", "ServerNodeSpecifications=TcpIp,127.0.0.1,6005");
                SetIni(server, "RunAsService=false", "RunAsService=false\r\nRPCEncryptionEnabled=true");
                server.Run(new[] { "--setup" }, d =>
                {
                    d.WaitForMessage("correct it", "Yes");
                    var setup = d.WaitFor<SetupForm>();
                    d.Ui(setup, () =>
                    {
                        ProgramDriver.Find<CheckBox>(setup, "checkBoxTlsEnable").Checked = true;
                        ProgramDriver.Find<CheckBox>(setup, "checkBoxTlsAuto").Checked = false;
                    });
                    d.Click(setup, "btContinue");
                    d.WaitClosed<SetupForm>();
                    d.WaitForServerForm();
                    return 0;
                });
                Assert.Equal("HPSM,JadeBrasaTecDemo", server.Ini(server.JadeIni, "JadeClient", "ServerNodeSpecifications"));
                Assert.Equal("true", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled"), true);
                Assert.Equal("true", server.Ini(server.JadeIni, "BrasaTec.Tls", "BrasaTecCustomTlsConfig"), true);
            }
        }

        // J014.6: TLS switched on without certificates opens the TLS error form; Disable TLS turns it off.
        [Fact]
        public void TlsWithoutCertificates_OpensTheErrorForm_AndDisableTlsTurnsItOff()
        {
            using (var server = new ServerBase())
            {
                SetIni(server, "RunAsService=false", "RunAsService=false\r\nRPCEncryptionEnabled=true");
                server.Run(new string[0], d =>
                {
                    var error = d.WaitFor<TlsErrorForm>();
                    d.Click(error, "btDisableTls");
                    d.WaitClosed<TlsErrorForm>();
                    return 0;
                });
                Assert.Equal("false", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled"), true);
            }
        }
    }
}
