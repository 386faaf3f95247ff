/*
 * Asks for a replacement service name and enables Continue only when the text box is non-empty and
 * ServiceUtil reports no installed service by that name. Both buttons hide the form rather than
 * close it. The caller reads GetChanged to tell whether Continue was pressed, and GetServiceName
 * to get the text.
 */
using System;
using System.Windows.Forms;

using BrasaTec.Common.Service;
using BrasaTec.Common.Icons;
using BrasaTec.Common.Extension;

namespace BrasaTec.Forms
{
    public partial class ServiceNameForm : Form
    {
        public bool GetChanged { get; private set; }
        public string GetServiceName { get { return tbServiceName.Text; } }
        public ServiceNameForm(string existingName)
        {
            InitializeComponent();
            this.GetChanged = false;
            // When the name differs from the empty box, assigning it raises TextChanged, so the
            // starting name is checked at once. A null or empty name leaves Continue disabled, as
            // the designer set it.
            this.tbServiceName.Text = existingName;
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
        }
        private void btCancel_Click(object sender, EventArgs e)
        {
            this.Visible = false;
        }
        private void btContinue_Click(object sender, EventArgs e)
        {
            this.GetChanged = true;
            this.Visible = false;
        }
        private void tbServiceName_TextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(tbServiceName.Text))
            {
                btContinue.Enabled = false;
                return;
            }
            // This runs on every edit, so the button follows each keystroke.
            btContinue.Enabled = !ServiceUtil.ServiceIsInstalled(tbServiceName.Text);
        }
    }
}
