/*
 * Runs a dialog that restores a Jade backup into a target server folder. The constructor asks for
 * a backup, finds the target base path, deletes any old restore.ini and binds a
 * StatusDatabaseRestoreForm that feeds the labels and the read-only "contains" boxes.
 * SetupRestoreType picks a restore type from the target's flags, and ChangeRestoreType turns that
 * type into the replace and option checkboxes, which have AutoCheck off so only code changes them.
 * The Restore button reads those boxes, writes restore.ini through WriteConfig and then runs the
 * restore on a new thread.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BrasaTec.Common;
using BrasaTec.Common.Debugging;
using BrasaTec.Common.DatabaseRestore;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Icons;
using BrasaTec.Common.MessageBox;
using BrasaTec.Server.Common;
using BrasaTec.UI;

#endregion

namespace BrasaTec.Forms {
    /// <summary>
    /// The backup, target and status object are fields that the select buttons replace or update,
    /// and the restore thread reads them when it starts.
    /// </summary>
    public class RestoreDatabaseForm : Form {
        /// <summary>
        /// Section for the RunServerWrapper key; all other keys go to the Config section.
        /// </summary>
        private const string RestoreSectionName = "RestoreSteps";
        private StatusDatabaseRestoreForm _status;
        /// <summary>
        /// Set once in the constructor from the first target base path, so picking a different
        /// target later does not move restore.ini, though its TargetPath key follows the new
        /// target.
        /// </summary>
        private readonly string _targetRestoreIniPath;
        private IContainer components;
        private BindingSource statusDatabaseRestoreFormBindingSource;
        private Backup _backup;
        private Label label8;
        private Label label7;
        private Label label6;
        private Label label5;
        private CheckBox cbRestoreThin64;
        private CheckBox cbRestoreIcons;
        private CheckBox cbRestoreIni;
        private CheckBox cbRestoreThin32;
        private CheckBox cbRestoreBin;
        private CheckBox cbRestoreJournals;
        private CheckBox cbRestoreDB;
        private Label lblBackupPath;
        private Label label2;
        private Label label1;
        private Label label3;
        private Label label4;
        private Button btSelectBackup;
        private Button btSelectTarget;
        private Label label13;
        private CheckBox cbReplaceXmlJadeWebConfig;
        private CheckBox cbReplaceIniJade;
        private Label label15;
        private CheckBox cbDisableServerApps;
        private CheckBox cbReplaceIniBrasaTec;
        private Label label14;
        private ComboBox cbRestoreType;
        private Label label9;
        private Label lblTargetDetails;
        private Button btRestore;
        private CheckBox cbDisableStartupBat;
        private Label labelBackupInfo;
        private Label labelTarget;
        private Label labelRestoreOptions;
        private CheckBox cbReplaceIniJadeSslConfig;
        private CheckBox cbClearRole;
        private CheckBox cbNoScheduledTasks;
        private CheckBox cbReplaceXmlJadeOdbcConfig;
        /// <summary>
        /// Passed by ref to both the status object and the restore call, which may therefore
        /// replace the instance this field holds.
        /// </summary>
        private JadeSystem _targetJadeSystem;
        private bool _restoreRunning;

        public RestoreDatabaseForm() {
            InitializeComponent();
            IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);
            // get a backup
            _backup = new Backup();
            // The user picks a backup folder here; an error or a cancel calls Close, and the rest
            // of the constructor still runs after that call.
            var backupRet = _backup.SelectBackupDirectory();
            switch (backupRet) {
                case BackupReturnMessageBox.ERROR:
                case BackupReturnMessageBox.CANCELLED:
                case BackupReturnMessageBox.ERROR_MESSAGE_SHOWN:
                    Close();
                    break;
            }
            // need server base
            _targetJadeSystem = new JadeSystem();
            _targetJadeSystem.SetBasePath(JadeServerIO.GetJadeServerBasePath);
            // Puts restore.ini in the server temp folder under the base path just set.
            _targetRestoreIniPath = JadeServerIO.GetJadeServerTempChildPathFromBase(
                _targetJadeSystem.BasePath, "restore.ini");

            // remove restore.ini if it already exists
            IoUtil.DeleteFile(_targetRestoreIniPath);
            // fix data bindings
            ServerFormUtil.FixIncorrectDataBindings(this);

            // Bound controls read their display properties from this instance; the designer gave
            // the binding source only the type, so without this Add they would show nothing.
            _status = new StatusDatabaseRestoreForm(ref _backup, ref _targetJadeSystem);
            statusDatabaseRestoreFormBindingSource.Add(_status);

            // Setting SelectedIndex raises SelectedIndexChanged only when the index really
            // changes; the explicit ChangeRestoreType call makes sure the boxes are set even when
            // it stays the same or stays at -1.
            SetupRestoreType();
            ChangeRestoreType();
        }

        /// <summary>
        /// Maps the target to an index in the four combo items (Standard, Demo, SDS Secondary, Demo
        /// SDS Secondary).
        /// </summary>
        private void SetupRestoreType() {
            // With no Jade.ini the selection is left as it was, which is -1 on first load, so
            // ChangeRestoreType falls to its default case.
            if (_targetJadeSystem.HasJadeIni) {
                // default to standard
                if (_targetJadeSystem.IsDemo || _targetJadeSystem.IsSDSSecondary) {
                    // demo
                    if (_targetJadeSystem.IsDemo && !_targetJadeSystem.IsSDSSecondary)
                        cbRestoreType.SelectedIndex = 1;
                    // sds
                    if (!_targetJadeSystem.IsDemo && _targetJadeSystem.IsSDSSecondary)
                        cbRestoreType.SelectedIndex = 2;
                    // demo sds
                    if (_targetJadeSystem.IsDemo && _targetJadeSystem.IsSDSSecondary)
                        cbRestoreType.SelectedIndex = 3;
                } else {
                    cbRestoreType.SelectedIndex = 0;
                }

                // override due to primaries etc
                if (_targetJadeSystem.IsLive || _targetJadeSystem.IsSDSPrimary) {
                    cbRestoreType.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Writes the restore.ini keys. ClearRole and MakeDemo follow the checkboxes; the other
        /// values are fixed here. BackupPath and TargetPath come from the current backup and
        /// target at the time of the call.
        /// </summary>
        private void WriteConfig() {
            // hard coded requirements due to restore process
            var echoCommands = false;
            var logging = true;
            var recover = true;

            // debug
            IniStatic.IniWriteValue("Config", "Debug", "false", _targetRestoreIniPath);
            // echo commands
            IniStatic.IniWriteValue("Config", "EchoCommands", echoCommands, _targetRestoreIniPath);
            // logging
            IniStatic.IniWriteValue("Config", "Logging", logging, _targetRestoreIniPath);
            // recover
            IniStatic.IniWriteValue("Config", "Recover", recover, _targetRestoreIniPath);

            // custom settings
            var clearRole = cbClearRole.Checked;
            // The No Scheduled Tasks box is what sets the MakeDemo key.
            var makeDemo = cbNoScheduledTasks.Checked;

            IniStatic.IniWriteValue("Config", "ClearRole", clearRole, _targetRestoreIniPath);
            IniStatic.IniWriteValue("Config", "MakeDemo", makeDemo, _targetRestoreIniPath);

            IniStatic.IniWriteValue(
                "Config", "BackupPath", _backup.BackupDirectoryPath, _targetRestoreIniPath);
            IniStatic.IniWriteValue("Config", "TargetPath", _targetJadeSystem.BasePath, _targetRestoreIniPath);

            // Like the hard-coded values above, this does not depend on any control.
            var runServerWrapper = true;
            IniStatic.IniWriteValue(RestoreSectionName, "RunServerWrapper", runServerWrapper, _targetRestoreIniPath);
        }

        #region Form callback methods

        /// <summary>
        /// Each case sets the five replace boxes to whether the target already has that file. The
        /// cases differ only in the Clear Role and No Scheduled Tasks boxes: Standard sets
        /// false/false, Demo true/true, SDS Secondary false/false and Demo SDS Secondary
        /// false/true.
        /// </summary>
        private void ChangeRestoreType() {
            switch (cbRestoreType.SelectedIndex) {
                // standard
                case 0:
                    cbReplaceIniJade.CheckState = _targetJadeSystem.HasJadeIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniBrasaTec.CheckState = _targetJadeSystem.HasBrasaTecIni ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniJadeSslConfig.CheckState = _targetJadeSystem.HasJadeSslConfigIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeWebConfig.CheckState = _targetJadeSystem.HasJadeWebConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeOdbcConfig.CheckState = _targetJadeSystem.HasJadeOdbcConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbClearRole.Checked = false;
                    cbNoScheduledTasks.Checked = false;

                    // A demo target kept as Standard keeps its own config files and becomes a
                    // demo: nothing is replaced, the role is cleared and scheduled tasks are off.
                    if (_targetJadeSystem.IsDemo) {
                        cbReplaceIniJade.Checked = false;
                        cbReplaceIniBrasaTec.Checked = false;
                        cbReplaceIniJadeSslConfig.Checked = false;
                        cbReplaceXmlJadeWebConfig.Checked = false;
                        cbReplaceXmlJadeOdbcConfig.Checked = false;
                        cbClearRole.Checked = true;
                        cbNoScheduledTasks.Checked = true;
                    }
                    break;
                // demo
                case 1:
                    cbReplaceIniJade.CheckState = _targetJadeSystem.HasJadeIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniBrasaTec.CheckState = _targetJadeSystem.HasBrasaTecIni ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniJadeSslConfig.CheckState = _targetJadeSystem.HasJadeSslConfigIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeWebConfig.CheckState = _targetJadeSystem.HasJadeWebConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeOdbcConfig.CheckState = _targetJadeSystem.HasJadeOdbcConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbClearRole.Checked = true;
                    cbNoScheduledTasks.Checked = true;
                    break;
                // sds
                case 2:
                    cbReplaceIniJade.CheckState = _targetJadeSystem.HasJadeIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniBrasaTec.CheckState = _targetJadeSystem.HasBrasaTecIni ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniJadeSslConfig.CheckState = _targetJadeSystem.HasJadeSslConfigIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeWebConfig.CheckState = _targetJadeSystem.HasJadeWebConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeOdbcConfig.CheckState = _targetJadeSystem.HasJadeOdbcConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbClearRole.Checked = false;
                    cbNoScheduledTasks.Checked = false;
                    break;
                // demo sds
                case 3:
                    cbReplaceIniJade.CheckState = _targetJadeSystem.HasJadeIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniBrasaTec.CheckState = _targetJadeSystem.HasBrasaTecIni ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniJadeSslConfig.CheckState = _targetJadeSystem.HasJadeSslConfigIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeWebConfig.CheckState = _targetJadeSystem.HasJadeWebConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeOdbcConfig.CheckState = _targetJadeSystem.HasJadeOdbcConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbClearRole.Checked = false;
                    cbNoScheduledTasks.Checked = true;
                    break;

                // undefined
                default:
                    // These three values are overwritten a few lines down, so the end state
                    // matches Standard for a non-demo target.
                    cbReplaceIniJade.Checked = true;
                    cbReplaceIniBrasaTec.Checked = true;
                    cbReplaceXmlJadeWebConfig.Checked = true;
                    cbReplaceIniJade.CheckState = _targetJadeSystem.HasJadeIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniBrasaTec.CheckState = _targetJadeSystem.HasBrasaTecIni ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceIniJadeSslConfig.CheckState = _targetJadeSystem.HasJadeSslConfigIni
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeWebConfig.CheckState = _targetJadeSystem.HasJadeWebConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbReplaceXmlJadeOdbcConfig.CheckState = _targetJadeSystem.HasJadeOdbcConfigXml
                        ? CheckState.Checked : CheckState.Unchecked;
                    cbClearRole.Checked = false;
                    cbNoScheduledTasks.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// Raised by user selection and also by the code that sets SelectedIndex in
        /// SetupRestoreType.
        /// </summary>
        private void cbRestoreType_SelectedIndexChanged(object sender, EventArgs e) {
            ChangeRestoreType();
        }

        private void btSelectTarget_Click(object sender, EventArgs e) {
            // The target object updates itself only when the folder pick returns true; the status
            // then refreshes the target labels. The restore type is not re-derived for the new
            // target.
            if (_targetJadeSystem.SelectTargetSystemDirectory("")) {
                _status.UpdateTargetDetails();
            }
        }

        private void btSelectBackup_Click(object sender, EventArgs e) {
            var backup = new Backup();
            var backupRet = backup.SelectBackupDirectory();
            // Any result other than the two OK values leaves the current backup and status
            // unchanged.
            switch (backupRet) {
                case BackupReturnMessageBox.OK:
                case BackupReturnMessageBox.OK_MESSAGE_SHOWN:
                    _backup = backup;
                    // The status object keeps the backup it was made with, so one is made for the
                    // new backup and the bound controls are pointed at it.
                    _status = new StatusDatabaseRestoreForm(ref _backup, ref _targetJadeSystem);
                    statusDatabaseRestoreFormBindingSource.DataSource = _status;
                    _status.UpdateBackupDetails();
                    SetupRestoreType();
                    ChangeRestoreType();
                    break;
            }
        }

        private void btRestore_Click(object sender, EventArgs e) {
            // The options are taken from the dialog here, on the UI thread: a ticked Jade.ini box
            // overwrites the target's ini and xml files, No Scheduled Tasks makes a demo, and the
            // two SDS Secondary types (index 2 and 3) make a secondary.
            var options = new RestoreOptions {
                RestoreINIJade = cbReplaceIniJade.Checked ? RestoreType.Overwrite : RestoreType.Standard,
                MakeDemo = cbNoScheduledTasks.Checked,
                SDSSecondary = cbRestoreType.SelectedIndex >= 2
            };
            // restore.ini is complete before the worker thread starts, so the restore reads
            // settings from this click.
            WriteConfig();
            // The new thread is a foreground thread by default, so the process keeps running until
            // the restore returns.
            var restoreThread = new Thread(() => WrapRestore(options));
            restoreThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread, using whatever _backup and _targetJadeSystem hold when it
        /// starts.
        /// </summary>
        private void WrapRestore(RestoreOptions options) {
            _restoreRunning = true;

            // Takes the target by ref, so after this call the field may refer to a different
            // object, and the failure text below reads ExceptionMessage from that object.
            var ret = Common.DatabaseRestore.DatabaseRestore.RestoreBackupAdvanced(_backup, ref _targetJadeSystem, options);

            DebugHooks.TraceWriteLine(string.Format("RestoreBackup ret={0}", ret));

            // On success the main server window is refreshed only if it has already been shown.
            if (ret == RestoreFailureReason.OK) {
                // restore successful, update server gui
                if (ServerForm.Instance.FormShown) {
                    ServerForm.Instance.UpdateVersionInfo();
                    ServerForm.Instance.SwitchToGeneralTab();
                }
            } else {
                // The message has two lines: the text for the failure reason, then the target's
                // exception message.
                BrasaTecMessageBox.Show(Common.DatabaseRestore.DatabaseRestore.GetFailureMessage(ret) + "\r\n" + _targetJadeSystem.ExceptionMessage,
                    "", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
            }
            _restoreRunning = false;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components holds the binding source, so disposing it releases that source along with
            // the form.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbRestoreThin64 = new System.Windows.Forms.CheckBox();
            this.cbRestoreIcons = new System.Windows.Forms.CheckBox();
            this.cbRestoreIni = new System.Windows.Forms.CheckBox();
            this.cbRestoreThin32 = new System.Windows.Forms.CheckBox();
            this.cbRestoreBin = new System.Windows.Forms.CheckBox();
            this.cbRestoreJournals = new System.Windows.Forms.CheckBox();
            this.cbRestoreDB = new System.Windows.Forms.CheckBox();
            this.lblBackupPath = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTargetDetails = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btSelectBackup = new System.Windows.Forms.Button();
            this.btSelectTarget = new System.Windows.Forms.Button();
            this.cbDisableStartupBat = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cbReplaceXmlJadeWebConfig = new System.Windows.Forms.CheckBox();
            this.cbReplaceIniJade = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.cbDisableServerApps = new System.Windows.Forms.CheckBox();
            this.cbReplaceIniBrasaTec = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.cbRestoreType = new System.Windows.Forms.ComboBox();
            this.btRestore = new System.Windows.Forms.Button();
            this.labelBackupInfo = new System.Windows.Forms.Label();
            this.labelTarget = new System.Windows.Forms.Label();
            this.labelRestoreOptions = new System.Windows.Forms.Label();
            this.cbReplaceIniJadeSslConfig = new System.Windows.Forms.CheckBox();
            this.cbClearRole = new System.Windows.Forms.CheckBox();
            this.cbNoScheduledTasks = new CheckBox();
            this.cbReplaceXmlJadeOdbcConfig = new System.Windows.Forms.CheckBox();
            this.statusDatabaseRestoreFormBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.statusDatabaseRestoreFormBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusDatabaseRestoreFormBindingSource, "BackupServiceNameDisplay", true));
            this.label8.Location = new System.Drawing.Point(270, 279);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "Service Name:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusDatabaseRestoreFormBindingSource, "BackupBasePortDisplay", true));
            this.label7.Location = new System.Drawing.Point(291, 233);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Base Port:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusDatabaseRestoreFormBindingSource, "BackupAppServersDisplay", true));
            this.label6.Location = new System.Drawing.Point(279, 256);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "App Servers:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(78, 279);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Thin Clients:";
            // 
            // cbRestoreThin64
            // 
            this.cbRestoreThin64.AutoCheck = false;
            this.cbRestoreThin64.AutoSize = true;
            this.cbRestoreThin64.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupThin64", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRestoreThin64.Location = new System.Drawing.Point(198, 278);
            this.cbRestoreThin64.Name = "cbRestoreThin64";
            this.cbRestoreThin64.Size = new System.Drawing.Size(43, 17);
            this.cbRestoreThin64.TabIndex = 14;
            this.cbRestoreThin64.Text = "x64";
            this.cbRestoreThin64.UseVisualStyleBackColor = true;
            // 
            // cbRestoreIcons
            // 
            this.cbRestoreIcons.AutoCheck = false;
            this.cbRestoreIcons.AutoSize = true;
            this.cbRestoreIcons.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupIcons", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRestoreIcons.Location = new System.Drawing.Point(198, 255);
            this.cbRestoreIcons.Name = "cbRestoreIcons";
            this.cbRestoreIcons.Size = new System.Drawing.Size(52, 17);
            this.cbRestoreIcons.TabIndex = 13;
            this.cbRestoreIcons.Text = "Icons";
            this.cbRestoreIcons.UseVisualStyleBackColor = true;
            // 
            // cbRestoreIni
            // 
            this.cbRestoreIni.AutoCheck = false;
            this.cbRestoreIni.AutoSize = true;
            this.cbRestoreIni.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupIni", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRestoreIni.Location = new System.Drawing.Point(149, 255);
            this.cbRestoreIni.Name = "cbRestoreIni";
            this.cbRestoreIni.Size = new System.Drawing.Size(37, 17);
            this.cbRestoreIni.TabIndex = 12;
            this.cbRestoreIni.Text = "Ini";
            this.cbRestoreIni.UseVisualStyleBackColor = true;
            // 
            // cbRestoreThin32
            // 
            this.cbRestoreThin32.AutoCheck = false;
            this.cbRestoreThin32.AutoSize = true;
            this.cbRestoreThin32.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupThin32", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRestoreThin32.Location = new System.Drawing.Point(149, 278);
            this.cbRestoreThin32.Name = "cbRestoreThin32";
            this.cbRestoreThin32.Size = new System.Drawing.Size(43, 17);
            this.cbRestoreThin32.TabIndex = 11;
            this.cbRestoreThin32.Text = "x32";
            this.cbRestoreThin32.UseVisualStyleBackColor = true;
            // 
            // cbRestoreBin
            // 
            this.cbRestoreBin.AutoCheck = false;
            this.cbRestoreBin.AutoSize = true;
            this.cbRestoreBin.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupBin", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRestoreBin.Location = new System.Drawing.Point(71, 255);
            this.cbRestoreBin.Name = "cbRestoreBin";
            this.cbRestoreBin.Size = new System.Drawing.Size(41, 17);
            this.cbRestoreBin.TabIndex = 10;
            this.cbRestoreBin.Text = "Bin";
            this.cbRestoreBin.UseVisualStyleBackColor = true;
            // 
            // cbRestoreJournals
            // 
            this.cbRestoreJournals.AutoCheck = false;
            this.cbRestoreJournals.AutoSize = true;
            this.cbRestoreJournals.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupJournals", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cbRestoreJournals.Location = new System.Drawing.Point(149, 232);
            this.cbRestoreJournals.Name = "cbRestoreJournals";
            this.cbRestoreJournals.Size = new System.Drawing.Size(65, 17);
            this.cbRestoreJournals.TabIndex = 9;
            this.cbRestoreJournals.Text = "Journals";
            this.cbRestoreJournals.UseVisualStyleBackColor = true;
            // 
            // cbRestoreDB
            // 
            this.cbRestoreDB.AutoCheck = false;
            this.cbRestoreDB.AutoSize = true;
            this.cbRestoreDB.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.statusDatabaseRestoreFormBindingSource, "HasBackupDatabase", true));
            this.cbRestoreDB.Location = new System.Drawing.Point(71, 232);
            this.cbRestoreDB.Name = "cbRestoreDB";
            this.cbRestoreDB.Size = new System.Drawing.Size(72, 17);
            this.cbRestoreDB.TabIndex = 8;
            this.cbRestoreDB.Text = "Database";
            this.cbRestoreDB.UseVisualStyleBackColor = true;
            // 
            // lblBackupPath
            // 
            this.lblBackupPath.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusDatabaseRestoreFormBindingSource, "BackupPath", true));
            this.lblBackupPath.Location = new System.Drawing.Point(68, 204);
            this.lblBackupPath.Name = "lblBackupPath";
            this.lblBackupPath.Size = new System.Drawing.Size(421, 13);
            this.lblBackupPath.TabIndex = 7;
            this.lblBackupPath.Text = "Backup Path";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(30, 204);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Path:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 233);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Contains:";
            // 
            // lblTargetDetails
            // 
            this.lblTargetDetails.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusDatabaseRestoreFormBindingSource, "TargetDetails", true));
            this.lblTargetDetails.Location = new System.Drawing.Point(68, 57);
            this.lblTargetDetails.Name = "lblTargetDetails";
            this.lblTargetDetails.Size = new System.Drawing.Size(421, 76);
            this.lblTargetDetails.TabIndex = 11;
            this.lblTargetDetails.Text = "Target Path";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(22, 57);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(42, 13);
            this.label9.TabIndex = 10;
            this.label9.Text = "Details:";
            // 
            // label3
            // 
            this.label3.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.statusDatabaseRestoreFormBindingSource, "TargetPath", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.label3.Location = new System.Drawing.Point(68, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(421, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Target Path";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(32, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Path:";
            // 
            // btSelectBackup
            // 
            this.btSelectBackup.Location = new System.Drawing.Point(359, 305);
            this.btSelectBackup.Name = "btSelectBackup";
            this.btSelectBackup.Size = new System.Drawing.Size(130, 23);
            this.btSelectBackup.TabIndex = 41;
            this.btSelectBackup.Text = "Select Backup";
            this.btSelectBackup.UseVisualStyleBackColor = true;
            this.btSelectBackup.Click += new System.EventHandler(this.btSelectBackup_Click);
            // 
            // btSelectTarget
            // 
            this.btSelectTarget.Location = new System.Drawing.Point(359, 136);
            this.btSelectTarget.Name = "btSelectTarget";
            this.btSelectTarget.Size = new System.Drawing.Size(130, 23);
            this.btSelectTarget.TabIndex = 42;
            this.btSelectTarget.Text = "Change Target Folder";
            this.btSelectTarget.UseVisualStyleBackColor = true;
            this.btSelectTarget.Click += new System.EventHandler(this.btSelectTarget_Click);
            // 
            // cbDisableStartupBat
            // 
            this.cbDisableStartupBat.AutoCheck = false;
            this.cbDisableStartupBat.AutoSize = true;
            this.cbDisableStartupBat.Location = new System.Drawing.Point(210, 500);
            this.cbDisableStartupBat.Name = "cbDisableStartupBat";
            this.cbDisableStartupBat.Size = new System.Drawing.Size(114, 17);
            this.cbDisableStartupBat.TabIndex = 48;
            this.cbDisableStartupBat.Text = "Disable startup.bat";
            this.cbDisableStartupBat.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(26, 472);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(46, 13);
            this.label13.TabIndex = 47;
            this.label13.Text = "Options:";
            // 
            // cbReplaceXmlJadeWebConfig
            // 
            this.cbReplaceXmlJadeWebConfig.AutoCheck = false;
            this.cbReplaceXmlJadeWebConfig.AutoSize = true;
            this.cbReplaceXmlJadeWebConfig.Location = new System.Drawing.Point(78, 442);
            this.cbReplaceXmlJadeWebConfig.Name = "cbReplaceXmlJadeWebConfig";
            this.cbReplaceXmlJadeWebConfig.Size = new System.Drawing.Size(120, 17);
            this.cbReplaceXmlJadeWebConfig.TabIndex = 46;
            this.cbReplaceXmlJadeWebConfig.Text = "JadeWebConfig.xml";
            this.cbReplaceXmlJadeWebConfig.UseVisualStyleBackColor = true;
            // 
            // cbReplaceIniJade
            // 
            this.cbReplaceIniJade.AutoCheck = false;
            this.cbReplaceIniJade.AutoSize = true;
            this.cbReplaceIniJade.Location = new System.Drawing.Point(78, 413);
            this.cbReplaceIniJade.Name = "cbReplaceIniJade";
            this.cbReplaceIniJade.Size = new System.Drawing.Size(62, 17);
            this.cbReplaceIniJade.TabIndex = 45;
            this.cbReplaceIniJade.Text = "Jade.ini";
            this.cbReplaceIniJade.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(26, 414);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(50, 13);
            this.label15.TabIndex = 44;
            this.label15.Text = "Replace:";
            // 
            // cbDisableServerApps
            // 
            this.cbDisableServerApps.AutoCheck = false;
            this.cbDisableServerApps.AutoSize = true;
            this.cbDisableServerApps.Location = new System.Drawing.Point(78, 500);
            this.cbDisableServerApps.Name = "cbDisableServerApps";
            this.cbDisableServerApps.Size = new System.Drawing.Size(122, 17);
            this.cbDisableServerApps.TabIndex = 43;
            this.cbDisableServerApps.Text = "Disable Server Apps";
            this.cbDisableServerApps.UseVisualStyleBackColor = true;
            // 
            // cbReplaceIniBrasaTec
            // 
            this.cbReplaceIniBrasaTec.AutoCheck = false;
            this.cbReplaceIniBrasaTec.AutoSize = true;
            this.cbReplaceIniBrasaTec.Location = new System.Drawing.Point(149, 413);
            this.cbReplaceIniBrasaTec.Name = "cbReplaceIniBrasaTec";
            this.cbReplaceIniBrasaTec.Size = new System.Drawing.Size(55, 17);
            this.cbReplaceIniBrasaTec.TabIndex = 42;
            this.cbReplaceIniBrasaTec.Text = "BrasaTec.ini";
            this.cbReplaceIniBrasaTec.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(14, 383);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(61, 13);
            this.label14.TabIndex = 41;
            this.label14.Text = "Restore as:";
            // 
            // cbRestoreType
            // 
            this.cbRestoreType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRestoreType.FormattingEnabled = true;
            this.cbRestoreType.Items.AddRange(new object[] {
            "Standard",
            "Demo",
            "SDS Secondary",
            "Demo SDS Secondary"});
            this.cbRestoreType.Location = new System.Drawing.Point(81, 380);
            this.cbRestoreType.Name = "cbRestoreType";
            this.cbRestoreType.Size = new System.Drawing.Size(242, 21);
            this.cbRestoreType.TabIndex = 40;
            this.cbRestoreType.SelectedIndexChanged += new System.EventHandler(this.cbRestoreType_SelectedIndexChanged);
            // 
            // btRestore
            // 
            this.btRestore.Location = new System.Drawing.Point(359, 496);
            this.btRestore.Name = "btRestore";
            this.btRestore.Size = new System.Drawing.Size(130, 23);
            this.btRestore.TabIndex = 44;
            this.btRestore.Text = "Restore Database";
            this.btRestore.UseVisualStyleBackColor = true;
            this.btRestore.Click += new System.EventHandler(this.btRestore_Click);
            // 
            // labelBackupInfo
            // 
            this.labelBackupInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.labelBackupInfo.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBackupInfo.Location = new System.Drawing.Point(-2, 166);
            this.labelBackupInfo.Margin = new System.Windows.Forms.Padding(0);
            this.labelBackupInfo.Name = "labelBackupInfo";
            this.labelBackupInfo.Size = new System.Drawing.Size(507, 24);
            this.labelBackupInfo.TabIndex = 45;
            this.labelBackupInfo.Text = "   2) Backup:";
            this.labelBackupInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTarget
            // 
            this.labelTarget.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.labelTarget.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTarget.Location = new System.Drawing.Point(-2, 2);
            this.labelTarget.Margin = new System.Windows.Forms.Padding(0);
            this.labelTarget.Name = "labelTarget";
            this.labelTarget.Size = new System.Drawing.Size(507, 24);
            this.labelTarget.TabIndex = 46;
            this.labelTarget.Text = "   1) Target:";
            this.labelTarget.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRestoreOptions
            // 
            this.labelRestoreOptions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(210)))));
            this.labelRestoreOptions.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRestoreOptions.Location = new System.Drawing.Point(-2, 343);
            this.labelRestoreOptions.Margin = new System.Windows.Forms.Padding(0);
            this.labelRestoreOptions.Name = "labelRestoreOptions";
            this.labelRestoreOptions.Size = new System.Drawing.Size(507, 24);
            this.labelRestoreOptions.TabIndex = 47;
            this.labelRestoreOptions.Text = "   3) Restore Options:";
            this.labelRestoreOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbReplaceIniJadeSslConfig
            // 
            this.cbReplaceIniJadeSslConfig.AutoCheck = false;
            this.cbReplaceIniJadeSslConfig.AutoSize = true;
            this.cbReplaceIniJadeSslConfig.Location = new System.Drawing.Point(210, 413);
            this.cbReplaceIniJadeSslConfig.Name = "cbReplaceIniJadeSslConfig";
            this.cbReplaceIniJadeSslConfig.Size = new System.Drawing.Size(106, 17);
            this.cbReplaceIniJadeSslConfig.TabIndex = 49;
            this.cbReplaceIniJadeSslConfig.Text = "JadeSslConfig.ini";
            this.cbReplaceIniJadeSslConfig.UseVisualStyleBackColor = true;
            // 
            // cbClearRole
            // 
            this.cbClearRole.AutoCheck = false;
            this.cbClearRole.AutoSize = true;
            this.cbClearRole.Location = new System.Drawing.Point(210, 471);
            this.cbClearRole.Name = "cbClearRole";
            this.cbClearRole.Size = new System.Drawing.Size(124, 17);
            this.cbClearRole.TabIndex = 50;
            this.cbClearRole.Text = "Clear Database Role";
            this.cbClearRole.UseVisualStyleBackColor = true;
            // 
            // cbNoScheduledTasks
            // 
            this.cbNoScheduledTasks.AutoCheck = false;
            this.cbNoScheduledTasks.AutoSize = true;
            this.cbNoScheduledTasks.Location = new System.Drawing.Point(78, 471);
            this.cbNoScheduledTasks.Name = "cbNoScheduledTasks";
            this.cbNoScheduledTasks.Size = new System.Drawing.Size(126, 17);
            this.cbNoScheduledTasks.TabIndex = 51;
            this.cbNoScheduledTasks.Text = "No Scheduled Tasks";
            this.cbNoScheduledTasks.UseVisualStyleBackColor = true;
            // 
            // cbReplaceXmlJadeOdbcConfig
            // 
            this.cbReplaceXmlJadeOdbcConfig.AutoCheck = false;
            this.cbReplaceXmlJadeOdbcConfig.AutoSize = true;
            this.cbReplaceXmlJadeOdbcConfig.Location = new System.Drawing.Point(210, 442);
            this.cbReplaceXmlJadeOdbcConfig.Name = "cbReplaceXmlJadeOdbcConfig";
            this.cbReplaceXmlJadeOdbcConfig.Size = new System.Drawing.Size(123, 17);
            this.cbReplaceXmlJadeOdbcConfig.TabIndex = 53;
            this.cbReplaceXmlJadeOdbcConfig.Text = "JadeOdbcConfig.xml";
            this.cbReplaceXmlJadeOdbcConfig.UseVisualStyleBackColor = true;
            // 
            // statusDatabaseRestoreFormBindingSource
            // 
            this.statusDatabaseRestoreFormBindingSource.DataSource = typeof(BrasaTec.UI.StatusDatabaseRestoreForm);
            // 
            // RestoreDatabaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 539);
            this.Controls.Add(this.cbReplaceXmlJadeOdbcConfig);
            this.Controls.Add(this.cbNoScheduledTasks);
            this.Controls.Add(this.cbClearRole);
            this.Controls.Add(this.cbReplaceIniJadeSslConfig);
            this.Controls.Add(this.cbDisableStartupBat);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.lblTargetDetails);
            this.Controls.Add(this.cbReplaceXmlJadeWebConfig);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbReplaceIniJade);
            this.Controls.Add(this.labelRestoreOptions);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbDisableServerApps);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbReplaceIniBrasaTec);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.labelTarget);
            this.Controls.Add(this.cbRestoreType);
            this.Controls.Add(this.cbRestoreThin64);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbRestoreIcons);
            this.Controls.Add(this.labelBackupInfo);
            this.Controls.Add(this.cbRestoreIni);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbRestoreThin32);
            this.Controls.Add(this.btRestore);
            this.Controls.Add(this.cbRestoreBin);
            this.Controls.Add(this.cbRestoreJournals);
            this.Controls.Add(this.btSelectTarget);
            this.Controls.Add(this.cbRestoreDB);
            this.Controls.Add(this.btSelectBackup);
            this.Controls.Add(this.lblBackupPath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "RestoreDatabaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Restore a Database";
            ((System.ComponentModel.ISupportInitialize)(this.statusDatabaseRestoreFormBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
