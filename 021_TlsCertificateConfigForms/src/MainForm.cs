/*
 * A single TLS configuration window, created once through a static instance, that puts the shared
 * settings singletons (Tls, JadeSsl, TlsBrasaTec and others) behind the designer's binding
 * sources. The constructor and Load step read the server and Windows version numbers to hide or
 * disable controls, and can run a first-time certificate setup. The certificate buttons create,
 * export or install certificates, then call ReloadAll on Tls and JadeSsl so the bound check boxes
 * and the Enabled binding on the PEM/CRT buttons show the new file and store state. The test
 * buttons run SslConfigurationTool.exe on a random free port behind a temporary inbound firewall
 * rule and decide pass or fail from its exit code and its log.
 */
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Server;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.Util;
using BrasaTec.Server.Common;
using BrasaTec.Server.Common.Forms;
using BrasaTec.Server.Common.UI;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Icons;
using BrasaTec.Common.Network;
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using BrasaTec.Common.JadeBatch;
using WindowsFirewallHelper;
using static BrasaTec.Common.Windows.Firewall.WindowsFirewallUtil;
using static BrasaTec.Common.Windows.Firewall.Extensions;
using BrasaTec.Common.Extension;
using BrasaTec.Common;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Machine;

namespace TlsCertificateConfig.Forms
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set before the form loads. When true, MainForm_Load turns on RPC encryption and manual
        /// TLS configuration, then runs a silent, server-only certificate creation.
        /// </summary>
        public bool TlsSetup;
        /// <summary>
        /// Filled from the file version of the server executable, or 0 when no version info is
        /// returned; a major part of 7 or less hides every 2020+ TLS control.
        /// </summary>
        public int JadeVersionMajor;
        public int JadeVersionMinor;
        public int JadeVersionPatch;
        public int JadeVersionHotfix;
        /// <summary>
        /// Windows version as major.minor in a decimal, for example 6.2 or 10.0. The constructor
        /// sets it once, and it gates certificate creation and is passed to TlsUtil and
        /// TlsCertificateSetupForm.
        /// </summary>
        private readonly decimal windowsVersion;
        /// <summary>
        /// The static initialiser runs the whole constructor, including the certificate reload and
        /// the version probing, the first time the type is touched, so Instance always returns this
        /// one form.
        /// </summary>
        private static readonly MainForm _instance = new MainForm();
        public static MainForm Instance => _instance;
        public MainForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so every designer binding already exists when it is
            // called.
            ServerFormUtil.FixIncorrectDataBindings(this);
            // The parser is set before the first ReloadAll, so that reload runs with it in place.
            Tls.Instance.CertParser = new CertParser();
            Tls.Instance.ReloadAll();
            // The designer gave each binding source only a type. Adding the singleton makes it
            // item 0, which is the object the bindings and the Mono block below (through
            // source[0]) work on.
            serverBindingSource.Add(Server.Instance);
            journalBindingSource.Add(Journal.Instance);
            memoryBindingSource.Add(Memory.Instance);
            networkBindingSource.Add(NetworkServer.Instance);
            sDSBindingSource.Add(SDS.Instance);
            tLSBindingSource.Add(Tls.Instance);
            tlsBrasaTecBindingSource.Add(TlsBrasaTec.Instance);
            tLSThinBindingSource.Add(TlsThin.Instance);
            jadeSslBindingSource.Add(JadeSsl.Instance);
            statusBindingSource.Add(StatusServerForm.Instance);
            uIUpdateBindingSource.Add(UIUpdate.Instance);
            statusServerFormUpdateBindingSource.Add(StatusServerFormUpdate.Instance);
            // Mono's bindings do not re-read their controls when the bound object raises
            // PropertyChanged: there each bound source is reset once after its object's changes.
            if (Arch.IsRunningOnMono)
            {
                // Only these three sources get the handler. They hold the objects that the
                // certificate buttons and combo boxes change.
                foreach (var source in new[] { tLSBindingSource, jadeSslBindingSource, tlsBrasaTecBindingSource })
                {
                    // Captured separately for each source. The first PropertyChanged queues one
                    // BeginInvoke and sets the flag, and later events return early until the
                    // queued delegate clears the flag and resets. A burst of ten changes therefore
                    // causes one ResetBindings.
                    var resetPending = false;
                    ((System.ComponentModel.INotifyPropertyChanged)source[0]).PropertyChanged += (s, e) =>
                    {
                        // BeginInvoke needs a window handle, so changes raised before the handle
                        // exists are dropped rather than queued.
                        if (resetPending || !IsHandleCreated)
                            return;
                        resetPending = true;
                        BeginInvoke(new Action(() => { resetPending = false; source.ResetBindings(false); }));
                    };
                }
            }
            // Fills the three section combo boxes. MainForm_Load fills them again before it
            // re-raises JadeSsl's PropertyChanged.
            ServerFormUtil.LoadJadeTlsComboBox(cbJadeTlsSDS, cbJadeTlsJadeHttp, cbJadeTlsJadClient);
            // May be null; each ?? then yields 0, so a missing version counts as major 0 and falls
            // into the 7-or-less branch.
            var v = VersionUtil.GetJadeVersionInfo;
            JadeVersionMajor = v?.FileMajorPart ?? 0;
            JadeVersionMinor = v?.FileMinorPart ?? 0;
            JadeVersionPatch = v?.FileBuildPart ?? 0;
            JadeVersionHotfix = v?.FilePrivatePart ?? 0;
            // Copies the version to StatusServerForm, which is given the same numbers as this
            // form.
            StatusServerForm.Instance.JadeVersionMajor = JadeVersionMajor;
            StatusServerForm.Instance.JadeVersionMinor = JadeVersionMinor;
            StatusServerForm.Instance.JadeVersionPatch = JadeVersionPatch;
            StatusServerForm.Instance.JadeVersionHotfix = JadeVersionHotfix;
            // For major 7 or less, the per-connection encryption boxes, the 2020+ section combos,
            // the edit buttons and all test controls are hidden, which leaves only the Thin Client
            // row in the enabled section.
            if (JadeVersionMajor <= 7)
            {
                cbTLSEnabledSDS.Visible = false;
                cbTLSReqClientCertSDS.Visible = false;
                cbTLSEnabledJadehttp.Visible = false;
                cbTLSReqClientCertJadeHttp.Visible = false;
                cbTLSEnabledJadClient.Visible = false;
                cbTLSReqClientCertJadClient.Visible = false;
                lblTLSSettings2020.Visible = false;
                lblTLSSettings2020Default.Visible = false;
                lblTLSSettings2020DefaultValue.Visible = false;
                lblTLSSettings2020SDS.Visible = false;
                lblTLSSettings2020JadeHttp.Visible = false;
                lblTLSSettings2020Client.Visible = false;
                btEditJadeSslConfigIni.Visible = false;
                cbJadeTlsSDS.Visible = false;
                cbJadeTlsJadeHttp.Visible = false;
                cbJadeTlsJadClient.Visible = false;
                btTLSEditSDS.Visible = false;
                btTLSEditJadeHttpToClient.Visible = false;
                btTLSEditClientToRap.Visible = false;
                lblTlsTest.Visible = false;
                btTlsTestAll.Visible = false;
                btTlsTestThinClient.Visible = false;
                btTlsTestClientToRap.Visible = false;
                btTlsTestJadeHttpToClient.Visible = false;
                btTlsTestSDS.Visible = false;
                cbTlsTestOkThinClient.Visible = false;
                cbTlsTestOkClientToRap.Visible = false;
                cbTlsTestOkJadeHttp.Visible = false;
                cbTlsTestOkSDS.Visible = false;
            }
            // Stays empty if reading VersionOfWrappers throws, so the title then ends at the
            // closing parenthesis with no " - " suffix.
            var wrappersVersion = "";
            try
            {
                wrappersVersion = " - " + StatusServerFormUpdate.Instance.VersionOfWrappers;
            }
            catch {}
            Text = "TLS Configuration (" + JadeServerIO.GetJadeServerBasePath + ")" + wrappersVersion;
            UpdateIniValues();
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
            // Under Mono there is no kernel32.dll to read: the Windows hosts that the version gates
            // below stand for (PowerShell's New-SelfSignedCertificate) are served by stubs/PowerShell,
            // which has what Windows 10 has.
            var k32FileVersionInfo = Arch.IsRunningOnMono ? null : System.Diagnostics.FileVersionInfo.GetVersionInfo("C:\\Windows\\System32\\kernel32.dll");
            // Tried in order: kernel32's product major.minor (for example 6 and 3 give 6.3), then
            // Environment.OSVersion. If neither string parses, the readonly field keeps its
            // default of 0, and both creation buttons below are disabled.
            decimal tmpWindowsVersion;
            if (k32FileVersionInfo == null)
            {
                windowsVersion = WindowsVersionUtil.Windows10;
            }
            else if (decimal.TryParse($"{k32FileVersionInfo.ProductMajorPart}.{k32FileVersionInfo.ProductMinorPart}", out tmpWindowsVersion))
            {
                windowsVersion = tmpWindowsVersion;
            }
            else if (decimal.TryParse($"{Environment.OSVersion.Version.Major}.{Environment.OSVersion.Version.Minor}", out tmpWindowsVersion))
            {
                windowsVersion = tmpWindowsVersion;
            }
            // An older server needs Windows 6.2 or later, and a newer one needs 10 or later. For
            // example, major 7 on 6.1 disables both buttons, major 7 on 6.3 keeps them, and major
            // 20 on 6.3 disables them.
            if (JadeVersionMajor <= 7)
            {
                if (windowsVersion < 6.2M)
                {
                    btCreateNewServerCert.Enabled = false;
                    btCreateNewCerts.Enabled = false;
                }
            }
            else if (windowsVersion < 10M)
            {
                btCreateNewServerCert.Enabled = false;
                btCreateNewCerts.Enabled = false;
            }
        }
        //
        private void CheckTlsCertPfxExportFromStore(StoreName storeName, string pfxPath, string certificateThumbprint)
        {
            // Does nothing without a thumbprint or when the PFX file already exists, so an
            // existing file is never overwritten. Otherwise it exports from the local machine
            // store.
            if (certificateThumbprint.IsNullOrEmpty())
                return;
            if (pfxPath.CheckExistsFile())
                return;
            CertificateUtil.ExportStoreCertificateToPfx(storeName, StoreLocation.LocalMachine, certificateThumbprint, pfxPath, "");
        }
        /// <summary>
        /// Needs the PFX as its source and only writes the CRT or PEM files that are missing. With
        /// pemRequiresPrivateKey, an existing PEM that PemHasPrivateKey rejects is exported again
        /// from the PFX.
        /// </summary>
        private void CheckTlsCertCrtPemFromPfx(string pfxPath, string crtPath, string pemPath, bool pemRequiresPrivateKey = false)
        {
            if (!pfxPath.CheckExistsFile())
                return;
            if (!crtPath.CheckExistsFile())
                CertificateUtil.PfxExportToCrt(pfxPath, crtPath, "");
            if (!pemPath.CheckExistsFile())
                CertificateUtil.PfxExportToPem(pfxPath, pemPath, "", false);
            if (pemRequiresPrivateKey && !CertificateUtil.PemHasPrivateKey(pemPath, ""))
                CertificateUtil.PfxExportToPem(pfxPath, pemPath, "", false);
        }
        //
        private void UpdateIniValues()
        {
            var serverWebXmlPath = JadeServerIO.GetJadeServerWebXmlPath;
            var serverODBCXmlPath = JadeServerIO.GetJadeServerODBCXmlPath;
            var serverJadeSslIniPath = JadeVersionMajor > 7 ? JadeServerIO.GetJadeServerJadeSslIniPath : "";
        }
        //
        private bool CheckSettingsOk()
        {
            // Accepts 1000 to 65500 inclusive. For example, 999 and 65501 fail while 1000 and
            // 65500 pass, and -1 is rejected by the same test.
            var portNumber = NetworkServer.Instance.PortJadServ;
            if (portNumber == -1 || portNumber < 1000 || portNumber > 65500)
            {
                 BrasaTecMessageBox.Show("The port number is invalid. It needs to be between 1000 and 65500" + "\nPlease check the port is correct.", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                 return false;
            }
            // The certificate checks apply only when Thin Client encryption is on. The server PEM
            // is always required, and the client PEM only when remote verification is set. The
            // method returns at the first failure, so one message at most is shown.
            if (Tls.Instance.RpcEncryptionEnabled)
            {
                if (!Tls.Instance.HasServerPem)
                {
                    BrasaTecMessageBox.Show(
                        "TLS is enabled for the Thin Client connection but the server certificate or private key is missing.\n" +
                        "Please correct the TLS settings.", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                    return false;
                }
                if (Tls.Instance.SslRemoteVerify && !TlsThin.Instance.HasClientPem)
                {
                    BrasaTecMessageBox.Show(
                        "TLS is enabled for the Thin Client connection but the client certificate is missing.\n" +
                        "Please correct the TLS settings.", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                    return false;
                }
            }
            return true;
        }
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The designer already enables the timer, so Start here only ensures it is running
            // once StatusServerForm has loaded.
            StatusServerForm.Instance.LoadForm();
            timerStatus.Start();
            // The setup path turns on encryption and manual configuration before creating
            // certificates, so the verification below is then skipped.
            if (TlsSetup)
            {
                Tls.Instance.RpcEncryptionEnabled = true;
                TlsBrasaTec.Instance.BrasaTecCustomTlsConfig = true;
                CreateNewCerts(true, true);
            }
            // Automatic verification runs only when manual configuration is off, the same rule as
            // in cbTLSEnabledThinClient_CheckedChanged.
            if (!TlsBrasaTec.Instance.BrasaTecCustomTlsConfig)
            {
                TlsUtil.VerifyTlsSettings(JadeVersionMajor, windowsVersion, false);
            }
            // The lists are reloaded first, then PropertyChanged is raised again so the Text
            // bindings are re-read. A DropDownList combo box can only show text that matches one
            // of its items.
            ServerFormUtil.LoadJadeTlsComboBox(cbJadeTlsSDS, cbJadeTlsJadeHttp, cbJadeTlsJadClient);
            JadeSsl.Instance.RaisePropertyChanged();
            // Mono's ComboBox raises no TextChanged when an item is chosen from the list: there the
            // section lists are written on each choice.
            if (Arch.IsRunningOnMono)
            {
                // An index of -1 (list cleared) is skipped, so an empty selection is never written
                // back to JadeSsl.
                foreach (var cb in new[] { cbJadeTlsSDS, cbJadeTlsJadeHttp, cbJadeTlsJadClient })
                    cb.SelectedIndexChanged += (s, a) => { if (((ComboBox)s).SelectedIndex >= 0) ((ComboBox)s).DataBindings["Text"].WriteValue(); };
            }
        }
        #region Menu First Button

        private void timerStatus_Tick(object sender, EventArgs e)
        {
            // Forwards each 2-second tick; the ?. makes the call a no-op if no instance is
            // available.
            StatusServerForm.Instance?.TimerTick();
        }
        private void btTLSEditJadeHttpToClient_Click(object sender, EventArgs e)
        {
            ServerFormUtil.TLSEditJadeHttpToClient();
        }
        private void btTLSEditSDS_Click(object sender, EventArgs e)
        {
            ServerFormUtil.TLSEditSDS();
        }
        private void btTLSEditClientToRap_Click(object sender, EventArgs e)
        {
            ServerFormUtil.TLSEditClientToRap();
        }
        private void btCertificateManager_Click(object sender, EventArgs e)
        {
            // Opens the local machine certificate console as a separate process; nothing is
            // reloaded when it closes, so Refresh is needed afterwards.
            System.Diagnostics.Process.Start("certlm.msc");
        }
        private void btJadeAppServerTlsServerCertDetails_Click(object sender, EventArgs e)
        {
            Tls.Instance.ShowServerCertificateDetails();
        }
        private void btJadeAppServerTlsClientCertDetails_Click(object sender, EventArgs e)
        {
            TlsThin.Instance.ShowClientCertificateDetails();
        }
        /// <summary>
        /// Passes a null sender, so each test runs with keepOpen false. The tests run one after
        /// another on the UI thread in the order SDS, JadeHttp to Client, Client to Rap.
        /// </summary>
        private void btTlsTestAll_Click(object sender, EventArgs e)
        {
            btTlsTestSDS_Click(null, null);
            btTlsTestJadeHttpToClient_Click(null, null);
            btTlsTestClientToRap_Click(null, null);
        }
        private void btTlsTestSDS_Click(object sender, EventArgs e)
        {
            // Cleared first, so a failed run, or a null result when no free port was found (null
            // == 0 is false), leaves the box unchecked.
            cbTlsTestOkSDS.Checked = false;
            // keepOpen is true only for a real button click. Calls from Test All pass a null
            // sender.
            var exitCode = RunSslConfigurationToolValidateConfiguration(JadeSsl.Instance.SDSSpec, sender != null);
            cbTlsTestOkSDS.Checked = exitCode == 0;
        }
        private void btTlsTestJadeHttpToClient_Click(object sender, EventArgs e)
        {
            cbTlsTestOkJadeHttp.Checked = false;
            var exitCode = RunSslConfigurationToolValidateConfiguration(JadeSsl.Instance.JadeHttpToClientSpec, sender != null);
            cbTlsTestOkJadeHttp.Checked = exitCode == 0;
        }
        private void btTlsTestClientToRap_Click(object sender, EventArgs e)
        {
            cbTlsTestOkClientToRap.Checked = false;
            var exitCode = RunSslConfigurationToolValidateConfiguration(JadeSsl.Instance.ClientToRapSpec, sender != null);
            cbTlsTestOkClientToRap.Checked = exitCode == 0;
        }

        /// <summary>
        /// Returns null when no free port is found, the tool's exit code when it is nonzero, and
        /// otherwise 0 or 1 from the log check. A firewall rule created here is removed in the
        /// finally block even when the run throws.
        /// </summary>
        public static int? RunSslConfigurationToolValidateConfiguration(JadeSslSpecification spec, bool keepOpen)
        {
            var logFilePath = JadeServerIO.GetJadeServerBinChildPath("SslConfigurationTool.log");
            var connectionName = spec.ConnectionsKey;
            var tempListenPortNumber = NetworkUtil.GetRandomUnusedPort();
            if (tempListenPortNumber == null)
                return null;
            // The rule covers all three profiles and gets a new Guid in its name on each run, so
            // repeated or overlapping tests never share a rule name.
            const FirewallProfiles profiles = FirewallProfiles.Domain | FirewallProfiles.Private | FirewallProfiles.Public;
            var exePath = JadeServerIO.GetJadeServerBinChildPath("SslConfigurationTool.exe");
            var firewallRule = AddApplication($"JadeSslConfigurationToolTest-{Guid.NewGuid()}", exePath, profiles);
            firewallRule.SetDirectionInbound();
            // The old log is deleted first, so the parse below reads only lines from this run.
            IoUtil.DeleteFile(logFilePath);
            try
            {
                // ConnectionSide=BothSides with the temporary port makes one tool run act as both
                // ends of the named connection, which is why the log must show success on both
                // sides.
                var sslConfigurationToolArguments =
                    $@"JadeIniFile=""{JadeServerIO.GetJadeServerIniPath}"" Action=ValidateConfiguration ConnectionName={connectionName} ConnectionSide=BothSides ServerPortNumber={tempListenPortNumber}";
                var exitCode = JadeServerCommand.RunCommandShowOutput("SslConfigurationTool.exe", sslConfigurationToolArguments, true, false, false, false, keepOpen);
                if (exitCode != 0)
                    return exitCode;
                var testOk = ProcessSslConfigurationTool(logFilePath);
                IoUtil.DeleteFile(logFilePath);
                return testOk ? 0 : 1;
            }
            finally
            {
                if (firewallRule != null)
                    firewallRule.Remove();
            }
        }
        /// <summary>
        /// Fails if any line lacks the "[Info] " prefix. Otherwise both a server-side and a
        /// client-side "successfully initialised" line are needed. An empty log passes the All
        /// check but fails both Any checks, so it returns false.
        /// </summary>
        private static bool ProcessSslConfigurationTool(string logFilePath)
        {
            var sslConfigurationToolLogLines = File.ReadAllLines(logFilePath).ToList();
            if (!sslConfigurationToolLogLines.All(logLine => logLine.StartsWithI("[Info] ")))
                return false;
            var serverSideSuccess = sslConfigurationToolLogLines.Any(logLine => logLine.ContainsI("(server side)") && logLine.ContainsI("An encrypted connection has been successfully initialised"));
            var clientSideSuccess = sslConfigurationToolLogLines.Any(logLine => logLine.ContainsI("(client side)") && logLine.ContainsI("An encrypted connection has been successfully initialised"));
            return serverSideSuccess && clientSideSuccess;
        }

        #endregion
        private void btEditJadeSslConfigIni_Click(object sender, EventArgs e)
        {
            ServerFormUtil.EditJadeSslConfigIni();
        }
        private void cbTLSEnabledThinClient_CheckedChanged(object sender, EventArgs e)
        {
            // Verification runs only when the box becomes checked and manual configuration is off;
            // unchecking does nothing here.
            if (cbTLSEnabledThinClient.Checked && !TlsBrasaTec.Instance.BrasaTecCustomTlsConfig)
            {
                TlsUtil.VerifyTlsSettings(JadeVersionMajor, windowsVersion, false);
            }
        }
        //
        private void btCreatePemCrtFromPfx_Click(object sender, EventArgs e)
        {
            // For the CA, both a missing PEM and a missing CRT are made from the PFX. For the
            // server and client, only a missing PEM is made. Each export uses the matching PFX
            // password from the TlsBrasaTec settings.
            if (Tls.Instance.HasCaPfx)
            {
                if (!Tls.Instance.HasCaPem)
                {
                    CertificateUtil.PfxExportToPem(Tls.Instance.CaCertPfxFilePath, Tls.Instance.CaCertPemFilePath, TlsBrasaTec.Instance.CaPfxPassword, false);
                }
                if (!Tls.Instance.HasCaCrt)
                {
                    CertificateUtil.PfxExportToCrt(Tls.Instance.CaCertPfxFilePath, Tls.Instance.CaCertCrtFilePath, TlsBrasaTec.Instance.CaPfxPassword);
                }
            }
            if (Tls.Instance.HasServerPfx && !Tls.Instance.HasServerPem)
            {
                CertificateUtil.PfxExportToPem(Tls.Instance.ServerCertPfxFilePath, Tls.Instance.ServerCertPemFilePath, TlsBrasaTec.Instance.ServerPfxPassword, false);
            }
            if (Tls.Instance.HasClientPfx && !Tls.Instance.HasClientPem)
            {
                CertificateUtil.PfxExportToPem(Tls.Instance.ClientCertPfxFilePath, Tls.Instance.ClientCertPemFilePath, TlsBrasaTec.Instance.ClientPfxPassword, false);
            }
            // The reload refreshes the Has* flags, which updates the check boxes and
            // MissingSomeRequiredCerts, the Enabled binding of both PEM/CRT buttons.
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }
        //
        private void btEditJadeIni_Click(object sender, EventArgs e)
        {
            ServerFormUtil.EditJadeIni();
        }
        /// <summary>
        /// The full CA, server and client set, shown interactively and with automatic TLS settings
        /// off; the next handler differs only by serverOnly.
        /// </summary>
        private void btCreateNewCerts_Click_1(object sender, EventArgs e)
        {
            CreateNewCerts(false, false, false);
        }
        private void btCreateNewServerCert_Click(object sender, EventArgs e)
        {
            CreateNewCerts(false, true, false);
        }
        public void CreateNewCerts(bool silent, bool serverOnly, bool autoSetTls = true)
        {
            // Abort and Ignore both disable TLS. OK applies the default TLS settings only when the
            // form reports AutoTls. Cancel or any other result leaves the settings as they are.
            // Both singletons are reloaded in every case.
            var form = new TlsCertificateSetupForm(windowsVersion, JadeVersionMajor, silent, autoSetTls, serverOnly);
            var result = form.ShowDialog();
            if (result == DialogResult.Abort)
            {
                TlsUtil.DisableTls();
            }
            if (result == DialogResult.Ignore)
            {
                TlsUtil.DisableTls();
            }
            if (result == DialogResult.OK && form.AutoTls)
            {
                TlsUtil.SetDefaultTls();
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }

        private void btInstallServer_Click(object sender, EventArgs e)
        {
            // Imports the PFX into the local machine personal store with MachineKeySet and
            // PersistKeySet, so the private key is kept in the machine key store. Each step runs
            // only if the certificate is not already in that store.
            if (!Tls.Instance.ServerCertInMyStore)
            {
                CertificateUtil.InstallCertificateInStore(new X509Certificate2(Tls.Instance.ServerCertPfxFilePath, TlsBrasaTec.Instance.ServerPfxPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet), StoreName.My, StoreLocation.LocalMachine, TlsBrasaTec.Instance.ServerFriendlyName);
            }
            if (!Tls.Instance.ServerCertInTrustedRootsStore)
            {
                // Adds the public server certificate to Trusted Root. The ?. passes null on to
                // InstallCertificateCrtInStore when no server certificate was loaded.
                CertificateUtil.InstallCertificateCrtInStore(Tls.Instance.ServerCertificate?.Certificate, StoreName.Root, StoreLocation.LocalMachine, TlsBrasaTec.Instance.ServerFriendlyName);
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }
        private void btAdvInstallCa_Click(object sender, EventArgs e)
        {
            if (!Tls.Instance.CaCertInMyStore)
            {
                // Same pattern as the server install on the Standard tab, but with the CA's PFX,
                // password and friendly name.
                CertificateUtil.InstallCertificateInStore(new X509Certificate2(Tls.Instance.CaCertPfxFilePath, TlsBrasaTec.Instance.CaPfxPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet), StoreName.My, StoreLocation.LocalMachine, TlsBrasaTec.Instance.CaFriendlyName);
            }
            if (!Tls.Instance.CaCertInTrustedRootsStore)
            {
                CertificateUtil.InstallCertificateCrtInStore(Tls.Instance.CaCertificate?.Certificate, StoreName.Root, StoreLocation.LocalMachine, TlsBrasaTec.Instance.CaFriendlyName);
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }
        /// <summary>
        /// Unlike btInstallServer_Click, this only adds the certificate to the personal store and
        /// never to Trusted Root.
        /// </summary>
        private void btAdvInstallServer_Click(object sender, EventArgs e)
        {
            if (!Tls.Instance.ServerCertInMyStore)
            {
                CertificateUtil.InstallCertificateInStore(new X509Certificate2(Tls.Instance.ServerCertPfxFilePath, TlsBrasaTec.Instance.ServerPfxPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet), StoreName.My, StoreLocation.LocalMachine, TlsBrasaTec.Instance.ServerFriendlyName);
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }
        private void btAdvInstallClient_Click(object sender, EventArgs e)
        {
            if (!Tls.Instance.ClientCertInMyStore)
            {
                CertificateUtil.InstallCertificateInStore(new X509Certificate2(Tls.Instance.ClientCertPfxFilePath, TlsBrasaTec.Instance.ClientPfxPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet), StoreName.My, StoreLocation.LocalMachine, TlsBrasaTec.Instance.ClientFriendlyName);
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }
        /// <summary>
        /// The Standard and Advanced refresh buttons do the same two reloads, so both tabs' bound
        /// boxes update from either one.
        /// </summary>
        private void btTlsRefresh_Click(object sender, System.EventArgs e)
        {
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }

        private void btAdvTlsRefresh_Click(object sender, EventArgs e)
        {
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }

        private void btViewCertServerOnly_Click(object sender, EventArgs e)
        {
            // Shows the same server certificate as btViewCertServer_Click; this button sits on the
            // Standard tab and that one on the Advanced tab.
            Tls.Instance.ServerCertificate.ShowX509Certificate2UI();
        }

        private void btViewCertCA_Click(object sender, EventArgs e)
        {
            Tls.Instance.CaCertificate.ShowX509Certificate2UI();
        }

        private void btViewCertServer_Click(object sender, EventArgs e)
        {
            Tls.Instance.ServerCertificate.ShowX509Certificate2UI();
        }

        private void btViewCertClient_Click(object sender, EventArgs e)
        {
            Tls.Instance.ClientCertificate.ShowX509Certificate2UI();
        }
    }
}
