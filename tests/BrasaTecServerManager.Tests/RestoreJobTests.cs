/*
 * Tests for restoring a database backup, either at the first start or from the window's Restore
 * button. Each test builds a ServerBase that is disposed when the test ends, and most first call
 * MakeBackup to create a backup. Each then passes Run a scenario that works the program's forms
 * through the ProgramDriver and returns one value. The test then checks that value, the files in
 * DeployPath and the ini values that the restore left behind.
 */
using System.IO;
using System.Windows.Forms;
using BrasaTec.Forms;
using Xunit;

namespace BrasaTecServerManager.Tests
{
    /// <summary>Restoring a database backup: at the first start, and from the window.</summary>
    public class RestoreJobTests
    {
        // J014.1: without a database the first start offers a restore; Standard restores the chosen backup.
        [Fact]
        public void FirstStartWithoutDatabase_RestoresTheChosenBackup()
        {
            using (var server = new ServerBase())
            {
                // Deleting the control file puts the base in the state where the start shows
                // StartupRestoreChoiceForm instead of the server window.
                var control = Path.Combine(server.DeployPath, "_control.dat");
                File.Delete(control);
                // The backup must exist before Run, because the scenario picks
                // ProgramDriver.BackupPath in the folder dialog.
                server.MakeBackup();
                var check = server.Run(new string[0], d =>
                {
                    var choice = d.WaitFor<StartupRestoreChoiceForm>();
                    d.Click(choice, "btStandard");
                    d.ChooseFolder(ProgramDriver.BackupPath);
                    var message = d.WaitForMessage("check through the ini and xml files");
                    // Waiting for the server window makes Run return only after the restore has
                    // ended, so the asserts below read the restored files rather than a
                    // half-finished copy.
                    d.WaitForServerForm();
                    return message;
                });
                // The expected texts are the contents MakeBackup gave the backup's files, so
                // matching them shows the files came from the backup.
                Assert.Equal("backup control", File.ReadAllText(control));
                Assert.Equal("database file", File.ReadAllText(Path.Combine(server.DeployPath, "brasatec.dat")));
                Assert.True(File.Exists(Path.Combine(server.DeployPath, "journals", "db2.log")));
                // The third argument makes the comparison ignore case, so "True" in the ini also
                // passes.
                Assert.Equal("true", server.Ini(server.BrasaTecIni, "Brasatec_base", "NoScheduledTasks"), true);
            }
        }

        // J014.1: Skip goes on to the window without restoring anything.
        [Fact]
        public void FirstStartWithoutDatabase_SkipOpensTheWindowWithoutRestoring()
        {
            using (var server = new ServerBase())
            {
                var control = Path.Combine(server.DeployPath, "_control.dat");
                File.Delete(control);
                server.Run(new string[0], d =>
                {
                    var choice = d.WaitFor<StartupRestoreChoiceForm>();
                    d.Click(choice, "btSkip");
                    // Returning the window's text makes the scenario end only once the window is
                    // shown.
                    return d.WaitForServerForm().Text;
                });
                // Skip leaves the deleted control file absent, which shows that nothing was
                // restored.
                Assert.False(File.Exists(control));
            }
        }

        // J014.2: the advanced restore restores the chosen backup and brings the window back to General.
        [Fact]
        public void AdvancedRestore_RestoresTheBackup_AndShowsTheGeneralTab()
        {
            using (var server = new ServerBase())
            {
                server.MakeBackup();
                var tab = server.Run(new string[0], RestoreFromTheLastTab);
                Assert.Equal("General", tab);
                Assert.Equal("backup control", File.ReadAllText(Path.Combine(server.DeployPath, "_control.dat")));
            }
        }

        // J014.2: Select Backup in the dialog shows the newly chosen backup.
        [Fact]
        public void AdvancedRestore_SelectBackup_ShowsTheNewBackup()
        {
            using (var server = new ServerBase())
            {
                // The copy sits beside the sample backup under backups/b2, so the dialog below
                // reaches it through the parent folder of BackupPath.
                ServerBase.CopyDirectory(server.MakeBackup(), Path.Combine(server.BasePath, "backups", "b2"));
                var shown = server.Run(new string[0], d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btRestore");
                    d.ChooseFolder(ProgramDriver.BackupPath);
                    var restore = d.WaitFor<RestoreDatabaseForm>();
                    d.Click(restore, "btSelectBackup");
                    d.ChooseFolder(Path.Combine(Path.GetDirectoryName(ProgramDriver.BackupPath), "b2"));
                    var label = ProgramDriver.Find<Label>(restore, "lblBackupPath");
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    // The label changes only after the folder dialog closes on the window's
                    // thread, so this loop polls it every 200 ms for up to 10 s. After a timeout
                    // it returns the stale text, and the assert then reports that text rather than
                    // a timeout.
                    while (!d.Ui(restore, () => label.Text).EndsWith("b2") && watch.ElapsedMilliseconds < 10000)
                        System.Threading.Thread.Sleep(200);
                    return d.Ui(restore, () => label.Text);
                });
                Assert.Equal(Path.Combine(server.BasePath, "backups", "b2"), shown);
            }
        }

