/*
 * Lets a user edit the encryption and certificate settings held in a JadeSslSpecification and
 * write them back. The constructor calls Reload on the specification and keeps it. The Load
 * handler copies its values into the controls and the two thumbprint fields. The two choose
 * buttons open CertificateSelectionForm to replace a certificate name and thumbprint pair, and the
 * save button checks the input, copies everything back, calls Save and closes. The thumbprints are
 * held only in the public fields and never in a control, so they change between load and save only
 * through the selection dialogs.
 */
using System;
using System.Windows.Forms;
using BrasaTec.Common;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Icons;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Settings.JADE;

namespace BrasaTec.Server.Common.Forms
{
    public partial class JadeTlsForm : Form
    {
        readonly JadeSslSpecification _jadeSslSpecification;
        /// <summary>
        /// Holds the loaded thumbprint until a selection dialog returns OK; typing a name by hand
        /// leaves it unchanged, so a saved name and thumbprint can disagree.
        /// </summary>
        public string ServerCertificateThumbprint;
        public string ClientCertificateThumbprint;

        public JadeTlsForm(JadeSslSpecification jadeSsl)
        {
            InitializeComponent();
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
            jadeSsl.Reload();
            _jadeSslSpecification = jadeSsl;
            var tooltip = new ToolTip();
            tooltip.SetToolTip(lblAcceptableClientCertNames, "Values in the format:\r\nAny\r\nComma separated values: a certificate name,anothercertificate name");
        }
        

        private void btContinue_Click(object sender, EventArgs e)
        {
            // Only required client authentication is validated; with the box unchecked, blank
            // names are saved as they are.
            if (cbRequireClientAuthentication.Checked)
            {
                if (tbAcceptableClientCertificateToReceiveNames.Text.IsNullOrEmpty())
                {
                    BrasaTecMessageBox.Show("Please fill in Acceptable Client Certificate Names To Receive", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
                    return;
                }
                if (tbClientCertificateToSendName.Text.IsNullOrEmpty())
                {
                    BrasaTecMessageBox.Show("Please fill in Client Certificate Name To Send", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
                    return;
                }
            }

            // Reached only after validation passes; every value is written back before Save, so
            // nothing is saved when a check fails.
            DialogResult = DialogResult.OK;
            _jadeSslSpecification.UseEncryption = cbUseEncryption.Checked;
            _jadeSslSpecification.RequireClientAuthentication = cbRequireClientAuthentication.Checked;
            _jadeSslSpecification.ServerCertificateToSendName = tbServerCertificateToSendName.Text;
            _jadeSslSpecification.BrasaTecServerCertificateThumbprint = ServerCertificateThumbprint;
            _jadeSslSpecification.AcceptableClientCertificateToReceiveNames = tbAcceptableClientCertificateToReceiveNames.Text;
            _jadeSslSpecification.ClientCertificateToSendName = tbClientCertificateToSendName.Text;
            _jadeSslSpecification.BrasaTecClientCertificateThumbprint = ClientCertificateThumbprint;
            _jadeSslSpecification.Save();
            Close();
        }

        private void JadeSslForm_Load(object sender, EventArgs e)
        {
            cbUseEncryption.Checked = _jadeSslSpecification.UseEncryption;
            // Setting Checked can fire cbRequireClientAuthentication_CheckedChanged, which
            // rewrites both name boxes; the texts are assigned after it so the stored values win.
            cbRequireClientAuthentication.Checked = _jadeSslSpecification.RequireClientAuthentication;
            tbServerCertificateToSendName.Text = _jadeSslSpecification.ServerCertificateToSendName;
            ServerCertificateThumbprint = _jadeSslSpecification.BrasaTecServerCertificateThumbprint;
            tbAcceptableClientCertificateToReceiveNames.Text = _jadeSslSpecification.AcceptableClientCertificateToReceiveNames;
            tbClientCertificateToSendName.Text = _jadeSslSpecification.ClientCertificateToSendName;
            ClientCertificateThumbprint = _jadeSslSpecification.BrasaTecClientCertificateThumbprint;
        }

        /// <summary>
        /// Unchecking fills the two boxes with the placeholders "Any" and "None". Checking clears
        /// each box only if it still holds its placeholder, so a name the user typed is kept.
        /// Example: "Any" becomes "", but "certA,certB" stays.
        /// </summary>
        private void cbRequireClientAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            if (cbRequireClientAuthentication.Checked)
            {
                if (tbAcceptableClientCertificateToReceiveNames.Text.EqualsI("Any")) tbAcceptableClientCertificateToReceiveNames.Text = "";
                if (tbClientCertificateToSendName.Text.EqualsI("None")) tbClientCertificateToSendName.Text = "";
            }
            else
            {
                tbAcceptableClientCertificateToReceiveNames.Text = "Any";
                tbClientCertificateToSendName.Text = "None";
            }
        }

        private void btChooseServerCertificate_Click(object sender, EventArgs e)
        {
            var certificateSelectionForm = new CertificateSelectionForm(CertificateType.Server, ServerCertificateThumbprint, tbServerCertificateToSendName.Text);
            if (certificateSelectionForm.ShowDialog() == DialogResult.OK)
            {
                // SelectedCertificate may be null; the ?. then stores a null thumbprint while the
                // name box still takes SelectedCertificateName.
                ServerCertificateThumbprint = certificateSelectionForm.SelectedCertificate?.Thumbprint;
                tbServerCertificateToSendName.Text = certificateSelectionForm.SelectedCertificateName;
            }
        }
        private void btChooseClientCertificate_Click(object sender, EventArgs e)
        {
            var certificateSelectionForm = new CertificateSelectionForm(CertificateType.Client, ClientCertificateThumbprint, tbClientCertificateToSendName.Text);
            if (certificateSelectionForm.ShowDialog() == DialogResult.OK)
            {
                ClientCertificateThumbprint = certificateSelectionForm.SelectedCertificate?.Thumbprint;
                tbClientCertificateToSendName.Text = certificateSelectionForm.SelectedCertificateName;
            }
        }
    }
}
