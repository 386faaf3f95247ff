using System.ComponentModel;
using System.Windows.Forms;
using BrasaTec.Common.Extension;

// ReSharper disable LocalizableElement

namespace ODBCTest
{
  public partial class MainForm : Form
  {
    internal IContainer components;
    internal Label label1;
    internal Label label2;
    internal TextBox tbUser;
    internal TextBox tbPass;
    internal Label label3;
    internal Button btConnect;
    internal ListBox tables;
    internal Panel panel1;
    internal TableLayoutPanel tableLayoutPanel1;
    internal ComboBox cbDSN;
    internal Button btShowColumns;
    internal Button btRefresh;
    internal Button btDisconnect;
    internal Button btRefreshTables;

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
      label1 = new Label();
      label2 = new Label();
      tbUser = new TextBox();
      tbPass = new TextBox();
      label3 = new Label();
      btConnect = new Button();
      tables = new ListBox();
      panel1 = new Panel();
      btRefreshTables = new Button();
      btDisconnect = new Button();
      btRefresh = new Button();
      btShowColumns = new Button();
      cbDSN = new ComboBox();
      tableLayoutPanel1 = new TableLayoutPanel();
      panel1.SuspendLayout();
      tableLayoutPanel1.SuspendLayout();
      SuspendLayout();
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(13, 8);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(33, 13);
      label1.TabIndex = 6;
      label1.Text = "DSN:";

      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(14, 37);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(32, 13);
      label2.TabIndex = 7;
      label2.Text = "User:";

      tbUser.Location = new System.Drawing.Point(52, 34);
      tbUser.Name = "tbUser";
      tbUser.Size = new System.Drawing.Size(130, 20);
      tbUser.TabIndex = 8;

      tbPass.Location = new System.Drawing.Point(226, 34);
      tbPass.Name = "tbPass";
      tbPass.Size = new System.Drawing.Size(120, 20);
      tbPass.TabIndex = 10;
      tbPass.UseSystemPasswordChar = true;
      tbPass.KeyPress += tbPass_KeyPress;

      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(188, 37);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(33, 13);
      label3.TabIndex = 9;
      label3.Text = "Pass:";

      btConnect.Location = new System.Drawing.Point(352, 32);
      btConnect.Name = "btConnect";
      btConnect.Size = new System.Drawing.Size(63, 23);
      btConnect.TabIndex = 11;
      btConnect.Text = "Connect";
      btConnect.UseVisualStyleBackColor = true;
      btConnect.Click += btConnect_Click;

      tables.Dock = DockStyle.Fill;
      tables.FormattingEnabled = true;
      tables.Location = new System.Drawing.Point(3, 98);
      tables.Name = "tables";
      tables.Size = new System.Drawing.Size(512, 376);
      tables.TabIndex = 12;
      tables.SelectedValueChanged += tables_SelectedValueChanged;
      tables.DoubleClick += tables_DoubleClick;

      panel1.AutoSize = true;
      panel1.Controls.Add(btRefreshTables);
      panel1.Controls.Add(btDisconnect);
      panel1.Controls.Add(btRefresh);
      panel1.Controls.Add(btShowColumns);
      panel1.Controls.Add(cbDSN);
      panel1.Controls.Add(btConnect);
      panel1.Controls.Add(tbPass);
      panel1.Controls.Add(label1);
      panel1.Controls.Add(label3);
      panel1.Controls.Add(label2);
      panel1.Controls.Add(tbUser);
      panel1.Dock = DockStyle.Fill;
      panel1.Location = new System.Drawing.Point(3, 3);
      panel1.Name = "panel1";
      panel1.Size = new System.Drawing.Size(512, 89);
      panel1.TabIndex = 13;

      btRefreshTables.Enabled = false;
      btRefreshTables.Location = new System.Drawing.Point(9, 60);
      btRefreshTables.Name = "btRefreshTables";
      btRefreshTables.Size = new System.Drawing.Size(95, 23);
      btRefreshTables.TabIndex = 18;
      btRefreshTables.Text = "Refresh Tables";
      btRefreshTables.UseVisualStyleBackColor = true;
      btRefreshTables.Click += btRefreshTables_Click;

      btDisconnect.Location = new System.Drawing.Point(421, 32);
      btDisconnect.Name = "btDisconnect";
      btDisconnect.Size = new System.Drawing.Size(82, 23);
      btDisconnect.TabIndex = 17;
      btDisconnect.Text = "Disconnect";
      btDisconnect.UseVisualStyleBackColor = true;
      btDisconnect.Click += btDisconnect_Click;

      btRefresh.Location = new System.Drawing.Point(264, 3);
      btRefresh.Name = "btRefresh";
      btRefresh.Size = new System.Drawing.Size(55, 23);
      btRefresh.TabIndex = 14;
      btRefresh.Text = "Refresh";
      btRefresh.UseVisualStyleBackColor = true;
      btRefresh.Click += btRefresh_Click;

      btShowColumns.Enabled = false;
      btShowColumns.Location = new System.Drawing.Point(110, 60);
      btShowColumns.Name = "btShowColumns";
      btShowColumns.Size = new System.Drawing.Size(95, 23);
      btShowColumns.TabIndex = 13;
      btShowColumns.Text = "Show Columns";
      btShowColumns.UseVisualStyleBackColor = true;
      btShowColumns.Click += btShowColumns_Click;

      cbDSN.DropDownStyle = ComboBoxStyle.DropDownList;
      cbDSN.FormattingEnabled = true;
      cbDSN.Location = new System.Drawing.Point(52, 5);
      cbDSN.Name = "cbDSN";
      cbDSN.Size = new System.Drawing.Size(206, 21);
      cbDSN.TabIndex = 12;
      tableLayoutPanel1.ColumnCount = 1;
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tableLayoutPanel1.Controls.Add(panel1, 0, 0);
      tableLayoutPanel1.Controls.Add(tables, 0, 1);
      tableLayoutPanel1.Dock = DockStyle.Fill;
      tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      tableLayoutPanel1.RowCount = 2;
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 95F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle());
      tableLayoutPanel1.Size = new System.Drawing.Size(518, 462);
      tableLayoutPanel1.TabIndex = 14;

      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(518, 462);
      Controls.Add(tableLayoutPanel1);
      MinimumSize = new System.Drawing.Size(360, 500);
      Name = "MainForm";

      Text = "ODBC Test";
      FormClosed += MainForm_FormClosed;
      panel1.ResumeLayout(false);
      panel1.PerformLayout();
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      ResumeLayout(false);
    }
  }
}
