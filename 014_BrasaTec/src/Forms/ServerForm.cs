using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrasaTec.Common;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Icons;
using BrasaTec.Common.Machine;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Processes;
using BrasaTec.Common.Registration;
using BrasaTec.Common.Service;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.Util;
using BrasaTec.Server.Common;
using BrasaTec.Server.Common.Forms;
using BrasaTec.Server.Common.UI;
using ServerSettings = BrasaTec.Common.Settings.JADE.Server;

namespace BrasaTec.Forms
{
    /// <summary>
    /// The server manager's main window: one tab per group of settings, each control bound to its
    /// ini model, a status timer, service control and the buttons that open the other forms.
    /// Program sets TabToShow, Setup and TlsSetup before Application.Run shows it.
    /// </summary>
    public partial class ServerForm : Form
    {
        private static ServerForm _instance;
        public static ServerForm Instance => _instance ?? (_instance = new ServerForm());

        /// <summary>Name or caption of the tab to open (--tab=); empty opens General.</summary>
        public string TabToShow = "";
        /// <summary>--setup: the setup wizard runs once the window is shown.</summary>
        public bool Setup;
        /// <summary>--tlssetup: the setup wizard asks about TLS once the window is shown.</summary>
        public bool TlsSetup;
        /// <summary>True once the window has been shown; forms opened from it may then update it.</summary>
        public bool FormShown { get; private set; }

        private readonly decimal _windowsVersion = WindowsVersionUtil.GetOSVersion;
        private Service _service;

        public ServerForm()
        {
            InitializeComponent();
            ServerFormUtil.FixIncorrectDataBindings(this);
            Tls.Instance.CertParser = new CertParser();
            Tls.Instance.ReloadAll();
            serverBindingSource.Add(ServerSettings.Instance);
            memoryBindingSource.Add(Memory.Instance);
            journalBindingSource.Add(Journal.Instance);
            sDSBindingSource.Add(SDS.Instance);
            tLSBindingSource.Add(Tls.Instance);
            tlsBrasaTecBindingSource.Add(TlsBrasaTec.Instance);
            jadeSslBindingSource.Add(JadeSsl.Instance);
            statusBindingSource.Add(StatusServerForm.Instance);
            uIUpdateBindingSource.Add(UIUpdate.Instance);
            foreach (var source in components.Components.OfType<BindingSource>())
                RefreshOnItemChanged(source);
            ServerFormUtil.LoadJadeTlsComboBox(cbJadeTlsSDS, cbJadeTlsJadeHttp, cbJadeTlsJadClient);
            UpdateVersionInfo();

            var wrappersVersion = "";
            try
            {
                wrappersVersion = " - " + StatusServerFormUpdate.Instance.VersionOfWrappers;
            }
            catch
            {
            }
            Text = ServerSettings.Instance.Title + " Server (" + JadeServerIO.GetJadeServerBasePath + ")" + wrappersVersion;
            lblBasePath.Text = JadeServerIO.GetJadeServerBasePath;
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
        }

        /// <summary>
        /// Mono's CurrencyManager does not push a bound object's property change (ListChanged
        /// ItemChanged) to the controls, only a reset; there the change is followed by a reset.
        /// </summary>
        private void RefreshOnItemChanged(BindingSource source)
        {
            if (!Arch.IsRunningOnMono)
                return;
            source.ListChanged += (sender, e) =>
            {
                if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged && IsHandleCreated)
                    BeginInvoke(new Action(() => source.ResetBindings(false)));
            };
        }

        /// <summary>
        /// Mono's Binding does not turn a bool into a check box's CheckState (nor back), as .NET's
        /// does; there the CheckState bindings of a form opened from here get that conversion.
        /// </summary>
        private static void ConvertCheckStateBindings(Control parent)
        {
            if (!Arch.IsRunningOnMono)
                return;
            foreach (Control control in parent.Controls)
            {
                foreach (Binding binding in control.DataBindings)
                {
                    if (binding.PropertyName != "CheckState")
                        continue;
                    binding.Format += (sender, e) =>
                    {
                        if (e.DesiredType == typeof(CheckState) && e.Value is bool value)
                            e.Value = value ? CheckState.Checked : CheckState.Unchecked;
                    };
                    binding.Parse += (sender, e) =>
                    {
                        if (e.DesiredType == typeof(bool) && e.Value is CheckState state)
                            e.Value = state == CheckState.Checked;
                    };
                }
                ConvertCheckStateBindings(control);
            }
        }

