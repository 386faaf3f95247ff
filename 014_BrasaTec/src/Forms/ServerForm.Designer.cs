namespace BrasaTec.Forms
{
    partial class ServerForm
    {
        private System.ComponentModel.IContainer components = null;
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
            this.components = new System.ComponentModel.Container();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.tabService = new System.Windows.Forms.TabPage();
            this.tabNetwork = new System.Windows.Forms.TabPage();
            this.tabMemory = new System.Windows.Forms.TabPage();
            this.tabJournal = new System.Windows.Forms.TabPage();
            this.tabSds = new System.Windows.Forms.TabPage();
            this.tabTls = new System.Windows.Forms.TabPage();
            this.tabConfig = new System.Windows.Forms.TabPage();
            this.grpJadeSsl = new System.Windows.Forms.GroupBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblBasePathCaption = new System.Windows.Forms.Label();
            this.lblBasePath = new System.Windows.Forms.Label();
            this.lblJadeVersionCaption = new System.Windows.Forms.Label();
            this.lblJadeVersion = new System.Windows.Forms.Label();
            this.lblLicencesCaption = new System.Windows.Forms.Label();
            this.lblLicences = new System.Windows.Forms.Label();
            this.lblServiceCaption = new System.Windows.Forms.Label();
            this.lblServiceName = new System.Windows.Forms.Label();
            this.lblServiceStatus = new System.Windows.Forms.Label();
            this.btInstallService = new System.Windows.Forms.Button();
            this.btStartService = new System.Windows.Forms.Button();
            this.btStopService = new System.Windows.Forms.Button();
            this.btUninstallService = new System.Windows.Forms.Button();
            this.cbNoScheduledTasks = new System.Windows.Forms.CheckBox();
            this.btSetup = new System.Windows.Forms.Button();
            this.btRestore = new System.Windows.Forms.Button();
            this.btRegistration = new System.Windows.Forms.Button();
            this.btRunSingleUser = new System.Windows.Forms.Button();
            this.btAbout = new System.Windows.Forms.Button();
            this.lblStartMode = new System.Windows.Forms.Label();
            this.cbStartMode = new System.Windows.Forms.ComboBox();
            this.lblRunAs = new System.Windows.Forms.Label();
            this.cbRunAs = new System.Windows.Forms.ComboBox();
            this.lblLogonName = new System.Windows.Forms.Label();
            this.tbLogonName = new System.Windows.Forms.TextBox();
            this.lblLogonPassword = new System.Windows.Forms.Label();
            this.tbLogonPassword = new System.Windows.Forms.TextBox();
            this.btServiceSave = new System.Windows.Forms.Button();
            this.lblPort = new System.Windows.Forms.Label();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.lblAppServers = new System.Windows.Forms.Label();
            this.tbAppServers = new System.Windows.Forms.TextBox();
            this.cbConnectionBalancing = new System.Windows.Forms.CheckBox();
            this.lblConnectionBalanceAppServer = new System.Windows.Forms.Label();
            this.tbConnectionBalanceAppServer = new System.Windows.Forms.TextBox();
            this.btNetworkSave = new System.Windows.Forms.Button();
            this.lblDiskCache = new System.Windows.Forms.Label();
            this.cbDiskCache = new System.Windows.Forms.ComboBox();
            this.lblMethodCache = new System.Windows.Forms.Label();
            this.tbMethodCache = new System.Windows.Forms.TextBox();
            this.lblStringPool = new System.Windows.Forms.Label();
            this.tbStringPool = new System.Windows.Forms.TextBox();
            this.lblObjectCacheDBServer = new System.Windows.Forms.Label();
            this.tbObjectCacheDBServer = new System.Windows.Forms.TextBox();
            this.lblTransientCacheDBServer = new System.Windows.Forms.Label();
            this.tbTransientCacheDBServer = new System.Windows.Forms.TextBox();
            this.lblAppServerTotalMemoryCaption = new System.Windows.Forms.Label();
            this.lblAppServerTotalMemory = new System.Windows.Forms.Label();
            this.lblJournalRootCaption = new System.Windows.Forms.Label();
            this.lblJournalRoot = new System.Windows.Forms.Label();
            this.lblJournalMaxSize = new System.Windows.Forms.Label();
            this.tbJournalMaxSize = new System.Windows.Forms.TextBox();
            this.lblJournalCloseAction = new System.Windows.Forms.Label();
            this.tbJournalCloseAction = new System.Windows.Forms.TextBox();
            this.lblJournalSwitchInterval = new System.Windows.Forms.Label();
            this.tbJournalSwitchInterval = new System.Windows.Forms.TextBox();
            this.lblWeeksToKeepJournals = new System.Windows.Forms.Label();
            this.nudWeeksToKeepJournals = new System.Windows.Forms.NumericUpDown();
            this.lblDatabaseRoleCaption = new System.Windows.Forms.Label();
            this.lblDatabaseRole = new System.Windows.Forms.Label();
            this.lblMyNameCaption = new System.Windows.Forms.Label();
            this.lblMyName = new System.Windows.Forms.Label();
            this.lblPrimaryNameCaption = new System.Windows.Forms.Label();
            this.lblPrimaryName = new System.Windows.Forms.Label();
            this.lblSyncModeCaption = new System.Windows.Forms.Label();
            this.lblSyncMode = new System.Windows.Forms.Label();
            this.cbTlsEnabled = new System.Windows.Forms.CheckBox();
            this.cbTlsRemoteVerify = new System.Windows.Forms.CheckBox();
            this.cbManualTlsConfig = new System.Windows.Forms.CheckBox();
            this.cbHasServerPem = new System.Windows.Forms.CheckBox();
            this.cbHasServerPfx = new System.Windows.Forms.CheckBox();
            this.cbServerPemContainsKey = new System.Windows.Forms.CheckBox();
            this.btCreateCerts = new System.Windows.Forms.Button();
            this.btTlsCheck = new System.Windows.Forms.Button();
            this.btEditJadeIni = new System.Windows.Forms.Button();
            this.btEditBrasaTecIni = new System.Windows.Forms.Button();
            this.btEditJadeSslConfigIni = new System.Windows.Forms.Button();
            this.btEditJadeWebXml = new System.Windows.Forms.Button();
            this.btEditJadeOdbcXml = new System.Windows.Forms.Button();
            this.lblJadeTlsSDS = new System.Windows.Forms.Label();
            this.cbJadeTlsSDS = new System.Windows.Forms.ComboBox();
            this.btTLSEditSDS = new System.Windows.Forms.Button();
            this.lblJadeTlsJadeHttp = new System.Windows.Forms.Label();
            this.cbJadeTlsJadeHttp = new System.Windows.Forms.ComboBox();
            this.btTLSEditJadeHttpToClient = new System.Windows.Forms.Button();
            this.lblJadeTlsJadClient = new System.Windows.Forms.Label();
            this.cbJadeTlsJadClient = new System.Windows.Forms.ComboBox();
            this.btTLSEditClientToRap = new System.Windows.Forms.Button();
            this.serverBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.memoryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.journalBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.sDSBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tLSBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tlsBrasaTecBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.jadeSslBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.statusBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.uIUpdateBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.serviceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.timerStatus = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.serverBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.journalBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDSBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tLSBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlsBrasaTecBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.jadeSslBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uIUpdateBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWeeksToKeepJournals)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabService.SuspendLayout();
            this.tabNetwork.SuspendLayout();
            this.tabMemory.SuspendLayout();
            this.tabJournal.SuspendLayout();
            this.tabSds.SuspendLayout();
            this.tabTls.SuspendLayout();
            this.tabConfig.SuspendLayout();
            this.grpJadeSsl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabService);
            this.tabControl.Controls.Add(this.tabNetwork);
            this.tabControl.Controls.Add(this.tabMemory);
            this.tabControl.Controls.Add(this.tabJournal);
            this.tabControl.Controls.Add(this.tabSds);
            this.tabControl.Controls.Add(this.tabTls);
            this.tabControl.Controls.Add(this.tabConfig);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(600, 330);
            this.tabControl.TabIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.lblTitle);
            this.tabGeneral.Controls.Add(this.lblBasePathCaption);
            this.tabGeneral.Controls.Add(this.lblBasePath);
            this.tabGeneral.Controls.Add(this.lblJadeVersionCaption);
            this.tabGeneral.Controls.Add(this.lblJadeVersion);
            this.tabGeneral.Controls.Add(this.lblLicencesCaption);
            this.tabGeneral.Controls.Add(this.lblLicences);
            this.tabGeneral.Controls.Add(this.lblServiceCaption);
            this.tabGeneral.Controls.Add(this.lblServiceName);
            this.tabGeneral.Controls.Add(this.lblServiceStatus);
            this.tabGeneral.Controls.Add(this.btInstallService);
            this.tabGeneral.Controls.Add(this.btStartService);
            this.tabGeneral.Controls.Add(this.btStopService);
            this.tabGeneral.Controls.Add(this.btUninstallService);
            this.tabGeneral.Controls.Add(this.cbNoScheduledTasks);
            this.tabGeneral.Controls.Add(this.btSetup);
            this.tabGeneral.Controls.Add(this.btRestore);
            this.tabGeneral.Controls.Add(this.btRegistration);
            this.tabGeneral.Controls.Add(this.btRunSingleUser);
            this.tabGeneral.Controls.Add(this.btAbout);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(592, 304);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // tabService
            // 
            this.tabService.Controls.Add(this.lblStartMode);
            this.tabService.Controls.Add(this.cbStartMode);
            this.tabService.Controls.Add(this.lblRunAs);
            this.tabService.Controls.Add(this.cbRunAs);
            this.tabService.Controls.Add(this.lblLogonName);
            this.tabService.Controls.Add(this.tbLogonName);
            this.tabService.Controls.Add(this.lblLogonPassword);
            this.tabService.Controls.Add(this.tbLogonPassword);
            this.tabService.Controls.Add(this.btServiceSave);
            this.tabService.Location = new System.Drawing.Point(4, 22);
            this.tabService.Name = "tabService";
            this.tabService.Padding = new System.Windows.Forms.Padding(3);
            this.tabService.Size = new System.Drawing.Size(592, 304);
            this.tabService.TabIndex = 1;
            this.tabService.Text = "Service";
            this.tabService.UseVisualStyleBackColor = true;
            // 
            // tabNetwork
            // 
            this.tabNetwork.Controls.Add(this.lblPort);
            this.tabNetwork.Controls.Add(this.tbPort);
            this.tabNetwork.Controls.Add(this.lblAppServers);
            this.tabNetwork.Controls.Add(this.tbAppServers);
            this.tabNetwork.Controls.Add(this.cbConnectionBalancing);
            this.tabNetwork.Controls.Add(this.lblConnectionBalanceAppServer);
            this.tabNetwork.Controls.Add(this.tbConnectionBalanceAppServer);
            this.tabNetwork.Controls.Add(this.btNetworkSave);
            this.tabNetwork.Location = new System.Drawing.Point(4, 22);
            this.tabNetwork.Name = "tabNetwork";
            this.tabNetwork.Padding = new System.Windows.Forms.Padding(3);
            this.tabNetwork.Size = new System.Drawing.Size(592, 304);
            this.tabNetwork.TabIndex = 2;
            this.tabNetwork.Text = "Network";
            this.tabNetwork.UseVisualStyleBackColor = true;
            // 
            // tabMemory
            // 
            this.tabMemory.Controls.Add(this.lblDiskCache);
            this.tabMemory.Controls.Add(this.cbDiskCache);
            this.tabMemory.Controls.Add(this.lblMethodCache);
            this.tabMemory.Controls.Add(this.tbMethodCache);
            this.tabMemory.Controls.Add(this.lblStringPool);
            this.tabMemory.Controls.Add(this.tbStringPool);
            this.tabMemory.Controls.Add(this.lblObjectCacheDBServer);
            this.tabMemory.Controls.Add(this.tbObjectCacheDBServer);
            this.tabMemory.Controls.Add(this.lblTransientCacheDBServer);
            this.tabMemory.Controls.Add(this.tbTransientCacheDBServer);
            this.tabMemory.Controls.Add(this.lblAppServerTotalMemoryCaption);
            this.tabMemory.Controls.Add(this.lblAppServerTotalMemory);
            this.tabMemory.Location = new System.Drawing.Point(4, 22);
            this.tabMemory.Name = "tabMemory";
            this.tabMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabMemory.Size = new System.Drawing.Size(592, 304);
            this.tabMemory.TabIndex = 3;
            this.tabMemory.Text = "Memory";
            this.tabMemory.UseVisualStyleBackColor = true;
            // 
            // tabJournal
            // 
            this.tabJournal.Controls.Add(this.lblJournalRootCaption);
            this.tabJournal.Controls.Add(this.lblJournalRoot);
            this.tabJournal.Controls.Add(this.lblJournalMaxSize);
            this.tabJournal.Controls.Add(this.tbJournalMaxSize);
            this.tabJournal.Controls.Add(this.lblJournalCloseAction);
            this.tabJournal.Controls.Add(this.tbJournalCloseAction);
            this.tabJournal.Controls.Add(this.lblJournalSwitchInterval);
            this.tabJournal.Controls.Add(this.tbJournalSwitchInterval);
            this.tabJournal.Controls.Add(this.lblWeeksToKeepJournals);
            this.tabJournal.Controls.Add(this.nudWeeksToKeepJournals);
            this.tabJournal.Location = new System.Drawing.Point(4, 22);
            this.tabJournal.Name = "tabJournal";
            this.tabJournal.Padding = new System.Windows.Forms.Padding(3);
            this.tabJournal.Size = new System.Drawing.Size(592, 304);
            this.tabJournal.TabIndex = 4;
            this.tabJournal.Text = "Journal";
            this.tabJournal.UseVisualStyleBackColor = true;
            // 
            // tabSds
            // 
            this.tabSds.Controls.Add(this.lblDatabaseRoleCaption);
            this.tabSds.Controls.Add(this.lblDatabaseRole);
            this.tabSds.Controls.Add(this.lblMyNameCaption);
            this.tabSds.Controls.Add(this.lblMyName);
            this.tabSds.Controls.Add(this.lblPrimaryNameCaption);
            this.tabSds.Controls.Add(this.lblPrimaryName);
            this.tabSds.Controls.Add(this.lblSyncModeCaption);
            this.tabSds.Controls.Add(this.lblSyncMode);
            this.tabSds.Location = new System.Drawing.Point(4, 22);
            this.tabSds.Name = "tabSds";
            this.tabSds.Padding = new System.Windows.Forms.Padding(3);
            this.tabSds.Size = new System.Drawing.Size(592, 304);
            this.tabSds.TabIndex = 5;
            this.tabSds.Text = "SDS";
            this.tabSds.UseVisualStyleBackColor = true;
            // 
            // tabTls
            // 
            this.tabTls.Controls.Add(this.cbTlsEnabled);
            this.tabTls.Controls.Add(this.cbTlsRemoteVerify);
            this.tabTls.Controls.Add(this.cbManualTlsConfig);
            this.tabTls.Controls.Add(this.cbHasServerPem);
            this.tabTls.Controls.Add(this.cbHasServerPfx);
            this.tabTls.Controls.Add(this.cbServerPemContainsKey);
            this.tabTls.Controls.Add(this.btCreateCerts);
            this.tabTls.Controls.Add(this.btTlsCheck);
            this.tabTls.Controls.Add(this.grpJadeSsl);
            this.tabTls.Location = new System.Drawing.Point(4, 22);
            this.tabTls.Name = "tabTls";
            this.tabTls.Padding = new System.Windows.Forms.Padding(3);
            this.tabTls.Size = new System.Drawing.Size(592, 304);
            this.tabTls.TabIndex = 6;
            this.tabTls.Text = "TLS";
            this.tabTls.UseVisualStyleBackColor = true;
            // 
            // tabConfig
            // 
            this.tabConfig.Controls.Add(this.btEditJadeIni);
            this.tabConfig.Controls.Add(this.btEditBrasaTecIni);
            this.tabConfig.Controls.Add(this.btEditJadeSslConfigIni);
            this.tabConfig.Controls.Add(this.btEditJadeWebXml);
            this.tabConfig.Controls.Add(this.btEditJadeOdbcXml);
            this.tabConfig.Location = new System.Drawing.Point(4, 22);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.Padding = new System.Windows.Forms.Padding(3);
            this.tabConfig.Size = new System.Drawing.Size(592, 304);
            this.tabConfig.TabIndex = 7;
            this.tabConfig.Text = "Config";
            this.tabConfig.UseVisualStyleBackColor = true;
            // 
            // grpJadeSsl
            // 
            this.grpJadeSsl.Controls.Add(this.lblJadeTlsSDS);
            this.grpJadeSsl.Controls.Add(this.cbJadeTlsSDS);
            this.grpJadeSsl.Controls.Add(this.btTLSEditSDS);
            this.grpJadeSsl.Controls.Add(this.lblJadeTlsJadeHttp);
            this.grpJadeSsl.Controls.Add(this.cbJadeTlsJadeHttp);
            this.grpJadeSsl.Controls.Add(this.btTLSEditJadeHttpToClient);
            this.grpJadeSsl.Controls.Add(this.lblJadeTlsJadClient);
            this.grpJadeSsl.Controls.Add(this.cbJadeTlsJadClient);
            this.grpJadeSsl.Controls.Add(this.btTLSEditClientToRap);
            this.grpJadeSsl.Location = new System.Drawing.Point(12, 132);
            this.grpJadeSsl.Name = "grpJadeSsl";
            this.grpJadeSsl.Size = new System.Drawing.Size(450, 110);
            this.grpJadeSsl.TabIndex = 20;
            this.grpJadeSsl.TabStop = false;
            this.grpJadeSsl.Text = "Connection TLS (jadesslconfig.ini)";
            // 
            // lblTitle
            // 
            this.lblTitle.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serverBindingSource, "Title", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblTitle.Location = new System.Drawing.Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(500, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "";
            // 
            // lblBasePathCaption
            // 
            this.lblBasePathCaption.Location = new System.Drawing.Point(12, 40);
            this.lblBasePathCaption.Name = "lblBasePathCaption";
            this.lblBasePathCaption.Size = new System.Drawing.Size(130, 20);
            this.lblBasePathCaption.TabIndex = 1;
            this.lblBasePathCaption.Text = "Folder:";
            // 
            // lblBasePath
            // 
            this.lblBasePath.Location = new System.Drawing.Point(150, 40);
            this.lblBasePath.Name = "lblBasePath";
            this.lblBasePath.Size = new System.Drawing.Size(420, 20);
            this.lblBasePath.TabIndex = 2;
            this.lblBasePath.Text = "";
            // 
            // lblJadeVersionCaption
            // 
            this.lblJadeVersionCaption.Location = new System.Drawing.Point(12, 64);
            this.lblJadeVersionCaption.Name = "lblJadeVersionCaption";
            this.lblJadeVersionCaption.Size = new System.Drawing.Size(130, 20);
            this.lblJadeVersionCaption.TabIndex = 3;
            this.lblJadeVersionCaption.Text = "JADE version:";
            // 
            // lblJadeVersion
            // 
            this.lblJadeVersion.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusBindingSource, "JadeVersionString", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblJadeVersion.Location = new System.Drawing.Point(150, 64);
            this.lblJadeVersion.Name = "lblJadeVersion";
            this.lblJadeVersion.Size = new System.Drawing.Size(200, 20);
            this.lblJadeVersion.TabIndex = 4;
            this.lblJadeVersion.Text = "";
            // 
            // lblLicencesCaption
            // 
            this.lblLicencesCaption.Location = new System.Drawing.Point(12, 88);
            this.lblLicencesCaption.Name = "lblLicencesCaption";
            this.lblLicencesCaption.Size = new System.Drawing.Size(130, 20);
            this.lblLicencesCaption.TabIndex = 5;
            this.lblLicencesCaption.Text = "Licences:";
            // 
            // lblLicences
            // 
            this.lblLicences.Location = new System.Drawing.Point(150, 88);
            this.lblLicences.Name = "lblLicences";
            this.lblLicences.Size = new System.Drawing.Size(300, 20);
            this.lblLicences.TabIndex = 6;
            this.lblLicences.Text = "";
            // 
            // lblServiceCaption
            // 
            this.lblServiceCaption.Location = new System.Drawing.Point(12, 112);
            this.lblServiceCaption.Name = "lblServiceCaption";
            this.lblServiceCaption.Size = new System.Drawing.Size(130, 20);
            this.lblServiceCaption.TabIndex = 7;
            this.lblServiceCaption.Text = "Service:";
            // 
            // lblServiceName
            // 
            this.lblServiceName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serverBindingSource, "NodeName", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblServiceName.Location = new System.Drawing.Point(150, 112);
            this.lblServiceName.Name = "lblServiceName";
            this.lblServiceName.Size = new System.Drawing.Size(160, 20);
            this.lblServiceName.TabIndex = 8;
            this.lblServiceName.Text = "";
            // 
            // lblServiceStatus
            // 
            this.lblServiceStatus.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusBindingSource, "ServiceStatusString", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblServiceStatus.Location = new System.Drawing.Point(320, 112);
            this.lblServiceStatus.Name = "lblServiceStatus";
            this.lblServiceStatus.Size = new System.Drawing.Size(200, 20);
            this.lblServiceStatus.TabIndex = 9;
            this.lblServiceStatus.Text = "";
            // 
            // btInstallService
            // 
            this.btInstallService.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.statusBindingSource, "ServiceNotInstalled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btInstallService.Location = new System.Drawing.Point(12, 140);
            this.btInstallService.Name = "btInstallService";
            this.btInstallService.Size = new System.Drawing.Size(130, 25);
            this.btInstallService.TabIndex = 10;
            this.btInstallService.Text = "Install Service";
            this.btInstallService.UseVisualStyleBackColor = true;
            this.btInstallService.Click += new System.EventHandler(this.btInstallService_Click);
            // 
            // btStartService
            // 
            this.btStartService.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.statusBindingSource, "ServiceCanStart", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btStartService.Location = new System.Drawing.Point(150, 140);
            this.btStartService.Name = "btStartService";
            this.btStartService.Size = new System.Drawing.Size(130, 25);
            this.btStartService.TabIndex = 11;
            this.btStartService.Text = "Start Service";
            this.btStartService.UseVisualStyleBackColor = true;
            this.btStartService.Click += new System.EventHandler(this.btStartService_Click);
            // 
            // btStopService
            // 
            this.btStopService.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.statusBindingSource, "ServiceRunning", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btStopService.Location = new System.Drawing.Point(288, 140);
            this.btStopService.Name = "btStopService";
            this.btStopService.Size = new System.Drawing.Size(130, 25);
            this.btStopService.TabIndex = 12;
            this.btStopService.Text = "Stop Service";
            this.btStopService.UseVisualStyleBackColor = true;
            this.btStopService.Click += new System.EventHandler(this.btStopService_Click);
            // 
            // btUninstallService
            // 
            this.btUninstallService.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.statusBindingSource, "ServiceInstalled", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.btUninstallService.Location = new System.Drawing.Point(426, 140);
            this.btUninstallService.Name = "btUninstallService";
            this.btUninstallService.Size = new System.Drawing.Size(130, 25);
            this.btUninstallService.TabIndex = 13;
            this.btUninstallService.Text = "Uninstall Service";
            this.btUninstallService.UseVisualStyleBackColor = true;
            this.btUninstallService.Click += new System.EventHandler(this.btUninstallService_Click);
            // 
            // cbNoScheduledTasks
            // 
            this.cbNoScheduledTasks.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.serverBindingSource, "NoScheduledTasks", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbNoScheduledTasks.Location = new System.Drawing.Point(12, 180);
            this.cbNoScheduledTasks.Name = "cbNoScheduledTasks";
            this.cbNoScheduledTasks.Size = new System.Drawing.Size(260, 24);
            this.cbNoScheduledTasks.TabIndex = 14;
            this.cbNoScheduledTasks.Text = "No scheduled tasks";
            this.cbNoScheduledTasks.UseVisualStyleBackColor = true;
            // 
            // btSetup
            // 
            this.btSetup.Location = new System.Drawing.Point(12, 220);
            this.btSetup.Name = "btSetup";
            this.btSetup.Size = new System.Drawing.Size(130, 25);
            this.btSetup.TabIndex = 15;
            this.btSetup.Text = "Setup...";
            this.btSetup.UseVisualStyleBackColor = true;
            this.btSetup.Click += new System.EventHandler(this.btSetup_Click);
            // 
            // btRestore
            // 
            this.btRestore.Location = new System.Drawing.Point(150, 220);
            this.btRestore.Name = "btRestore";
            this.btRestore.Size = new System.Drawing.Size(130, 25);
            this.btRestore.TabIndex = 16;
            this.btRestore.Text = "Restore Database...";
            this.btRestore.UseVisualStyleBackColor = true;
            this.btRestore.Click += new System.EventHandler(this.btRestore_Click);
            // 
            // btRegistration
            // 
            this.btRegistration.Location = new System.Drawing.Point(288, 220);
            this.btRegistration.Name = "btRegistration";
            this.btRegistration.Size = new System.Drawing.Size(130, 25);
            this.btRegistration.TabIndex = 17;
            this.btRegistration.Text = "Registration...";
            this.btRegistration.UseVisualStyleBackColor = true;
            this.btRegistration.Click += new System.EventHandler(this.btRegistration_Click);
            // 
            // btRunSingleUser
            // 
            this.btRunSingleUser.Location = new System.Drawing.Point(426, 220);
            this.btRunSingleUser.Name = "btRunSingleUser";
            this.btRunSingleUser.Size = new System.Drawing.Size(130, 25);
            this.btRunSingleUser.TabIndex = 18;
            this.btRunSingleUser.Text = "Run Single User";
            this.btRunSingleUser.UseVisualStyleBackColor = true;
            this.btRunSingleUser.Click += new System.EventHandler(this.btRunSingleUser_Click);
            // 
            // btAbout
            // 
            this.btAbout.Location = new System.Drawing.Point(12, 256);
            this.btAbout.Name = "btAbout";
            this.btAbout.Size = new System.Drawing.Size(130, 25);
            this.btAbout.TabIndex = 19;
            this.btAbout.Text = "About...";
            this.btAbout.UseVisualStyleBackColor = true;
            this.btAbout.Click += new System.EventHandler(this.btAbout_Click);
            // 
            // lblStartMode
            // 
            this.lblStartMode.Location = new System.Drawing.Point(12, 15);
            this.lblStartMode.Name = "lblStartMode";
            this.lblStartMode.Size = new System.Drawing.Size(130, 20);
            this.lblStartMode.TabIndex = 0;
            this.lblStartMode.Text = "Start mode:";
            // 
            // cbStartMode
            // 
            this.cbStartMode.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceBindingSource, "StartMode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbStartMode.Items.AddRange(new object[] { "Automatic (Delayed Start)", "Automatic", "Manual", "Disabled" });
            this.cbStartMode.FormattingEnabled = true;
            this.cbStartMode.Location = new System.Drawing.Point(150, 12);
            this.cbStartMode.Name = "cbStartMode";
            this.cbStartMode.Size = new System.Drawing.Size(200, 21);
            this.cbStartMode.TabIndex = 1;
            // 
            // lblRunAs
            // 
            this.lblRunAs.Location = new System.Drawing.Point(12, 43);
            this.lblRunAs.Name = "lblRunAs";
            this.lblRunAs.Size = new System.Drawing.Size(130, 20);
            this.lblRunAs.TabIndex = 2;
            this.lblRunAs.Text = "Log on as:";
            // 
            // cbRunAs
            // 
            this.cbRunAs.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceBindingSource, "RunAsUserString", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRunAs.Items.AddRange(new object[] { "LocalSystem", "NetworkService", "User" });
            this.cbRunAs.FormattingEnabled = true;
            this.cbRunAs.Location = new System.Drawing.Point(150, 40);
            this.cbRunAs.Name = "cbRunAs";
            this.cbRunAs.Size = new System.Drawing.Size(200, 21);
            this.cbRunAs.TabIndex = 3;
            // 
            // lblLogonName
            // 
            this.lblLogonName.Location = new System.Drawing.Point(12, 71);
            this.lblLogonName.Name = "lblLogonName";
            this.lblLogonName.Size = new System.Drawing.Size(130, 20);
            this.lblLogonName.TabIndex = 4;
            this.lblLogonName.Text = "User name:";
            // 
            // tbLogonName
            // 
            this.tbLogonName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceBindingSource, "LogonName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbLogonName.Location = new System.Drawing.Point(150, 68);
            this.tbLogonName.Name = "tbLogonName";
            this.tbLogonName.Size = new System.Drawing.Size(200, 20);
            this.tbLogonName.TabIndex = 5;
            // 
            // lblLogonPassword
            // 
            this.lblLogonPassword.Location = new System.Drawing.Point(12, 99);
            this.lblLogonPassword.Name = "lblLogonPassword";
            this.lblLogonPassword.Size = new System.Drawing.Size(130, 20);
            this.lblLogonPassword.TabIndex = 6;
            this.lblLogonPassword.Text = "Password:";
            // 
            // tbLogonPassword
            // 
            this.tbLogonPassword.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceBindingSource, "LogonPassword", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbLogonPassword.UseSystemPasswordChar = true;
            this.tbLogonPassword.Location = new System.Drawing.Point(150, 96);
            this.tbLogonPassword.Name = "tbLogonPassword";
            this.tbLogonPassword.Size = new System.Drawing.Size(200, 20);
            this.tbLogonPassword.TabIndex = 7;
            // 
            // btServiceSave
            // 
            this.btServiceSave.Location = new System.Drawing.Point(150, 130);
            this.btServiceSave.Name = "btServiceSave";
            this.btServiceSave.Size = new System.Drawing.Size(130, 25);
            this.btServiceSave.TabIndex = 8;
            this.btServiceSave.Text = "Save";
            this.btServiceSave.UseVisualStyleBackColor = true;
            this.btServiceSave.Click += new System.EventHandler(this.btServiceSave_Click);
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(12, 15);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(130, 20);
            this.lblPort.TabIndex = 0;
            this.lblPort.Text = "jadserv port:";
            // 
            // tbPort
            // 
            this.tbPort.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.uIUpdateBindingSource, "PortJadServString", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbPort.Location = new System.Drawing.Point(150, 12);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(100, 20);
            this.tbPort.TabIndex = 1;
            // 
            // lblAppServers
            // 
            this.lblAppServers.Location = new System.Drawing.Point(12, 43);
            this.lblAppServers.Name = "lblAppServers";
            this.lblAppServers.Size = new System.Drawing.Size(130, 20);
            this.lblAppServers.TabIndex = 2;
            this.lblAppServers.Text = "App servers:";
            // 
            // tbAppServers
            // 
            this.tbAppServers.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.uIUpdateBindingSource, "AppServersString", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbAppServers.Location = new System.Drawing.Point(150, 40);
            this.tbAppServers.Name = "tbAppServers";
            this.tbAppServers.Size = new System.Drawing.Size(100, 20);
            this.tbAppServers.TabIndex = 3;
            // 
            // cbConnectionBalancing
            // 
            this.cbConnectionBalancing.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.statusBindingSource, "ConnectionBalancingEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbConnectionBalancing.Location = new System.Drawing.Point(12, 70);
            this.cbConnectionBalancing.Name = "cbConnectionBalancing";
            this.cbConnectionBalancing.Size = new System.Drawing.Size(260, 24);
            this.cbConnectionBalancing.TabIndex = 4;
            this.cbConnectionBalancing.Text = "Connection balancing";
            this.cbConnectionBalancing.UseVisualStyleBackColor = true;
            // 
            // lblConnectionBalanceAppServer
            // 
            this.lblConnectionBalanceAppServer.Location = new System.Drawing.Point(12, 101);
            this.lblConnectionBalanceAppServer.Name = "lblConnectionBalanceAppServer";
            this.lblConnectionBalanceAppServer.Size = new System.Drawing.Size(130, 20);
            this.lblConnectionBalanceAppServer.TabIndex = 5;
            this.lblConnectionBalanceAppServer.Text = "Balancing app server:";
            // 
            // tbConnectionBalanceAppServer
            // 
            this.tbConnectionBalanceAppServer.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusBindingSource, "ConnectionBalanceAppServer", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbConnectionBalanceAppServer.Location = new System.Drawing.Point(150, 98);
            this.tbConnectionBalanceAppServer.Name = "tbConnectionBalanceAppServer";
            this.tbConnectionBalanceAppServer.Size = new System.Drawing.Size(250, 20);
            this.tbConnectionBalanceAppServer.TabIndex = 6;
            // 
            // btNetworkSave
            // 
            this.btNetworkSave.Location = new System.Drawing.Point(150, 130);
            this.btNetworkSave.Name = "btNetworkSave";
            this.btNetworkSave.Size = new System.Drawing.Size(130, 25);
            this.btNetworkSave.TabIndex = 7;
            this.btNetworkSave.Text = "Save";
            this.btNetworkSave.UseVisualStyleBackColor = true;
            this.btNetworkSave.Click += new System.EventHandler(this.btNetworkSave_Click);
            // 
            // lblDiskCache
            // 
            this.lblDiskCache.Location = new System.Drawing.Point(12, 15);
            this.lblDiskCache.Name = "lblDiskCache";
            this.lblDiskCache.Size = new System.Drawing.Size(130, 20);
            this.lblDiskCache.TabIndex = 0;
            this.lblDiskCache.Text = "Disk cache:";
            // 
            // cbDiskCache
            // 
            this.cbDiskCache.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDiskCache.SelectionChangeCommitted += new System.EventHandler(this.cbDiskCache_SelectionChangeCommitted);
            this.cbDiskCache.FormattingEnabled = true;
            this.cbDiskCache.Location = new System.Drawing.Point(150, 12);
            this.cbDiskCache.Name = "cbDiskCache";
            this.cbDiskCache.Size = new System.Drawing.Size(100, 21);
            this.cbDiskCache.TabIndex = 1;
            // 
            // lblMethodCache
            // 
            this.lblMethodCache.Location = new System.Drawing.Point(12, 43);
            this.lblMethodCache.Name = "lblMethodCache";
            this.lblMethodCache.Size = new System.Drawing.Size(130, 20);
            this.lblMethodCache.TabIndex = 2;
            this.lblMethodCache.Text = "Method cache:";
            // 
            // tbMethodCache
            // 
            this.tbMethodCache.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.memoryBindingSource, "MethodCache", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbMethodCache.Location = new System.Drawing.Point(150, 40);
            this.tbMethodCache.Name = "tbMethodCache";
            this.tbMethodCache.Size = new System.Drawing.Size(100, 20);
            this.tbMethodCache.TabIndex = 3;
            // 
            // lblStringPool
            // 
            this.lblStringPool.Location = new System.Drawing.Point(12, 71);
            this.lblStringPool.Name = "lblStringPool";
            this.lblStringPool.Size = new System.Drawing.Size(130, 20);
            this.lblStringPool.TabIndex = 4;
            this.lblStringPool.Text = "String pool:";
            // 
            // tbStringPool
            // 
            this.tbStringPool.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.memoryBindingSource, "StringPool", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbStringPool.Location = new System.Drawing.Point(150, 68);
            this.tbStringPool.Name = "tbStringPool";
            this.tbStringPool.Size = new System.Drawing.Size(100, 20);
            this.tbStringPool.TabIndex = 5;
            // 
            // lblObjectCacheDBServer
            // 
            this.lblObjectCacheDBServer.Location = new System.Drawing.Point(12, 99);
            this.lblObjectCacheDBServer.Name = "lblObjectCacheDBServer";
            this.lblObjectCacheDBServer.Size = new System.Drawing.Size(130, 20);
            this.lblObjectCacheDBServer.TabIndex = 6;
            this.lblObjectCacheDBServer.Text = "Object cache:";
            // 
            // tbObjectCacheDBServer
            // 
            this.tbObjectCacheDBServer.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.memoryBindingSource, "ObjectCacheDBServer", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbObjectCacheDBServer.Location = new System.Drawing.Point(150, 96);
            this.tbObjectCacheDBServer.Name = "tbObjectCacheDBServer";
            this.tbObjectCacheDBServer.Size = new System.Drawing.Size(100, 20);
            this.tbObjectCacheDBServer.TabIndex = 7;
            // 
            // lblTransientCacheDBServer
            // 
            this.lblTransientCacheDBServer.Location = new System.Drawing.Point(12, 127);
            this.lblTransientCacheDBServer.Name = "lblTransientCacheDBServer";
            this.lblTransientCacheDBServer.Size = new System.Drawing.Size(130, 20);
            this.lblTransientCacheDBServer.TabIndex = 8;
            this.lblTransientCacheDBServer.Text = "Transient cache:";
            // 
            // tbTransientCacheDBServer
            // 
            this.tbTransientCacheDBServer.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.memoryBindingSource, "TransientCacheDBServer", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbTransientCacheDBServer.Location = new System.Drawing.Point(150, 124);
            this.tbTransientCacheDBServer.Name = "tbTransientCacheDBServer";
            this.tbTransientCacheDBServer.Size = new System.Drawing.Size(100, 20);
            this.tbTransientCacheDBServer.TabIndex = 9;
            // 
            // lblAppServerTotalMemoryCaption
            // 
            this.lblAppServerTotalMemoryCaption.Location = new System.Drawing.Point(12, 155);
            this.lblAppServerTotalMemoryCaption.Name = "lblAppServerTotalMemoryCaption";
            this.lblAppServerTotalMemoryCaption.Size = new System.Drawing.Size(130, 20);
            this.lblAppServerTotalMemoryCaption.TabIndex = 10;
            this.lblAppServerTotalMemoryCaption.Text = "App server memory:";
            // 
            // lblAppServerTotalMemory
            // 
            this.lblAppServerTotalMemory.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.memoryBindingSource, "AppServerTotalMemory", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblAppServerTotalMemory.Location = new System.Drawing.Point(150, 155);
            this.lblAppServerTotalMemory.Name = "lblAppServerTotalMemory";
            this.lblAppServerTotalMemory.Size = new System.Drawing.Size(200, 20);
            this.lblAppServerTotalMemory.TabIndex = 11;
            this.lblAppServerTotalMemory.Text = "";
            // 
            // lblJournalRootCaption
            // 
            this.lblJournalRootCaption.Location = new System.Drawing.Point(12, 15);
            this.lblJournalRootCaption.Name = "lblJournalRootCaption";
            this.lblJournalRootCaption.Size = new System.Drawing.Size(130, 20);
            this.lblJournalRootCaption.TabIndex = 0;
            this.lblJournalRootCaption.Text = "Journal folder:";
            // 
            // lblJournalRoot
            // 
            this.lblJournalRoot.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.journalBindingSource, "JournalRootDirectoryDisplay", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblJournalRoot.Location = new System.Drawing.Point(150, 15);
            this.lblJournalRoot.Name = "lblJournalRoot";
            this.lblJournalRoot.Size = new System.Drawing.Size(400, 20);
            this.lblJournalRoot.TabIndex = 1;
            this.lblJournalRoot.Text = "";
            // 
            // lblJournalMaxSize
            // 
            this.lblJournalMaxSize.Location = new System.Drawing.Point(12, 43);
            this.lblJournalMaxSize.Name = "lblJournalMaxSize";
            this.lblJournalMaxSize.Size = new System.Drawing.Size(130, 20);
            this.lblJournalMaxSize.TabIndex = 2;
            this.lblJournalMaxSize.Text = "Maximum size:";
            // 
            // tbJournalMaxSize
            // 
            this.tbJournalMaxSize.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.journalBindingSource, "JournalMaxSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbJournalMaxSize.Location = new System.Drawing.Point(150, 40);
            this.tbJournalMaxSize.Name = "tbJournalMaxSize";
            this.tbJournalMaxSize.Size = new System.Drawing.Size(100, 20);
            this.tbJournalMaxSize.TabIndex = 3;
            // 
            // lblJournalCloseAction
            // 
            this.lblJournalCloseAction.Location = new System.Drawing.Point(12, 71);
            this.lblJournalCloseAction.Name = "lblJournalCloseAction";
            this.lblJournalCloseAction.Size = new System.Drawing.Size(130, 20);
            this.lblJournalCloseAction.TabIndex = 4;
            this.lblJournalCloseAction.Text = "Close action:";
            // 
            // tbJournalCloseAction
            // 
            this.tbJournalCloseAction.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.journalBindingSource, "JournalCloseAction", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbJournalCloseAction.Location = new System.Drawing.Point(150, 68);
            this.tbJournalCloseAction.Name = "tbJournalCloseAction";
            this.tbJournalCloseAction.Size = new System.Drawing.Size(100, 20);
            this.tbJournalCloseAction.TabIndex = 5;
            // 
            // lblJournalSwitchInterval
            // 
            this.lblJournalSwitchInterval.Location = new System.Drawing.Point(12, 99);
            this.lblJournalSwitchInterval.Name = "lblJournalSwitchInterval";
            this.lblJournalSwitchInterval.Size = new System.Drawing.Size(130, 20);
            this.lblJournalSwitchInterval.TabIndex = 6;
            this.lblJournalSwitchInterval.Text = "Switch interval:";
            // 
            // tbJournalSwitchInterval
            // 
            this.tbJournalSwitchInterval.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.journalBindingSource, "JournalSwitchInterval", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbJournalSwitchInterval.Location = new System.Drawing.Point(150, 96);
            this.tbJournalSwitchInterval.Name = "tbJournalSwitchInterval";
            this.tbJournalSwitchInterval.Size = new System.Drawing.Size(100, 20);
            this.tbJournalSwitchInterval.TabIndex = 7;
            // 
            // lblWeeksToKeepJournals
            // 
            this.lblWeeksToKeepJournals.Location = new System.Drawing.Point(12, 127);
            this.lblWeeksToKeepJournals.Name = "lblWeeksToKeepJournals";
            this.lblWeeksToKeepJournals.Size = new System.Drawing.Size(130, 20);
            this.lblWeeksToKeepJournals.TabIndex = 8;
            this.lblWeeksToKeepJournals.Text = "Weeks to keep:";
            // 
            // nudWeeksToKeepJournals
            // 
            this.nudWeeksToKeepJournals.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.journalBindingSource, "WeeksToKeepJournals", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.nudWeeksToKeepJournals.Maximum = new decimal(new int[] { 520, 0, 0, 0 });
            this.nudWeeksToKeepJournals.Location = new System.Drawing.Point(150, 124);
            this.nudWeeksToKeepJournals.Name = "nudWeeksToKeepJournals";
            this.nudWeeksToKeepJournals.Size = new System.Drawing.Size(100, 20);
            this.nudWeeksToKeepJournals.TabIndex = 9;
            // 
            // lblDatabaseRoleCaption
            // 
            this.lblDatabaseRoleCaption.Location = new System.Drawing.Point(12, 15);
            this.lblDatabaseRoleCaption.Name = "lblDatabaseRoleCaption";
            this.lblDatabaseRoleCaption.Size = new System.Drawing.Size(130, 20);
            this.lblDatabaseRoleCaption.TabIndex = 0;
            this.lblDatabaseRoleCaption.Text = "Database role:";
            // 
            // lblDatabaseRole
            // 
            this.lblDatabaseRole.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.sDSBindingSource, "DatabaseRole", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblDatabaseRole.Location = new System.Drawing.Point(150, 15);
            this.lblDatabaseRole.Name = "lblDatabaseRole";
            this.lblDatabaseRole.Size = new System.Drawing.Size(250, 20);
            this.lblDatabaseRole.TabIndex = 1;
            this.lblDatabaseRole.Text = "";
            // 
            // lblMyNameCaption
            // 
            this.lblMyNameCaption.Location = new System.Drawing.Point(12, 43);
            this.lblMyNameCaption.Name = "lblMyNameCaption";
            this.lblMyNameCaption.Size = new System.Drawing.Size(130, 20);
            this.lblMyNameCaption.TabIndex = 2;
            this.lblMyNameCaption.Text = "Name:";
            // 
            // lblMyName
            // 
            this.lblMyName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.sDSBindingSource, "MyName", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblMyName.Location = new System.Drawing.Point(150, 43);
            this.lblMyName.Name = "lblMyName";
            this.lblMyName.Size = new System.Drawing.Size(250, 20);
            this.lblMyName.TabIndex = 3;
            this.lblMyName.Text = "";
            // 
            // lblPrimaryNameCaption
            // 
            this.lblPrimaryNameCaption.Location = new System.Drawing.Point(12, 71);
            this.lblPrimaryNameCaption.Name = "lblPrimaryNameCaption";
            this.lblPrimaryNameCaption.Size = new System.Drawing.Size(130, 20);
            this.lblPrimaryNameCaption.TabIndex = 4;
            this.lblPrimaryNameCaption.Text = "Primary:";
            // 
            // lblPrimaryName
            // 
            this.lblPrimaryName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.sDSBindingSource, "PrimaryName", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblPrimaryName.Location = new System.Drawing.Point(150, 71);
            this.lblPrimaryName.Name = "lblPrimaryName";
            this.lblPrimaryName.Size = new System.Drawing.Size(250, 20);
            this.lblPrimaryName.TabIndex = 5;
            this.lblPrimaryName.Text = "";
            // 
            // lblSyncModeCaption
            // 
            this.lblSyncModeCaption.Location = new System.Drawing.Point(12, 99);
            this.lblSyncModeCaption.Name = "lblSyncModeCaption";
            this.lblSyncModeCaption.Size = new System.Drawing.Size(130, 20);
            this.lblSyncModeCaption.TabIndex = 6;
            this.lblSyncModeCaption.Text = "Sync mode:";
            // 
            // lblSyncMode
            // 
            this.lblSyncMode.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.sDSBindingSource, "SyncMode", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.lblSyncMode.Location = new System.Drawing.Point(150, 99);
            this.lblSyncMode.Name = "lblSyncMode";
            this.lblSyncMode.Size = new System.Drawing.Size(250, 20);
            this.lblSyncMode.TabIndex = 7;
            this.lblSyncMode.Text = "";
            // 
            // cbTlsEnabled
            // 
            this.cbTlsEnabled.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "RpcEncryptionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTlsEnabled.Location = new System.Drawing.Point(12, 12);
            this.cbTlsEnabled.Name = "cbTlsEnabled";
            this.cbTlsEnabled.Size = new System.Drawing.Size(260, 24);
            this.cbTlsEnabled.TabIndex = 0;
            this.cbTlsEnabled.Text = "Thin client TLS enabled";
            this.cbTlsEnabled.UseVisualStyleBackColor = true;
            // 
            // cbTlsRemoteVerify
            // 
            this.cbTlsRemoteVerify.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "SslRemoteVerify", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbTlsRemoteVerify.Location = new System.Drawing.Point(12, 38);
            this.cbTlsRemoteVerify.Name = "cbTlsRemoteVerify";
            this.cbTlsRemoteVerify.Size = new System.Drawing.Size(260, 24);
            this.cbTlsRemoteVerify.TabIndex = 1;
            this.cbTlsRemoteVerify.Text = "Require client certificate";
            this.cbTlsRemoteVerify.UseVisualStyleBackColor = true;
            // 
            // cbManualTlsConfig
            // 
            this.cbManualTlsConfig.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tlsBrasaTecBindingSource, "BrasaTecCustomTlsConfig", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbManualTlsConfig.Location = new System.Drawing.Point(12, 64);
            this.cbManualTlsConfig.Name = "cbManualTlsConfig";
            this.cbManualTlsConfig.Size = new System.Drawing.Size(260, 24);
            this.cbManualTlsConfig.TabIndex = 2;
            this.cbManualTlsConfig.Text = "Manual TLS configuration";
            this.cbManualTlsConfig.UseVisualStyleBackColor = true;
            // 
            // cbHasServerPem
            // 
            this.cbHasServerPem.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerPem", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.cbHasServerPem.AutoCheck = false;
            this.cbHasServerPem.Location = new System.Drawing.Point(300, 12);
            this.cbHasServerPem.Name = "cbHasServerPem";
            this.cbHasServerPem.Size = new System.Drawing.Size(200, 24);
            this.cbHasServerPem.TabIndex = 3;
            this.cbHasServerPem.Text = "Server certificate (pem)";
            this.cbHasServerPem.UseVisualStyleBackColor = true;
            // 
            // cbHasServerPfx
            // 
            this.cbHasServerPfx.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.tLSBindingSource, "HasServerPfx", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.cbHasServerPfx.AutoCheck = false;
            this.cbHasServerPfx.Location = new System.Drawing.Point(300, 38);
            this.cbHasServerPfx.Name = "cbHasServerPfx";
            this.cbHasServerPfx.Size = new System.Drawing.Size(200, 24);
            this.cbHasServerPfx.TabIndex = 4;
            this.cbHasServerPfx.Text = "Server certificate (pfx)";
            this.cbHasServerPfx.UseVisualStyleBackColor = true;
            // 
            // cbServerPemContainsKey
            // 
            this.cbServerPemContainsKey.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.statusBindingSource, "ServerPemContainsKey", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.cbServerPemContainsKey.AutoCheck = false;
            this.cbServerPemContainsKey.Location = new System.Drawing.Point(300, 64);
            this.cbServerPemContainsKey.Name = "cbServerPemContainsKey";
            this.cbServerPemContainsKey.Size = new System.Drawing.Size(200, 24);
            this.cbServerPemContainsKey.TabIndex = 5;
            this.cbServerPemContainsKey.Text = "Server pem holds its key";
            this.cbServerPemContainsKey.UseVisualStyleBackColor = true;
            // 
            // btCreateCerts
            // 
            this.btCreateCerts.Location = new System.Drawing.Point(12, 96);
            this.btCreateCerts.Name = "btCreateCerts";
            this.btCreateCerts.Size = new System.Drawing.Size(150, 25);
            this.btCreateCerts.TabIndex = 6;
            this.btCreateCerts.Text = "Create Certificates...";
            this.btCreateCerts.UseVisualStyleBackColor = true;
            this.btCreateCerts.Click += new System.EventHandler(this.btCreateCerts_Click);
            // 
            // btTlsCheck
            // 
            this.btTlsCheck.Location = new System.Drawing.Point(170, 96);
            this.btTlsCheck.Name = "btTlsCheck";
            this.btTlsCheck.Size = new System.Drawing.Size(130, 25);
            this.btTlsCheck.TabIndex = 7;
            this.btTlsCheck.Text = "Check TLS";
            this.btTlsCheck.UseVisualStyleBackColor = true;
            this.btTlsCheck.Click += new System.EventHandler(this.btTlsCheck_Click);
            // 
            // btEditJadeIni
            // 
            this.btEditJadeIni.Location = new System.Drawing.Point(12, 12);
            this.btEditJadeIni.Name = "btEditJadeIni";
            this.btEditJadeIni.Size = new System.Drawing.Size(200, 25);
            this.btEditJadeIni.TabIndex = 0;
            this.btEditJadeIni.Text = "Edit jade.ini";
            this.btEditJadeIni.UseVisualStyleBackColor = true;
            this.btEditJadeIni.Click += new System.EventHandler(this.btEditJadeIni_Click);
            // 
            // btEditBrasaTecIni
            // 
            this.btEditBrasaTecIni.Location = new System.Drawing.Point(12, 44);
            this.btEditBrasaTecIni.Name = "btEditBrasaTecIni";
            this.btEditBrasaTecIni.Size = new System.Drawing.Size(200, 25);
            this.btEditBrasaTecIni.TabIndex = 1;
            this.btEditBrasaTecIni.Text = "Edit brasatec.ini";
            this.btEditBrasaTecIni.UseVisualStyleBackColor = true;
            this.btEditBrasaTecIni.Click += new System.EventHandler(this.btEditBrasaTecIni_Click);
            // 
            // btEditJadeSslConfigIni
            // 
            this.btEditJadeSslConfigIni.Location = new System.Drawing.Point(12, 76);
            this.btEditJadeSslConfigIni.Name = "btEditJadeSslConfigIni";
            this.btEditJadeSslConfigIni.Size = new System.Drawing.Size(200, 25);
            this.btEditJadeSslConfigIni.TabIndex = 2;
            this.btEditJadeSslConfigIni.Text = "Edit jadesslconfig.ini";
            this.btEditJadeSslConfigIni.UseVisualStyleBackColor = true;
            this.btEditJadeSslConfigIni.Click += new System.EventHandler(this.btEditJadeSslConfigIni_Click);
            // 
            // btEditJadeWebXml
            // 
            this.btEditJadeWebXml.Location = new System.Drawing.Point(12, 108);
            this.btEditJadeWebXml.Name = "btEditJadeWebXml";
            this.btEditJadeWebXml.Size = new System.Drawing.Size(200, 25);
            this.btEditJadeWebXml.TabIndex = 3;
            this.btEditJadeWebXml.Text = "Edit jadewebconfig.xml";
            this.btEditJadeWebXml.UseVisualStyleBackColor = true;
            this.btEditJadeWebXml.Click += new System.EventHandler(this.btEditJadeWebXml_Click);
            // 
            // btEditJadeOdbcXml
            // 
            this.btEditJadeOdbcXml.Location = new System.Drawing.Point(12, 140);
            this.btEditJadeOdbcXml.Name = "btEditJadeOdbcXml";
            this.btEditJadeOdbcXml.Size = new System.Drawing.Size(200, 25);
            this.btEditJadeOdbcXml.TabIndex = 4;
            this.btEditJadeOdbcXml.Text = "Edit jadeodbcconfig.xml";
            this.btEditJadeOdbcXml.UseVisualStyleBackColor = true;
            this.btEditJadeOdbcXml.Click += new System.EventHandler(this.btEditJadeOdbcXml_Click);
            // 
            // lblJadeTlsSDS
            // 
            this.lblJadeTlsSDS.Location = new System.Drawing.Point(10, 22);
            this.lblJadeTlsSDS.Name = "lblJadeTlsSDS";
            this.lblJadeTlsSDS.Size = new System.Drawing.Size(110, 20);
            this.lblJadeTlsSDS.TabIndex = 0;
            this.lblJadeTlsSDS.Text = "SDS:";
            // 
            // cbJadeTlsSDS
            // 
            this.cbJadeTlsSDS.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "SDSSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbJadeTlsSDS.FormattingEnabled = true;
            this.cbJadeTlsSDS.Location = new System.Drawing.Point(125, 19);
            this.cbJadeTlsSDS.Name = "cbJadeTlsSDS";
            this.cbJadeTlsSDS.Size = new System.Drawing.Size(230, 21);
            this.cbJadeTlsSDS.TabIndex = 1;
            // 
            // btTLSEditSDS
            // 
            this.btTLSEditSDS.Location = new System.Drawing.Point(365, 18);
            this.btTLSEditSDS.Name = "btTLSEditSDS";
            this.btTLSEditSDS.Size = new System.Drawing.Size(70, 25);
            this.btTLSEditSDS.TabIndex = 2;
            this.btTLSEditSDS.Text = "Edit...";
            this.btTLSEditSDS.UseVisualStyleBackColor = true;
            this.btTLSEditSDS.Click += new System.EventHandler(this.btTLSEditSDS_Click);
            // 
            // lblJadeTlsJadeHttp
            // 
            this.lblJadeTlsJadeHttp.Location = new System.Drawing.Point(10, 50);
            this.lblJadeTlsJadeHttp.Name = "lblJadeTlsJadeHttp";
            this.lblJadeTlsJadeHttp.Size = new System.Drawing.Size(110, 20);
            this.lblJadeTlsJadeHttp.TabIndex = 3;
            this.lblJadeTlsJadeHttp.Text = "HTTP to client:";
            // 
            // cbJadeTlsJadeHttp
            // 
            this.cbJadeTlsJadeHttp.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "JadeHttpToClientSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbJadeTlsJadeHttp.FormattingEnabled = true;
            this.cbJadeTlsJadeHttp.Location = new System.Drawing.Point(125, 47);
            this.cbJadeTlsJadeHttp.Name = "cbJadeTlsJadeHttp";
            this.cbJadeTlsJadeHttp.Size = new System.Drawing.Size(230, 21);
            this.cbJadeTlsJadeHttp.TabIndex = 4;
            // 
            // btTLSEditJadeHttpToClient
            // 
            this.btTLSEditJadeHttpToClient.Location = new System.Drawing.Point(365, 46);
            this.btTLSEditJadeHttpToClient.Name = "btTLSEditJadeHttpToClient";
            this.btTLSEditJadeHttpToClient.Size = new System.Drawing.Size(70, 25);
            this.btTLSEditJadeHttpToClient.TabIndex = 5;
            this.btTLSEditJadeHttpToClient.Text = "Edit...";
            this.btTLSEditJadeHttpToClient.UseVisualStyleBackColor = true;
            this.btTLSEditJadeHttpToClient.Click += new System.EventHandler(this.btTLSEditJadeHttpToClient_Click);
            // 
            // lblJadeTlsJadClient
            // 
            this.lblJadeTlsJadClient.Location = new System.Drawing.Point(10, 78);
            this.lblJadeTlsJadClient.Name = "lblJadeTlsJadClient";
            this.lblJadeTlsJadClient.Size = new System.Drawing.Size(110, 20);
            this.lblJadeTlsJadClient.TabIndex = 6;
            this.lblJadeTlsJadClient.Text = "Client to RAP:";
            // 
            // cbJadeTlsJadClient
            // 
            this.cbJadeTlsJadClient.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.jadeSslBindingSource, "ClientToRapSection", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbJadeTlsJadClient.FormattingEnabled = true;
            this.cbJadeTlsJadClient.Location = new System.Drawing.Point(125, 75);
            this.cbJadeTlsJadClient.Name = "cbJadeTlsJadClient";
            this.cbJadeTlsJadClient.Size = new System.Drawing.Size(230, 21);
            this.cbJadeTlsJadClient.TabIndex = 7;
            // 
            // btTLSEditClientToRap
            // 
            this.btTLSEditClientToRap.Location = new System.Drawing.Point(365, 74);
            this.btTLSEditClientToRap.Name = "btTLSEditClientToRap";
            this.btTLSEditClientToRap.Size = new System.Drawing.Size(70, 25);
            this.btTLSEditClientToRap.TabIndex = 8;
            this.btTLSEditClientToRap.Text = "Edit...";
            this.btTLSEditClientToRap.UseVisualStyleBackColor = true;
            this.btTLSEditClientToRap.Click += new System.EventHandler(this.btTLSEditClientToRap_Click);
            // 
            // serverBindingSource
            // 
            this.serverBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.Server);
            // 
            // memoryBindingSource
            // 
            this.memoryBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.Memory);
            // 
            // journalBindingSource
            // 
            this.journalBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.Journal);
            // 
            // sDSBindingSource
            // 
            this.sDSBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.SDS);
            // 
            // tLSBindingSource
            // 
            this.tLSBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.Tls);
            // 
            // tlsBrasaTecBindingSource
            // 
            this.tlsBrasaTecBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.TlsBrasaTec);
            // 
            // jadeSslBindingSource
            // 
            this.jadeSslBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.JadeSsl);
            // 
            // statusBindingSource
            // 
            this.statusBindingSource.DataSource = typeof(BrasaTec.Server.Common.UI.StatusServerForm);
            // 
            // uIUpdateBindingSource
            // 
            this.uIUpdateBindingSource.DataSource = typeof(BrasaTec.Server.Common.UI.UIUpdate);
            // 
            // serviceBindingSource
            // 
            this.serviceBindingSource.DataSource = typeof(BrasaTec.Common.Settings.JADE.Service);
            // 
            // timerStatus
            // 
            this.timerStatus.Interval = 1000;
            this.timerStatus.Tick += new System.EventHandler(this.timerStatus_Tick);
            // 
            // ServerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 330);
            this.Controls.Add(this.tabControl);
            this.Name = "ServerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Server";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServerForm_FormClosing);
            this.Load += new System.EventHandler(this.ServerForm_Load);
            this.Shown += new System.EventHandler(this.ServerForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.serverBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.journalBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sDSBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tLSBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlsBrasaTecBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.jadeSslBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uIUpdateBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWeeksToKeepJournals)).EndInit();
            this.grpJadeSsl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabService.ResumeLayout(false);
            this.tabNetwork.ResumeLayout(false);
            this.tabMemory.ResumeLayout(false);
            this.tabJournal.ResumeLayout(false);
            this.tabSds.ResumeLayout(false);
            this.tabTls.ResumeLayout(false);
            this.tabConfig.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.TabPage tabService;
        private System.Windows.Forms.TabPage tabNetwork;
        private System.Windows.Forms.TabPage tabMemory;
        private System.Windows.Forms.TabPage tabJournal;
        private System.Windows.Forms.TabPage tabSds;
        private System.Windows.Forms.TabPage tabTls;
        private System.Windows.Forms.TabPage tabConfig;
        private System.Windows.Forms.GroupBox grpJadeSsl;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblBasePathCaption;
        private System.Windows.Forms.Label lblBasePath;
        private System.Windows.Forms.Label lblJadeVersionCaption;
        private System.Windows.Forms.Label lblJadeVersion;
        private System.Windows.Forms.Label lblLicencesCaption;
        private System.Windows.Forms.Label lblLicences;
        private System.Windows.Forms.Label lblServiceCaption;
        private System.Windows.Forms.Label lblServiceName;
        private System.Windows.Forms.Label lblServiceStatus;
        private System.Windows.Forms.Button btInstallService;
        private System.Windows.Forms.Button btStartService;
        private System.Windows.Forms.Button btStopService;
        private System.Windows.Forms.Button btUninstallService;
        private System.Windows.Forms.CheckBox cbNoScheduledTasks;
        private System.Windows.Forms.Button btSetup;
        private System.Windows.Forms.Button btRestore;
        private System.Windows.Forms.Button btRegistration;
        private System.Windows.Forms.Button btRunSingleUser;
        private System.Windows.Forms.Button btAbout;
        private System.Windows.Forms.Label lblStartMode;
        private System.Windows.Forms.ComboBox cbStartMode;
        private System.Windows.Forms.Label lblRunAs;
        private System.Windows.Forms.ComboBox cbRunAs;
        private System.Windows.Forms.Label lblLogonName;
        private System.Windows.Forms.TextBox tbLogonName;
        private System.Windows.Forms.Label lblLogonPassword;
        private System.Windows.Forms.TextBox tbLogonPassword;
        private System.Windows.Forms.Button btServiceSave;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Label lblAppServers;
        private System.Windows.Forms.TextBox tbAppServers;
        private System.Windows.Forms.CheckBox cbConnectionBalancing;
        private System.Windows.Forms.Label lblConnectionBalanceAppServer;
        private System.Windows.Forms.TextBox tbConnectionBalanceAppServer;
        private System.Windows.Forms.Button btNetworkSave;
        private System.Windows.Forms.Label lblDiskCache;
        private System.Windows.Forms.ComboBox cbDiskCache;
        private System.Windows.Forms.Label lblMethodCache;
        private System.Windows.Forms.TextBox tbMethodCache;
        private System.Windows.Forms.Label lblStringPool;
        private System.Windows.Forms.TextBox tbStringPool;
        private System.Windows.Forms.Label lblObjectCacheDBServer;
        private System.Windows.Forms.TextBox tbObjectCacheDBServer;
        private System.Windows.Forms.Label lblTransientCacheDBServer;
        private System.Windows.Forms.TextBox tbTransientCacheDBServer;
        private System.Windows.Forms.Label lblAppServerTotalMemoryCaption;
        private System.Windows.Forms.Label lblAppServerTotalMemory;
        private System.Windows.Forms.Label lblJournalRootCaption;
        private System.Windows.Forms.Label lblJournalRoot;
        private System.Windows.Forms.Label lblJournalMaxSize;
        private System.Windows.Forms.TextBox tbJournalMaxSize;
        private System.Windows.Forms.Label lblJournalCloseAction;
        private System.Windows.Forms.TextBox tbJournalCloseAction;
        private System.Windows.Forms.Label lblJournalSwitchInterval;
        private System.Windows.Forms.TextBox tbJournalSwitchInterval;
        private System.Windows.Forms.Label lblWeeksToKeepJournals;
        private System.Windows.Forms.NumericUpDown nudWeeksToKeepJournals;
        private System.Windows.Forms.Label lblDatabaseRoleCaption;
        private System.Windows.Forms.Label lblDatabaseRole;
        private System.Windows.Forms.Label lblMyNameCaption;
        private System.Windows.Forms.Label lblMyName;
        private System.Windows.Forms.Label lblPrimaryNameCaption;
        private System.Windows.Forms.Label lblPrimaryName;
        private System.Windows.Forms.Label lblSyncModeCaption;
        private System.Windows.Forms.Label lblSyncMode;
        private System.Windows.Forms.CheckBox cbTlsEnabled;
        private System.Windows.Forms.CheckBox cbTlsRemoteVerify;
        private System.Windows.Forms.CheckBox cbManualTlsConfig;
        private System.Windows.Forms.CheckBox cbHasServerPem;
        private System.Windows.Forms.CheckBox cbHasServerPfx;
        private System.Windows.Forms.CheckBox cbServerPemContainsKey;
        private System.Windows.Forms.Button btCreateCerts;
        private System.Windows.Forms.Button btTlsCheck;
        private System.Windows.Forms.Button btEditJadeIni;
        private System.Windows.Forms.Button btEditBrasaTecIni;
        private System.Windows.Forms.Button btEditJadeSslConfigIni;
        private System.Windows.Forms.Button btEditJadeWebXml;
        private System.Windows.Forms.Button btEditJadeOdbcXml;
        private System.Windows.Forms.Label lblJadeTlsSDS;
        private System.Windows.Forms.ComboBox cbJadeTlsSDS;
        private System.Windows.Forms.Button btTLSEditSDS;
        private System.Windows.Forms.Label lblJadeTlsJadeHttp;
        private System.Windows.Forms.ComboBox cbJadeTlsJadeHttp;
        private System.Windows.Forms.Button btTLSEditJadeHttpToClient;
        private System.Windows.Forms.Label lblJadeTlsJadClient;
        private System.Windows.Forms.ComboBox cbJadeTlsJadClient;
        private System.Windows.Forms.Button btTLSEditClientToRap;
        private System.Windows.Forms.BindingSource serverBindingSource;
        private System.Windows.Forms.BindingSource memoryBindingSource;
        private System.Windows.Forms.BindingSource journalBindingSource;
        private System.Windows.Forms.BindingSource sDSBindingSource;
        private System.Windows.Forms.BindingSource tLSBindingSource;
        private System.Windows.Forms.BindingSource tlsBrasaTecBindingSource;
        private System.Windows.Forms.BindingSource jadeSslBindingSource;
        private System.Windows.Forms.BindingSource statusBindingSource;
        private System.Windows.Forms.BindingSource uIUpdateBindingSource;
        private System.Windows.Forms.BindingSource serviceBindingSource;
        private System.Windows.Forms.Timer timerStatus;
    }
}
