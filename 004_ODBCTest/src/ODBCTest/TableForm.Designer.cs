using System.ComponentModel;
using System.Windows.Forms;
using BrasaTec.Common.Extension;

namespace ODBCTest
{
  public partial class TableForm : Form
  {
    internal IContainer components;
    internal TextBox tbData;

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

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    internal void InitializeComponent()
    {
      tbData = new TextBox();
      SuspendLayout();
      tbData.Dock = DockStyle.Fill;
      tbData.Location = new System.Drawing.Point(0, 0);
      tbData.Multiline = true;
      tbData.Name = "tbData";
      tbData.ScrollBars = ScrollBars.Both;
      tbData.Size = new System.Drawing.Size(384, 462);
      tbData.TabIndex = 0;
      tbData.WordWrap = false;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(384, 462);
      Controls.Add(tbData);
      Name = "TableForm";
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion
  }
}
