using System.ComponentModel;
using System.Windows.Forms;

namespace ODBCTest
{
  public partial class DataForm : Form
  {
    internal IContainer components;
    internal DataGridView dgData;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    internal void InitializeComponent()
    {
      dgData = new DataGridView();
      ((ISupportInitialize) dgData).BeginInit();
      SuspendLayout();
      dgData.AllowUserToAddRows = false;
      dgData.AllowUserToDeleteRows = false;
      dgData.Dock = DockStyle.Fill;
      dgData.Name = "dgData";
      dgData.ReadOnly = true;
      dgData.TabIndex = 0;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(640, 462);
      Controls.Add(dgData);
      Name = "DataForm";
      ((ISupportInitialize) dgData).EndInit();
      ResumeLayout(false);
    }
  }
}