        // J014.2: the restore takes the options the dialog shows (Standard onto this base: replace its
        // ini files) and writes them to the base's temp/restore.ini.
        [Fact]
        public void AdvancedRestore_UsesTheShownOptions_AndWritesRestoreIni()
        {
            using (var server = new ServerBase())
            {
                var backup = server.MakeBackup();
                Directory.CreateDirectory(Path.Combine(server.BasePath, "temp"));
                // The appended marker section exists only in the backup's jade.ini. Reading
                // From=backup from the base afterwards shows the restore replaced the base's ini
                // files.
                File.AppendAllText(Path.Combine(backup, "ini", "jade.ini"), "\r\n[Restored]\r\nFrom=backup\r\n");
                server.Run(new string[0], RestoreFromTheLastTab);
                Assert.Equal("backup", server.Ini(server.JadeIni, "Restored", "From"));
                var restoreIni = Path.Combine(server.BasePath, "temp", "restore.ini");
                Assert.True(File.Exists(restoreIni));
                // The BackupPath key must equal the folder MakeBackup returned, the one chosen in
                // the dialog.
                Assert.Equal(backup, server.Ini(restoreIni, "Config", "BackupPath"));
            }
        }

        // J014.2: going back from Demo to Standard on a live base drops the demo options again.
        [Fact]
        public void AdvancedRestore_DemoThenStandard_ClearsTheDemoOptions()
        {
            using (var server = new ServerBase())
            {
                server.MakeBackup();
                var ticked = server.Run(new string[0], d =>
                {
                    var form = d.WaitForServerForm();
                    d.Click(form, "btRestore");
                    d.ChooseFolder(ProgramDriver.BackupPath);
                    var restore = d.WaitFor<RestoreDatabaseForm>();
                    var type = ProgramDriver.Find<ComboBox>(restore, "cbRestoreType");
                    // Index 1 is Demo and index 0 is Standard. Switching to Demo and back must
                    // untick the two demo checkboxes.
                    d.Ui(restore, () => type.SelectedIndex = 1);
                    d.Ui(restore, () => type.SelectedIndex = 0);
                    // The result is true if either box is still ticked, so Assert.False needs both
                    // cleared.
                    return d.Ui(restore, () => ProgramDriver.Find<CheckBox>(restore, "cbNoScheduledTasks").Checked
                                               || ProgramDriver.Find<CheckBox>(restore, "cbClearRole").Checked);
                });
                Assert.False(ticked);
            }
        }

        // Opens the restore dialog on the sample backup from the window's last tab, restores, and waits
        // until the window is back on a tab; answers that tab's text.
        static string RestoreFromTheLastTab(ProgramDriver d)
        {
            var form = d.WaitForServerForm();
            d.Click(form, "btRestore");
            d.ChooseFolder(ProgramDriver.BackupPath);
            var restore = d.WaitFor<RestoreDatabaseForm>();
            var tabs = ProgramDriver.Find<TabControl>(form, "tabControl");
            // Moving to the last tab first makes the window's later return to General something
            // the loop below can observe.
            d.Ui(form, () => tabs.SelectedIndex = tabs.TabCount - 1);
            d.Click(restore, "btRestore");
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Message boxes the restore shows are answered on every 200 ms pass, for up to 30 s,
            // until the selected tab reads General. Whatever tab text is selected at the end is
            // returned for the caller to check.
            while (d.Ui(form, () => tabs.SelectedTab.Text) != "General" && watch.ElapsedMilliseconds < 30000)
            {
                d.AnswerMessageBoxes();
                System.Threading.Thread.Sleep(200);
            }
            return d.Ui(form, () => tabs.SelectedTab.Text);
        }
    }
}
