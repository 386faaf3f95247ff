using BrasaTec.Common.Icons;
using BrasaTec.Common.Extension;
using System;
using System.Windows.Forms;

namespace BrasaTec.Server.Common.Forms
{
    public partial class TlsErrorForm : Form
    {
        #region public members

        /// <summary>
        /// Bit flags describing every certificate problem found; several can be set at once.
        /// </summary>
        public CertificateStatusEnum certStatus; // Certificate problem at this time
        public bool AutoTls { get; private set; }
        /// <summary>
        /// Only meaningful together with notAbleToCorrect: the constructor forces this back to
        /// false whenever any unfixable flag is set.
        /// </summary>
        public bool CanCorrect;                  // Flag to determine if we can correct the certificate problems
        public bool notAbleToCorrect;

        #endregion public members

        #region private members

        /// <summary>
        /// Not used by this form itself; only handed on to TlsCertificateSetupForm.
        /// </summary>
        private decimal windowsVersion;
        private int jadeVersionMajor;

        #endregion private members

        #region constructor

        public TlsErrorForm(CertificateStatusEnum certStatusX, decimal windowsVersion, int jadeVersionMajor)
        {
            InitializeComponent();

            // Save the current status
            certStatus = certStatusX;

            // Set the Windows and Jade version
            this.windowsVersion = windowsVersion;
            this.jadeVersionMajor = jadeVersionMajor;

            // Set the form icon 
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);

            // Check if we have any error flag
            if (certStatus.HasFlag(CertificateStatusEnum.Error))
            {
                // yes - there is an error we can't correct
                notAbleToCorrect = true;
            }

            // Check if we are missing the main certificate authority files
            if (certStatus.HasFlag(CertificateStatusEnum.MissingCAPfxFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingCAPfxPrivateKey))
            {
                // yes - we are missing the CA PFX files we can't correct
                notAbleToCorrect = true;
            }
            // A missing CA PEM file counts as correctable. Only the missing CA PFX file or key
            // blocks repair.
            if (certStatus.HasFlag(CertificateStatusEnum.MissingCAPemFile))
            {
                // yes - we are missing the CA PEM files we can correct
                CanCorrect = true;
            }

            // Check if we are missing the main server PFX files
            if (certStatus.HasFlag(CertificateStatusEnum.MissingServerPfxFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingServerPfxPrivateKey))
            {
                // yes - we are missing the Server PFX key so we can not correct
                notAbleToCorrect = true;
            }
            // Check if we are missing the main server PEM files
            if (certStatus.HasFlag(CertificateStatusEnum.MissingServerPemFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKeyFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingServerPemPrivateKey))
            {
                // yes - we are missing the Server PEM key so we can correct
                CanCorrect = true;
            }

            // Check if we are missing the main client PFX files
            if (certStatus.HasFlag(CertificateStatusEnum.MissingClientPfxFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingClientPfxPrivateKey))
            {
                // yes - we are missing the Client PFX key so we can not correct
                notAbleToCorrect = true;
            }
            // Check if we are missing the main client PEM files
            if (certStatus.HasFlag(CertificateStatusEnum.MissingClientPemFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKeyFile)
                || certStatus.HasFlag(CertificateStatusEnum.MissingClientPemPrivateKey))
            {
                // yes - we are missing the Client PEM key so we can correct
                CanCorrect = true;
            }

            // Check if we are missing the store certificates
            if (certStatus.HasFlag(CertificateStatusEnum.CACertificateNotInStore)
                || certStatus.HasFlag(CertificateStatusEnum.ServerCertificateNotInStore)
                || certStatus.HasFlag(CertificateStatusEnum.ClientCertificateNotInStore))
            {
                // Certificates missing from the store count as correctable.
                CanCorrect = true;
            }

            // Check if we can't correct
            if (notAbleToCorrect)
            {
                // Clear the can correct flag
                CanCorrect = false;
            }

            // Check if we can correct
            if (CanCorrect)
            {
                // The label matches the Yes path. With no fixable flags the button keeps its
                // designer text "Generate Certificates".
                btContinue.Text = "Correct Setup";
            }
        }

        #endregion constructor

        #region UI Event Handlers

        /// <summary>
        /// The caller reads Abort as "switch TLS off". It replaces the Cancel the designer assigns
        /// to this button. Escape also lands here through CancelButton.
        /// </summary>
        private void btDisableTls_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
            Close();
        }

        private void btContinue_Click(object sender, EventArgs e)
        {
            // Check if the flags say we can correct any issues
            if (CanCorrect == false)
            {
                // Show the form
                TlsCertificateSetupForm f = new TlsCertificateSetupForm(windowsVersion, jadeVersionMajor, false, true, true);
                // The form's result becomes whatever the setup dialog returned, so the caller can
                // see OK, Cancel and so on from here.
                DialogResult = f.ShowDialog();
                if (DialogResult == DialogResult.OK)
                {
                    // AutoTls is only copied on OK. Otherwise it keeps its default of false.
                    AutoTls = f.AutoTls;
                }
            }
            else
            {
                // Ok we are just going to return and let the system move
                // forward and correct the issues based on the flags set
                DialogResult = DialogResult.Yes;
            }
            Close();
        }

        /// <summary>
        /// Ignore tells the caller to open the custom TLS configuration. It replaces the designer's
        /// Cancel.
        /// </summary>
        private void btCustomTlsConfig_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Ignore;
            Close();
        }

        #endregion UI Event Handlers
    }
}
