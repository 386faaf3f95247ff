namespace BrasaTec.Common.Registration
{
	public partial class JadeRegoForm
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tbKey1 = new System.Windows.Forms.TextBox();
			this.tbKey2 = new System.Windows.Forms.TextBox();
			this.tbKey3 = new System.Windows.Forms.TextBox();
			this.tbKey4 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btContinue = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(90, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Licence Name:";
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(108, 12);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(316, 20);
			this.tbName.TabIndex = 1;
			this.tbName.TextChanged += new System.EventHandler(this.TextChangedtbName);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 47);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(90, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Licence Key:";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tbKey1);
			this.panel1.Controls.Add(this.tbKey2);
			this.panel1.Controls.Add(this.tbKey3);
			this.panel1.Controls.Add(this.tbKey4);
			this.panel1.Location = new System.Drawing.Point(105, 41);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(322, 28);
			this.panel1.TabIndex = 3;
			// 
			// tbKey1
			// 
			this.tbKey1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.tbKey1.Location = new System.Drawing.Point(3, 3);
			this.tbKey1.MaxLength = 8;
			this.tbKey1.Name = "tbKey1";
			this.tbKey1.Size = new System.Drawing.Size(74, 20);
			this.tbKey1.TabIndex = 0;
			this.tbKey1.TextChanged += new System.EventHandler(this.TextChangedtbKey1);
			// 
			// tbKey2
			// 
			this.tbKey2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.tbKey2.Location = new System.Drawing.Point(83, 3);
			this.tbKey2.MaxLength = 8;
			this.tbKey2.Name = "tbKey2";
			this.tbKey2.Size = new System.Drawing.Size(74, 20);
			this.tbKey2.TabIndex = 1;
			this.tbKey2.TextChanged += new System.EventHandler(this.TextChangedtb);
			// 
			// tbKey3
			// 
			this.tbKey3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.tbKey3.Location = new System.Drawing.Point(163, 3);
			this.tbKey3.MaxLength = 8;
			this.tbKey3.Name = "tbKey3";
			this.tbKey3.Size = new System.Drawing.Size(74, 20);
			this.tbKey3.TabIndex = 2;
			this.tbKey3.TextChanged += new System.EventHandler(this.TextChangedtb);
			// 
			// tbKey4
			// 
			this.tbKey4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.tbKey4.Location = new System.Drawing.Point(243, 3);
			this.tbKey4.MaxLength = 8;
			this.tbKey4.Name = "tbKey4";
			this.tbKey4.Size = new System.Drawing.Size(74, 20);
			this.tbKey4.TabIndex = 3;
			this.tbKey4.TextChanged += new System.EventHandler(this.TextChangedtb);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(412, 32);
			this.label3.TabIndex = 4;
			this.label3.Text = "Enter or paste the licence name and key, then press Continue.";
			// 
			// btContinue
			// 
			this.btContinue.Enabled = false;
			this.btContinue.Location = new System.Drawing.Point(349, 115);
			this.btContinue.Name = "btContinue";
			this.btContinue.Size = new System.Drawing.Size(75, 23);
			this.btContinue.TabIndex = 5;
			this.btContinue.Text = "Continue";
			this.btContinue.Click += new System.EventHandler(this.ClickbtContinue);
			// 
			// JadeRegoForm
			// 
			this.AcceptButton = this.btContinue;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(436, 150);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btContinue);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JadeRegoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "JADE Registration";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
