/*
 * Restores a backup folder into a target system in a fixed sequence. It checks the backup folder,
 * stops the target service and restores ini and xml files, then makes sure the journal location
 * exists. It then restores bin, thin client, icon and wrapper files, clears and restores journals,
 * runs the database restore, and can then make a demo or a SyncDB secondary system. RestoreBackup
 * asks the user by message box at each decision, while RestoreBackupAdvanced takes the same
 * decisions from a RestoreOptions value. Both stop at the first failing step and return one
 * RestoreFailureReason, which GetFailureMessage turns into text. Neither method restarts the
 * service, so any return after the stop leaves it stopped.
 */
namespace BrasaTec.Common.DatabaseRestore
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;

    using BrasaTec.Common;
    using BrasaTec.Common.Debugging;
    using BrasaTec.Common.FileIO;
    using BrasaTec.Common.JadeBatch;
    using BrasaTec.Common.Machine;
    using BrasaTec.Common.MessageBox;

    /// <summary>
    /// All members are static and share no fields; everything one restore works on lives in the
    /// backup and target objects passed in.
    /// </summary>
    public static class DatabaseRestore
    {
        /// <summary>
        /// Builds one line of text for each reason tested below. When the value combines several
        /// reasons, each matching line is added in the order checked here, not in the order of the
        /// enum. For example, InvalidBackup together with RestoreIniFailure gives "Invalid Backup"
        /// then "Restore ini failed.", each followed by a newline.
        /// </summary>
        public static string GetFailureMessage(RestoreFailureReason ret)
        {
            // Stays empty when none of the tested reasons is set, so the result is then an empty
            // string.
            StringBuilder returnString = new StringBuilder();

            if (ret.HasFlag(RestoreFailureReason.InvalidBackup))
            {
                returnString.AppendLine("Invalid Backup");
            }

            if (ret.HasFlag(RestoreFailureReason.ServiceStopDisallowed))
            {
                returnString.AppendLine(
                    "The target Service stop has been disallowed. Please manually stop the service and try again.");
            }

            if (ret.HasFlag(RestoreFailureReason.ServiceStopFailure))
            {
                returnString.AppendLine(
                    "The Service has failed to stop. Please stop the service and try again.");
            }

            if (ret.HasFlag(RestoreFailureReason.ServiceStartFailure))
            {
                returnString.AppendLine("The Service has failed to start. Please manually start the service.");
            }

            if (ret.HasFlag(RestoreFailureReason.RestoreBinFailure))
            {
                returnString.AppendLine("Failed to restore the bin binary files from the backup.");
            }

            if (ret.HasFlag(RestoreFailureReason.RestoreThin32Failure))
            {
                returnString.AppendLine("Failed to restore the i686-msoft-win32-Ansi binary files from the backup.");
            }

            if (ret.HasFlag(RestoreFailureReason.RestoreThin64Failure))
            {
                returnString.AppendLine("Failed to restore the x64-msoft-win64-Ansi binary files from the backup.");
            }

            if (ret.HasFlag(RestoreFailureReason.RestoreJournalsFailure))
            {
                returnString.AppendLine("Restore journals Failed");
            }

            if (ret.HasFlag(RestoreFailureReason.RestoreDatabaseFailure))
            {
                returnString.AppendLine("Restore database failed.");
            }

            if (ret.HasFlag(RestoreFailureReason.RestoreIniFailure))
            {
                returnString.AppendLine("Restore ini failed.");
            }

            return returnString.ToString();
        }

        /// <summary>
        /// Restores interactively, asking the user before it stops a running service and before it
        /// overwrites ini and xml files. makeDemo marks the target blank, passes the demo request
        /// to the database restore and then calls MakeDemo. makeSDSSecondary runs the SyncDB
        /// secondary setup last. The method changes targetSystem through its members and never
        /// assigns the reference itself.
        /// </summary>
        public static RestoreFailureReason RestoreBackup(
            Backup backup,
            ref JadeSystem targetSystem,
            bool makeDemo = false,
            bool makeSDSSecondary = false)
        {
            DebugHooks.TraceWriteLine(MethodBase.GetCurrentMethod(), $"makeDemo={makeDemo} parameters={makeSDSSecondary}");

            // Stop if the backup directory is missing
            if (!IoUtil.CheckExistsDirectory(backup.BackupDirectoryPath))
            {
                // Returns before the target is touched in any way, so an invalid backup leaves the
                // target unchanged.
                return RestoreFailureReason.InvalidBackup;
            }

            // Set before any of the targetSystem restore calls below, none of which is given the
            // backup path as an argument.
            targetSystem.SetBackupPath(backup.BackupDirectoryPath);

            if (makeDemo)
            {
                // Set before any files are copied, and only when a demo is requested; otherwise
                // IsBlank keeps whatever value it had.
                targetSystem.IsBlank = true;
            }

            // Any exception from the service checks or the stop ends the restore with a stop
            // failure, since the service state could not be read.
            try
            {
                // A target with no installed service skips the prompt and the stop entirely and
                // goes straight on to the file restores.
                if (targetSystem.ServiceIsInstalled())
                {

                    if (targetSystem.ServiceIsRunning())
                    {
                        // Button2 is the default, so the No answer is preselected; any result
                        // other than Yes ends the restore before any file is copied.
                        if (BrasaTecMessageBox.Show(
                            "The target service: " + targetSystem.ServiceName + " is running. Do you want to stop the service?",
                            "Target Service Running",
                            BrasaTecMessageBoxButtons.YesNo,
                            BrasaTecMessageBoxIcon.Asterisk,
                            BrasaTecMessageBoxDefaultButton.Button2) != BrasaTecDialogResult.Yes)
                        {
                            DebugHooks.TraceWriteLine("ServiceStopDisallowed");
                            return RestoreFailureReason.ServiceStopDisallowed;
                        }
                    }

                    // Called for every installed service, including one that was not running, so
                    // StopService must return true for an already stopped service or the restore
                    // cannot go on.
                    if (!targetSystem.StopService())
                    {
                        DebugHooks.TraceWriteLine("ServiceStopFailure");
                        return RestoreFailureReason.ServiceStopFailure;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugHooks.TraceWriteLine("ServiceStopFailure: " + ex.Message);
                // The exception message is written only to the trace; the caller sees just the
                // stop failure reason.
                return RestoreFailureReason.ServiceStopFailure;
            }

            // We need to restore ini and xml

            // Copy ini
            if (backup.HasIniDirectory)
            {
                // True when the target already has at least one of the five ini or xml files.
                bool iniExists = targetSystem.HasJadeIni
                                 || targetSystem.HasBrasaTecIni
                                 || targetSystem.HasJadeSslConfigIni
                                 || targetSystem.HasJadeWebConfigXml
                                 || targetSystem.HasJadeOdbcConfigXml;

                bool overwriteIniXml = false;

                if (iniExists)
                {
                    // The user is asked only when something could be overwritten; with none of the
                    // files present the flag stays false.
                    overwriteIniXml = 
                        BrasaTecMessageBox.Show(
                            "The backup and target contains ini/xml files do you want to overwrite the files in the target?",
                            "Restore Ini/XML",
                            BrasaTecMessageBoxButtons.YesNo,
                            BrasaTecMessageBoxIcon.Asterisk,
                            BrasaTecMessageBoxDefaultButton.Button2) == BrasaTecDialogResult.Yes;
                }

                // Ini files are restored before xml files, and both use the same overwrite answer,
                // so the user cannot overwrite one kind and keep the other.
                if (!targetSystem.RestoreIniFiles(overwriteIniXml, true))
                {
                    DebugHooks.TraceWriteLine("RestoreIniFailure");
                    return RestoreFailureReason.RestoreIniFailure;
                }

                if (!targetSystem.RestoreXmlFiles(overwriteIniXml, true))
                {
                    DebugHooks.TraceWriteLine("RestoreXMLFailure");
                    return RestoreFailureReason.RestoreXMLFailure;
                }
            }
            
            // Make sure location for journals exists
            targetSystem.SetupJournals(false);

            // Restore bin
            if (backup.HasBinDirectory)
            {
                // A bin restore failure ends the restore before any thin client, journal or
                // database work.
                if (!targetSystem.RestoreBinFiles())
                {
                    DebugHooks.TraceWriteLine("RestoreBinFailure");
                    return RestoreFailureReason.RestoreBinFailure;
                }
            }
            else
            {
                // A missing bin folder is only a warning; the restore carries on with the rest of
                // the backup after the user presses OK.
                BrasaTecMessageBox.Show(
                        "Warning: The backup either doesn't contain a bin folder\r\n"
                        + "The folder is required so that the bin and database match.\r\n"
                        + "Please copy these from the source system to the new one.\r\n"
                        + "It might also be a good idea to update the Application on your "
                        + "source system so it contains a bin folder in the future.",
                        "Backup is missing bin",
                        BrasaTecMessageBoxButtons.OK,
                        BrasaTecMessageBoxIcon.Exclamation,
                        BrasaTecMessageBoxDefaultButton.Button1);
            }

            // Restore thin client executables
            bool is64Bit = Arch.JadeArchIs64Bit(targetSystem.BinPath);
            // Reads the version of jade.exe in the target bin folder. The bin restore above has
            // already run at this point, so this is the version from the backup when it had a bin
            // folder.
            FileVersionInfo exeVersion = IoUtil.GetExeVersion(Path.Combine(targetSystem.BinPath, "jade.exe"));
            // Version 7.x or later gives true, 6.x gives false, and a null version info also gives
            // false, so the target is treated as older than 7.
            bool jade7orGreater = exeVersion == null ? false : !(exeVersion.FileMajorPart < 7);

            // Version 7 or later needs both folders. Before 7, a 64-bit target needs only the
            // 32-bit folder and a 32-bit target only the 64-bit one. For example, version 6 with
            // is64Bit true gives thin32Needed true and thin64Needed false.
            bool thin32Needed = jade7orGreater || is64Bit;
            bool thin64Needed = jade7orGreater || !is64Bit;

            // Both folders are restored whether or not they are needed, and the results only
            // choose the warning text below; they never end the restore.
            bool thin32Restored = targetSystem.RestoreThin32Files();
            bool thin64Restored = targetSystem.RestoreThin64Files();

            // Restored when every needed folder was restored, or both folders were
            bool one32http64httpsRestoreFailure = (thin32Needed && thin32Restored) && (thin64Needed && thin64Restored)
                                         || (thin32Restored && thin64Restored);

            // Both folders are missing on a Jade 7 or later system
            bool two32http64httpsRestored = jade7orGreater && !thin32Restored && !thin64Restored;

            // Warn when the thin client folders were not restored
            if (!one32http64httpsRestoreFailure)
            {
                // Worked case: with both restore calls true the flag above is true and this block
                // is skipped. With thin32 true and thin64 false the flag is false on every target,
                // and the warning is shown.
                string thinNeeded = "";
                // From version 7 the later checks win, so a failure of both folders names both,
                // and a single failure names only the folder that failed.
                if (jade7orGreater)
                {
                    if (!thin32Restored)
                    {
                        thinNeeded = "i686-msoft-win32-Ansi";
                    }

                    if (!thin64Restored)
                    {
                        thinNeeded = "x64-msoft-win64-Ansi";
                    }

                    if (!thin32Restored && !thin64Restored)
                    {
                        thinNeeded = "i686-msoft-win32-Ansi and/or x64-msoft-win64-Ansi";
                    }
                }
                else
                {
                    // Before version 7 the folder named depends only on the target architecture,
                    // not on which restore call failed.
                    thinNeeded = is64Bit ? "x64-msoft-win64-Ansi" : "i686-msoft-win32-Ansi";
                }

                // This default text is used when the backup holds every needed folder but a
                // restore call still failed.
                string failureMessage = "The restore of " + thinNeeded + " failed\r\n"
                                        + "The folder" + (two32http64httpsRestored ? "s are" : " is")
                                        + " required for the thin client to work properly.";

                // Replaces the text whenever a needed folder is absent from the backup itself. The
                // plural forms follow two32http64httpsRestored, so they are used only when both
                // restores failed on a version 7 or later target.
                if ((thin32Needed && !backup.HasThin32Directory) || (thin64Needed && !backup.HasThin64Directory))
                {
                    failureMessage = "The backup either doesn't contain"
                                     + (two32http64httpsRestored ? "" : " a")
                                     + " " + thinNeeded + " folder"
                                     + (two32http64httpsRestored ? "s" : "") + "\r\n"
                                     + "The folder" + (two32http64httpsRestored ? "s are" : " is")
                                     + " required for the thin client to work properly.\r\n"
                                     + "Please copy these from the source system to the new one.";
                }

                // The warning has only an OK button and an empty caption, and the restore always
                // continues after it.
                BrasaTecMessageBox.Show(
                        failureMessage,
                        "",
                        BrasaTecMessageBoxButtons.OK,
                        BrasaTecMessageBoxIcon.Exclamation,
                        BrasaTecMessageBoxDefaultButton.Button1);
            }

            // The result of the icon restore is not checked, so it cannot end the restore.
            if (backup.HasIconsDirectory)
            {
                targetSystem.RestoreIconFiles();
            }

            // The wrapper restore result is only written to the trace and never changes the
            // returned reason.
            int restoreWrapperFilesRet = targetSystem.RestoreWrapperFiles();
            DebugHooks.TraceWriteLine($"RestoreWrapperFiles={restoreWrapperFilesRet}");

            // Delete any existing journals before restoring a database
            targetSystem.DeleteJournals();

            // Restore journals
            if (backup.HasJournalsDirectory)
            {
                // Restores the backup's journals between its start and end values. Any nonzero
                // result from the utility counts as failure, and the database restore is then not
                // attempted.
                if (JdbUtilb.RestoreJournals(
                        backup.GetJournalsDirectory,
                        backup.GetJournalStart,
                        backup.GetJournalEnd) != 0)
                {
                    DebugHooks.TraceWriteLine("RestoreJournalsFailure");
                    return RestoreFailureReason.RestoreJournalsFailure;
                }
            }

            // Run jdbu job that restores database and make demo

            // Extract some data from the backup file before we do running the job
            bool restoreBackupInfo = backup.HasBackupInfo;

            // Runs after the journals are in place and receives the same journal end value. Any
            // nonzero result is reported as a database failure, so the demo and SyncDB steps below
            // run only after a successful database restore.
            int restoreRet = JdbUtilb.RestoreDbSU(
                    backup.BackupDirectoryPath,
                    backup.GetJournalEnd,
                    restoreBackupInfo,
                    makeDemo);

            if (restoreRet != 0)
            {
                DebugHooks.TraceWriteLine("RestoreDatabaseFailure");
                return RestoreFailureReason.RestoreDatabaseFailure;
            }

            // The demo step is applied only after the database restore has succeeded.
            if (makeDemo)
            {
                targetSystem.MakeDemo();
            }

            // Setup the backed up system as a secondary SyncDB system
            if (makeSDSSecondary)
            {
                // The SyncDB setup is given the target's jade.ini path, so it works on the ini
                // restored earlier or on the file already in the target.
                SDSSetup.MakeSDSSecondary(targetSystem.JadeIniPath);
            }

            DebugHooks.TraceWriteLine("NoFailure");

            // Reached only when every checked step succeeded; icon and wrapper results do not
            // affect it.
            return RestoreFailureReason.NoFailure;
        }

        /// <summary>
        /// Follows the same sequence as RestoreBackup but reads its decisions from options. It
        /// calls StopService directly, without the installed or running checks and without a try
        /// block, so an exception from the stop reaches the caller. The missing bin and thin client
        /// warnings are still shown as message boxes.
        /// </summary>
        public static RestoreFailureReason RestoreBackupAdvanced(
            Backup backup,
            ref JadeSystem targetSystem,
            RestoreOptions options)
        {
            DebugHooks.TraceWriteLine(MethodBase.GetCurrentMethod(), $"makeDemo={options.MakeDemo} parameters={options.SDSSecondary}");

            if (!IoUtil.CheckExistsDirectory(backup.BackupDirectoryPath))
            {
                return RestoreFailureReason.InvalidBackup;
            }

            targetSystem.SetBackupPath(backup.BackupDirectoryPath);

            // There is no prompt here: a running service is stopped without asking the user.
            if (!targetSystem.StopService())
            {
                DebugHooks.TraceWriteLine("ServiceStopFailure");
                return RestoreFailureReason.ServiceStopFailure;
            }

            // We need to restore ini and xml

            // Copy ini
            if (backup.HasIniDirectory)
            {
                bool iniExists = targetSystem.HasJadeIni
                                 || targetSystem.HasBrasaTecIni
                                 || targetSystem.HasJadeSslConfigIni
                                 || targetSystem.HasJadeWebConfigXml
                                 || targetSystem.HasJadeOdbcConfigXml;

                bool overwriteIniXml = false;

                if (iniExists)
                {
                    // Only RestoreType.Overwrite gives true; any other value, or a target with
                    // none of the five files, passes false to both restore calls.
                    overwriteIniXml = options.RestoreINIJade == RestoreType.Overwrite;
                }

                if (!targetSystem.RestoreIniFiles(overwriteIniXml, true))
                {
                    DebugHooks.TraceWriteLine("RestoreIniFailure");
                    return RestoreFailureReason.RestoreIniFailure;
                }

                if (!targetSystem.RestoreXmlFiles(overwriteIniXml, true))
                {
                    DebugHooks.TraceWriteLine("RestoreXMLFailure");
                    return RestoreFailureReason.RestoreXMLFailure;
                }
            }

            // Make sure location for journals exists
            targetSystem.SetupJournals(false);

            // Restore bin
            if (backup.HasBinDirectory)
            {
                if (!targetSystem.RestoreBinFiles())
                {
                    DebugHooks.TraceWriteLine("RestoreBinFailure");
                    return RestoreFailureReason.RestoreBinFailure;
                }
            }
            else
            {
                // The same warning as in RestoreBackup, so this path still needs a user to press
                // OK when the backup has no bin folder.
                BrasaTecMessageBox.Show(
                        "Warning: The backup either doesn't contain a bin folder\r\n"
                        + "The folder is required so that the bin and database match.\r\n"
                        + "Please copy these from the source system to the new one.\r\n"
                        + "It might also be a good idea to update the Application on your "
                        + "source system so it contains a bin folder in the future.",
                        "Backup is missing bin",
                        BrasaTecMessageBoxButtons.OK,
                        BrasaTecMessageBoxIcon.Exclamation,
                        BrasaTecMessageBoxDefaultButton.Button1);
            }

            // Restore thin client executables
            bool is64Bit = Arch.JadeArchIs64Bit(targetSystem.BinPath);
            FileVersionInfo exeVersion = IoUtil.GetExeVersion(Path.Combine(targetSystem.BinPath, "jade.exe"));
            bool jade7orGreater = exeVersion == null ? false : !(exeVersion.FileMajorPart < 7);

            bool thin32Needed = jade7orGreater || is64Bit;
            bool thin64Needed = jade7orGreater || !is64Bit;

            // Both folders are restored whether or not they are needed, exactly as in
            // RestoreBackup.
            bool thin32Restored = targetSystem.RestoreThin32Files();
            bool thin64Restored = targetSystem.RestoreThin64Files();

            // Restored when every needed folder was restored, or both folders were
            bool one32http64httpsRestoreFailure = (thin32Needed && thin32Restored) && (thin64Needed && thin64Restored)
                                         || (thin32Restored && thin64Restored);

            // Both folders are missing on a Jade 7 or later system
            bool two32http64httpsRestored = jade7orGreater && !thin32Restored && !thin64Restored;

            // Warn when the thin client folders were not restored
            if (!one32http64httpsRestoreFailure)
            {
                string thinNeeded = "";
                if (jade7orGreater)
                {
                    if (!thin32Restored)
                    {
                        thinNeeded = "i686-msoft-win32-Ansi";
                    }

                    if (!thin64Restored)
                    {
                        thinNeeded = "x64-msoft-win64-Ansi";
                    }

                    if (!thin32Restored && !thin64Restored)
                    {
                        thinNeeded = "i686-msoft-win32-Ansi and/or x64-msoft-win64-Ansi";
                    }
                }
                else
                {
                    thinNeeded = is64Bit ? "x64-msoft-win64-Ansi" : "i686-msoft-win32-Ansi";
                }

                string failureMessage = "The restore of " + thinNeeded + " failed\r\n"
                                        + "The folder" + (two32http64httpsRestored ? "s are" : " is")
                                        + " required for the thin client to work properly.";
                    
                if ((thin32Needed && !backup.HasThin32Directory) || (thin64Needed && !backup.HasThin64Directory))
                {
                    failureMessage = "The backup either doesn't contain"
                                     + (two32http64httpsRestored ? "" : " a")
                                     + " " + thinNeeded + " folder"
                                     + (two32http64httpsRestored ? "s" : "") + "\r\n"
                                     + "The folder" + (two32http64httpsRestored ? "s are" : " is")
                                     + " required for the thin client to work properly.\r\n"
                                     + "Please copy these from the source system to the new one.";
                }

                // The warning text follows the same rules as in RestoreBackup and never ends the
                // restore.
                BrasaTecMessageBox.Show(
                        failureMessage,
                        "",
                        BrasaTecMessageBoxButtons.OK,
                        BrasaTecMessageBoxIcon.Exclamation,
                        BrasaTecMessageBoxDefaultButton.Button1);
            }

            if (backup.HasIconsDirectory)
            {
                targetSystem.RestoreIconFiles();
            }

            int restoreWrapperFilesRet = targetSystem.RestoreWrapperFiles();
            DebugHooks.TraceWriteLine($"RestoreWrapperFiles={restoreWrapperFilesRet}");

            // Delete any existing journals before restoring a database
            targetSystem.DeleteJournals();

            // Restore journals
            if (backup.HasJournalsDirectory)
            {
                if (JdbUtilb.RestoreJournals(
                        backup.GetJournalsDirectory,
                        backup.GetJournalStart,
                        backup.GetJournalEnd) != 0)
                {
                    DebugHooks.TraceWriteLine("RestoreJournalsFailure");
                    return RestoreFailureReason.RestoreJournalsFailure;
                }
            }

            // In this path the third argument depends on MakeDemo, not on whether the backup has
            // backup info as in RestoreBackup: a demo restore passes false and any other restore
            // passes true.
            bool applyEvents = !options.MakeDemo;

            int restoreRet = JdbUtilb.RestoreDbSU(
                    backup.BackupDirectoryPath,
                    backup.GetJournalEnd,
                    applyEvents,
                    options.MakeDemo);

            // As in RestoreBackup, a nonzero result stops the restore before the demo and SyncDB
            // steps.
            if (restoreRet != 0)
            {
                DebugHooks.TraceWriteLine("RestoreDatabaseFailure");
                return RestoreFailureReason.RestoreDatabaseFailure;
            }

            if (options.MakeDemo)
            {
                targetSystem.MakeDemo();
            }

            // Setup the backed up system as a secondary SyncDB system
            if (options.SDSSecondary)
            {
                // Runs last, after the database restore and the optional demo step have succeeded.
                SDSSetup.MakeSDSSecondary(targetSystem.JadeIniPath);
            }

            DebugHooks.TraceWriteLine("NoFailure");

            return RestoreFailureReason.NoFailure;
        }
    }

}
