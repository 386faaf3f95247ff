/*
 * Tests restoring a backup into a target install under the shared TestInstall base. The first test
 * builds a backup folder by hand (control and info files, ini files, bin/setup.ini and a jade.exe
 * in both thin client folders) beside an empty target. It then runs RestoreBackupAdvanced with
 * jade.ini set to overwrite and checks which files reach the target, and that the result is the
 * journals failure. The second test checks that setting up journals on a blank target keeps a
 * non-ASCII jade.ini value readable.
 */
using System;
using System.IO;
using BrasaTec;
using BrasaTec.Common.DatabaseRestore;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.MessageBox;
using Xunit;

namespace BrasaTecCommonTests
{
    public class DatabaseRestoreTests
    {
        [Fact]
        public void RestoreBackupAdvanced_CopiesTheBackupIntoTheTarget_UpToTheDatabaseUtility()
        {
            // A fresh folder per run under the shared install base keeps this backup and target
            // apart from the other tests' files.
            var root = Directory.CreateDirectory(Path.Combine(TestInstall.BasePath, "restore-" + Guid.NewGuid().ToString("N"))).FullName;
            var backupPath = Path.Combine(root, "backup");
            foreach (var folder in new[] { "ini", "bin", "journals", Backup.Thin32Name, Backup.Thin64Name })
                Directory.CreateDirectory(Path.Combine(backupPath, folder));
            File.WriteAllText(Path.Combine(backupPath, "_control.dat"), "control");
            File.WriteAllText(Path.Combine(backupPath, "backupinfo"), "info");
            File.WriteAllText(Path.Combine(backupPath, "ini", "jade.ini"), "[JadeServer]\r\nNodeName=Restored\r\n");
            File.WriteAllText(Path.Combine(backupPath, "ini", "jadewebconfig.xml"), "<webapplications/>");
            File.WriteAllText(Path.Combine(backupPath, "bin", "setup.ini"), TestInstall.SetupIni);
            File.WriteAllText(Path.Combine(backupPath, Backup.Thin32Name, "jade.exe"), "32");
            File.WriteAllText(Path.Combine(backupPath, Backup.Thin64Name, "jade.exe"), "64");
            var targetBase = Directory.CreateDirectory(Path.Combine(root, "target")).FullName;
            // The target gets only a system folder; Setup on that base is asserted to succeed
            // before the restore uses the target.
            Directory.CreateDirectory(Path.Combine(targetBase, "system"));

            var backup = new Backup();
            Assert.Equal(BackupReturnMessageBox.OK, backup.SetBackupDirectory(backupPath));
            var target = new JadeSystem();
            Assert.True(target.Setup(targetBase));
            // Overwrite makes the backup's jade.ini replace the target's, which the NodeName check
            // below proves with the value "Restored" written into the backup.
            var result = DatabaseRestore.RestoreBackupAdvanced(backup, ref target,
                new RestoreOptions { RestoreINIJade = RestoreType.Overwrite });

            Assert.Equal("Restored", IniStatic.IniReadValue("JadeServer", "NodeName", "", target.JadeIniPath));
            // jadewebconfig.xml came from the backup's ini folder but is expected in the target's
            // system folder.
            Assert.True(File.Exists(Path.Combine(targetBase, "system", "jadewebconfig.xml")));
            Assert.True(File.Exists(Path.Combine(targetBase, "bin", "setup.ini")));
            // Only the 64-bit thin client copy is checked, though both folders were filled in the
            // backup.
            Assert.True(File.Exists(Path.Combine(targetBase, Backup.Thin64Name, "jade.exe")));
            // The journals and database are restored by the server's jdbutilb.exe (Windows host).
            Assert.Equal(RestoreFailureReason.RestoreJournalsFailure, result);
            // The message for the returned reason must name the journals, matched without case.
            Assert.Contains("journals", DatabaseRestore.GetFailureMessage(result), StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void BlankRestore_KeepsNonAsciiIniValues()
        {
            var targetBase = Directory.CreateDirectory(Path.Combine(TestInstall.BasePath, "blank-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(targetBase, "system"));
            var target = new JadeSystem();
            Assert.True(target.Setup(targetBase));
            // File.WriteAllText writes UTF-8, so the é is stored as two bytes that the ini reader
            // must decode back into one character.
            File.WriteAllText(target.JadeIniPath, "[JadeServer]\r\nNodeName=Caf\u00e9\r\n");

            target.IsBlank = true;
            // SetupJournals on a target marked blank is the step under test; the read below must
            // still give the é written above.
            target.SetupJournals(false);

            Assert.Equal("Caf\u00e9", IniStatic.IniReadValue("JadeServer", "NodeName", "", target.JadeIniPath));
        }
    }
}
