using BrasaTec.Common.Settings.JADE;
using System;
using System.Windows.Forms;

namespace TlsCertificateConfig.Forms
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            this.btCertificateManager = new System.Windows.Forms.Button();
            this.btEditJadeSslConfigIni = new System.Windows.Forms.Button();
            this.lblTLSSettings2020DefaultValue = new System.Windows.Forms.Label();
            this.jadeSslBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.cbTLSReqClientCertJadClient = new System.Windows.Forms.CheckBox();
            this.cbTLSEnabledThinClient = new System.Windows.Forms.CheckBox();
            this.tLSBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.cbTLSReqClientCertJadeHttp = new System.Windows.Forms.CheckBox();
            this.cbTLSEnabledSDS = new System.Windows.Forms.CheckBox();
            this.cbTLSReqClientCertSDS = new System.Windows.Forms.CheckBox();
            this.cbTLSEnabledJadClient = new System.Windows.Forms.CheckBox();
            this.cbTLSReqClientCertThinClient = new System.Windows.Forms.CheckBox();
            this.cbTLSEnabledJadehttp = new System.Windows.Forms.CheckBox();
            this.btTLSEditClientToRap = new System.Windows.Forms.Button();
            this.lblTLSSettings2020Default = new System.Windows.Forms.Label();
            this.cbJadeTlsJadClient = new System.Windows.Forms.ComboBox();
            this.lblTLSSettings2020Client = new System.Windows.Forms.Label();
            this.lblTLSSettings2020JadeHttp = new System.Windows.Forms.Label();
            this.btTLSEditSDS = new System.Windows.Forms.Button();
            this.cbJadeTlsJadeHttp = new System.Windows.Forms.ComboBox();
            this.btTLSEditJadeHttpToClient = new System.Windows.Forms.Button();
            this.lblTLSSettings2020SDS = new System.Windows.Forms.Label();
            this.cbJadeTlsSDS = new System.Windows.Forms.ComboBox();
            this.lblTlsTest = new System.Windows.Forms.Label();
            this.cbTlsTestOkClientToRap = new System.Windows.Forms.CheckBox();
            this.btTlsTestThinClient = new System.Windows.Forms.Button();
            this.cbTlsTestOkJadeHttp = new System.Windows.Forms.CheckBox();
            this.btTlsTestAll = new System.Windows.Forms.Button();
            this.cbTlsTestOkSDS = new System.Windows.Forms.CheckBox();
            this.btTlsTestSDS = new System.Windows.Forms.Button();
            this.cbTlsTestOkThinClient = new System.Windows.Forms.CheckBox();
            this.btTlsTestJadeHttpToClient = new System.Windows.Forms.Button();
            this.btTlsTestClientToRap = new System.Windows.Forms.Button();
            this.timerStatus = new System.Windows.Forms.Timer(this.components);
            this.btCreatePEMCRTfromPFX = new System.Windows.Forms.Button();
            this.btInstallServer = new System.Windows.Forms.Button();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.label75 = new System.Windows.Forms.Label();
            this.label77 = new System.Windows.Forms.Label();
            this.checkBox15 = new System.Windows.Forms.CheckBox();
            this.checkBox12 = new System.Windows.Forms.CheckBox();
            this.label78 = new System.Windows.Forms.Label();
            this.cbManualTlsConfig = new System.Windows.Forms.CheckBox();
            this.tlsBrasaTecBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label79 = new System.Windows.Forms.Label();
            this.lblTLSEnabledSettings = new System.Windows.Forms.Label();
            this.lblTLSSettings2020 = new System.Windows.Forms.Label();
            this.btEditJadeIni = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.statusBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.uIUpdateBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.statusServerFormUpdateBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.settingsServiceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.serverBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.journalBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.memoryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.sDSBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.networkBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tLSThinBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.networkServerBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btCreateNewServerCert = new System.Windows.Forms.Button();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpStandard = new System.Windows.Forms.TabPage();
            this.btViewCertServerOnly = new System.Windows.Forms.Button();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.btTlsRefresh = new System.Windows.Forms.Button();
            this.tpAdvanced = new System.Windows.Forms.TabPage();
            this.btViewCertClient = new System.Windows.Forms.Button();
            this.btViewCertServer = new System.Windows.Forms.Button();
            this.btViewCertCA = new System.Windows.Forms.Button();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btAdvTlsRefresh = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.checkBox10 = new System.Windows.Forms.CheckBox();
            this.checkBox18 = new System.Windows.Forms.CheckBox();
            this.checkBox19 = new System.Windows.Forms.CheckBox();
            this.checkBox20 = new System.Windows.Forms.CheckBox();
            this.checkBox21 = new System.Windows.Forms.CheckBox();
            this.checkBox22 = new System.Windows.Forms.CheckBox();
            this.checkBox23 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.checkBox24 = new System.Windows.Forms.CheckBox();
            this.checkBox25 = new System.Windows.Forms.CheckBox();
            this.checkBox26 = new System.Windows.Forms.CheckBox();
            this.checkBox27 = new System.Windows.Forms.CheckBox();
            this.btAdvInstallCa = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.btAdvInstallServer = new System.Windows.Forms.Button();
            this.btCreateNewCerts = new System.Windows.Forms.Button();
            this.btAdvInstallClient = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.jadeSslBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tLSBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlsBrasaTecBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uIUpdateBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusServerFormUpdateBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsServiceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.journalBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDSBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tLSThinBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkServerBindingSource)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tpStandard.SuspendLayout();
            this.tpAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // btCertificateManager
            // 
            this.btCertificateManager.Location = new System.Drawing.Point(346, 32);
            this.btCertificateManager.Name = "btCertificateManager";
            this.btCertificateManager.Size = new System.Drawing.Size(123, 23);
            this.btCertificateManager.TabIndex = 103;
            this.btCertificateManager.Text = "Certificate Manager";
            this.btCertificateManager.UseVisualStyleBackColor = true;
            this.btCertificateManager.Click += new System.EventHandler(this.btCertificateManager_Click);
            // 
            // btEditJadeSslConfigIni
            // 
            this.btEditJadeSslConfigIni.Location = new System.Drawing.Point(837, 163);
            this.btEditJadeSslConfigIni.Name = "btEditJadeSslConfigIni";
            this.btEditJadeSslConfigIni.Size = new System.Drawing.Size(126, 23);
            this.btEditJadeSslConfigIni.TabIndex = 183;
            this.btEditJadeSslConfigIni.Text = "Edit JadeSslConfig.ini";
            this.btEditJadeSslConfigIni.UseVisualStyleBackColor = true;
            this.btEditJadeSslConfigIni.Click += new System.EventHandler(this.btEditJadeSslConfigIni_Click);
            // 
            // lblTLSSettings2020DefaultValue
            // 
            this.lblTLSSettings2020DefaultValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "DefaultSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblTLSSettings2020DefaultValue.Location = new System.Drawing.Point(625, 168);
            this.lblTLSSettings2020DefaultValue.Name = "lblTLSSettings2020DefaultValue";
            this.lblTLSSettings2020DefaultValue.Size = new System.Drawing.Size(206, 13);
            this.lblTLSSettings2020DefaultValue.TabIndex = 115;
            this.lblTLSSettings2020DefaultValue.Text = "    ";
            this.lblTLSSettings2020DefaultValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // jadeSslBindingSource
            // 
            this.jadeSslBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.JadeSsl);
            // 
            // cbTLSReqClientCertJadClient
            // 
            this.cbTLSReqClientCertJadClient.AutoSize = true;
            this.cbTLSReqClientCertJadClient.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.jadeSslBindingSource, "ClientToRapRequireClientAuthentication", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSReqClientCertJadClient.Location = new System.Drawing.Point(626, 103);
            this.cbTLSReqClientCertJadClient.Name = "cbTLSReqClientCertJadClient";
            this.cbTLSReqClientCertJadClient.Size = new System.Drawing.Size(142, 17);
            this.cbTLSReqClientCertJadClient.TabIndex = 114;
            this.cbTLSReqClientCertJadClient.Text = "Require Client Certificate";
            this.cbTLSReqClientCertJadClient.UseVisualStyleBackColor = true;
            // 
            // cbTLSEnabledThinClient
            // 
            this.cbTLSEnabledThinClient.AutoSize = true;
            this.cbTLSEnabledThinClient.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTLSEnabledThinClient.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "RpcEncryptionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSEnabledThinClient.Location = new System.Drawing.Point(544, 34);
            this.cbTLSEnabledThinClient.Name = "cbTLSEnabledThinClient";
            this.cbTLSEnabledThinClient.Size = new System.Drawing.Size(76, 17);
            this.cbTLSEnabledThinClient.TabIndex = 107;
            this.cbTLSEnabledThinClient.Text = "Thin Client";
            this.cbTLSEnabledThinClient.UseVisualStyleBackColor = true;
            this.cbTLSEnabledThinClient.CheckedChanged += new System.EventHandler(this.cbTLSEnabledThinClient_CheckedChanged);
            // 
            // tLSBindingSource
            // 
            this.tLSBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.Tls);
            // 
            // cbTLSReqClientCertJadeHttp
            // 
            this.cbTLSReqClientCertJadeHttp.AutoSize = true;
            this.cbTLSReqClientCertJadeHttp.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.jadeSslBindingSource, "JadeHttpToClientRequireClientAuthentication", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSReqClientCertJadeHttp.Location = new System.Drawing.Point(626, 80);
            this.cbTLSReqClientCertJadeHttp.Name = "cbTLSReqClientCertJadeHttp";
            this.cbTLSReqClientCertJadeHttp.Size = new System.Drawing.Size(142, 17);
            this.cbTLSReqClientCertJadeHttp.TabIndex = 113;
            this.cbTLSReqClientCertJadeHttp.Text = "Require Client Certificate";
            this.cbTLSReqClientCertJadeHttp.UseVisualStyleBackColor = true;
            // 
            // cbTLSEnabledSDS
            // 
            this.cbTLSEnabledSDS.AutoSize = true;
            this.cbTLSEnabledSDS.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTLSEnabledSDS.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.jadeSslBindingSource, "SDSUseEncryption", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSEnabledSDS.Location = new System.Drawing.Point(572, 57);
            this.cbTLSEnabledSDS.Name = "cbTLSEnabledSDS";
            this.cbTLSEnabledSDS.Size = new System.Drawing.Size(48, 17);
            this.cbTLSEnabledSDS.TabIndex = 108;
            this.cbTLSEnabledSDS.Text = "SDS";
            this.cbTLSEnabledSDS.UseVisualStyleBackColor = true;
            // 
            // cbTLSReqClientCertSDS
            // 
            this.cbTLSReqClientCertSDS.AutoSize = true;
            this.cbTLSReqClientCertSDS.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.jadeSslBindingSource, "SDSRequireClientAuthentication", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSReqClientCertSDS.Location = new System.Drawing.Point(626, 57);
            this.cbTLSReqClientCertSDS.Name = "cbTLSReqClientCertSDS";
            this.cbTLSReqClientCertSDS.Size = new System.Drawing.Size(142, 17);
            this.cbTLSReqClientCertSDS.TabIndex = 112;
            this.cbTLSReqClientCertSDS.Text = "Require Client Certificate";
            this.cbTLSReqClientCertSDS.UseVisualStyleBackColor = true;
            // 
            // cbTLSEnabledJadClient
            // 
            this.cbTLSEnabledJadClient.AutoSize = true;
            this.cbTLSEnabledJadClient.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTLSEnabledJadClient.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.jadeSslBindingSource, "ClientToRapUseEncryption", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSEnabledJadClient.Location = new System.Drawing.Point(533, 103);
            this.cbTLSEnabledJadClient.Name = "cbTLSEnabledJadClient";
            this.cbTLSEnabledJadClient.Size = new System.Drawing.Size(87, 17);
            this.cbTLSEnabledJadClient.TabIndex = 109;
            this.cbTLSEnabledJadClient.Text = "Client to Rap";
            this.cbTLSEnabledJadClient.UseVisualStyleBackColor = true;
            // 
            // cbTLSReqClientCertThinClient
            // 
            this.cbTLSReqClientCertThinClient.AutoSize = true;
            this.cbTLSReqClientCertThinClient.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "SslRemoteVerify", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSReqClientCertThinClient.Location = new System.Drawing.Point(626, 34);
            this.cbTLSReqClientCertThinClient.Name = "cbTLSReqClientCertThinClient";
            this.cbTLSReqClientCertThinClient.Size = new System.Drawing.Size(142, 17);
            this.cbTLSReqClientCertThinClient.TabIndex = 111;
            this.cbTLSReqClientCertThinClient.Text = "Require Client Certificate";
            this.cbTLSReqClientCertThinClient.UseVisualStyleBackColor = true;
            // 
            // cbTLSEnabledJadehttp
            // 
            this.cbTLSEnabledJadehttp.AutoSize = true;
            this.cbTLSEnabledJadehttp.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTLSEnabledJadehttp.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.jadeSslBindingSource, "JadeHttpToClientUseEncryption", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTLSEnabledJadehttp.Location = new System.Drawing.Point(551, 80);
            this.cbTLSEnabledJadehttp.Name = "cbTLSEnabledJadehttp";
            this.cbTLSEnabledJadehttp.Size = new System.Drawing.Size(69, 17);
            this.cbTLSEnabledJadehttp.TabIndex = 110;
            this.cbTLSEnabledJadehttp.Text = "JadeHttp";
            this.cbTLSEnabledJadehttp.UseVisualStyleBackColor = true;
            // 
            // btTLSEditClientToRap
            // 
            this.btTLSEditClientToRap.Location = new System.Drawing.Point(888, 250);
            this.btTLSEditClientToRap.Name = "btTLSEditClientToRap";
            this.btTLSEditClientToRap.Size = new System.Drawing.Size(75, 23);
            this.btTLSEditClientToRap.TabIndex = 105;
            this.btTLSEditClientToRap.Text = "Edit";
            this.btTLSEditClientToRap.UseVisualStyleBackColor = true;
            this.btTLSEditClientToRap.Click += new System.EventHandler(this.btTLSEditClientToRap_Click);
            // 
            // lblTLSSettings2020Default
            // 
            this.lblTLSSettings2020Default.AutoSize = true;
            this.lblTLSSettings2020Default.Location = new System.Drawing.Point(575, 168);
            this.lblTLSSettings2020Default.Name = "lblTLSSettings2020Default";
            this.lblTLSSettings2020Default.Size = new System.Drawing.Size(44, 13);
            this.lblTLSSettings2020Default.TabIndex = 88;
            this.lblTLSSettings2020Default.Text = "Default:";
            this.lblTLSSettings2020Default.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbJadeTlsJadClient
            // 
            this.cbJadeTlsJadClient.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "ClientToRapSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbJadeTlsJadClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbJadeTlsJadClient.FormattingEnabled = true;
            this.cbJadeTlsJadClient.Location = new System.Drawing.Point(626, 250);
            this.cbJadeTlsJadClient.Name = "cbJadeTlsJadClient";
            this.cbJadeTlsJadClient.Size = new System.Drawing.Size(256, 21);
            this.cbJadeTlsJadClient.TabIndex = 104;
            // 
            // lblTLSSettings2020Client
            // 
            this.lblTLSSettings2020Client.AutoSize = true;
            this.lblTLSSettings2020Client.Location = new System.Drawing.Point(548, 253);
            this.lblTLSSettings2020Client.Name = "lblTLSSettings2020Client";
            this.lblTLSSettings2020Client.Size = new System.Drawing.Size(71, 13);
            this.lblTLSSettings2020Client.TabIndex = 103;
            this.lblTLSSettings2020Client.Text = "Client to Rap:";
            this.lblTLSSettings2020Client.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTLSSettings2020JadeHttp
            // 
            this.lblTLSSettings2020JadeHttp.AutoSize = true;
            this.lblTLSSettings2020JadeHttp.Location = new System.Drawing.Point(521, 224);
            this.lblTLSSettings2020JadeHttp.Name = "lblTLSSettings2020JadeHttp";
            this.lblTLSSettings2020JadeHttp.Size = new System.Drawing.Size(98, 13);
            this.lblTLSSettings2020JadeHttp.TabIndex = 92;
            this.lblTLSSettings2020JadeHttp.Text = "JadeHttp To Client:";
            this.lblTLSSettings2020JadeHttp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btTLSEditSDS
            // 
            this.btTLSEditSDS.Location = new System.Drawing.Point(888, 192);
            this.btTLSEditSDS.Name = "btTLSEditSDS";
            this.btTLSEditSDS.Size = new System.Drawing.Size(75, 23);
            this.btTLSEditSDS.TabIndex = 98;
            this.btTLSEditSDS.Text = "Edit";
            this.btTLSEditSDS.UseVisualStyleBackColor = true;
            this.btTLSEditSDS.Click += new System.EventHandler(this.btTLSEditSDS_Click);
            // 
            // cbJadeTlsJadeHttp
            // 
            this.cbJadeTlsJadeHttp.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "JadeHttpToClientSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbJadeTlsJadeHttp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbJadeTlsJadeHttp.FormattingEnabled = true;
            this.cbJadeTlsJadeHttp.Location = new System.Drawing.Point(626, 221);
            this.cbJadeTlsJadeHttp.Name = "cbJadeTlsJadeHttp";
            this.cbJadeTlsJadeHttp.Size = new System.Drawing.Size(256, 21);
            this.cbJadeTlsJadeHttp.TabIndex = 93;
            // 
            // btTLSEditJadeHttpToClient
            // 
            this.btTLSEditJadeHttpToClient.Location = new System.Drawing.Point(888, 221);
            this.btTLSEditJadeHttpToClient.Name = "btTLSEditJadeHttpToClient";
            this.btTLSEditJadeHttpToClient.Size = new System.Drawing.Size(75, 23);
            this.btTLSEditJadeHttpToClient.TabIndex = 97;
            this.btTLSEditJadeHttpToClient.Text = "Edit";
            this.btTLSEditJadeHttpToClient.UseVisualStyleBackColor = true;
            this.btTLSEditJadeHttpToClient.Click += new System.EventHandler(this.btTLSEditJadeHttpToClient_Click);
            // 
            // lblTLSSettings2020SDS
            // 
            this.lblTLSSettings2020SDS.AutoSize = true;
            this.lblTLSSettings2020SDS.Location = new System.Drawing.Point(587, 197);
            this.lblTLSSettings2020SDS.Name = "lblTLSSettings2020SDS";
            this.lblTLSSettings2020SDS.Size = new System.Drawing.Size(32, 13);
            this.lblTLSSettings2020SDS.TabIndex = 94;
            this.lblTLSSettings2020SDS.Text = "SDS:";
            this.lblTLSSettings2020SDS.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbJadeTlsSDS
            // 
            this.cbJadeTlsSDS.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "SDSSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbJadeTlsSDS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbJadeTlsSDS.FormattingEnabled = true;
            this.cbJadeTlsSDS.Location = new System.Drawing.Point(626, 194);
            this.cbJadeTlsSDS.Name = "cbJadeTlsSDS";
            this.cbJadeTlsSDS.Size = new System.Drawing.Size(256, 21);
            this.cbJadeTlsSDS.TabIndex = 95;
            // 
            // lblTlsTest
            // 
            this.lblTlsTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.lblTlsTest.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTlsTest.Location = new System.Drawing.Point(501, 290);
            this.lblTlsTest.Margin = new System.Windows.Forms.Padding(0);
            this.lblTlsTest.Name = "lblTlsTest";
            this.lblTlsTest.Size = new System.Drawing.Size(480, 24);
            this.lblTlsTest.TabIndex = 62;
            this.lblTlsTest.Text = "   Test Settings:";
            this.lblTlsTest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbTlsTestOkClientToRap
            // 
            this.cbTlsTestOkClientToRap.AutoCheck = false;
            this.cbTlsTestOkClientToRap.AutoSize = true;
            this.cbTlsTestOkClientToRap.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTlsTestOkClientToRap.Location = new System.Drawing.Point(713, 417);
            this.cbTlsTestOkClientToRap.Name = "cbTlsTestOkClientToRap";
            this.cbTlsTestOkClientToRap.Size = new System.Drawing.Size(149, 17);
            this.cbTlsTestOkClientToRap.TabIndex = 61;
            this.cbTlsTestOkClientToRap.Text = "Client To Rap Settings Ok";
            this.cbTlsTestOkClientToRap.UseVisualStyleBackColor = true;
            // 
            // btTlsTestThinClient
            // 
            this.btTlsTestThinClient.Location = new System.Drawing.Point(519, 442);
            this.btTlsTestThinClient.Name = "btTlsTestThinClient";
            this.btTlsTestThinClient.Size = new System.Drawing.Size(150, 23);
            this.btTlsTestThinClient.TabIndex = 53;
            this.btTlsTestThinClient.Text = "Test Thin Client";
            this.btTlsTestThinClient.UseVisualStyleBackColor = true;
            this.btTlsTestThinClient.Visible = false;
            // 
            // cbTlsTestOkJadeHttp
            // 
            this.cbTlsTestOkJadeHttp.AutoCheck = false;
            this.cbTlsTestOkJadeHttp.AutoSize = true;
            this.cbTlsTestOkJadeHttp.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTlsTestOkJadeHttp.Location = new System.Drawing.Point(690, 388);
            this.cbTlsTestOkJadeHttp.Name = "cbTlsTestOkJadeHttp";
            this.cbTlsTestOkJadeHttp.Size = new System.Drawing.Size(172, 17);
            this.cbTlsTestOkJadeHttp.TabIndex = 60;
            this.cbTlsTestOkJadeHttp.Text = "JadeHttp To Client Settings Ok";
            this.cbTlsTestOkJadeHttp.UseVisualStyleBackColor = true;
            // 
            // btTlsTestAll
            // 
            this.btTlsTestAll.Location = new System.Drawing.Point(519, 326);
            this.btTlsTestAll.Name = "btTlsTestAll";
            this.btTlsTestAll.Size = new System.Drawing.Size(150, 23);
            this.btTlsTestAll.TabIndex = 54;
            this.btTlsTestAll.Text = "Test All";
            this.btTlsTestAll.UseVisualStyleBackColor = true;
            this.btTlsTestAll.Click += new System.EventHandler(this.btTlsTestAll_Click);
            // 
            // cbTlsTestOkSDS
            // 
            this.cbTlsTestOkSDS.AutoCheck = false;
            this.cbTlsTestOkSDS.AutoSize = true;
            this.cbTlsTestOkSDS.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTlsTestOkSDS.Location = new System.Drawing.Point(756, 359);
            this.cbTlsTestOkSDS.Name = "cbTlsTestOkSDS";
            this.cbTlsTestOkSDS.Size = new System.Drawing.Size(106, 17);
            this.cbTlsTestOkSDS.TabIndex = 59;
            this.cbTlsTestOkSDS.Text = "SDS Settings Ok";
            this.cbTlsTestOkSDS.UseVisualStyleBackColor = true;
            // 
            // btTlsTestSDS
            // 
            this.btTlsTestSDS.Location = new System.Drawing.Point(519, 355);
            this.btTlsTestSDS.Name = "btTlsTestSDS";
            this.btTlsTestSDS.Size = new System.Drawing.Size(150, 23);
            this.btTlsTestSDS.TabIndex = 55;
            this.btTlsTestSDS.Text = "Test SDS";
            this.btTlsTestSDS.UseVisualStyleBackColor = true;
            this.btTlsTestSDS.Click += new System.EventHandler(this.btTlsTestSDS_Click);
            // 
            // cbTlsTestOkThinClient
            // 
            this.cbTlsTestOkThinClient.AutoCheck = false;
            this.cbTlsTestOkThinClient.AutoSize = true;
            this.cbTlsTestOkThinClient.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbTlsTestOkThinClient.Location = new System.Drawing.Point(728, 446);
            this.cbTlsTestOkThinClient.Name = "cbTlsTestOkThinClient";
            this.cbTlsTestOkThinClient.Size = new System.Drawing.Size(134, 17);
            this.cbTlsTestOkThinClient.TabIndex = 58;
            this.cbTlsTestOkThinClient.Text = "Thin Client Settings Ok";
            this.cbTlsTestOkThinClient.UseVisualStyleBackColor = true;
            this.cbTlsTestOkThinClient.Visible = false;
            // 
            // btTlsTestJadeHttpToClient
            // 
            this.btTlsTestJadeHttpToClient.Location = new System.Drawing.Point(519, 384);
            this.btTlsTestJadeHttpToClient.Name = "btTlsTestJadeHttpToClient";
            this.btTlsTestJadeHttpToClient.Size = new System.Drawing.Size(150, 23);
            this.btTlsTestJadeHttpToClient.TabIndex = 56;
            this.btTlsTestJadeHttpToClient.Text = "Test JadeHttp To Client";
            this.btTlsTestJadeHttpToClient.UseVisualStyleBackColor = true;
            this.btTlsTestJadeHttpToClient.Click += new System.EventHandler(this.btTlsTestJadeHttpToClient_Click);
            // 
            // btTlsTestClientToRap
            // 
            this.btTlsTestClientToRap.Location = new System.Drawing.Point(519, 413);
            this.btTlsTestClientToRap.Name = "btTlsTestClientToRap";
            this.btTlsTestClientToRap.Size = new System.Drawing.Size(150, 23);
            this.btTlsTestClientToRap.TabIndex = 57;
            this.btTlsTestClientToRap.Text = "Test Client To Rap";
            this.btTlsTestClientToRap.UseVisualStyleBackColor = true;
            this.btTlsTestClientToRap.Click += new System.EventHandler(this.btTlsTestClientToRap_Click);
            // 
            // timerStatus
            // 
            this.timerStatus.Enabled = true;
            this.timerStatus.Interval = 2000;
            this.timerStatus.Tick += new System.EventHandler(this.timerStatus_Tick);
            // 
            // btCreatePEMCRTfromPFX
            // 
            this.btCreatePEMCRTfromPFX.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.tLSBindingSource, "MissingSomeRequiredCerts", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.btCreatePEMCRTfromPFX.Location = new System.Drawing.Point(60, 129);
            this.btCreatePEMCRTfromPFX.Name = "btCreatePEMCRTfromPFX";
            this.btCreatePEMCRTfromPFX.Size = new System.Drawing.Size(158, 23);
            this.btCreatePEMCRTfromPFX.TabIndex = 230;
            this.btCreatePEMCRTfromPFX.Text = "Create PEM/CRT from PFX";
            this.btCreatePEMCRTfromPFX.UseVisualStyleBackColor = true;
            this.btCreatePEMCRTfromPFX.Click += new System.EventHandler(this.btCreatePemCrtFromPfx_Click);
            // 
            // btInstallServer
            // 
            this.btInstallServer.Location = new System.Drawing.Point(402, 102);
            this.btInstallServer.Name = "btInstallServer";
            this.btInstallServer.Size = new System.Drawing.Size(64, 23);
            this.btInstallServer.TabIndex = 228;
            this.btInstallServer.Text = "Install";
            this.btInstallServer.UseVisualStyleBackColor = true;
            this.btInstallServer.Click += new System.EventHandler(this.btInstallServer_Click);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoCheck = false;
            this.checkBox3.AutoSize = true;
            this.checkBox3.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerPem", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox3.Location = new System.Drawing.Point(112, 106);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(49, 17);
            this.checkBox3.TabIndex = 222;
            this.checkBox3.Text = "PEM";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // label75
            // 
            this.label75.AutoSize = true;
            this.label75.Location = new System.Drawing.Point(13, 107);
            this.label75.Name = "label75";
            this.label75.Size = new System.Drawing.Size(41, 13);
            this.label75.TabIndex = 219;
            this.label75.Text = "Server:";
            this.label75.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label77
            // 
            this.label77.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label77.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label77.Location = new System.Drawing.Point(243, 70);
            this.label77.Margin = new System.Windows.Forms.Padding(0);
            this.label77.Name = "label77";
            this.label77.Size = new System.Drawing.Size(237, 24);
            this.label77.TabIndex = 217;
            this.label77.Text = "   Certificate Store";
            this.label77.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox15
            // 
            this.checkBox15.AutoCheck = false;
            this.checkBox15.AutoSize = true;
            this.checkBox15.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "ServerCertInMyStore", true));
            this.checkBox15.Location = new System.Drawing.Point(221, 105);
            this.checkBox15.Name = "checkBox15";
            this.checkBox15.Size = new System.Drawing.Size(63, 17);
            this.checkBox15.TabIndex = 215;
            this.checkBox15.Text = "In Store";
            this.checkBox15.UseVisualStyleBackColor = true;
            // 
            // checkBox12
            // 
            this.checkBox12.AutoCheck = false;
            this.checkBox12.AutoSize = true;
            this.checkBox12.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerPfx", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox12.Location = new System.Drawing.Point(60, 106);
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.Size = new System.Drawing.Size(46, 17);
            this.checkBox12.TabIndex = 212;
            this.checkBox12.Text = "PFX";
            this.checkBox12.UseVisualStyleBackColor = true;
            // 
            // label78
            // 
            this.label78.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label78.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label78.Location = new System.Drawing.Point(0, 70);
            this.label78.Margin = new System.Windows.Forms.Padding(0);
            this.label78.Name = "label78";
            this.label78.Size = new System.Drawing.Size(243, 24);
            this.label78.TabIndex = 210;
            this.label78.Text = "   Has TLS Certificate Files:";
            this.label78.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbManualTlsConfig
            // 
            this.cbManualTlsConfig.AutoSize = true;
            this.cbManualTlsConfig.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tlsBrasaTecBindingSource, "BrasaTecCustomTlsConfig", true));
            this.cbManualTlsConfig.Location = new System.Drawing.Point(16, 36);
            this.cbManualTlsConfig.Name = "cbManualTlsConfig";
            this.cbManualTlsConfig.Size = new System.Drawing.Size(148, 17);
            this.cbManualTlsConfig.TabIndex = 209;
            this.cbManualTlsConfig.Text = "Manual TLS configuration";
            this.cbManualTlsConfig.UseVisualStyleBackColor = true;
            // 
            // tlsBrasaTecBindingSource
            // 
            this.tlsBrasaTecBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.TlsBrasaTec);
            // 
            // label79
            // 
            this.label79.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label79.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label79.Location = new System.Drawing.Point(3, 3);
            this.label79.Margin = new System.Windows.Forms.Padding(0);
            this.label79.Name = "label79";
            this.label79.Size = new System.Drawing.Size(480, 24);
            this.label79.TabIndex = 208;
            this.label79.Text = "   Overview:";
            this.label79.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTLSEnabledSettings
            // 
            this.lblTLSEnabledSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.lblTLSEnabledSettings.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTLSEnabledSettings.Location = new System.Drawing.Point(501, 0);
            this.lblTLSEnabledSettings.Margin = new System.Windows.Forms.Padding(0);
            this.lblTLSEnabledSettings.Name = "lblTLSEnabledSettings";
            this.lblTLSEnabledSettings.Size = new System.Drawing.Size(480, 24);
            this.lblTLSEnabledSettings.TabIndex = 197;
            this.lblTLSEnabledSettings.Text = "   TLS enabled for:";
            this.lblTLSEnabledSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTLSSettings2020
            // 
            this.lblTLSSettings2020.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.lblTLSSettings2020.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTLSSettings2020.Location = new System.Drawing.Point(501, 131);
            this.lblTLSSettings2020.Margin = new System.Windows.Forms.Padding(0);
            this.lblTLSSettings2020.Name = "lblTLSSettings2020";
            this.lblTLSSettings2020.Size = new System.Drawing.Size(480, 24);
            this.lblTLSSettings2020.TabIndex = 187;
            this.lblTLSSettings2020.Text = "   JADE 2020+ TLS Settings:";
            this.lblTLSSettings2020.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btEditJadeIni
            // 
            this.btEditJadeIni.Location = new System.Drawing.Point(837, 30);
            this.btEditJadeIni.Name = "btEditJadeIni";
            this.btEditJadeIni.Size = new System.Drawing.Size(126, 23);
            this.btEditJadeIni.TabIndex = 236;
            this.btEditJadeIni.Text = "Edit Jade.ini";
            this.btEditJadeIni.UseVisualStyleBackColor = true;
            this.btEditJadeIni.Click += new System.EventHandler(this.btEditJadeIni_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 280);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(490, 24);
            this.label1.TabIndex = 237;
            this.label1.Text = "   Log:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbLog
            // 
            this.tbLog.Location = new System.Drawing.Point(3, 314);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLog.Size = new System.Drawing.Size(484, 181);
            this.tbLog.TabIndex = 238;
            // 
            // btCreateNewServerCert
            // 
            this.btCreateNewServerCert.Location = new System.Drawing.Point(170, 32);
            this.btCreateNewServerCert.Name = "btCreateNewServerCert";
            this.btCreateNewServerCert.Size = new System.Drawing.Size(170, 23);
            this.btCreateNewServerCert.TabIndex = 240;
            this.btCreateNewServerCert.Text = "New Server Only Cert";
            this.btCreateNewServerCert.UseVisualStyleBackColor = true;
            this.btCreateNewServerCert.Click += new System.EventHandler(this.btCreateNewServerCert_Click);
            // 
            // checkBox6
            // 
            this.checkBox6.AutoCheck = false;
            this.checkBox6.AutoSize = true;
            this.checkBox6.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerCrt", true));
            this.checkBox6.Location = new System.Drawing.Point(167, 106);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new System.Drawing.Size(48, 17);
            this.checkBox6.TabIndex = 247;
            this.checkBox6.Text = "CRT";
            this.checkBox6.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpStandard);
            this.tabControl1.Controls.Add(this.tpAdvanced);
            this.tabControl1.Location = new System.Drawing.Point(3, 27);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(490, 250);
            this.tabControl1.TabIndex = 248;
            // 
            // tpStandard
            // 
            this.tpStandard.Controls.Add(this.btViewCertServerOnly);
            this.tpStandard.Controls.Add(this.checkBox4);
            this.tpStandard.Controls.Add(this.btTlsRefresh);
            this.tpStandard.Controls.Add(this.label79);
            this.tpStandard.Controls.Add(this.checkBox6);
            this.tpStandard.Controls.Add(this.cbManualTlsConfig);
            this.tpStandard.Controls.Add(this.label78);
            this.tpStandard.Controls.Add(this.checkBox12);
            this.tpStandard.Controls.Add(this.btCreateNewServerCert);
            this.tpStandard.Controls.Add(this.checkBox15);
            this.tpStandard.Controls.Add(this.label77);
            this.tpStandard.Controls.Add(this.label75);
            this.tpStandard.Controls.Add(this.checkBox3);
            this.tpStandard.Controls.Add(this.btCertificateManager);
            this.tpStandard.Controls.Add(this.btInstallServer);
            this.tpStandard.Controls.Add(this.btCreatePEMCRTfromPFX);
            this.tpStandard.Location = new System.Drawing.Point(4, 22);
            this.tpStandard.Name = "tpStandard";
            this.tpStandard.Padding = new System.Windows.Forms.Padding(3);
            this.tpStandard.Size = new System.Drawing.Size(482, 224);
            this.tpStandard.TabIndex = 0;
            this.tpStandard.Text = "Standard";
            this.tpStandard.UseVisualStyleBackColor = true;
            // 
            // btViewCertServerOnly
            // 
            this.btViewCertServerOnly.Location = new System.Drawing.Point(346, 102);
            this.btViewCertServerOnly.Name = "btViewCertServerOnly";
            this.btViewCertServerOnly.Size = new System.Drawing.Size(51, 23);
            this.btViewCertServerOnly.TabIndex = 281;
            this.btViewCertServerOnly.Text = "View";
            this.btViewCertServerOnly.UseVisualStyleBackColor = true;
            this.btViewCertServerOnly.Click += new System.EventHandler(this.btViewCertServerOnly_Click);
            // 
            // checkBox4
            // 
            this.checkBox4.AutoCheck = false;
            this.checkBox4.AutoSize = true;
            this.checkBox4.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "CaCertInTrustedRootsStore", true));
            this.checkBox4.Location = new System.Drawing.Point(290, 105);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(49, 17);
            this.checkBox4.TabIndex = 280;
            this.checkBox4.Text = "Valid";
            this.checkBox4.UseVisualStyleBackColor = true;
            // 
            // btTlsRefresh
            // 
            this.btTlsRefresh.Location = new System.Drawing.Point(402, 129);
            this.btTlsRefresh.Name = "btTlsRefresh";
            this.btTlsRefresh.Size = new System.Drawing.Size(64, 23);
            this.btTlsRefresh.TabIndex = 248;
            this.btTlsRefresh.Text = "Refresh";
            this.btTlsRefresh.UseVisualStyleBackColor = true;
            this.btTlsRefresh.Click += new System.EventHandler(this.btTlsRefresh_Click);
            // 
            // tpAdvanced
            // 
            this.tpAdvanced.Controls.Add(this.btViewCertClient);
            this.tpAdvanced.Controls.Add(this.btViewCertServer);
            this.tpAdvanced.Controls.Add(this.btViewCertCA);
            this.tpAdvanced.Controls.Add(this.checkBox2);
            this.tpAdvanced.Controls.Add(this.checkBox1);
            this.tpAdvanced.Controls.Add(this.btAdvTlsRefresh);
            this.tpAdvanced.Controls.Add(this.label2);
            this.tpAdvanced.Controls.Add(this.checkBox7);
            this.tpAdvanced.Controls.Add(this.checkBox9);
            this.tpAdvanced.Controls.Add(this.label7);
            this.tpAdvanced.Controls.Add(this.checkBox10);
            this.tpAdvanced.Controls.Add(this.checkBox18);
            this.tpAdvanced.Controls.Add(this.checkBox19);
            this.tpAdvanced.Controls.Add(this.checkBox20);
            this.tpAdvanced.Controls.Add(this.checkBox21);
            this.tpAdvanced.Controls.Add(this.checkBox22);
            this.tpAdvanced.Controls.Add(this.checkBox23);
            this.tpAdvanced.Controls.Add(this.label10);
            this.tpAdvanced.Controls.Add(this.label11);
            this.tpAdvanced.Controls.Add(this.label12);
            this.tpAdvanced.Controls.Add(this.label13);
            this.tpAdvanced.Controls.Add(this.checkBox24);
            this.tpAdvanced.Controls.Add(this.checkBox25);
            this.tpAdvanced.Controls.Add(this.checkBox26);
            this.tpAdvanced.Controls.Add(this.checkBox27);
            this.tpAdvanced.Controls.Add(this.btAdvInstallCa);
            this.tpAdvanced.Controls.Add(this.button4);
            this.tpAdvanced.Controls.Add(this.btAdvInstallServer);
            this.tpAdvanced.Controls.Add(this.btCreateNewCerts);
            this.tpAdvanced.Controls.Add(this.btAdvInstallClient);
            this.tpAdvanced.Controls.Add(this.button8);
            this.tpAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tpAdvanced.Name = "tpAdvanced";
            this.tpAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tpAdvanced.Size = new System.Drawing.Size(482, 224);
            this.tpAdvanced.TabIndex = 1;
            this.tpAdvanced.Text = "Advanced";
            this.tpAdvanced.UseVisualStyleBackColor = true;
            // 
            // btViewCertClient
            // 
            this.btViewCertClient.Location = new System.Drawing.Point(354, 158);
            this.btViewCertClient.Name = "btViewCertClient";
            this.btViewCertClient.Size = new System.Drawing.Size(51, 23);
            this.btViewCertClient.TabIndex = 284;
            this.btViewCertClient.Text = "View";
            this.btViewCertClient.UseVisualStyleBackColor = true;
            this.btViewCertClient.Click += new System.EventHandler(this.btViewCertClient_Click);
            // 
            // btViewCertServer
            // 
            this.btViewCertServer.Location = new System.Drawing.Point(353, 130);
            this.btViewCertServer.Name = "btViewCertServer";
            this.btViewCertServer.Size = new System.Drawing.Size(51, 23);
            this.btViewCertServer.TabIndex = 283;
            this.btViewCertServer.Text = "View";
            this.btViewCertServer.UseVisualStyleBackColor = true;
            this.btViewCertServer.Click += new System.EventHandler(this.btViewCertServer_Click);
            // 
            // btViewCertCA
            // 
            this.btViewCertCA.Location = new System.Drawing.Point(354, 101);
            this.btViewCertCA.Name = "btViewCertCA";
            this.btViewCertCA.Size = new System.Drawing.Size(51, 23);
            this.btViewCertCA.TabIndex = 282;
            this.btViewCertCA.Text = "View";
            this.btViewCertCA.UseVisualStyleBackColor = true;
            this.btViewCertCA.Click += new System.EventHandler(this.btViewCertCA_Click);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoCheck = false;
            this.checkBox2.AutoSize = true;
            this.checkBox2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "CaCertInTrustedRootsStore", true));
            this.checkBox2.Location = new System.Drawing.Point(289, 159);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(49, 17);
            this.checkBox2.TabIndex = 280;
            this.checkBox2.Text = "Valid";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoCheck = false;
            this.checkBox1.AutoSize = true;
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "CaCertInTrustedRootsStore", true));
            this.checkBox1.Location = new System.Drawing.Point(289, 133);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(49, 17);
            this.checkBox1.TabIndex = 279;
            this.checkBox1.Text = "Valid";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // btAdvTlsRefresh
            // 
            this.btAdvTlsRefresh.Location = new System.Drawing.Point(410, 187);
            this.btAdvTlsRefresh.Name = "btAdvTlsRefresh";
            this.btAdvTlsRefresh.Size = new System.Drawing.Size(64, 23);
            this.btAdvTlsRefresh.TabIndex = 278;
            this.btAdvTlsRefresh.Text = "Refresh";
            this.btAdvTlsRefresh.UseVisualStyleBackColor = true;
            this.btAdvTlsRefresh.Click += new System.EventHandler(this.btAdvTlsRefresh_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(480, 24);
            this.label2.TabIndex = 250;
            this.label2.Text = "   Overview:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox7
            // 
            this.checkBox7.AutoCheck = false;
            this.checkBox7.AutoSize = true;
            this.checkBox7.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerCrt", true));
            this.checkBox7.Location = new System.Drawing.Point(167, 134);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new System.Drawing.Size(48, 17);
            this.checkBox7.TabIndex = 277;
            this.checkBox7.Text = "CRT";
            this.checkBox7.UseVisualStyleBackColor = true;
            // 
            // checkBox9
            // 
            this.checkBox9.AutoSize = true;
            this.checkBox9.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tlsBrasaTecBindingSource, "BrasaTecCustomTlsConfig", true));
            this.checkBox9.Location = new System.Drawing.Point(16, 36);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new System.Drawing.Size(148, 17);
            this.checkBox9.TabIndex = 251;
            this.checkBox9.Text = "Manual TLS configuration";
            this.checkBox9.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label7.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(0, 70);
            this.label7.Margin = new System.Windows.Forms.Padding(0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(243, 24);
            this.label7.TabIndex = 252;
            this.label7.Text = "   Has TLS Certificate Files:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox10
            // 
            this.checkBox10.AutoCheck = false;
            this.checkBox10.AutoSize = true;
            this.checkBox10.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasCAPfx", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox10.Location = new System.Drawing.Point(60, 105);
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.Size = new System.Drawing.Size(46, 17);
            this.checkBox10.TabIndex = 253;
            this.checkBox10.Text = "PFX";
            this.checkBox10.UseVisualStyleBackColor = true;
            // 
            // checkBox18
            // 
            this.checkBox18.AutoCheck = false;
            this.checkBox18.AutoSize = true;
            this.checkBox18.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerPfx", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox18.Location = new System.Drawing.Point(60, 134);
            this.checkBox18.Name = "checkBox18";
            this.checkBox18.Size = new System.Drawing.Size(46, 17);
            this.checkBox18.TabIndex = 254;
            this.checkBox18.Text = "PFX";
            this.checkBox18.UseVisualStyleBackColor = true;
            // 
            // checkBox19
            // 
            this.checkBox19.AutoCheck = false;
            this.checkBox19.AutoSize = true;
            this.checkBox19.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "CaCertInTrustedRootsStore", true));
            this.checkBox19.Location = new System.Drawing.Point(289, 105);
            this.checkBox19.Name = "checkBox19";
            this.checkBox19.Size = new System.Drawing.Size(62, 17);
            this.checkBox19.TabIndex = 273;
            this.checkBox19.Text = "Trusted";
            this.checkBox19.UseVisualStyleBackColor = true;
            // 
            // checkBox20
            // 
            this.checkBox20.AutoCheck = false;
            this.checkBox20.AutoSize = true;
            this.checkBox20.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasClientPfx", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox20.Location = new System.Drawing.Point(60, 162);
            this.checkBox20.Name = "checkBox20";
            this.checkBox20.Size = new System.Drawing.Size(46, 17);
            this.checkBox20.TabIndex = 255;
            this.checkBox20.Text = "PFX";
            this.checkBox20.UseVisualStyleBackColor = true;
            // 
            // checkBox21
            // 
            this.checkBox21.AutoCheck = false;
            this.checkBox21.AutoSize = true;
            this.checkBox21.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "CaCertInMyStore", true));
            this.checkBox21.Location = new System.Drawing.Point(221, 105);
            this.checkBox21.Name = "checkBox21";
            this.checkBox21.Size = new System.Drawing.Size(63, 17);
            this.checkBox21.TabIndex = 256;
            this.checkBox21.Text = "In Store";
            this.checkBox21.UseVisualStyleBackColor = true;
            // 
            // checkBox22
            // 
            this.checkBox22.AutoCheck = false;
            this.checkBox22.AutoSize = true;
            this.checkBox22.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "ServerCertInMyStore", true));
            this.checkBox22.Location = new System.Drawing.Point(221, 133);
            this.checkBox22.Name = "checkBox22";
            this.checkBox22.Size = new System.Drawing.Size(63, 17);
            this.checkBox22.TabIndex = 257;
            this.checkBox22.Text = "In Store";
            this.checkBox22.UseVisualStyleBackColor = true;
            // 
            // checkBox23
            // 
            this.checkBox23.AutoCheck = false;
            this.checkBox23.AutoSize = true;
            this.checkBox23.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "ClientCertInMyStore", true));
            this.checkBox23.Location = new System.Drawing.Point(221, 159);
            this.checkBox23.Name = "checkBox23";
            this.checkBox23.Size = new System.Drawing.Size(63, 17);
            this.checkBox23.TabIndex = 258;
            this.checkBox23.Text = "In Store";
            this.checkBox23.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label10.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(243, 70);
            this.label10.Margin = new System.Windows.Forms.Padding(0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(237, 24);
            this.label10.TabIndex = 259;
            this.label10.Text = "   Certificate Store";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(30, 106);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(24, 13);
            this.label11.TabIndex = 260;
            this.label11.Text = "CA:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(13, 135);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(41, 13);
            this.label12.TabIndex = 261;
            this.label12.Text = "Server:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(18, 163);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(36, 13);
            this.label13.TabIndex = 262;
            this.label13.Text = "Client:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox24
            // 
            this.checkBox24.AutoCheck = false;
            this.checkBox24.AutoSize = true;
            this.checkBox24.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasCAPem", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox24.Location = new System.Drawing.Point(112, 105);
            this.checkBox24.Name = "checkBox24";
            this.checkBox24.Size = new System.Drawing.Size(49, 17);
            this.checkBox24.TabIndex = 263;
            this.checkBox24.Text = "PEM";
            this.checkBox24.UseVisualStyleBackColor = true;
            // 
            // checkBox25
            // 
            this.checkBox25.AutoCheck = false;
            this.checkBox25.AutoSize = true;
            this.checkBox25.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerPem", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox25.Location = new System.Drawing.Point(112, 134);
            this.checkBox25.Name = "checkBox25";
            this.checkBox25.Size = new System.Drawing.Size(49, 17);
            this.checkBox25.TabIndex = 264;
            this.checkBox25.Text = "PEM";
            this.checkBox25.UseVisualStyleBackColor = true;
            // 
            // checkBox26
            // 
            this.checkBox26.AutoCheck = false;
            this.checkBox26.AutoSize = true;
            this.checkBox26.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasClientPem", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox26.Location = new System.Drawing.Point(112, 162);
            this.checkBox26.Name = "checkBox26";
            this.checkBox26.Size = new System.Drawing.Size(49, 17);
            this.checkBox26.TabIndex = 265;
            this.checkBox26.Text = "PEM";
            this.checkBox26.UseVisualStyleBackColor = true;
            // 
            // checkBox27
            // 
            this.checkBox27.AutoCheck = false;
            this.checkBox27.AutoSize = true;
            this.checkBox27.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasCACrt", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox27.Location = new System.Drawing.Point(167, 105);
            this.checkBox27.Name = "checkBox27";
            this.checkBox27.Size = new System.Drawing.Size(48, 17);
            this.checkBox27.TabIndex = 266;
            this.checkBox27.Text = "CRT";
            this.checkBox27.UseVisualStyleBackColor = true;
            // 
            // btAdvInstallCa
            // 
            this.btAdvInstallCa.Location = new System.Drawing.Point(410, 101);
            this.btAdvInstallCa.Name = "btAdvInstallCa";
            this.btAdvInstallCa.Size = new System.Drawing.Size(64, 23);
            this.btAdvInstallCa.TabIndex = 267;
            this.btAdvInstallCa.Text = "Install";
            this.btAdvInstallCa.UseVisualStyleBackColor = true;
            this.btAdvInstallCa.Click += new System.EventHandler(this.btAdvInstallCa_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(351, 32);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(123, 23);
            this.button4.TabIndex = 248;
            this.button4.Text = "Certificate Manager";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.btCertificateManager_Click);
            // 
            // btAdvInstallServer
            // 
            this.btAdvInstallServer.Location = new System.Drawing.Point(410, 130);
            this.btAdvInstallServer.Name = "btAdvInstallServer";
            this.btAdvInstallServer.Size = new System.Drawing.Size(64, 23);
            this.btAdvInstallServer.TabIndex = 268;
            this.btAdvInstallServer.Text = "Install";
            this.btAdvInstallServer.UseVisualStyleBackColor = true;
            this.btAdvInstallServer.Click += new System.EventHandler(this.btAdvInstallServer_Click);
            // 
            // btCreateNewCerts
            // 
            this.btCreateNewCerts.Location = new System.Drawing.Point(175, 32);
            this.btCreateNewCerts.Name = "btCreateNewCerts";
            this.btCreateNewCerts.Size = new System.Drawing.Size(170, 23);
            this.btCreateNewCerts.TabIndex = 249;
            this.btCreateNewCerts.Text = "New CA, Server && Client Certs";
            this.btCreateNewCerts.UseVisualStyleBackColor = true;
            this.btCreateNewCerts.Click += new System.EventHandler(this.btCreateNewCerts_Click_1);
            // 
            // btAdvInstallClient
            // 
            this.btAdvInstallClient.Location = new System.Drawing.Point(410, 158);
            this.btAdvInstallClient.Name = "btAdvInstallClient";
            this.btAdvInstallClient.Size = new System.Drawing.Size(64, 23);
            this.btAdvInstallClient.TabIndex = 269;
            this.btAdvInstallClient.Text = "Install";
            this.btAdvInstallClient.UseVisualStyleBackColor = true;
            this.btAdvInstallClient.Click += new System.EventHandler(this.btAdvInstallClient_Click);
            // 
            // button8
            // 
            this.button8.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.tLSBindingSource, "MissingSomeRequiredCerts", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.button8.Location = new System.Drawing.Point(61, 189);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(158, 23);
            this.button8.TabIndex = 270;
            this.button8.Text = "Create PEM/CRT from PFX";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.btCreatePemCrtFromPfx_Click);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(490, 24);
            this.label3.TabIndex = 249;
            this.label3.Text = "   Certificates:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(981, 507);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.tbLog);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btEditJadeIni);
            this.Controls.Add(this.lblTlsTest);
            this.Controls.Add(this.btEditJadeSslConfigIni);
            this.Controls.Add(this.cbTlsTestOkClientToRap);
            this.Controls.Add(this.btTlsTestThinClient);
            this.Controls.Add(this.lblTLSSettings2020DefaultValue);
            this.Controls.Add(this.cbTlsTestOkJadeHttp);
            this.Controls.Add(this.btTlsTestAll);
            this.Controls.Add(this.cbTlsTestOkSDS);
            this.Controls.Add(this.btTlsTestSDS);
            this.Controls.Add(this.cbTLSReqClientCertJadClient);
            this.Controls.Add(this.cbTlsTestOkThinClient);
            this.Controls.Add(this.btTLSEditClientToRap);
            this.Controls.Add(this.btTlsTestJadeHttpToClient);
            this.Controls.Add(this.cbTLSEnabledThinClient);
            this.Controls.Add(this.btTlsTestClientToRap);
            this.Controls.Add(this.lblTLSSettings2020Default);
            this.Controls.Add(this.cbTLSReqClientCertJadeHttp);
            this.Controls.Add(this.cbJadeTlsJadClient);
            this.Controls.Add(this.lblTLSSettings2020Client);
            this.Controls.Add(this.cbTLSEnabledSDS);
            this.Controls.Add(this.lblTLSSettings2020JadeHttp);
            this.Controls.Add(this.btTLSEditSDS);
            this.Controls.Add(this.cbTLSReqClientCertSDS);
            this.Controls.Add(this.cbJadeTlsJadeHttp);
            this.Controls.Add(this.btTLSEditJadeHttpToClient);
            this.Controls.Add(this.cbTLSEnabledJadClient);
            this.Controls.Add(this.lblTLSSettings2020SDS);
            this.Controls.Add(this.cbJadeTlsSDS);
            this.Controls.Add(this.cbTLSReqClientCertThinClient);
            this.Controls.Add(this.cbTLSEnabledJadehttp);
            this.Controls.Add(this.lblTLSEnabledSettings);
            this.Controls.Add(this.lblTLSSettings2020);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TLS configuration";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.jadeSslBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tLSBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlsBrasaTecBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uIUpdateBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusServerFormUpdateBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsServiceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.journalBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDSBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tLSThinBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkServerBindingSource)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tpStandard.ResumeLayout(false);
            this.tpStandard.PerformLayout();
            this.tpAdvanced.ResumeLayout(false);
            this.tpAdvanced.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer timerStatus;

        private System.Windows.Forms.BindingSource serverBindingSource;

        private System.Windows.Forms.BindingSource settingsServiceBindingSource;
        private System.Windows.Forms.BindingSource journalBindingSource;
        private System.Windows.Forms.BindingSource networkBindingSource;
        private System.Windows.Forms.BindingSource statusBindingSource;
        private System.Windows.Forms.BindingSource sDSBindingSource;
        private System.Windows.Forms.BindingSource uIUpdateBindingSource;
        private System.Windows.Forms.BindingSource memoryBindingSource;
        private System.Windows.Forms.BindingSource networkServerBindingSource;
        private BindingSource statusServerFormUpdateBindingSource;
        private Label lblTLSSettings2020DefaultValue;
        private Label lblTLSSettings2020Default;
        private ComboBox cbJadeTlsSDS;
        private Label lblTLSSettings2020SDS;
        private ComboBox cbJadeTlsJadeHttp;
        private Label lblTLSSettings2020JadeHttp;
        private Button btTLSEditSDS;
        private Button btTLSEditJadeHttpToClient;
        private BindingSource jadeSslBindingSource;
        private Button btTLSEditClientToRap;
        private ComboBox cbJadeTlsJadClient;
        private Label lblTLSSettings2020Client;
        private Button btCertificateManager;
        private CheckBox cbTLSReqClientCertJadClient;
        private CheckBox cbTLSEnabledThinClient;
        private CheckBox cbTLSReqClientCertJadeHttp;
        private CheckBox cbTLSEnabledSDS;
        private CheckBox cbTLSReqClientCertSDS;
        private CheckBox cbTLSEnabledJadClient;
        private CheckBox cbTLSReqClientCertThinClient;
        private CheckBox cbTLSEnabledJadehttp;
        private CheckBox cbTlsTestOkClientToRap;
        private Button btTlsTestThinClient;
        private CheckBox cbTlsTestOkJadeHttp;
        private Button btTlsTestAll;
        private CheckBox cbTlsTestOkSDS;
        private Button btTlsTestSDS;
        private CheckBox cbTlsTestOkThinClient;
        private Button btTlsTestJadeHttpToClient;
        private Button btTlsTestClientToRap;
        private Label lblTlsTest;
        private BindingSource tLSThinBindingSource;
        private Button btEditJadeSslConfigIni;
        private Button btCreatePEMCRTfromPFX;
        private Button btInstallServer;
        private BindingSource tLSBindingSource;
        private CheckBox checkBox3;
        private Label label75;
        private Label label77;
        private CheckBox checkBox15;
        private CheckBox checkBox12;
        private Label label78;
        private CheckBox cbManualTlsConfig;
        private Label label79;
        private Label lblTLSEnabledSettings;
        private Label lblTLSSettings2020;
        private Button btEditJadeIni;
        private Label label1;
        private TextBox tbLog;
        private Button btCreateNewServerCert;
        private CheckBox checkBox6;
        private TabControl tabControl1;
        private TabPage tpStandard;
        private TabPage tpAdvanced;
        private Label label2;
        private CheckBox checkBox7;
        private CheckBox checkBox9;
        private Label label7;
        private CheckBox checkBox10;
        private CheckBox checkBox18;
        private CheckBox checkBox19;
        private CheckBox checkBox20;
        private CheckBox checkBox21;
        private CheckBox checkBox22;
        private CheckBox checkBox23;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private CheckBox checkBox24;
        private CheckBox checkBox25;
        private CheckBox checkBox26;
        private CheckBox checkBox27;
        private Button btAdvInstallCa;
        private Button button4;
        private Button btAdvInstallServer;
        private Button btCreateNewCerts;
        private Button btAdvInstallClient;
        private Button button8;
        private Label label3;
        private Button btTlsRefresh;
        private Button btAdvTlsRefresh;
        private BindingSource tlsBrasaTecBindingSource;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private CheckBox checkBox4;
        private Button btViewCertServerOnly;
        private Button btViewCertClient;
        private Button btViewCertServer;
        private Button btViewCertCA;
    }
}
