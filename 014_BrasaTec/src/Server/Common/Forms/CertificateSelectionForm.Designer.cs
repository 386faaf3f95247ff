namespace BrasaTec.Server.Common.Forms
{
    partial class CertificateSelectionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.cbCertificateNames = new System.Windows.Forms.ComboBox();
            this.cbSelectCertificate = new System.Windows.Forms.ComboBox();
            this.tbCertificateDetails = new System.Windows.Forms.TextBox();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.btSelect = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Certificate:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblStep1
            // 
            this.lblStep1.BackColor = System.Drawing.Color.FromArgb(255, 255, 210);
            this.lblStep1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep1.Location = new System.Drawing.Point(0, 0);
            this.lblStep1.Margin = new System.Windows.Forms.Padding(0);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new System.Drawing.Size(565, 24);
            this.lblStep1.TabIndex = 8;
            this.lblStep1.Text = "   Step 1) Select a Certificate:";
            this.lblStep1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbCertificateNames
            // 
            this.cbCertificateNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCertificateNames.FormattingEnabled = true;
            this.cbCertificateNames.Location = new System.Drawing.Point(75, 323);
            this.cbCertificateNames.Name = "cbCertificateNames";
            this.cbCertificateNames.Size = new System.Drawing.Size(477, 21);
            this.cbCertificateNames.TabIndex = 26;
            // 
            // cbSelectCertificate
            // 
            this.cbSelectCertificate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSelectCertificate.FormattingEnabled = true;
            this.cbSelectCertificate.Location = new System.Drawing.Point(75, 35);
            this.cbSelectCertificate.Name = "cbSelectCertificate";
            this.cbSelectCertificate.Size = new System.Drawing.Size(477, 21);
            this.cbSelectCertificate.TabIndex = 28;
            this.cbSelectCertificate.SelectedValueChanged += new System.EventHandler(this.cbSelectCertificate_SelectedValueChanged);
            // 
            // tbCertificateDetails
            // 
            this.tbCertificateDetails.Location = new System.Drawing.Point(75, 62);
            this.tbCertificateDetails.Multiline = true;
            this.tbCertificateDetails.Name = "tbCertificateDetails";
            this.tbCertificateDetails.ReadOnly = true;
            this.tbCertificateDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbCertificateDetails.Size = new System.Drawing.Size(477, 214);
            this.tbCertificateDetails.TabIndex = 29;
            // 
            // lblStep2
            // 
            this.lblStep2.BackColor = System.Drawing.Color.FromArgb(255, 255, 210);
            this.lblStep2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep2.Location = new System.Drawing.Point(0, 285);
            this.lblStep2.Margin = new System.Windows.Forms.Padding(0);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new System.Drawing.Size(565, 24);
            this.lblStep2.TabIndex = 30;
            this.lblStep2.Text = "   Step 2) Selecte a Certificate Name:";
            this.lblStep2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btSelect
            // 
            this.btSelect.Location = new System.Drawing.Point(247, 350);
            this.btSelect.Name = "btSelect";
            this.btSelect.Size = new System.Drawing.Size(75, 23);
            this.btSelect.TabIndex = 31;
            this.btSelect.Text = "Select";
            this.btSelect.UseVisualStyleBackColor = true;
            this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 32;
            this.label3.Text = "Details:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(31, 326);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 33;
            this.lblName.Text = "Name:";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CertificateSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 385);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btSelect);
            this.Controls.Add(this.lblStep2);
            this.Controls.Add(this.tbCertificateDetails);
            this.Controls.Add(this.cbSelectCertificate);
            this.Controls.Add(this.cbCertificateNames);
            this.Controls.Add(this.lblStep1);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TLS Setup";
            this.Load += new System.EventHandler(this.CertificateSelectionForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblStep1;
        private System.Windows.Forms.ComboBox cbCertificateNames;
        private System.Windows.Forms.ComboBox cbSelectCertificate;
        private System.Windows.Forms.TextBox tbCertificateDetails;
        private System.Windows.Forms.Label lblStep2;
        private System.Windows.Forms.Button btSelect;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblName;
    }
}
