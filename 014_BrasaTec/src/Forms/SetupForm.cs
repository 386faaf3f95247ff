/*
 * Runs the TLS setup prompts in the constructor, before the form is shown, and then shows two
 * check boxes that Save & Continue writes back. The constructor may turn encryption on or off,
 * mark the configuration as manual, or launch TlsCertificateConfig.exe. After the tool runs, the
 * Tls and JadeSsl settings are reloaded so the check boxes show what the tool left. Tls.Instance
 * and TlsBrasaTec.Instance hold the shared state that both the constructor and btContinue_Click
 * read and write.
 */
using System;
using System.Windows.Forms;

using BrasaTec.Common;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Icons;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Server.Common;

namespace BrasaTec.Forms
{
    public partial class SetupForm : Form
    {
        /// <summary>
        /// When true, a missing TlsCertificateConfig.exe is skipped without a message.
        /// </summary>
        private bool setup;
        /// <summary>
        /// Gates the first question, the one asking whether to enable TLS.
        /// </summary>
        private bool tlsSetup;
        /// <summary>
        /// This field and windowsVersion are only passed on to TlsUtil.VerifyTlsSettings.
        /// </summary>
        private int jadeVersionMajor;
        private decimal windowsVersion;

        public SetupForm(bool setup, bool tlsSetup, int jadeVersionMajor, decimal windowsVersion)
        {
            InitializeComponent();
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
            this.setup = setup;
            this.tlsSetup = tlsSetup;
            this.jadeVersionMajor = jadeVersionMajor;
            this.windowsVersion = windowsVersion;

            // This is read before the prompt below can change the setting, and read again once the
            // prompts and the tool have run.
            checkBoxTlsEnable.Checked = Tls.Instance.RpcEncryptionEnabled;

            bool showTlsForm = false;

            // Skipped when the configuration is already marked manual. A Yes sets
            // RpcEncryptionEnabled immediately and queues the certificate tool.
            if (this.tlsSetup && !TlsBrasaTec.Instance.BrasaTecCustomTlsConfig)
            {
                BrasaTecDialogResult result = BrasaTecMessageBox.Show(
                "Do you want to enable TLS?",
                "Setup",
                BrasaTecMessageBoxButtons.YesNo,
                BrasaTecMessageBoxIcon.Question,
                BrasaTecMessageBoxDefaultButton.Button1);
                Tls.Instance.RpcEncryptionEnabled = result == BrasaTecDialogResult.Yes;
                if (Tls.Instance.RpcEncryptionEnabled)
                {
                    showTlsForm = true;
                }
            }

            // The answer has three outcomes: Yes queues the tool; No marks the setup as manual, so
            // the auto check box ends up unchecked; Cancel changes nothing.
            if (!TlsBrasaTec.Instance.BrasaTecCustomTlsConfig && !TlsUtil.VerifyTlsSettings(this.jadeVersionMajor, this.windowsVersion, false))
            {
                BrasaTecDialogResult result = BrasaTecMessageBox.Show(
                    "The TLS configuration looks to be incorrect. Do you want to correct it (Y), use manual setup (N) or skip (C)?",
                    "Setup",
                    BrasaTecMessageBoxButtons.YesNoCancel,
                    BrasaTecMessageBoxIcon.Question,
                    BrasaTecMessageBoxDefaultButton.Button1);

                if (result == BrasaTecDialogResult.Yes)
                {
                    showTlsForm = true;
                }
                if (result == BrasaTecDialogResult.No)
                {
                    TlsBrasaTec.Instance.BrasaTecCustomTlsConfig = true;
                }
            }

            // The tool runs at most once, even when both questions asked for it.
            if (showTlsForm)
            {
                RunTlsCertificateConfig();
            }

            // Read again because the prompts and the tool may have changed both settings.
            checkBoxTlsEnable.Checked = Tls.Instance.RpcEncryptionEnabled;
            checkBoxTlsAuto.Checked = !TlsBrasaTec.Instance.BrasaTecCustomTlsConfig;
        }

        private void RunTlsCertificateConfig()
        {
            try
            {
                string filename = IoUtil.GetChildPath(
                    IoUtil.GetParentDirectory(ApplicationX.ExecutablePath),
                    "TlsCertificateConfig.exe");

                // Returning here still runs the finally block, so the form is shown again and the
                // settings are reloaded.
                if (!IoUtil.CheckExistsFile(filename))
                {
                    if (!this.setup)
                    {
                        BrasaTecMessageBox.Show(
                            "Missing exe TlsCertificateConfig.exe",
                            "Error",
                            BrasaTecMessageBoxButtons.OK,
                            BrasaTecMessageBoxIcon.Error,
                            BrasaTecMessageBoxDefaultButton.Button1);
                    }
                    return;
                }

                System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo(filename);

                try
                {
                    System.Diagnostics.Process process = System.Diagnostics.Process.Start(processInfo);
                    // The form stays hidden while the tool runs. The wait is capped at 15 minutes
                    // (900,000 ms), after which control returns even if the tool is still open.
                    this.Visible = false;
                    process.WaitForExit((int)TimeSpan.FromMinutes(15).TotalMilliseconds);
                }
                catch (Exception e)
                {
                    BrasaTecMessageBox.Show(
                        String.Format("Error using TlsCertificateConfig.exe\r\n{0}", e),
                        "Error",
                        BrasaTecMessageBoxButtons.OK,
                        BrasaTecMessageBoxIcon.Error,
                        BrasaTecMessageBoxDefaultButton.Button1);
                }
            }
            finally
            {
                // Runs on every path, including the missing-file return and a failed start.
                this.Visible = true;
                Tls.Instance.ReloadAll();
                JadeSsl.Instance.ReloadAll();
            }
        }

        private void btContinue_Click(object sender, EventArgs e)
        {
            Tls.Instance.RpcEncryptionEnabled = checkBoxTlsEnable.Checked;
            // The auto check box is the inverse of the custom flag: checked means automatic
            // configuration.
            TlsBrasaTec.Instance.BrasaTecCustomTlsConfig = !checkBoxTlsAuto.Checked;
            this.Close();
        }
    }
}
