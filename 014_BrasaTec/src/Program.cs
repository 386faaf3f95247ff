/*
 * Starts the server manager. Main hooks global exception handlers and refuses to run from a
 * network share. It then sets up Serilog console and rolling file logging. After that it checks
 * the executable path, the .NET version required by the installed JADE major version, and whether
 * the bin and deploy files exist, offering a database restore if they do not. It then makes sure a
 * usable service node name is set, reloads server settings and hands over to RunForm, which parses
 * command-line flags, refreshes ini defaults and runs the main ServerForm. Main returns 1 from
 * each early exit and 0 once the main form closes.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;
using BrasaTec.Common;
using BrasaTec.Common.DatabaseRestore;
using BrasaTec.Common.Debugging;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Processes;
using BrasaTec.Common.Security;
using BrasaTec.Common.Service;
using BrasaTec.Common.Settings;
using JADE = BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.UI;
using BrasaTec.Common.Util;
using BrasaTec.Forms;
using Serilog;
using Serilog.Events;

#endregion

namespace BrasaTec
{
    public static class Program
    {
        /// <summary>
        /// The log file is placed under the server logs folder. If that file is not writable, the
        /// bare name is used instead, which resolves against the working directory.
        /// </summary>
        private const string LogName = "BrasaTecServer.log";
        private const string ExceptionCaption = "Whoops! Please contact support (support@vendor.example) with the following information:";
        /// <summary>
        /// Prefix removed from exception text before it is logged or shown.
        /// </summary>
        private const string StripBuildDir = @"S:\GitLab\CSharp\wrappers\";

        /// <summary>
        /// Records that ErrorHandlerSetup has attached the handlers.
        /// </summary>
        private static bool _exceptionSetupDone;

        /// <summary>
        /// Called last from Main, after any restore. When backupRestored is true, ini updates run
        /// without a dialog and the config files are opened for review before the main window
        /// appears.
        /// </summary>
        private static void RunForm(string[] args, bool backupRestored)
        {
            #region parse command line

            var tabToShow = "";
            var setup = false;
            var upgrade = false;
            var tlsSetup = false;

            if (args.Length > 0)
            {
                // Every argument is tested against all four flags, and unknown arguments are
                // ignored. With "--tab=Logs", tabToShow becomes "Logs", and a later --tab=
                // replaces an earlier one.
                foreach (string arg in args)
                {
                    if (arg.StartsWithI("--tab="))
                        tabToShow = arg.Substring("--tab=".Length);
                    if (arg.EqualsI("--setup"))
                        setup = true;
                    if (arg.EqualsI("--upgrade"))
                        upgrade = true;
                    if (arg.EqualsI("--tlssetup"))
                        tlsSetup = true;
                }
            }

            #endregion
            #region check ini defaults

            var jadeVersionInfo = VersionUtil.GetJadeVersionInfo;
            // Missing JADE version info gives a major version of 0.
            var majorVersion = (jadeVersionInfo != null) ? jadeVersionInfo.FileMajorPart : 0;

            if (majorVersion > 7)
            {
                var jadeSslSettings = new JADESslDefaults(JadeServerIO.GetJadeServerJadeSslIniPath);
            }

            var iniSettings = new JadeDefaults(JadeServerIO.GetJadeServerIniPath); //  a service may have already created this
            // --setup rewrites the node specifications before NeedsIniUpdate is checked.
            if (setup)
                iniSettings.WriteServerNodeSpecifications(); // this refreshes them

            if (iniSettings.NeedsIniUpdate)
            {
                var iniForm = new IniDefaultsForm(JadeServerIO.GetJadeServerIniPath);
                // With --setup or --tlssetup, or after a restore, the updates run without user
                // input; otherwise the user sees the defaults dialog.
                if (setup || tlsSetup || backupRestored)
                    iniForm.DoUpdates();
                else
                    iniForm.ShowDialog();
            }

            #endregion

            // Process.Start does not wait for Notepad, so the message box below is what holds
            // startup until the edits are done. The SSL ini is opened only for major version 20
            // and up.
            if (backupRestored)
            {
                if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerIniPath))
                    Process.Start("notepad.exe", JadeServerIO.GetJadeServerIniPath);
                if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerBrasaTecIniPath))
                    Process.Start("notepad.exe", JadeServerIO.GetJadeServerBrasaTecIniPath);
                if (majorVersion >= 20)
                {
                    if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerJadeSslIniPath))
                        Process.Start("notepad.exe", JadeServerIO.GetJadeServerJadeSslIniPath);
                }

                if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerWebXmlPath))
                    Process.Start("notepad.exe", JadeServerIO.GetJadeServerWebXmlPath);
                if (IoUtil.CheckExistsFile(JadeServerIO.GetJadeServerODBCXmlPath))
                    Process.Start("notepad.exe", JadeServerIO.GetJadeServerODBCXmlPath);
                BrasaTecMessageBox.Show("Please check through the ini and xml files.\nPress OK to continue after editing.", "Check ini/xml files");
            }

            // The form's flags must be set before Application.Run, which blocks until that form
            // closes.
            var f = ServerForm.Instance;
            f.TabToShow = tabToShow;
            f.Setup = setup;
            f.TlsSetup = tlsSetup;

            Application.Run(f);
        }

        /// <summary>
        /// True while an exception handler runs. The thread handler sets it back to false if the
        /// user chooses to carry on.
        /// </summary>
        public static bool DebugState { get; private set; }

        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Handlers are attached before any other work so that failures during the startup
            // checks reach them.
            ProgramUtil.EnsureTempFolder();
            ErrorHandlerSetup();

            #region logging

            // A launch from a UNC path ends the process with code 1.
            if (ProcessUtil.RunningOffUnc)
            {
                DebugHooks.TraceWriteLine("This application can not be run from a shared drive.");
                BrasaTecMessageBox.Show("This application can not be run from a shared drive.\nIt has to be run from the local hard drive.");
                Application.Exit();
                return 1;
            }

            var outPath = JadeServerIO.GetJadeServerLogsPath;
            var logFile = Path.GetFullPath(Path.Combine(outPath, LogName));
            if (!IoUtil.CheckExistsDirectory(outPath))
                IoUtil.CreateDirectory(outPath);
            if (!AccessPermissions.CheckFileWriteAccess(logFile))
                logFile = LogName;

            var minimumLogLevel = LogEventLevel.Information;
            // A file named like the executable but with a .trace extension (App.exe → App.trace)
            // lowers the file log level to Debug. The console stays at Information.
            if (IoUtil.CheckExistsFile(Path.ChangeExtension(ApplicationX.ExecutablePath, ".trace")))
                minimumLogLevel = LogEventLevel.Debug;
            
            // Files roll at 10485760 bytes (10 MiB) and 31 are kept. shared lets several processes
            // write the same file, and the process id on each line tells them apart.
            Log.Logger = new LoggerConfiguration()
                .WriteTo.Console(LogEventLevel.Information, "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                .Enrich.WithProcessId()
                .WriteTo.File(
                    logFile,
                    minimumLogLevel,
                    "{Timestamp:yyyy/MM/dd HH:mm:ss.fff} {ProcessId} {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 10485760,
                    shared: true,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 31 // 31 * 10MB = 310MB, so old enough logs should automatically deleted and the folder size kept to at least aa 300MB folder and potentially more.
                )
                .CreateLogger();
            Log.Logger.Information($"({ProgramUtil.ExecutableNameWithoutExtension}) Version {ProgramUtil.GetVersion} Build {ProgramUtil.BuildVersion}");
            Log.Logger.Information("Invocation: \"" + ProgramUtil.ExecutableFullPath + "\" " + string.Join(" ", args));
            #endregion

            // A space or & in the executable path only triggers a warning; answering No exits with
            // 1.
            if (ApplicationX.ExecutablePath.ContainsI(" ") || ApplicationX.ExecutablePath.ContainsI("&"))
            {
                DebugHooks.TraceWriteLine("This application should not be run with a space or & in the path");
                BrasaTecDialogResult res = BrasaTecMessageBox.Show(
                    "This application should not be run with a space or & in the path.\r\n" + "Are you sure that you want to continue?", "", BrasaTecMessageBoxButtons.YesNo);
                if (res == BrasaTecDialogResult.No)
                {
                    DebugHooks.TraceWriteLine("Not continuing. Exiting.");
                    Application.Exit();
                    return 1;
                }
            }

            var isDotNetVerOk = false;
            var jadeVersionInfo = VersionUtil.GetJadeVersionInfo;
            var majorVersion = (jadeVersionInfo != null) ? jadeVersionInfo.FileMajorPart : 0;
            var dotNetVerString = "";
            // Major version 5 needs no .NET, 6 needs 3.5 and 7 needs 4.5+. All other values need
            // 4.8+, including 0 when version info is missing.
            switch (majorVersion)
            {
                case 5: //Jade 2008
                    isDotNetVerOk = true;
                    dotNetVerString = " none";
                    break;
                case 6: //Jade2010 & Jade2012
                    isDotNetVerOk = DotNetVersion.Instance.Has350;
                    dotNetVerString = "3.5";
                    break;
                case 7: //Jade2014 & 2016 & 2018 & 2020
                    isDotNetVerOk = DotNetVersion.Instance.Has450Plus;
                    dotNetVerString = "4.5+";
                    break;
                case 16: // Jade 2021
                case 17: // Jade 2022
                case 18: // Jade 2023
                case 19: // Jade 2024
                case 20: // Jade 2025
                case 21: // Jade 2026 (usually released in 2026)
                case 22: // Jade 2027 (usually released in 2027)
                default: //Jade2020r2
                    isDotNetVerOk = DotNetVersion.Instance.Has480Plus;
                    dotNetVerString = "4.8+";
                    break;
            }

            // A missing .NET version only shows a message; startup continues.
            if (!isDotNetVerOk)
            {
                DebugHooks.TraceWriteLine($"The required .NET version for JADE v{majorVersion} is not installed. Missing .NET {dotNetVerString}");
                BrasaTecMessageBox.Show(
                    $"The required .NET version for JADE v{majorVersion} is not installed.\r\n" + $"Please install .NET {dotNetVerString} before continuing.",
                    ".NET version error");
            }


            #region restore database if no binary files

            ProgramUtil.EnsureTempFolder();
            var backupRestored = false;
            // If the bin folder, jadserv.exe, the deploy folder or _control.dat is missing, a
            // restore is offered. Cancelling or picking None continues startup without one.
            if (!IoUtil.Exists(JadeServerIO.GetJadeServerBinPath) ||
                !IoUtil.Exists(JadeServerIO.GetJadeServerBinChildPath("jadserv.exe")) ||
                !IoUtil.Exists(JadeServerIO.GetJadeServerDeployPath) ||
                !IoUtil.Exists(JadeServerIO.GetJadeServerDeployChildPath("_control.dat")))
            {
                var result = new StartupRestoreChoiceForm();
                if ((result.ShowDialog() == DialogResult.OK) && (result.Type != RestoreType.None))
                {
                    backupRestored = true;
                    var demoDatabase = (result.Type == RestoreType.Demo);
                    var secondaryDatabase = (result.Type == RestoreType.Secondary);
                    #region restore database if no binary files

                    var targetJadeSystem = new JadeSystem();
                    var targetPath = JadeServerIO.GetJadeServerBasePath;
                    // Failing to set the target base path, cancelling the backup choice or a
                    // failed restore each ends Main with 1.
                    if (!targetJadeSystem.SetBasePath(targetPath))
                    {
                        BrasaTecMessageBox.Show("Error setting the TargetSystem: " + targetPath);
                        return 1;
                    }
                    var backup = new Backup();
                    var returnMsgBox = backup.SelectBackupDirectory();
                    if ((returnMsgBox == BackupReturnMessageBox.CANCELLED) ||
                        (returnMsgBox == BackupReturnMessageBox.ERROR) ||
                        (returnMsgBox == BackupReturnMessageBox.ERROR_MESSAGE_SHOWN))
                    {
                        // Only the plain ERROR result gets a message here; CANCELLED and
                        // ERROR_MESSAGE_SHOWN exit without one.
                        if (returnMsgBox == BackupReturnMessageBox.ERROR)
                        {
                            BrasaTecMessageBox.Show("Error selecting the Backup");
                        }
                        return 1;
                    }
                    // The target system is passed by ref, so the restore may replace it.
                    var requirementsResult = DatabaseRestore.RestoreBackup(backup, ref targetJadeSystem, demoDatabase, secondaryDatabase);
                    if (requirementsResult != RestoreFailureReason.RestoreSucceeded)
                    {
                        BrasaTecMessageBox.Show(DatabaseRestore.GetFailureMessage(requirementsResult));
                        return 1;
                    }

                    JADE.Server.Instance.NoScheduledTasks = true; // force HTML browser to open

                    #endregion
                }
            }

            #endregion
            #region service name

            // The node name is read with "<default>" as the fallback. A default or empty value
            // becomes "JadeService" and forces the rename dialog.
            var serviceName = IniStatic.IniReadValue("JadeServer", "NodeName", "<default>", JadeServerIO.GetJadeServerIniPath);
            var serviceNameChanged = false;
            if (serviceName.IsDefault() || string.IsNullOrEmpty(serviceName))
            {
                serviceName = "JadeService";
                serviceNameChanged = true;
            }
            else
            {
                // An installed service with no binary path forces the dialog. Otherwise quotes are
                // stripped, and if SetNodeNameFromExistingService returns false, a service
                // pointing at a different jadserv.exe forces the dialog too. A name with no
                // installed service is kept.
                if (ServiceUtil.ServiceIsInstalled(serviceName))
                {
                    string svcPath = ServiceUtil.GetServiceBinaryPath(serviceName);
                    if (string.IsNullOrEmpty(svcPath))
                        serviceNameChanged = true;
                    else
                    {
                        svcPath = svcPath.Replace("\"", "");
                        var exeServPath = JadeServerIO.GetJadeServerBinChildPath("jadserv.exe");
                        if (!ServiceUtil.SetNodeNameFromExistingService(exeServPath, JadeServerIO.GetJadeServerIniPath))
                        {
                            if (!svcPath.EqualsI(exeServPath))
                                serviceNameChanged = true;
                        }
                    }
                }
            }

            // Leaving the dialog without a change exits with 1. A new name is passed through
            // StripToLetterOrDigit first.
            if (serviceNameChanged)
            {
                var snForm = new ServiceNameForm(serviceName);
                snForm.ShowDialog();
                if (snForm.GetChanged)
                {
                    serviceName = snForm.GetServiceName.StripToLetterOrDigit();
                    // the following two lines are also done in ServerForm, but are needed here
                    //  as it ends up with the wrong service name again in Services
                    JADE.Server.Instance.NodeName = serviceName;
                    snForm.Dispose();
                }
                else
                {
                    #region exit
                    BrasaTecMessageBox.Show("The service name requires to be changed before you can continue.", "Error");
                    snForm.Dispose();
                    return 1;

                    #endregion
                }
            }

            #endregion

            // Runs after any restore and rename, just before RunForm.
            JADE.Server.Instance.Reload();
            RunForm(args, backupRestored);
            return 0;
        }

        /// <summary>
        /// Later calls attach nothing more, because the flag is checked first.
        /// </summary>
        public static void ErrorHandlerSetup()
        {
            if (!_exceptionSetupDone)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ThreadException += Application_ThreadException;
            }
            _exceptionSetupDone = true;
        }

        // UnhandledException
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // For an unhandled exception the process always ends. The details are logged and
            // shown, and any failure while doing so is swallowed so that FailFast below still
            // runs.
            DebugState = true;
            Log.Logger.Debug("Unhandled Exception");
            Log.Logger.Debug("Version: " + ProgramUtil.GetVersion);
            string callStack = "";
            var ex = (Exception) e.ExceptionObject;
            try
            {
                var exStr = ex.ExceptionTree().Replace(StripBuildDir, string.Empty);
                Log.Logger.Debug(exStr);
                callStack = "Unhandled Exception\r\nVersion: " + ProgramUtil.GetVersion + "\r\n" + exStr;
                MessageBox.Show(ExceptionCaption + "\n\n" + callStack, "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch
            {
            }
            // FailFast ends the process at once without running finally blocks or finalizers.
            // callStack is still empty if the try block failed before setting it.
            Environment.FailFast(callStack, ex);
        }

        // ThreadException
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // UI thread exceptions show the details with a Yes/No prompt. Yes calls
            // Environment.Exit(0), so the exit code is 0 even after an error; No returns to the
            // message loop.
            DebugState = true;
            var callStack = "";
            Exception ex = e.Exception;
            try
            {
                var exStr = ex.ExceptionTree().Replace(StripBuildDir, string.Empty);
                Log.Logger.Debug(exStr);
                callStack = "Version:" + ProgramUtil.GetVersion + "\r\n" + exStr;
                if (MessageBox.Show(ExceptionCaption + "\n\n" + callStack + "\r\nDo you want to exit?", "Application Error", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                {
                    Environment.Exit(0);
                }
            }
            catch
            {
            }
            DebugState = false;
        }
    }
}
