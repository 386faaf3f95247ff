namespace BrasaTec.Server.Common.Forms
{
    partial class TlsErrorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.btDisableTls = new System.Windows.Forms.Button();
            this.btContinue = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btCustomTlsConfig = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btDisableTls
            // 
            this.btDisableTls.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btDisableTls.Location = new System.Drawing.Point(12, 52);
            this.btDisableTls.Name = "btDisableTls";
            this.btDisableTls.Size = new System.Drawing.Size(101, 23);
            this.btDisableTls.TabIndex = 1;
            this.btDisableTls.Text = "Disable TLS";
            this.btDisableTls.UseVisualStyleBackColor = true;
            this.btDisableTls.Click += new System.EventHandler(this.btDisableTls_Click);
            // 
            // btContinue
            // 
            this.btContinue.Location = new System.Drawing.Point(226, 51);
            this.btContinue.Name = "btContinue";
            this.btContinue.Size = new System.Drawing.Size(135, 23);
            this.btContinue.TabIndex = 7;
            this.btContinue.Text = "Generate Certificates";
            this.btContinue.UseVisualStyleBackColor = true;
            this.btContinue.Click += new System.EventHandler(this.btContinue_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(189, 26);
            this.label1.TabIndex = 10;
            this.label1.Text = "There is a problem with the TLS setup.\r\nWhat would you like to do?";
            // 
            // btCustomTlsConfig
            // 
            this.btCustomTlsConfig.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCustomTlsConfig.Location = new System.Drawing.Point(119, 52);
            this.btCustomTlsConfig.Name = "btCustomTlsConfig";
            this.btCustomTlsConfig.Size = new System.Drawing.Size(101, 23);
            this.btCustomTlsConfig.TabIndex = 11;
            this.btCustomTlsConfig.Text = "Custom TLS Config";
            this.btCustomTlsConfig.UseVisualStyleBackColor = true;
            this.btCustomTlsConfig.Click += new System.EventHandler(this.btCustomTlsConfig_Click);
            // 
            // TlsErrorForm
            // 
            this.AcceptButton = this.btContinue;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btDisableTls;
            this.ClientSize = new System.Drawing.Size(373, 86);
            this.Controls.Add(this.btCustomTlsConfig);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btContinue);
            this.Controls.Add(this.btDisableTls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TlsErrorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TLS Configuration Error";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btDisableTls;
        private System.Windows.Forms.Button btContinue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btCustomTlsConfig;
    }
}
