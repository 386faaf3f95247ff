/*
 * Drives the certificate program's main window through whole jobs, one test per job, each on a
 * fresh ServerBase copy that may first be given extra ini text or PFX files. Inside server.Run the
 * scenario works in the program's own domain: ProgramDriver posts clicks so modal dialogs cannot
 * block it, and polls conditions on the form's thread while answering message boxes. Only the
 * scenario's return value comes back; the test then checks files in bin and keys in the ini files.
 * Disposing ServerBase takes the PFX certificates out of the machine stores and deletes the copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Server.Common.Forms;
using WindowsFirewallHelper;
using Xunit;

namespace TlsCertificateConfig.Tests
{
    /// <summary>The window's jobs, each from the program's start on a copy of the sample base folder.</summary>
    public class JobTests
    {
        /// <summary>
        /// Click only posts, so the setup dialog's modal loop does not block the scenario, and
        /// WaitFor then finds that dialog.
        /// </summary>
        [Fact]
        public void CreateNewCerts_MakesCaServerAndClientPfxAndPem()
        {
            using (var server = new ServerBase())
            {
                var made = server.Run((d, form) =>
                {
                    d.Click(form, "btCreateNewCerts");
                    var setup = d.WaitFor<TlsCertificateSetupForm>();
                    // Set on the dialog's own thread, before the generate click queued after it.
                    d.Ui(setup, () => ProgramDriver.Find<TextBox>(setup, "textBoxServerDnsAddress").Text = "tls.example");
                    d.Click(setup, "btGenerateCertificates");
                    // Three 4096-bit keys: slow with managed arithmetic.
                    d.WaitUntil(form, () => setup.IsDisposed || !setup.Visible, 600000);
                    // Read inside the scenario, this is the program domain's instance, not one in
                    // the test's domain.
                    var tls = Tls.Instance;
                    return tls.HasCaPfx && tls.HasServerPfx && tls.HasServerPem && tls.HasClientPfx
                           && CertificateUtil.PemHasPrivateKey(tls.ServerCertPemFilePath, "") && tls.CaCertInTrustedRootsStore;
                });
                Assert.True(made);
                // From here on the test reads the files from its own domain, after the program has
                // closed.
                Assert.True(File.Exists(server.Bin("BrasaTecCertificateCA.pem")) && File.Exists(server.Bin("BrasaTecCertificateClient.pem")));
                var ca = new X509Certificate2(server.Bin("BrasaTecCertificateCA.crt"));
                var serverCert = new X509Certificate2(server.Bin("BrasaTecCertificateServer.crt"));
                // The server certificate's issuer equals the CA's subject, so the CA signed it;
                // its subject comes from the DNS name typed above.
                Assert.Equal(ca.Subject, serverCert.Issuer);
                Assert.Equal("CN=tls.example", serverCert.Subject);
            }
        }

        [Fact]
        public void CreateNewCerts_SilentServerOnly_SwitchesTlsOn()
        {
            using (var server = new ServerBase())
            {
                // Gives the program a server DNS name in the ini file, since no setup dialog is
                // filled in here.
                File.AppendAllText(server.JadeIni, "\r\n[BrasaTec.Tls]\r\nServerDnsAddress=tls.example\r\n");
                var made = server.Run((d, form) =>
                {
                    // Posted because the call may open a modal dialog; the three flags are passed
                    // as the program defines them.
                    d.Post(form, () => form.CreateNewCerts(true, true, true));
                    // All is true when no setup form is open, so this waits for the server PEM and
                    // for every setup dialog to be gone, up to five minutes.
                    d.WaitUntil(form, () => Tls.Instance.HasServerPem && Application.OpenForms.OfType<TlsCertificateSetupForm>().All(f => f.IsDisposed), 300000);
                    return !Tls.Instance.HasCaPfx && Tls.Instance.ServerCertInTrustedRootsStore;
                });
                Assert.True(made);
                // The third argument makes the comparison ignore case, so "True" passes too.
                Assert.Equal("true", server.Ini(server.JadeSslIni, "SDSConfiguration", "UseEncryption"), true);
                // The ini must hold the full path of the server PEM inside bin.
                Assert.Equal(server.Bin("BrasaTecCertificateServer.pem"), server.Ini(server.JadeIni, "JadeAppServer", "SSLCertificateFile"));
            }
        }

        [Fact]
        public void CreatePemCrtFromPfx_WritesTheMissingFiles()
        {
            using (var server = new ServerBase())
            {
                // Made before Run so the program finds the CA, server and client PFX files when it
                // starts.
                server.MakePfxFiles();
                server.Run((d, form) =>
                {
                    d.Click(form, "btCreatePEMCRTfromPFX");
                    d.WaitUntil(form, () => Tls.Instance.HasServerPem && Tls.Instance.HasCaCrt);
                    // The Advanced tab's button of the same name does the same.
                    d.Ui(form, () => { File.Delete(Tls.Instance.ServerCertPemFilePath); Tls.Instance.ReloadAll(); });
                    // The server PEM was just deleted and reloaded as missing, so only this button
                    // can bring HasServerPem back.
                    d.Click(form, "button8");
                    d.WaitUntil(form, () => Tls.Instance.HasServerPem);
                    // The value is unused; Run needs a serializable result.
                    return 0;
                });
                // CN=TestCA is the subject MakePfxFiles gave the CA.
                Assert.Equal("CN=TestCA", new X509Certificate2(server.Bin("BrasaTecCertificateCA.crt")).Subject);
                Assert.Contains("PRIVATE KEY", File.ReadAllText(server.Bin("BrasaTecCertificateServer.pem")));
            }
        }

        [Fact]
        public void InstallCertificates_PutsThemInTheMachineStores()
        {
            using (var server = new ServerBase())
            {
                server.MakePfxFiles();
                var installed = server.Run((d, form) =>
                {
                    // The three clicks are queued on the form's thread and run in this order, so
                    // waiting for the client, the last one, covers the other two.
                    d.Click(form, "btAdvInstallCa");
                    d.Click(form, "btAdvInstallServer");
                    d.Click(form, "btAdvInstallClient");
                    d.WaitUntil(form, () => Tls.Instance.ClientCertInMyStore);
                    return Tls.Instance.CaCertInMyStore && Tls.Instance.CaCertInTrustedRootsStore && Tls.Instance.ServerCertInMyStore;
                });
                Assert.True(installed);
            }
        }

        [Fact]
        public void ViewCertificate_ShowsTheServerCertificate()
        {
            using (var server = new ServerBase())
            {
                server.MakePfxFiles();
                var shown = server.Run((d, form) =>
                {
                    d.Click(form, "btViewCertServer");
                    // WaitUntil answers each message box it meets and records its text, which
                    // fills Messages.
                    d.WaitUntil(form, () => d.Messages.Any());
                    return d.Messages.First();
                });
                // Subject and issuer of the server certificate made by MakePfxFiles.
                Assert.Contains("CN=localhost", shown);
                Assert.Contains("CN=TestCA", shown);
            }
        }

        [Fact]
        public void BoundFields_AreWrittenBackToJadeIniAndTheSslIni()
        {
            using (var server = new ServerBase())
            {
                server.Run((d, form) =>
                {
                    d.Ui(form, () =>
                    {
                        // Nothing waits after these changes: the ini files are read only after Run
                        // returns, once CloseAll has closed the forms and Main has ended or 20
                        // seconds have passed.
                        ProgramDriver.Find<CheckBox>(form, "cbManualTlsConfig").Checked = true;
                        ProgramDriver.Find<CheckBox>(form, "cbTLSEnabledThinClient").Checked = true;
                        ProgramDriver.Find<ComboBox>(form, "cbJadeTlsSDS").SelectedItem = "SDSConfiguration";
                    });
                    return 0;
                });
                Assert.Equal("SDSConfiguration", server.Ini(server.JadeSslIni, "Connections", "SDS"));
                Assert.Equal("true", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled"), true);
                Assert.Equal("true", server.Ini(server.JadeIni, "BrasaTec.Tls", "BrasaTecCustomTlsConfig"), true);
            }
        }

        [Fact]
        public void TlsTestAll_RunsSslConfigurationToolForEachConnection()
        {
            using (var server = new ServerBase())
            {
                // The tool is part of the database server (a Windows host): a script in its place
                // records its arguments and writes the log of two successful handshakes.
                var tool = server.Bin("SslConfigurationTool.exe");
                // One line of arguments is appended to args.txt for each call, so three calls give
                // three lines, while the log is overwritten each time; the test reads args.txt
                // from bin, so the program runs the tool with bin as its working folder.
                File.WriteAllText(tool, "#!/bin/sh\necho \"$@\" >> args.txt\n" +
                    "printf '[Info] (server side) An encrypted connection has been successfully initialised\\n[Info] (client side) An encrypted connection has been successfully initialised\\n' > SslConfigurationTool.log\n");
                // Without the execute bit the program could not start the script.
                System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();
                var results = server.Run((d, form) =>
                {
                    d.Click(form, "btTlsTestAll");
                    // ClientToRap is the last connection tested, so its checkbox being set means
                    // all three runs are over.
                    d.WaitUntil(form, () => ProgramDriver.Find<CheckBox>(form, "cbTlsTestOkClientToRap").Checked);
                    return new[] { "cbTlsTestOkSDS", "cbTlsTestOkJadeHttp" }.All(n => ProgramDriver.Find<CheckBox>(form, n).Checked)
                           && FirewallManager.Instance.Rules.Count == 0;
                });
                Assert.True(results);
                var args = File.ReadAllLines(server.Bin("args.txt"));
                // Substring(15) strips "ConnectionName=", 15 characters, so "ConnectionName=SDS"
                // gives SDS; Single fails unless each line has exactly one such argument, and the
                // names must come in this order.
                Assert.Equal(new[] { "SDS", "JadeHttpToClient", "ClientToRap" }, args.Select(a => a.Split(' ').Single(p => p.StartsWith("ConnectionName=")).Substring(15)));
                // Every call must have asked the tool to validate.
                Assert.All(args, a => Assert.Contains("Action=ValidateConfiguration", a));
            }
        }
    }
}