        /// <summary>
        /// Reads the version of bin\jade.exe and the registration report again, e.g. after a
        /// restore replaced the server's files. Safe to call from any thread.
        /// </summary>
        public void UpdateVersionInfo()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateVersionInfo));
                return;
            }
            var v = VersionUtil.GetJadeVersionInfo;
            StatusServerForm.Instance.JadeVersionMajor = v?.FileMajorPart ?? 0;
            StatusServerForm.Instance.JadeVersionMinor = v?.FileMinorPart ?? 0;
            StatusServerForm.Instance.JadeVersionPatch = v?.FileBuildPart ?? 0;
            StatusServerForm.Instance.JadeVersionHotfix = v?.FilePrivatePart ?? 0;
            // The per-connection TLS settings (jadesslconfig.ini) exist from version 8 on.
            grpJadeSsl.Visible = StatusServerForm.Instance.JadeVersionMajor > 7;
            lblLicences.Text = JadeReg.GetJadeRegistrationDetails()?.GetPrimaryString ?? "Unknown";
        }

        /// <summary>Safe to call from any thread.</summary>
        public void SwitchToGeneralTab()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(SwitchToGeneralTab));
                return;
            }
            tabControl.SelectedTab = tabGeneral;
        }

        /// <summary>
        /// A tab matches by its caption or its name, with or without the "tab" prefix, ignoring
        /// case. An unknown name leaves the current tab.
        /// </summary>
        private void SelectTab(string tabName)
        {
            if (tabName.IsNullOrEmpty())
                return;
            var page = tabControl.TabPages.Cast<TabPage>().FirstOrDefault(p =>
                p.Text.EqualsI(tabName) || p.Name.EqualsI(tabName) || p.Name.EqualsI("tab" + tabName));
            if (page != null)
                tabControl.SelectedTab = page;
        }

        private void ServerForm_Load(object sender, EventArgs e)
        {
            StatusServerForm.Instance.LoadForm();
            _service = new Service(JADEServiceStatus.Instance.Name);
            serviceBindingSource.Add(_service);
            LoadDiskCacheEntries();
            SelectTab(TabToShow);
            timerStatus.Start();
        }

        private void ServerForm_Shown(object sender, EventArgs e)
        {
            FormShown = true;
            if (Setup || TlsSetup)
                RunSetup(Setup, TlsSetup);
            else
                CheckTlsSettings();
        }

        private void ServerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            timerStatus.Stop();
        }

        private void timerStatus_Tick(object sender, EventArgs e)
        {
            StatusServerForm.Instance?.TimerTick();
        }

        #region setup and TLS

        private void RunSetup(bool setup, bool tlsSetup)
        {
            using (var form = new SetupForm(setup, tlsSetup, StatusServerForm.Instance.JadeVersionMajor, _windowsVersion))
            {
                // Running the certificate tool from its constructor leaves it shown, not as a dialog: hide it
                // first. Mono's ShowDialog disables every form already shown, this one too: enable it as it shows.
                form.Hide();
                form.VisibleChanged += (s, e) => form.Enabled = true;
                form.ShowDialog(this);
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }

        /// <summary>
        /// With TLS in use and the configuration not manual, certificates that don't pass the
        /// check open the TLS error form; its answer disables TLS (Abort), corrects the setup
        /// (Yes), switches to manual configuration (Ignore) or applies the default TLS settings
        /// after new certificates (OK).
        /// </summary>
        private void CheckTlsSettings()
        {
            if (TlsBrasaTec.Instance.BrasaTecCustomTlsConfig)
                return;
            var jadeVersionMajor = StatusServerForm.Instance.JadeVersionMajor;
            if (TlsUtil.VerifyTlsSettings(jadeVersionMajor, _windowsVersion))
                return;
            var certStatus = TlsUtil.CheckTlsCerts(Tls.Instance, TlsThin.Instance, StatusServerForm.Instance, jadeVersionMajor, out _);
            using (var form = new TlsErrorForm(certStatus, _windowsVersion, jadeVersionMajor))
            {
                switch (form.ShowDialog(this))
                {
                    case DialogResult.Abort:
                        TlsUtil.DisableTls();
                        break;
                    case DialogResult.Yes:
                        TlsUtil.CorrectTlsSetup(certStatus);
                        break;
                    case DialogResult.Ignore:
                        TlsBrasaTec.Instance.BrasaTecCustomTlsConfig = true;
                        RunTlsCertificateConfig();
                        break;
                    case DialogResult.OK:
                        if (form.AutoTls)
                            TlsUtil.SetDefaultTls();
                        break;
                }
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }

        /// <summary>
        /// The TLS configuration program sits beside this one.
        /// </summary>
        private void RunTlsCertificateConfig()
        {
            var filename = IoUtil.GetChildPath(IoUtil.GetParentDirectory(ApplicationX.ExecutablePath), "TlsCertificateConfig.exe");
            if (!IoUtil.CheckExistsFile(filename))
            {
                BrasaTecMessageBox.Show("Missing exe TlsCertificateConfig.exe", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
                return;
            }
            Process.Start(filename);
        }

        private void btCreateCerts_Click(object sender, EventArgs e)
        {
            using (var form = new TlsCertificateSetupForm(_windowsVersion, StatusServerForm.Instance.JadeVersionMajor))
            {
                var result = form.ShowDialog(this);
                if (result == DialogResult.Abort)
                    TlsUtil.DisableTls();
                if (result == DialogResult.OK && form.AutoTls)
                    TlsUtil.SetDefaultTls();
            }
            Tls.Instance.ReloadAll();
            JadeSsl.Instance.ReloadAll();
        }

        private void btTlsCheck_Click(object sender, EventArgs e)
        {
            CheckTlsSettings();
        }

        private void btTLSEditSDS_Click(object sender, EventArgs e) => ServerFormUtil.TLSEditSDS();
        private void btTLSEditJadeHttpToClient_Click(object sender, EventArgs e) => ServerFormUtil.TLSEditJadeHttpToClient();
        private void btTLSEditClientToRap_Click(object sender, EventArgs e) => ServerFormUtil.TLSEditClientToRap();

        #endregion
        #region general tab

        private void btSetup_Click(object sender, EventArgs e) => RunSetup(true, true);

        private void btRestore_Click(object sender, EventArgs e)
        {
            var form = new RestoreDatabaseForm();
            // The form closes itself when no backup was chosen.
            if (!form.IsDisposed)
            {
                ConvertCheckStateBindings(form);
                form.ShowDialog(this);
            }
            form.Dispose();
        }

        private void btRegistration_Click(object sender, EventArgs e)
        {
            using (var form = new JadeRegoForm())
            {
                form.ShowDialog(this);
            }
            UpdateVersionInfo();
        }

        private void btAbout_Click(object sender, EventArgs e)
        {
            using (var form = new AboutForm())
            {
                form.ShowDialog(this);
            }
        }

        private void btRunSingleUser_Click(object sender, EventArgs e) => ServerFormUtil.RunSingleUser();

        #endregion
        #region service control

        private string ServiceName => JADEServiceStatus.Instance.Name;

        private void ShowServiceError(string message)
        {
            BrasaTecMessageBox.Show(message, "Service", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Error, BrasaTecMessageBoxDefaultButton.Button1);
        }

        private void AfterServiceChange()
        {
            JADEServiceStatus.Instance.UpdateForce();
            _service.LoadSettings();
            StatusServerForm.Instance.TimerTick();
        }

        private void btStartService_Click(object sender, EventArgs e)
        {
            if (!ServiceUtil.StartService(ServiceName, out var errorMessage))
                ShowServiceError(errorMessage.IsNullOrEmpty() ? "The service " + ServiceName + " is not installed." : errorMessage);
            AfterServiceChange();
        }

        private void btStopService_Click(object sender, EventArgs e)
        {
            if (!ServiceUtil.StopService(ServiceName, out var errorMessage))
                ShowServiceError(errorMessage.IsNullOrEmpty() ? "The service " + ServiceName + " is not installed." : errorMessage);
            AfterServiceChange();
        }

        /// <summary>
        /// Registers bin\jadserv.exe with this install's deploy folder and ini as a Windows service
        /// named after the node, with the Windows service tool (sc.exe).
        /// </summary>
        private void btInstallService_Click(object sender, EventArgs e)
        {
            var binPath = "\"" + JadeServerIO.GetJadeServerBinChildPath("jadserv.exe") + "\" " +
                          JadeServerIO.GetJadeServerDeployPathCommand + " " + JadeServerIO.GetJadeServerIniPathCommand;
            var arguments = "create " + ServiceName + " binPath= \"" + binPath.Replace("\"", "\\\"") + "\" start= delayed-auto";
            var sc = Path.Combine(Environment.SystemDirectory, "sc.exe");
            var exitCode = ProcessRun.RunProcess(sc, JadeServerIO.GetJadeServerBasePath, arguments, out var errorMessage, true, true);
            if (exitCode != 0)
                ShowServiceError("Can't install the service " + ServiceName + ". " + errorMessage);
            JADEServiceStatus.Instance.Install();
            AfterServiceChange();
        }

        private void btUninstallService_Click(object sender, EventArgs e)
        {
            if (BrasaTecMessageBox.Show("Uninstall the service " + ServiceName + "?", "Service", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Question, BrasaTecMessageBoxDefaultButton.Button2) != BrasaTecDialogResult.Yes)
                return;
            ServiceUtil.StopService(ServiceName, out _);
            if (!ServiceUtil.UninstallService(ServiceName))
                ShowServiceError("Can't uninstall the service " + ServiceName + ".");
            JADEServiceStatus.Instance.Uninstall();
            AfterServiceChange();
        }

        private void btServiceSave_Click(object sender, EventArgs e)
        {
            if (!_service.SaveSettings())
                ShowServiceError(_service.GetErrorMessage);
        }

        #endregion
        #region network, memory

        private void btNetworkSave_Click(object sender, EventArgs e)
        {
            NetworkServer.Instance.SaveSettings();
        }

        private static readonly int[] DiskCacheSegmentChoices = { 1, 2, 4, 8, 16, 32, 64, 128, 256 };

        private void LoadDiskCacheEntries()
        {
            var segments = DiskCacheSegmentChoices.ToList();
            if (Memory.Instance.DiskCacheSegments > 0 && !segments.Contains(Memory.Instance.DiskCacheSegments))
                segments.Add(Memory.Instance.DiskCacheSegments);
            segments.Sort();
            cbDiskCache.DisplayMember = "MemorySize";
            cbDiskCache.DataSource = segments.Select(s => new DiskCacheEntry(s)).ToList();
            cbDiskCache.SelectedIndex = segments.IndexOf(Memory.Instance.DiskCacheSegments);
        }

        private void cbDiskCache_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cbDiskCache.SelectedItem is DiskCacheEntry entry)
                Memory.Instance.DiskCacheSegments = entry.Segments.ToInt();
        }

        #endregion
        #region config files

        private void btEditJadeIni_Click(object sender, EventArgs e) => ServerFormUtil.EditJadeIni();
        private void btEditBrasaTecIni_Click(object sender, EventArgs e) => ServerFormUtil.EditBrasaTecIni();
        private void btEditJadeSslConfigIni_Click(object sender, EventArgs e) => ServerFormUtil.EditJadeSslConfigIni();
        private void btEditJadeWebXml_Click(object sender, EventArgs e) => ServerFormUtil.EditJadeWebServicesXML();
        private void btEditJadeOdbcXml_Click(object sender, EventArgs e) => ServerFormUtil.EditJadeOdbcConfigXml();

        #endregion
    }
}
