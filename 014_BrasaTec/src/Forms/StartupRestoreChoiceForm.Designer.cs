namespace BrasaTec.Forms
{
    partial class StartupRestoreChoiceForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupRestoreChoiceForm));
            this.label1 = new System.Windows.Forms.Label();
            this.btStandard = new System.Windows.Forms.Button();
            this.btDemo = new System.Windows.Forms.Button();
            this.btSecondary = new System.Windows.Forms.Button();
            this.btSkip = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(331, 35);
            this.label1.TabIndex = 0;
            this.label1.Text = "This system appears to not exist or is not setup.\r\nDo you want to restore a backu" +
                "p here and of what type?";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btStandard
            // 
            this.btStandard.Location = new System.Drawing.Point(12, 55);
            this.btStandard.Name = "btStandard";
            this.btStandard.Size = new System.Drawing.Size(75, 23);
            this.btStandard.TabIndex = 1;
            this.btStandard.Text = "Standard";
            this.btStandard.UseVisualStyleBackColor = true;
            this.btStandard.Click += new System.EventHandler(this.btStandard_Click);
            // 
            // btDemo
            // 
            this.btDemo.Location = new System.Drawing.Point(93, 55);
            this.btDemo.Name = "btDemo";
            this.btDemo.Size = new System.Drawing.Size(75, 23);
            this.btDemo.TabIndex = 2;
            this.btDemo.Text = "Demo";
            this.btDemo.UseVisualStyleBackColor = true;
            this.btDemo.Click += new System.EventHandler(this.btDemo_Click);
            // 
            // btSecondary
            // 
            this.btSecondary.Location = new System.Drawing.Point(174, 55);
            this.btSecondary.Name = "btSecondary";
            this.btSecondary.Size = new System.Drawing.Size(75, 23);
            this.btSecondary.TabIndex = 3;
            this.btSecondary.Text = "Secondary";
            this.btSecondary.UseVisualStyleBackColor = true;
            this.btSecondary.Click += new System.EventHandler(this.btSecondary_Click);
            // 
            // btSkip
            // 
            this.btSkip.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btSkip.Location = new System.Drawing.Point(255, 55);
            this.btSkip.Name = "btSkip";
            this.btSkip.Size = new System.Drawing.Size(89, 23);
            this.btSkip.TabIndex = 0;
            this.btSkip.Text = "Skip Restore";
            this.btSkip.UseVisualStyleBackColor = true;
            this.btSkip.Click += new System.EventHandler(this.btSkip_Click);
            // 
            // StartupRestoreChoiceForm
            // 
            this.AcceptButton = this.btSkip;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btSkip;
            this.ClientSize = new System.Drawing.Size(355, 91);
            this.Controls.Add(this.btSkip);
            this.Controls.Add(this.btSecondary);
            this.Controls.Add(this.btDemo);
            this.Controls.Add(this.btStandard);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "StartupRestoreChoiceForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Database Restore Options";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btStandard;
        private System.Windows.Forms.Button btDemo;
        private System.Windows.Forms.Button btSecondary;
        private System.Windows.Forms.Button btSkip;
    }
}
