namespace BrasaTec.Server.Common.Forms
{
    partial class JadeTlsForm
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btContinue = new System.Windows.Forms.Button();
            this.tbServerCertificateToSendName = new System.Windows.Forms.TextBox();
            this.cbRequireClientAuthentication = new System.Windows.Forms.CheckBox();
            this.cbUseEncryption = new System.Windows.Forms.CheckBox();
            this.tbAcceptableClientCertificateToReceiveNames = new System.Windows.Forms.TextBox();
            this.lblAcceptableClientCertNames = new System.Windows.Forms.Label();
            this.tbClientCertificateToSendName = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btChooseServerCertificate = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btChooseClientCertificate = new System.Windows.Forms.Button();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btContinue
            // 
            this.btContinue.Location = new System.Drawing.Point(225, 388);
            this.btContinue.Name = "btContinue";
            this.btContinue.Size = new System.Drawing.Size(108, 23);
            this.btContinue.TabIndex = 3;
            this.btContinue.Text = "Save Settings";
            this.btContinue.UseVisualStyleBackColor = true;
            this.btContinue.Click += new System.EventHandler(this.btContinue_Click);
            // 
            // tbServerCertificateToSendName
            // 
            this.tbServerCertificateToSendName.Location = new System.Drawing.Point(6, 48);
            this.tbServerCertificateToSendName.Name = "tbServerCertificateToSendName";
            this.tbServerCertificateToSendName.Size = new System.Drawing.Size(518, 20);
            this.tbServerCertificateToSendName.TabIndex = 6;
            // 
            // cbRequireClientAuthentication
            // 
            this.cbRequireClientAuthentication.AutoSize = true;
            this.cbRequireClientAuthentication.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbRequireClientAuthentication.Location = new System.Drawing.Point(89, 105);
            this.cbRequireClientAuthentication.Name = "cbRequireClientAuthentication";
            this.cbRequireClientAuthentication.Size = new System.Drawing.Size(166, 17);
            this.cbRequireClientAuthentication.TabIndex = 9;
            this.cbRequireClientAuthentication.Text = "Require Client Authentication:";
            this.cbRequireClientAuthentication.UseVisualStyleBackColor = true;
            this.cbRequireClientAuthentication.CheckedChanged += new System.EventHandler(this.cbRequireClientAuthentication_CheckedChanged);
            // 
            // cbUseEncryption
            // 
            this.cbUseEncryption.AutoSize = true;
            this.cbUseEncryption.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbUseEncryption.Location = new System.Drawing.Point(154, 39);
            this.cbUseEncryption.Name = "cbUseEncryption";
            this.cbUseEncryption.Size = new System.Drawing.Size(101, 17);
            this.cbUseEncryption.TabIndex = 10;
            this.cbUseEncryption.Text = "Use Encryption:";
            this.cbUseEncryption.UseVisualStyleBackColor = true;
            // 
            // tbAcceptableClientCertificateToReceiveNames
            // 
            this.tbAcceptableClientCertificateToReceiveNames.Location = new System.Drawing.Point(255, 223);
            this.tbAcceptableClientCertificateToReceiveNames.Name = "tbAcceptableClientCertificateToReceiveNames";
            this.tbAcceptableClientCertificateToReceiveNames.Size = new System.Drawing.Size(289, 20);
            this.tbAcceptableClientCertificateToReceiveNames.TabIndex = 12;
            // 
            // lblAcceptableClientCertNames
            // 
            this.lblAcceptableClientCertNames.AutoSize = true;
            this.lblAcceptableClientCertNames.Location = new System.Drawing.Point(11, 226);
            this.lblAcceptableClientCertNames.Name = "lblAcceptableClientCertNames";
            this.lblAcceptableClientCertNames.Size = new System.Drawing.Size(238, 13);
            this.lblAcceptableClientCertNames.TabIndex = 11;
            this.lblAcceptableClientCertNames.Text = "Acceptable Client Certificate Names To Receive:";
            // 
            // tbClientCertificateToSendName
            // 
            this.tbClientCertificateToSendName.Location = new System.Drawing.Point(6, 48);
            this.tbClientCertificateToSendName.Name = "tbClientCertificateToSendName";
            this.tbClientCertificateToSendName.Size = new System.Drawing.Size(518, 20);
            this.tbClientCertificateToSendName.TabIndex = 14;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btChooseServerCertificate);
            this.groupBox2.Controls.Add(this.tbServerCertificateToSendName);
            this.groupBox2.Location = new System.Drawing.Point(14, 133);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(530, 81);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Server Certificate Name To Send:";
            // 
            // btChooseServerCertificate
            // 
            this.btChooseServerCertificate.Location = new System.Drawing.Point(174, 19);
            this.btChooseServerCertificate.Name = "btChooseServerCertificate";
            this.btChooseServerCertificate.Size = new System.Drawing.Size(182, 23);
            this.btChooseServerCertificate.TabIndex = 18;
            this.btChooseServerCertificate.Text = "Choose from Server Certificate";
            this.btChooseServerCertificate.UseVisualStyleBackColor = true;
            this.btChooseServerCertificate.Click += new System.EventHandler(this.btChooseServerCertificate_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btChooseClientCertificate);
            this.groupBox3.Controls.Add(this.tbClientCertificateToSendName);
            this.groupBox3.Location = new System.Drawing.Point(14, 297);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(530, 81);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Client Certificate Name To Send:";
            // 
            // btChooseClientCertificate
            // 
            this.btChooseClientCertificate.Location = new System.Drawing.Point(174, 19);
            this.btChooseClientCertificate.Name = "btChooseClientCertificate";
            this.btChooseClientCertificate.Size = new System.Drawing.Size(182, 23);
            this.btChooseClientCertificate.TabIndex = 19;
            this.btChooseClientCertificate.Text = "Choose from Client Certificate";
            this.btChooseClientCertificate.UseVisualStyleBackColor = true;
            this.btChooseClientCertificate.Click += new System.EventHandler(this.btChooseClientCertificate_Click);
            // 
            // lblStep1
            // 
            this.lblStep1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.lblStep1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStep1.Location = new System.Drawing.Point(0, 0);
            this.lblStep1.Margin = new System.Windows.Forms.Padding(0);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new System.Drawing.Size(565, 24);
            this.lblStep1.TabIndex = 18;
            this.lblStep1.Text = "   Server and Client";
            this.lblStep1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(565, 24);
            this.label1.TabIndex = 19;
            this.label1.Text = "   Server";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(0, 259);
            this.label4.Margin = new System.Windows.Forms.Padding(0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(565, 24);
            this.label4.TabIndex = 20;
            this.label4.Text = "   Client";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // JadeTlsForm
            // 
            this.AcceptButton = this.btContinue;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(554, 423);
            this.Controls.Add(this.cbUseEncryption);
            this.Controls.Add(this.cbRequireClientAuthentication);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblAcceptableClientCertNames);
            this.Controls.Add(this.lblStep1);
            this.Controls.Add(this.tbAcceptableClientCertificateToReceiveNames);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btContinue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "JadeTlsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit JADE TLS Settings";
            this.Load += new System.EventHandler(this.JadeSslForm_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btContinue;
        private System.Windows.Forms.TextBox tbServerCertificateToSendName;
        private System.Windows.Forms.CheckBox cbRequireClientAuthentication;
        private System.Windows.Forms.CheckBox cbUseEncryption;
        private System.Windows.Forms.TextBox tbAcceptableClientCertificateToReceiveNames;
        private System.Windows.Forms.Label lblAcceptableClientCertNames;
        private System.Windows.Forms.TextBox tbClientCertificateToSendName;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btChooseServerCertificate;
        private System.Windows.Forms.Button btChooseClientCertificate;
        private System.Windows.Forms.Label lblStep1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
    }
}
