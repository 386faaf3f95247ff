/*
 * Builds a settings object from an ini file in a thin32 or thin64 folder beside the executable and
 * binds it to the text boxes. From there the user installs or removes the thin-client ODBC driver
 * and a DSN, opens the ODBC administrator, or launches jade.exe so the thin client refreshes
 * itself. A one-second timer re-reads whether the driver and the DSN are installed and enables
 * only the buttons that fit that state. Click handlers therefore only disable their own button and
 * leave the rest to the next tick. The constructor's bitness flag picks the folder and is passed,
 * negated, to the driver and DSN status checks and to the DSN install and remove calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BrasaTec.Common;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Icons;
using BrasaTec.Common.ODBC;
using BrasaTec.Common.Processes;
using BrasaTec.Common.Settings.JADE;

namespace ODBCConfig
{
	public class ODBCThinClientForm : Form
	{
		/// <summary>
		/// Chooses the thin64 or thin32 folder, and its negation is the last argument of each
		/// ODBCUtil lookup below.
		/// </summary>
		private readonly bool _target64 = false;

		private readonly string _jadePath;
		private readonly string _jadeBinPath;
		private readonly string _appDirPath;
		/// <summary>
		/// The only item in the binding source, so each text-box edit is written into it as the
		/// text changes.
		/// </summary>
		private readonly ThinClientODBC _settingsODBCThinClient;
		private readonly string _jadeODBCiniPath;

		private IContainer components;
		private GroupBox groupBox1;
		private Button btODBCDSAdminWOW;
		private Button btODBCDSAdmin;
		private GroupBox groupBox3;
		private Label label7;
		private TextBox tbServerPort;
		private Button btInstallThinDSN;
		private Label label4;
		private TextBox tbDSN;
		private Label label6;
		private TextBox tbServerHostname;
		private Button btRemoveThin;
		private Button btInstallThin;
		private Label lblPath;
		private Button btRemoveThinDSN;
		private Label lblDriverName;
		private Timer timerGUI;
		private Label label1;
		private TextBox tbServerThinClientPort;
		private Button btThinClientSelfUpdate;
		private Label label3;
		private TextBox tbViewName;
		private Label label2;
		private TextBox tbSchema;
		private CheckBox cbThinTLS;
		private BindingSource thinClientODBCBindingSource;

		public ODBCThinClientForm(bool target64)
		{
			// Must run first: it creates thinClientODBCBindingSource, which the constructor fills
			// a few lines below.
			InitializeComponent();
			_target64 = target64;
			_appDirPath =
				System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

			// The driver files come from the bin folder under this path and the settings from
			// jadeodbc.ini beside that folder.
			_jadePath = _appDirPath.GetChildPath("thin" + (target64 ? "64" : "32"));
			_jadeBinPath = _jadePath.GetChildPath("bin");
			_jadeODBCiniPath = _jadePath.GetChildPath("jadeodbc.ini");

			// Defaults passed to ThinClientODBC together with the ini path.
			var serverHostname = "localhost";
			var serverODBCPort = "7002";
			var serverThinClientPort = "7010";
			var serverThinClientTLS = false;
			
			// get client settings
			_settingsODBCThinClient = new ThinClientODBC(_jadeODBCiniPath,
				serverHostname,
				serverODBCPort,
				serverThinClientPort,
				serverThinClientTLS);

			//create binding source
			thinClientODBCBindingSource.Add(_settingsODBCThinClient);

			IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);

		}

		private void btODBCDSAdmin_Click(object sender, EventArgs e)
		{
			ODBCUtil.ODBCAdmin();
		}

		private void btODBCDSAdminWOW_Click(object sender, EventArgs e)
		{
			ODBCUtil.ODBCAdminWow64();
		}

		private void ThinClientForm_Load(object sender, EventArgs e)
		{
			lblPath.Text = _jadePath;
			// A 32-bit OS has a single administrator, so the second button is hidden and the first
			// is relabelled.
			if (Environment.Is64BitOperatingSystem)
			{
				btODBCDSAdmin.Text = "Open 64 Bit Admin";
			}
			else
			{
				btODBCDSAdmin.Text = "Open 32 Bit Admin";
				btODBCDSAdminWOW.Visible = false;
			}

			// Runs once before the timer starts, so the buttons are correct when the form first
			// shows rather than a second later.
			UpdateGUI();

			timerGUI.Enabled = true;
			timerGUI.Start();
		}

		/// <summary>
		/// With the driver installed, no DSN enables Install DSN and Remove Driver, while an
		/// existing DSN enables only Remove DSN. Without the driver, Install Driver is enabled and
		/// Remove DSN still follows the DSN state.
		/// </summary>
		private void UpdateGUI()
		{
			var driverInstalled =
				ODBCUtil.DriverIsInstalled(_settingsODBCThinClient.DriverName, !_target64);

			var dsnInstalled = ODBCUtil.DSNIsInstalled(_settingsODBCThinClient.DsnName, !_target64);

			// driver

			btInstallThin.Enabled = !driverInstalled;

			// DSN
			btInstallThinDSN.Enabled = (driverInstalled && !dsnInstalled);
			btRemoveThinDSN.Enabled = dsnInstalled;

			//Remove driver
			btRemoveThin.Enabled = (!dsnInstalled & driverInstalled);

			// disable
			tbDSN.Enabled = !dsnInstalled;
			tbServerHostname.Enabled = !dsnInstalled;
			tbServerPort.Enabled = !dsnInstalled;
			tbSchema.Enabled = !dsnInstalled;
			tbViewName.Enabled = !dsnInstalled;
		}

		private void btInstallThin_Click(object sender, EventArgs e)
		{
			var driverName = _settingsODBCThinClient.DriverName;

			int result = ODBCUtil.InstallThinDriver(_jadeBinPath, driverName);

			// Exit code 0 means success, and the other buttons catch up on the next timer tick.
			if (result == 0)
			{
				btInstallThin.Enabled = false;
			}
			else
			{
				BrasaTecMessageBox.Show(string.Format("Thin Client Driver setup failed. Exit code: {0}.", result),
					"",
					BrasaTecMessageBoxButtons.OK,
					BrasaTecMessageBoxIcon.None,
					BrasaTecMessageBoxDefaultButton.Button1);
			}
		}

		private void btInstallThinDSN_Click(object sender, EventArgs e)
		{
			// load
			_settingsODBCThinClient.DsnName = tbDSN.Text;
			_settingsODBCThinClient.OdbcServerHostname = tbServerHostname.Text;
			_settingsODBCThinClient.OdbcServerPort = tbServerPort.Text;
			_settingsODBCThinClient.OdbcSchema = tbSchema.Text;
			_settingsODBCThinClient.OdbcViewName = tbViewName.Text;
			// get values
			var driverName = _settingsODBCThinClient.DriverName;
			var dsnName = _settingsODBCThinClient.DsnName;
			var serverHostname = _settingsODBCThinClient.OdbcServerHostname;
			var serverPort = _settingsODBCThinClient.OdbcServerPort;
			var jadeServer = _settingsODBCThinClient.ServerHostname;
			var schema = _settingsODBCThinClient.OdbcSchema;
			var view = _settingsODBCThinClient.OdbcViewName;

			// make sure that odbc driver config setup is set to localhost since this will be running on the client machine
			if (serverHostname.EqualsI(jadeServer))
			{
				serverHostname = "127.0.0.1";
			}	

			// call installation
			int result = ODBCUtil.SetupInstallDSN(driverName, dsnName, schema, view,
				serverHostname, serverPort, !_target64);

			if (result == 0)
			{
				btInstallThinDSN.Enabled = false;
			}
			else
			{
				BrasaTecMessageBox.Show(string.Format("Thin Client DSN setup failed = {0}.\r\n", result) +
					"Please try manually from the ODBC Data Source Administrator",
					"",
					BrasaTecMessageBoxButtons.OK,
					BrasaTecMessageBoxIcon.None,
					BrasaTecMessageBoxDefaultButton.Button1);
			}
		}

		private void btRemoveThin_Click(object sender, EventArgs e)
		{
			var driverName = _settingsODBCThinClient.DriverName;

			// Counts the DSNs still using this driver, and a No answer to the prompt returns
			// before anything is removed.
			var dsnCount = ODBCUtil.DriverIsUsedByDSNCount(driverName, !_target64);
			if (dsnCount > 0)
			{
				if (BrasaTecMessageBox.Show(string.Format("Driver marked as used by :{0} DSN(s). " +
				                                    "Do you want to continue?", dsnCount),
					"",
					BrasaTecMessageBoxButtons.YesNo,
					BrasaTecMessageBoxIcon.None,
					BrasaTecMessageBoxDefaultButton.Button1) == BrasaTecDialogResult.No)
				{
					return;
				}
			}

			// A non-zero exit code is reported, and the buttons are refreshed on the next tick in
			// either case.
			int result = ODBCUtil.SetupRemoveDriver(_jadeBinPath, driverName);
			if (result != 0)
			{
				BrasaTecMessageBox.Show(string.Format("Thin Client Driver removal failed = {0}.", result),
					"",
					BrasaTecMessageBoxButtons.OK,
					BrasaTecMessageBoxIcon.None,
					BrasaTecMessageBoxDefaultButton.Button1);
			}
		}

		private void btRemoveThinDSN_Click(object sender, EventArgs e)
		{
			var driver = _settingsODBCThinClient.DriverName;
			var dsnName = _settingsODBCThinClient.DsnName;

			var ok = ODBCUtil.RemoveDSN(driver, dsnName, !_target64);

			if (!ok)
			{
				BrasaTecMessageBox.Show("DSN " + dsnName + " removal failed. " +
					"Please delete the DSN manually from the ODBC Data Source Administrator.",
					"",
					BrasaTecMessageBoxButtons.OK,
					BrasaTecMessageBoxIcon.None,
					BrasaTecMessageBoxDefaultButton.Button1);

				// open ODBCAdmin - and user will have to handle removal
				if (Environment.Is64BitOperatingSystem && !_target64)
				{
					ODBCUtil.ODBCAdminWow64();
				}
				else
				{
					ODBCUtil.ODBCAdmin();
				}


			}
		}

		private void timerGUI_Tick(object sender, EventArgs e)
		{
			UpdateGUI();
		}

		private void btThinClientSelfUpdate_Click(object sender, EventArgs e)
		{
			// The schema and app name are fixed, and the server address and thin-client port come
			// from the bound settings.
			var exe = _jadeBinPath + @"\jade.exe";
			var workingDir = _jadeBinPath;
			var jadeIni = _jadeODBCiniPath;
			var schema = "Brasatec_base";
			var appName = "ThinClientUpdate";

			var serverHostname = _settingsODBCThinClient.OdbcServerHostname;
			var serverPort = _settingsODBCThinClient.OdbcServerThinClientPort;

			// values are placed on the command line, so they must not break out of their argument
			if (!IsSafeArgument(serverHostname) || !IsSafeArgument(serverPort))
			{
				BrasaTecMessageBox.Show("Invalid server address or port.",
					"",
					BrasaTecMessageBoxButtons.OK,
					BrasaTecMessageBoxIcon.None,
					BrasaTecMessageBoxDefaultButton.Button1);
				return;
			}

			// clear the ini entry for DownLoadVersion so that we cause the client to refresh.
			IniStatic.IniDeleteValue("JadeThinClient", "DownLoadVersion", jadeIni);
			// Written into the ini as well as passed on the command line below.
			IniStatic.IniWriteValue("JadeThinClient",
				"RPCEncryptionHookDLL", "SSL_TLS",
				jadeIni);

			// make sure the TLS is set as needed - user might have forgotten to set
			if (!_settingsODBCThinClient.OdbcServerThinClientTLS &&
			    TlsServerCert.IsUsingTls(serverHostname, serverPort.ToInt()))
			{
					_settingsODBCThinClient.OdbcServerThinClientTLS = true;
			}

			// With srv1, port 7010 and TLS on, this gives appServer=srv1 appServerPort=7010
			// JadeThinClient.SSLSecurePort=7010 JadeThinClient.RPCEncryptionEnabled=True. The ini
			// path is quoted because it may contain spaces.
			var args = $"appServer={serverHostname} appServerPort={serverPort} " +
			           $"JadeThinClient.SSLSecurePort={serverPort} " +
			           $"JadeThinClient.RPCEncryptionEnabled={_settingsODBCThinClient.OdbcServerThinClientTLS} " +
			           $"JadeThinClient.RPCEncryptionHookDLL=SSL_TLS " +
			           $"app={appName} schema={schema} ini=\"{jadeIni}\"";

			string data;

			ProcessRun.RunProcess(exe, workingDir, args, out data, false, true, true, true);
		}

		private static bool IsSafeArgument(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}

			foreach (var ch in value)
			{
				if (char.IsWhiteSpace(ch) || ch == '"' || char.IsControl(ch))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// components owns the binding source and the timer, so disposing it also stops the tick.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and binds each text box to a settings property, updating on each
		/// change. The timer fires every 1000 ms.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			groupBox1 = new GroupBox();
			btODBCDSAdminWOW = new Button();
			btODBCDSAdmin = new Button();
			groupBox3 = new GroupBox();
			cbThinTLS = new CheckBox();
			thinClientODBCBindingSource = new BindingSource(components);
			label3 = new Label();
			tbViewName = new TextBox();
			label2 = new Label();
			tbSchema = new TextBox();
			btThinClientSelfUpdate = new Button();
			label1 = new Label();
			tbServerThinClientPort = new TextBox();
			lblDriverName = new Label();
			btRemoveThinDSN = new Button();
			lblPath = new Label();
			label7 = new Label();
			tbServerPort = new TextBox();
			btInstallThinDSN = new Button();
			label4 = new Label();
			tbDSN = new TextBox();
			label6 = new Label();
			tbServerHostname = new TextBox();
			btRemoveThin = new Button();
			btInstallThin = new Button();
			timerGUI = new Timer(components);
			groupBox1.SuspendLayout();
			groupBox3.SuspendLayout();
			((ISupportInitialize)thinClientODBCBindingSource).BeginInit();
			SuspendLayout();
			// groupBox1
			groupBox1.Controls.Add(btODBCDSAdminWOW);
			groupBox1.Controls.Add(btODBCDSAdmin);
			groupBox1.Location = new Point(12, 12);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(295, 68);
			groupBox1.TabIndex = 2;
			groupBox1.TabStop = false;
			groupBox1.Text = "ODBC Data Source Administrator";
			// btODBCDSAdminWOW
			btODBCDSAdminWOW.Location = new Point(149, 28);
			btODBCDSAdminWOW.Name = "btODBCDSAdminWOW";
			btODBCDSAdminWOW.Size = new Size(120, 23);
			btODBCDSAdminWOW.TabIndex = 2;
			btODBCDSAdminWOW.Text = "Open 32 Bit Admin";
			btODBCDSAdminWOW.UseVisualStyleBackColor = true;
			btODBCDSAdminWOW.Click += btODBCDSAdminWOW_Click;
			// btODBCDSAdmin
			btODBCDSAdmin.Location = new Point(23, 28);
			btODBCDSAdmin.Name = "btODBCDSAdmin";
			btODBCDSAdmin.Size = new Size(120, 23);
			btODBCDSAdmin.TabIndex = 1;
			btODBCDSAdmin.Text = "Open 64 Bit Admin";
			btODBCDSAdmin.UseVisualStyleBackColor = true;
			btODBCDSAdmin.Click += btODBCDSAdmin_Click;
			// groupBox3
			groupBox3.Controls.Add(cbThinTLS);
			groupBox3.Controls.Add(label3);
			groupBox3.Controls.Add(tbViewName);
			groupBox3.Controls.Add(label2);
			groupBox3.Controls.Add(tbSchema);
			groupBox3.Controls.Add(btThinClientSelfUpdate);
			groupBox3.Controls.Add(label1);
			groupBox3.Controls.Add(tbServerThinClientPort);
			groupBox3.Controls.Add(lblDriverName);
			groupBox3.Controls.Add(btRemoveThinDSN);
			groupBox3.Controls.Add(lblPath);
			groupBox3.Controls.Add(label7);
			groupBox3.Controls.Add(tbServerPort);
			groupBox3.Controls.Add(btInstallThinDSN);
			groupBox3.Controls.Add(label4);
			groupBox3.Controls.Add(tbDSN);
			groupBox3.Controls.Add(label6);
			groupBox3.Controls.Add(tbServerHostname);
			groupBox3.Controls.Add(btRemoveThin);
			groupBox3.Controls.Add(btInstallThin);
			groupBox3.Location = new Point(12, 86);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new Size(295, 331);
			groupBox3.TabIndex = 19;
			groupBox3.TabStop = false;
			groupBox3.Text = "JADE ODBC Thin Client";
			// cbThinTLS
			cbThinTLS.AutoSize = true;
			cbThinTLS.CheckAlign = ContentAlignment.MiddleRight;
			// Mono's Binding does not format a bool as a CheckState (the form would not open): it binds Checked.
			cbThinTLS.DataBindings.Add(new Binding(BrasaTec.Common.Machine.Arch.IsRunningOnMono ? "Checked" : "CheckState", thinClientODBCBindingSource, "OdbcServerThinClientTLS", true, DataSourceUpdateMode.OnPropertyChanged));
			cbThinTLS.Location = new Point(7, 297);
			cbThinTLS.Name = "cbThinTLS";
			cbThinTLS.Size = new Size(136, 17);
			cbThinTLS.TabIndex = 30;
			cbThinTLS.Text = "Server ThinClient TLS: ";
			cbThinTLS.UseVisualStyleBackColor = true;
			// thinClientODBCBindingSource
			thinClientODBCBindingSource.DataSource = typeof(ThinClientODBC);
			// label3
			label3.AutoSize = true;
			label3.Location = new Point(28, 244);
			label3.Name = "label3";
			label3.Size = new Size(94, 13);
			label3.TabIndex = 28;
			label3.Text = "ODBC ViewName:";
			// tbViewName
			tbViewName.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "OdbcViewName", true, DataSourceUpdateMode.OnPropertyChanged));
			tbViewName.Location = new Point(128, 241);
			tbViewName.Name = "tbViewName";
			tbViewName.Size = new Size(141, 20);
			tbViewName.TabIndex = 27;
			// label2
			label2.AutoSize = true;
			label2.Location = new Point(72, 218);
			label2.Name = "label2";
			label2.Size = new Size(49, 13);
			label2.TabIndex = 26;
			label2.Text = "Schema:";
			// tbSchema
			tbSchema.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "OdbcSchema", true, DataSourceUpdateMode.OnPropertyChanged));
			tbSchema.Location = new Point(128, 215);
			tbSchema.Name = "tbSchema";
			tbSchema.Size = new Size(141, 20);
			tbSchema.TabIndex = 25;
			// btThinClientSelfUpdate
			btThinClientSelfUpdate.Location = new Point(203, 265);
			btThinClientSelfUpdate.Name = "btThinClientSelfUpdate";
			btThinClientSelfUpdate.Size = new Size(66, 23);
			btThinClientSelfUpdate.TabIndex = 24;
			btThinClientSelfUpdate.Text = "Update";
			btThinClientSelfUpdate.UseVisualStyleBackColor = true;
			btThinClientSelfUpdate.Click += btThinClientSelfUpdate_Click;
			// label1
			label1.AutoSize = true;
			label1.Location = new Point(9, 270);
			label1.Name = "label1";
			label1.Size = new Size(113, 13);
			label1.TabIndex = 23;
			label1.Text = "Server ThinClient Port:";
			// tbServerThinClientPort
			tbServerThinClientPort.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "OdbcServerThinClientPort", true, DataSourceUpdateMode.OnPropertyChanged));
			tbServerThinClientPort.Location = new Point(128, 267);
			tbServerThinClientPort.MaxLength = 5;
			tbServerThinClientPort.Name = "tbServerThinClientPort";
			tbServerThinClientPort.Size = new Size(69, 20);
			tbServerThinClientPort.TabIndex = 22;
			// lblDriverName
			lblDriverName.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "DriverNameDisplay", true, DataSourceUpdateMode.OnPropertyChanged));
			lblDriverName.Location = new Point(6, 113);
			lblDriverName.Name = "lblDriverName";
			lblDriverName.Size = new Size(263, 13);
			lblDriverName.TabIndex = 21;
			lblDriverName.Text = "Driver Name:";
			// btRemoveThinDSN
			btRemoveThinDSN.Location = new Point(149, 69);
			btRemoveThinDSN.Name = "btRemoveThinDSN";
			btRemoveThinDSN.Size = new Size(120, 23);
			btRemoveThinDSN.TabIndex = 20;
			btRemoveThinDSN.Text = "Remove Thin DSN";
			btRemoveThinDSN.UseVisualStyleBackColor = true;
			btRemoveThinDSN.Click += btRemoveThinDSN_Click;
			// lblPath
			lblPath.Location = new Point(22, 24);
			lblPath.Name = "lblPath";
			lblPath.Size = new Size(267, 13);
			lblPath.TabIndex = 19;
			lblPath.Text = "Path: ";
			// label7
			label7.AutoSize = true;
			label7.Location = new Point(4, 192);
			label7.Name = "label7";
			label7.Size = new Size(118, 13);
			label7.TabIndex = 18;
			label7.Text = "Server ODBC App Port:";
			// tbServerPort
			tbServerPort.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "OdbcServerPort", true, DataSourceUpdateMode.OnPropertyChanged));
			tbServerPort.Location = new Point(128, 189);
			tbServerPort.MaxLength = 5;
			tbServerPort.Name = "tbServerPort";
			tbServerPort.Size = new Size(141, 20);
			tbServerPort.TabIndex = 17;
			// btInstallThinDSN
			btInstallThinDSN.Location = new Point(23, 69);
			btInstallThinDSN.Name = "btInstallThinDSN";
			btInstallThinDSN.Size = new Size(120, 23);
			btInstallThinDSN.TabIndex = 16;
			btInstallThinDSN.Text = "Install Thin DSN";
			btInstallThinDSN.UseVisualStyleBackColor = true;
			btInstallThinDSN.Click += btInstallThinDSN_Click;
			// label4
			label4.AutoSize = true;
			label4.Location = new Point(5, 140);
			label4.Name = "label4";
			label4.Size = new Size(64, 13);
			label4.TabIndex = 14;
			label4.Text = "DSN Name:";
			// tbDSN
			tbDSN.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "DsnName", true, DataSourceUpdateMode.OnPropertyChanged));
			tbDSN.Location = new Point(75, 137);
			tbDSN.Name = "tbDSN";
			tbDSN.Size = new Size(194, 20);
			tbDSN.TabIndex = 13;
			// label6
			label6.AutoSize = true;
			label6.Location = new Point(40, 166);
			label6.Name = "label6";
			label6.Size = new Size(82, 13);
			label6.TabIndex = 10;
			label6.Text = "Server Address:";
			// tbServerHostname
			tbServerHostname.DataBindings.Add(new Binding("Text", thinClientODBCBindingSource, "OdbcServerHostname", true, DataSourceUpdateMode.OnPropertyChanged));
			tbServerHostname.Location = new Point(128, 163);
			tbServerHostname.Name = "tbServerHostname";
			tbServerHostname.Size = new Size(141, 20);
			tbServerHostname.TabIndex = 9;
			tbServerHostname.Text = "127.0.0.1";
			// btRemoveThin
			btRemoveThin.Location = new Point(149, 40);
			btRemoveThin.Name = "btRemoveThin";
			btRemoveThin.Size = new Size(120, 23);
			btRemoveThin.TabIndex = 8;
			btRemoveThin.Text = "Remove Thin Driver";
			btRemoveThin.UseVisualStyleBackColor = true;
			btRemoveThin.Click += btRemoveThin_Click;
			// btInstallThin
			btInstallThin.Location = new Point(23, 40);
			btInstallThin.Name = "btInstallThin";
			btInstallThin.Size = new Size(120, 23);
			btInstallThin.TabIndex = 6;
			btInstallThin.Text = "Install Thin Driver";
			btInstallThin.UseVisualStyleBackColor = true;
			btInstallThin.Click += btInstallThin_Click;
			// timerGUI
			timerGUI.Interval = 1000;
			timerGUI.Tick += timerGUI_Tick;
			// ODBCThinClientForm
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(318, 425);
			Controls.Add(groupBox3);
			Controls.Add(groupBox1);
			Name = "ODBCThinClientForm";
			Text = "ODBC Setup";
			Load += ThinClientForm_Load;
			groupBox1.ResumeLayout(false);
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			((ISupportInitialize)thinClientODBCBindingSource).EndInit();
			ResumeLayout(false);
		}
	}
}
