/*
 * Offers a choice of backup type to restore and reports it through the public Type field after the
 * modal dialog closes.
 */
using System;
using System.Windows.Forms;

using BrasaTec.Common.Icons;
using BrasaTec.Common.Extension;

namespace BrasaTec.Forms
{
    public partial class StartupRestoreChoiceForm : Form
    {
        public RestoreType Type;
        public StartupRestoreChoiceForm()
        {
            InitializeComponent();
            // Skip is the default, so closing the dialog any other way reports no restore.
            this.Type = RestoreType.Skip;
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
        }

        private void btStandard_Click(object sender, EventArgs e)
        {
            this.Type = RestoreType.Standard;
            // Setting DialogResult on a modal form closes it. The three restore buttons return OK,
            // and Skip returns Cancel.
            this.DialogResult = DialogResult.OK;
        }

        private void btDemo_Click(object sender, EventArgs e)
        {
            this.Type = RestoreType.Demo;
            this.DialogResult = DialogResult.OK;
        }

        private void btSecondary_Click(object sender, EventArgs e)
        {
            this.Type = RestoreType.Secondary;
            this.DialogResult = DialogResult.OK;
        }

        private void btSkip_Click(object sender, EventArgs e)
        {
            // Enter and Escape both trigger this button, because it is the form's accept and
            // cancel button.
            this.Type = RestoreType.Skip;
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
