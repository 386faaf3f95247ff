/*
 * Drives the server window's buttons through ProgramDriver against a fresh temporary ServerBase
 * per test, then checks the files, ini values or machine certificate stores the job left behind.
 * Each scenario runs inside the program's own domain and hands back only strings, booleans or
 * string arrays, which cross back serialized; assertions run afterwards in the test's domain, once
 * Run has closed every form. Message boxes nobody asked about are answered OK, else No, by the
 * driver's waits, so a test sets Answers or passes an answer to WaitForMessage just before the
 * question can appear. No state is shared between tests beyond the machine's certificate stores,
 * which RemoveCertificates cleans up.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BrasaTec.Common.Registration;
using BrasaTec.Forms;
using BrasaTec.Server.Common.Forms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;
using Xunit;

namespace BrasaTecServerManager.Tests
{
    /// <summary>Jobs started from the window's buttons.</summary>
    public class WindowJobTests
    {
        // J014.6 and J014.7: Create Certificates makes the server certificate (pfx and pem, and in the
        // machine's store with its key, so that a connection's TLS editing offers it) and switches TLS on.
        [Fact]
        public void CreatingTheTlsCertificates_WritesThemAndEnablesTls()
        {
            // The using block deletes the temporary base on Dispose, even when an assertion below
            // fails.
            using (var server = new ServerBase())
            {
                // The argument list goes to the program's Main; the returned string array comes
                // back serialized, because the scenario runs in another domain.
                var result = server.Run(new[] { "--tab=TLS" }, d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btCreateCerts");
                    // Waits up to 60 s, twice the driver's default, for the certificate dialog to
                    // become visible.
                    var setup = d.WaitFor<TlsCertificateSetupForm>(60000);
                    d.Ui(setup, () => ProgramDriver.Find<TextBox>(setup, "textBoxServerDnsAddress").Text = "server.example");
                    // Click only posts the press and returns at once, so the waits that follow
                    // must watch for the result.
                    d.Click(setup, "btGenerateCertificates");
                    // A 4096-bit key with managed arithmetic: seconds to minutes.
                    d.WaitClosed<TlsCertificateSetupForm>(240000);
                    // Read inside the program's domain, so the pfx and pem paths are the ones the
                    // program itself used.
                    var tls = BrasaTec.Common.Settings.JADE.Tls.Instance;
                    // Auto TLS then asks for each connection whether to leave NoSslConfiguration (answered
                    // No); a click on the window is lost until the last question has gone.
                    d.WaitForMessage("ClientToRapConfiguration");
                    // Waits for the window to be enabled again; until then the driver answers each
                    // remaining question with its default No.
                    d.WaitFor<ServerForm>(30000, f => f.Enabled);
                    // Set only after the automatic questions have gone, so the NoSslConfiguration
                    // question raised by the edit button gets Yes instead of the default No.
                    d.Answers["NoSslConfiguration"] = "Yes";
                    d.Click(form, "btTLSEditSDS");
                    var edit = d.WaitFor<JadeTlsForm>();
                    d.Click(edit, "btChooseServerCertificate");
                    var selection = d.WaitFor<CertificateSelectionForm>();
                    // The combo box items are joined with "|" into one string, so the list can
                    // cross back to the test's domain.
                    var listed = d.Ui(selection, () => string.Join("|", ProgramDriver.Find<ComboBox>(selection, "cbSelectCertificate").Items.Cast<object>()));
                    // The first two entries are file paths, checked with File.Exists below; the
                    // third is the certificate list.
                    return new[] { tls.ServerCertPfxFilePath, tls.ServerCertPemFilePath, listed };
                });
                // Runs before the asserts, so the certificates are removed from the machine's
                // stores even when an assertion fails.
                RemoveCertificates("CN=server.example");
                Assert.All(result.Take(2), file => Assert.True(File.Exists(file), file));
                Assert.Contains("CN=server.example", result[2]);
                Assert.Equal("true", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled"), true);
            }
        }

        // J014.6: an invalid IP address in the SAN list keeps the certificate dialog open to be
        // corrected, and TLS stays off.
        [Fact]
        public void CreatingTheTlsCertificates_WithAnInvalidIpAddress_KeepsTheDialogOpen()
        {
            using (var server = new ServerBase())
            {
                var open = server.Run(new[] { "--tab=TLS" }, d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btCreateCerts");
                    var setup = d.WaitFor<TlsCertificateSetupForm>(60000);
                    // 300 is above 255, the largest value an IPv4 octet can hold, so the address
                    // is invalid.
                    d.Ui(setup, () => ProgramDriver.Find<TextBox>(setup, "textBoxServerSanIp").Text = "10.0.0.300");
                    d.Click(setup, "btGenerateCertificates");
                    d.WaitForMessage("Invalid IP address");
                    // Gives the dialog one second in which it could still close, before its
                    // visibility and the re-enabled Generate button are read.
                    Thread.Sleep(1000);
                    return d.Ui(form, () => setup.Visible && ProgramDriver.Find<Button>(setup, "btGenerateCertificates").Enabled);
                });
                Assert.True(open);
                Assert.NotEqual("true", server.Ini(server.JadeIni, "JadeAppServer", "RPCEncryptionEnabled")?.ToLowerInvariant());
            }
        }

        /// <summary>
        /// Takes the test's certificates out of the machine's My and Root stores again, and their keys
        /// out of Mono's key containers named after the certificate's hash (where stubs/PowerShell puts them).
        /// </summary>
        private static void RemoveCertificates(string subject)
        {
            // Both the personal and the trusted root store of the local machine are searched,
            // since a matching certificate may sit in either.
            foreach (var name in new[] { StoreName.My, StoreName.Root })
            {
                using (var store = new X509Store(name, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadWrite);
                    // validOnly is false, so self-signed or untrusted certificates with this
                    // subject are found as well.
                    foreach (var certificate in store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subject, false))
                    {
                        store.Remove(certificate);
                        var signed = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.RawData);
                        // The digest name comes from the signature algorithm with everything from
                        // "with" onwards removed, e.g. "SHA256withRSA" becomes "SHA256"; that
                        // digest of the certificate's to-be-signed part is the container name.
                        var hash = DigestUtilities.CalculateDigest(Regex.Replace(signed.SigAlgName, "with.*", "", RegexOptions.IgnoreCase), signed.GetTbsCertificate());
                        // Opening the container with PersistKeyInCsp set to false makes its
                        // disposal delete the stored key from the machine key store.
                        using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = Hex.ToHexString(hash).ToUpperInvariant(), Flags = CspProviderFlags.UseMachineKeyStore }))
                            key.PersistKeyInCsp = false;
                    }
                }
            }
        }

        // J014.7: editing a connection's TLS settings moves it off NoSslConfiguration into its own section.
        [Fact]
        public void EditingTheSdsConnectionTls_SavesItsOwnSection()
        {
            using (var server = new ServerBase())
            {
                server.Run(new[] { "--tab=TLS" }, d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btTLSEditSDS");
                    // Yes moves the SDS connection off NoSslConfiguration before the TLS form
                    // opens.
                    d.WaitForMessage("NoSslConfiguration", "Yes");
                    var tls = d.WaitFor<JadeTlsForm>();
                    d.Ui(tls, () => ProgramDriver.Find<CheckBox>(tls, "cbUseEncryption").Checked = true);
                    d.Click(tls, "btContinue");
                    d.WaitClosed<JadeTlsForm>();
                    return 0;
                });
                // The connection now points at its own section, which holds the UseEncryption
                // value checked below.
                Assert.Equal("SDSConfiguration", server.Ini(server.JadeSslIni, "Connections", "SDS"));
                Assert.Equal("true", server.Ini(server.JadeSslIni, "SDSConfiguration", "UseEncryption"), true);
            }
        }

        // J014.8: a missing web config is generated when asked for, before it is opened for editing.
        [Fact]
        public void EditingAMissingWebConfig_GeneratesItFirst()
        {
            using (var server = new ServerBase())
            {
                var webXml = Path.Combine(server.DeployPath, "jadewebconfig.xml");
                // Without this file, the edit button takes the branch that offers to generate the
                // file.
                File.Delete(webXml);
                server.Run(new[] { "--tab=Config" }, d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btEditJadeWebXml");
                    // After the message has been answered Yes, Run closes all forms; the file is
                    // read only once that has happened.
                    d.WaitForMessage("No jadewebconfig.xml", "Yes");
                    return 0;
                });
                Assert.Contains("<jade_config>", File.ReadAllText(webXml));
            }
        }

        // J014.9: Run Single User starts bin\jade.exe on this install in single-user mode.
        [Fact]
        public void RunSingleUser_StartsJadeInSingleUserMode()
        {
            using (var server = new ServerBase())
            {
                var log = server.Run(new string[0], d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btRunSingleUser");
                    // Polls for up to 20 s for jade.log in the program's logs folder and returns
                    // the path either way, so a file that never appears fails at ReadAllText.
                    var path = Path.Combine(BrasaTec.Common.FileIO.JadeServerIO.GetJadeServerLogsPath, "jade.log");
                    var watch = Stopwatch.StartNew();
                    while (!File.Exists(path) && watch.ElapsedMilliseconds < 20000)
                        Thread.Sleep(100);
                    return path;
                });
                Assert.Contains("server=singleUser app=Brasatec_base schema=Brasatec_base", File.ReadAllText(log));
            }
        }

        // J014.10: Continue needs a name and a full key; jadregb's refusal is shown.
        [Fact]
        public void Registration_NeedsAFullKey_AndShowsJadregbsAnswer()
        {
            using (var server = new ServerBase())
            {
                var seen = server.Run(new string[0], d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btRegistration");
                    var rego = d.WaitFor<JadeRegoForm>();
                    // Each call reads the Continue button's Enabled state on the form's own
                    // thread.
                    Func<bool> continueEnabled = () => d.Ui(rego, () => ProgramDriver.Find<Button>(rego, "btContinue").Enabled);
                    d.Ui(rego, () =>
                    {
                        ProgramDriver.Find<TextBox>(rego, "tbName").Text = "BRASATEC:ADMIN";
                        ProgramDriver.Find<TextBox>(rego, "tbKey1").Text = "AAAAAAAA";
                        ProgramDriver.Find<TextBox>(rego, "tbKey2").Text = "BBBBBBBB";
                        ProgramDriver.Find<TextBox>(rego, "tbKey3").Text = "CCCCCCCC";
                    });
                    // Only three of the four key boxes are filled, so Continue is expected to be
                    // disabled here.
                    var withEmptyBox = continueEnabled();
                    d.Ui(rego, () => ProgramDriver.Find<TextBox>(rego, "tbKey4").Text = "DDDDDDDD");
                    var withFullKey = continueEnabled();
                    d.Click(rego, "btContinue");
                    // Returns the first recorded message containing "registration"; the assertion
                    // then checks that it names jadregb.
                    var answer = d.WaitForMessage("registration");
                    return new[] { withEmptyBox.ToString(), withFullKey.ToString(), answer };
                });
                Assert.Equal("False", seen[0]);
                Assert.Equal("True", seen[1]);
                Assert.Contains("jadregb", seen[2]);
            }
        }

        // J014.11: the service state is shown, and only the actions that fit it are enabled.
        [Fact]
        public void ServiceControl_ShowsTheServiceState_AndOffersInstallWhenNotInstalled()
        {
            using (var server = new ServerBase())
            {
                var seen = server.Run(new string[0], d =>
                {
                    var form = d.WaitForServerForm();
                    // Gives the window 1.5 s before the service status label and buttons are read.
                    Thread.Sleep(1500);
                    // All four values are read in a single call on the form's thread, as strings,
                    // so they come back together.
                    return d.Ui(form, () => new[]
                    {
                        ProgramDriver.Find<Label>(form, "lblServiceStatus").Text,
                        ProgramDriver.Find<Button>(form, "btInstallService").Enabled.ToString(),
                        ProgramDriver.Find<Button>(form, "btStartService").Enabled.ToString(),
                        ProgramDriver.Find<Button>(form, "btStopService").Enabled.ToString()
                    });
                });
                // A service that is not installed allows only Install; Start and Stop stay
                // disabled.
                Assert.Equal(new[] { "Not installed", "True", "False", "False" }, seen);
            }
        }

        // J014.12: About lists the open-source libraries with their licences.
        [Fact]
        public void About_ListsTheOpenSourceLicences()
        {
            using (var server = new ServerBase())
            {
                var credits = server.Run(new string[0], d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btAbout");
                    var about = d.WaitFor<AboutForm>();
                    // The credits text is read on the About form's thread and checked below for a
                    // library name and a licence line.
                    return d.Ui(about, () => ProgramDriver.Find<RichTextBox>(about, "rtbCredits").Text);
                });
                Assert.Contains("Serilog", credits);
                Assert.Contains("License: Apache-2.0", credits);
            }
        }
    }
}
