namespace BrasaTec.Forms
{
    partial class SetupForm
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
            this.checkBoxTlsEnable = new System.Windows.Forms.CheckBox();
            this.checkBoxTlsAuto = new System.Windows.Forms.CheckBox();
            this.lblServiceTitle = new System.Windows.Forms.Label();
            this.btContinue = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxTlsEnable
            // 
            this.checkBoxTlsEnable.AutoSize = true;
            this.checkBoxTlsEnable.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxTlsEnable.Location = new System.Drawing.Point(11, 35);
            this.checkBoxTlsEnable.Name = "checkBoxTlsEnable";
            this.checkBoxTlsEnable.Size = new System.Drawing.Size(162, 17);
            this.checkBoxTlsEnable.TabIndex = 1;
            this.checkBoxTlsEnable.Text = "Do you want to enable TLS?";
            this.checkBoxTlsEnable.UseVisualStyleBackColor = true;
            // 
            // checkBoxTlsAuto
            // 
            this.checkBoxTlsAuto.AutoSize = true;
            this.checkBoxTlsAuto.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxTlsAuto.Location = new System.Drawing.Point(11, 64);
            this.checkBoxTlsAuto.Name = "checkBoxTlsAuto";
            this.checkBoxTlsAuto.Size = new System.Drawing.Size(259, 17);
            this.checkBoxTlsAuto.TabIndex = 2;
            this.checkBoxTlsAuto.Text = "Do you want TLS to be automatically configured?";
            this.checkBoxTlsAuto.UseVisualStyleBackColor = true;
            // 
            // lblServiceTitle
            // 
            this.lblServiceTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.lblServiceTitle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblServiceTitle.Location = new System.Drawing.Point(-2, 1);
            this.lblServiceTitle.Name = "lblServiceTitle";
            this.lblServiceTitle.Size = new System.Drawing.Size(317, 24);
            this.lblServiceTitle.TabIndex = 6;
            this.lblServiceTitle.Text = "   TLS Setup";
            this.lblServiceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btContinue
            // 
            this.btContinue.Location = new System.Drawing.Point(82, 107);
            this.btContinue.Name = "btContinue";
            this.btContinue.Size = new System.Drawing.Size(126, 23);
            this.btContinue.TabIndex = 7;
            this.btContinue.Text = "Save && Continue";
            this.btContinue.UseVisualStyleBackColor = true;
            this.btContinue.Click += new System.EventHandler(this.btContinue_Click);
            // 
            // SetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 142);
            this.Controls.Add(this.btContinue);
            this.Controls.Add(this.lblServiceTitle);
            this.Controls.Add(this.checkBoxTlsAuto);
            this.Controls.Add(this.checkBoxTlsEnable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupForm";
            this.Text = "SetupForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxTlsEnable;
        private System.Windows.Forms.CheckBox checkBoxTlsAuto;
        private System.Windows.Forms.Label lblServiceTitle;
        private System.Windows.Forms.Button btContinue;
    }
}
