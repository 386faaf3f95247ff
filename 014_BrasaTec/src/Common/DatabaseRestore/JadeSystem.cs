/*
 * Finds, prepares and restores a server installation's folders, ini and xml files from a backup,
 * and controls its Windows service. Setup derives every path from a base directory and creates any
 * missing folders, then calls SetupJournals when the server ini exists. SetBackupPath must run
 * before any Restore method, because those methods read their source folders from BackupInstance
 * without a null check. The service methods use ServiceName, which is loaded lazily from the
 * server ini. They treat a service as this system's only when its binary sits in BinPath.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.Gui;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Service;

namespace BrasaTec.Common.DatabaseRestore
{
    public class JadeSystem
    {
        /// <summary>
        /// Cached node name; empty means not loaded yet, so the ServiceName getter reloads it.
        /// </summary>
        private string _serviceName = "";

        public string BasePath { get; private set; }
        public string BinPath { get; private set; } = "";

        public string JadeIniPath { get; private set; } = "";

        public string BrasaTecIniPath { get; private set; } = "";

        public string JadeSslConfigIniPath { get; private set; } = "";

        public string JadeWebConfigXmlPath { get; private set; } = "";

        public string JadeOdbcConfigXmlPath { get; private set; } = "";

        /// <summary>
        /// Filled by SetupJournals and read by DeleteJournalArchive; it stays empty until a base
        /// path with an existing server ini has been set.
        /// </summary>
        public string GetJournalArchiveDirectory { get; private set; } = "";


        public string GetJournalCurrentDirectory { get; private set; } = "";

        private string _systemDeploy = "";

        private string _systemIcons = "";

        private string _systemJournalRoot = "";

        private string _systemSetupIni = "";

        /// <summary>
        /// When true, SetupJournals first runs ClearAllPaths, which rewrites the inis for a
        /// restored copy that should not point at its old locations.
        /// </summary>
        public bool IsBlank { private get; set; }
        /// <summary>
        /// Set only by SetBackupPath, and it stays null until then.
        /// </summary>
        private Backup BackupInstance { get; set; }


        public bool HasJadeIni => IoUtil.Exists(JadeIniPath);
        public bool HasBrasaTecIni => IoUtil.Exists(BrasaTecIniPath);
        public bool HasJadeSslConfigIni => IoUtil.Exists(JadeSslConfigIniPath);
        public bool HasJadeWebConfigXml => IoUtil.Exists(JadeWebConfigXmlPath);
        public bool HasJadeOdbcConfigXml => IoUtil.Exists(JadeOdbcConfigXmlPath);


        public string ExceptionMessage { get; set; }

        private string SetupIniPath => Path.Combine(BinPath, "setup.ini");

        private bool HasSetupIni => IoUtil.Exists(SetupIniPath);

        /// <summary>
        /// Read from setup.ini under BinPath on each access, with an empty default.
        /// </summary>
        private string SchemaName => IniStatic.IniReadValue("SETUP", "schema", "", SetupIniPath);

        public bool IsLive => !IsDemo;

        /// <summary>
        /// True only when the server ini exists and its SyncDbService DatabaseRole matches
        /// PrimaryRole under EqualsI.
        /// </summary>
        public bool IsSDSPrimary
            =>
                HasJadeIni &&
                IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", JadeIniPath).EqualsI("PrimaryRole");

        public bool IsSDSSecondary
            =>
                HasJadeIni &&
                IniStatic.IniReadValue("SyncDbService", "DatabaseRole", "", JadeIniPath).EqualsI("SecondaryRole");

        /// <summary>
        /// Demo only when both ini files exist, setup.ini names a schema, and that schema's
        /// NoScheduledTasks key in the BrasaTec ini is true; a missing file or empty schema means
        /// live.
        /// </summary>
        public bool IsDemo
            =>
                HasBrasaTecIni && HasSetupIni && SchemaName.Length > 0 &&
                IniStatic.IniReadValue(SchemaName, "NoScheduledTasks", false, BrasaTecIniPath);

        /// <summary>
        /// Reading this property can write the server ini, because an empty cache triggers
        /// ReloadServiceName.
        /// </summary>
        public string ServiceName
        {
            get
            {
                if (string.IsNullOrEmpty(_serviceName))
                    ReloadServiceName();
                return _serviceName;
            }
            set => _serviceName = value;
        }

        /// <summary>
        ///     Database node name is the service name
        /// </summary>
        public void ReloadServiceName()
        {
            // The NodeName value doubles as the Windows service name.
            _serviceName = IniStatic.IniReadValue("JadeServer", "NodeName", "", JadeIniPath);
            if (!string.IsNullOrEmpty(_serviceName)) return;
            // With no NodeName, the fallback name is written back into the server ini, so later
            // reads and the service lookups agree on it.
            _serviceName = "JadeService";
            IniStatic.IniWriteValue("JadeServer", "NodeName", _serviceName, JadeIniPath);
        }

        public void DeleteJournalArchive()
        {
            if (!IoUtil.CheckExistsDirectory(GetJournalArchiveDirectory)) return;
            // Deletes only files ending .log, .lo_ or .scan in any subfolder; other files and the
            // folders stay.
            foreach (var item in Directory.EnumerateFiles(GetJournalArchiveDirectory, "*.*", SearchOption.AllDirectories)
                .Where(s => s.EndsWith(".log") || s.EndsWith(".lo_") || s.EndsWith(".scan")))
                IoUtil.DeleteFile(item);
        }

        public void DeleteJournalCurrnet()
        {
            if (!IoUtil.CheckExistsDirectory(GetJournalCurrentDirectory)) return;
            foreach (var item in Directory.EnumerateFiles(GetJournalCurrentDirectory, "*.*", SearchOption.AllDirectories)
                .Where(s => s.EndsWith(".log") || s.EndsWith(".lo_") || s.EndsWith(".scan")))
                IoUtil.DeleteFile(item);
        }

        public void DeleteJournals()
        {
            // Current journals are deleted before archived ones; each call returns quietly when
            // its folder is missing.
            DeleteJournalCurrnet();
            DeleteJournalArchive();
        }

        /// <summary>
        /// Marks the schema as demo, which is what IsDemo checks. Note that the schema is read here
        /// from the setup ini path given by JadeServerIO, while IsDemo reads setup.ini under
        /// BinPath.
        /// </summary>
        public void MakeDemo()
        {
            var schemaName = IniStatic.IniReadValue("SETUP", "Schema", "", _systemSetupIni);
            if (!string.IsNullOrEmpty(schemaName))
                IniStatic.IniWriteValue(schemaName, "NoScheduledTasks", true, BrasaTecIniPath);
            // Clearing the SyncDbService section leaves no DatabaseRole, so afterwards neither
            // IsSDSPrimary nor IsSDSSecondary finds a role.
            IniStatic.IniDeleteSectionContents("SyncDbService", JadeIniPath);
        }


        /// <summary>
        /// Copies the whole backup bin folder over BinPath, replacing existing files.
        /// </summary>
        public bool RestoreBinFiles()
        {
            string source = BackupInstance.BinDirectoryPath;
            string target = BinPath;
            return FileCopyWindowsGUI.DoCopyOverwrite(source, target);
        }

        public bool RestoreIconFiles()
        {
            string source = BackupInstance.IconsDirectoryPath;
            string target = _systemIcons;
            return FileCopyWindowsGUI.DoCopyOverwrite(source, target);
        }

        public bool RestoreXmlFiles(bool overwrite = false, bool showMessages = false)
        {
            return DoRestoreIniXmlFiles("xml", overwrite, showMessages);
        }

        public bool RestoreIniFiles(bool overwrite = false, bool showMessages = false)
        {
            return DoRestoreIniXmlFiles("ini", overwrite, showMessages);
        }

        /// <summary>
        /// Copies top-level files with the given extension from the backup ini folder into the
        /// deploy folder. The first failed copy stops the loop and returns false. Otherwise the
        /// result is true when at least one file matched, even if every one was skipped. For
        /// example, an empty backup folder returns false.
        /// </summary>
        private bool DoRestoreIniXmlFiles(string ext, bool overwrite, bool showMessages)
        {
            var sourcePath = BackupInstance.IniDirectoryPath;
            var destinationPath = _systemDeploy;

            var inidir = new DirectoryInfo(sourcePath);
            var files = inidir.GetFiles("*." + ext, SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                var tmpDestination = Path.Combine(destinationPath, file.Name);
                // Without overwrite, a file already in the deploy folder is left as it is and does
                // not count as a failure.
                if (!IoUtil.CheckExistsFile(tmpDestination) || overwrite)
                {
                    string errMsg;
                    if (!IoUtil.CopyFile(file.FullName, tmpDestination, overwrite, out errMsg))
                    {
                        if (showMessages)
                        {
                            BrasaTecMessageBox.Show(errMsg, "File Copy Error");
                        }
                        return false;
                    }
                }
            }
            return files.Length > 0;
        }

        public bool RestoreThin32Files()
        {
            string source = BackupInstance.Thin32DirectoryPath;
            string target = Path.Combine(BasePath, @"i686-msoft-win32-Ansi");
            return FileCopyWindowsGUI.DoCopyOverwrite(source, target);
        }

        public bool RestoreThin64Files()
        {
            string source = BackupInstance.Thin64DirectoryPath;
            string target = Path.Combine(BasePath, @"x64-msoft-win64-Ansi");
            return FileCopyWindowsGUI.DoCopyOverwrite(source, target);
        }

        /// <summary>
        /// Runs BrasaTecWrappers.exe in BinPath and blocks until it ends. It returns -1 when the
        /// exe is missing, -2 when no process was started, and otherwise the tool's exit code.
        /// </summary>
        public int RestoreWrapperFiles()
        {
            if(!IoUtil.Exists(Path.Combine(BinPath, "BrasaTecWrappers.exe")))
                return -1;

            var process = Process.Start(new ProcessStartInfo
            {
                FileName = "BrasaTecWrappers.exe",
                Arguments = @"--batch --dontkill",
                WorkingDirectory = BinPath
            });
            if (process == null)
                return -2;
            
            process.WaitForExit();   
            return process.ExitCode;
        }

        /// <summary>
        /// Starts the folder browser in the given folder, or in the assembly folder when none is
        /// given; a cancelled dialog yields an empty path, which SetBasePath rejects.
        /// </summary>
        public bool SelectTargetSystemDirectory(string defaultBasePath = "")
        {
            var path = string.IsNullOrEmpty(defaultBasePath) ? IoUtil.AssemblyDirectory : defaultBasePath;
            var basePath = IoUtilGui.BrowseForDirectory("", path, "Select the target system folder");
            return SetBasePath(basePath);
        }

        public bool SetBasePath(string baseDirectory)
        {
            if (string.IsNullOrEmpty(baseDirectory))
                return false;
            if (!Setup(baseDirectory))
                return false;
            return true;
        }

        /// <summary>
        /// Creates a new Backup each call, replacing any earlier one.
        /// </summary>
        public void SetBackupPath(string backupGetBackupDirectory)
        {
            BackupInstance = new Backup();
            BackupInstance.SetBackupDirectory(backupGetBackupDirectory);
        }

        /// <summary>
        /// Returns false when the base folder does not exist or when any of the six checked paths
        /// comes back empty; the SSL, web, ODBC and logs paths are not part of that check.
        /// </summary>
        public bool Setup(string baseDirectory)
        {
            if (!IoUtil.CheckExistsDirectory(baseDirectory))
                return false;

            BasePath = baseDirectory;
            _systemDeploy = JadeServerIO.GetJadeServerDeployPathFromBase(BasePath);
            JadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(BasePath);
            BrasaTecIniPath = JadeServerIO.GetJadeServerBrasaTecIniPathFromBase(BasePath);
            JadeSslConfigIniPath = JadeServerIO.GetJadeServerJadeSslIniDefaultPathFromBase(BasePath);
            JadeWebConfigXmlPath = JadeServerIO.GetJadeServerWebXmlDefaultPathFromBase(BasePath);
            JadeOdbcConfigXmlPath = JadeServerIO.GetJadeServerODBCXmlDefaultPathFromBase(BasePath);
            BinPath = JadeServerIO.GetJadeServerBinPathFromBase(BasePath);
            _systemSetupIni = JadeServerIO.GetJadeServerSetupIniPathFromBase(BasePath);
            _systemIcons = JadeServerIO.GetJadeServerIconsPathFromBase(BasePath);

            var systemLogs = JadeServerIO.GetJadeServerLogsPathFromBase(BasePath);

            if (string.IsNullOrEmpty(_systemDeploy) || string.IsNullOrEmpty(BinPath) ||
                string.IsNullOrEmpty(_systemIcons) ||
                string.IsNullOrEmpty(JadeIniPath) || string.IsNullOrEmpty(_systemSetupIni) ||
                string.IsNullOrEmpty(BrasaTecIniPath))
            {
                return false;
            }

            // Only the deploy, bin, icons and logs folders are created; the base folder itself
            // must already exist.
            if (!IoUtil.CheckExistsDirectory(_systemDeploy))
            {
                IoUtil.CreateDirectory(_systemDeploy);
            }
            if (!IoUtil.CheckExistsDirectory(BinPath))
            {
                IoUtil.CreateDirectory(BinPath);
            }
            if (!IoUtil.CheckExistsDirectory(_systemIcons))
            {
                IoUtil.CreateDirectory(_systemIcons);
            }
            if (!IoUtil.CheckExistsDirectory(systemLogs))
            {
                IoUtil.CreateDirectory(systemLogs);
            }

            // Journals are resolved only when the server ini exists, because their locations are
            // read from it.
            if (IoUtil.Exists(JadeIniPath))
            {
                SetupJournals(false);
            }
            return true;
        }

        /// <summary>
        /// Resolves the journal root, current and archive folders from the PersistentDb keys and
        /// creates them if they are missing. When a path is not the default and recurse is false,
        /// the user is asked to confirm it.
        /// </summary>
        public bool SetupJournals(bool recurse)
        {
            // ClearAllPaths resets both journal keys to the default marker first, so a blank
            // system never reaches the confirmation prompt.
            if (IsBlank)
            {
                ClearAllPaths();
            }
            // Refreshes the cached service name from the server ini; this can write NodeName if it
            // is missing.
            ReloadServiceName();
            var oldJournalDirectory = IniStatic.IniReadValue("PersistentDb", "JournalRootDirectory", "<default>", JadeIniPath);
            var oldArchiveDirectory = IniStatic.IniReadValue("PersistentDb", "JournalArchiveDirectory", "<default>", JadeIniPath);

            // Both keys must be default for the prompt to be skipped.
            var isDefault = oldJournalDirectory.IsDefault() && oldArchiveDirectory.IsDefault();
            var journalDirectory = Path.Combine(_systemDeploy, "journals");
            // A value without any slash is taken as relative to deploy. For example, "jrn" gives
            // deploy\jrn, so current is deploy\jrn\current and archive is deploy\jrn\archive. A
            // value with a slash is used as it stands.
            if (!oldJournalDirectory.IsDefault())
            {
                if (oldJournalDirectory.Contains("/") || oldJournalDirectory.Contains(@"\"))
                {
                    journalDirectory = oldJournalDirectory;
                }
                else
                {
                    journalDirectory = Path.Combine(_systemDeploy, oldJournalDirectory);
                }
            }
            var journal = Path.Combine(journalDirectory, "current");
            var archive = Path.Combine(journalDirectory, "archive");
            // A custom archive value replaces the whole archive path; it is not placed under the
            // journal root. For example, "D:\arch" stays D:\arch.
            if (!oldArchiveDirectory.IsDefault())
            {
                if (oldArchiveDirectory.Contains("/") || oldArchiveDirectory.Contains(@"\"))
                {
                    archive = oldArchiveDirectory;
                }
                else
                {
                    archive = Path.Combine(_systemDeploy, oldArchiveDirectory);
                }
            }
            _systemJournalRoot = journalDirectory;
            GetJournalCurrentDirectory = journal;
            GetJournalArchiveDirectory = archive;

            if (string.IsNullOrEmpty(_systemJournalRoot) || string.IsNullOrEmpty(GetJournalCurrentDirectory) ||
                string.IsNullOrEmpty(GetJournalArchiveDirectory))
            {
                return false;
            }

            //To ask force defaults
            if (!isDefault && !recurse)
            {
                var shouldAsk =
                        BrasaTecMessageBox.Show(
                                    "The journals are set to:\r\ncurrent=" + GetJournalCurrentDirectory + "\r\narchive=" +
                                    GetJournalArchiveDirectory +
                                    "\r\nIs that the correct paths to use?\r\nOtherwise the default location of deploy\\journals is going to be used.",
                                    "", BrasaTecMessageBoxButtons.YesNo) ==
                            BrasaTecDialogResult.Yes;
                // On No, the keys are reset to default and the method runs again with recurse
                // true, which overwrites the three fields with deploy\journals paths. The outer
                // call then creates those folders; the inner call's return value is ignored.
                if (!shouldAsk)
                {
                    SetJournalsDefault();
                    SetupJournals(true);
                }
            }

            if (!IoUtil.CheckExistsDirectory(_systemJournalRoot))
            {
                IoUtil.CreateDirectory(_systemJournalRoot);
            }
            if (!IoUtil.CheckExistsDirectory(GetJournalCurrentDirectory))
            {
                IoUtil.CreateDirectory(GetJournalCurrentDirectory);
            }
            if (!IoUtil.CheckExistsDirectory(GetJournalArchiveDirectory))
            {
                IoUtil.CreateDirectory(GetJournalArchiveDirectory);
            }
            return true;
        }

        /// <summary>
        /// Any status other than Stopped, such as StartPending or Paused, counts as running. A
        /// service that is not installed, is in another location or throws an exception gives
        /// false.
        /// </summary>
        public bool ServiceIsRunning()
        {
            if (ServiceIsInstalled())
            {
                try
                {
                    var service = ServiceUtil.GetService(ServiceName);
                    if (service != null)
                    {
                        service.Refresh();
                        return !(service.Status == ServiceControllerStatus.Stopped);
                    }
                }
                catch
                {
                }
                return false;
            }
            return false;
        }

        public bool ServiceIsInstalled()
        {
            try
            {
                // All three conditions must hold: a non-empty name, an installed service, and a
                // binary inside BinPath.
                return !string.IsNullOrEmpty(ServiceName) && ServiceUtil.IsServiceInstalled(ServiceName) &&
                       ServiceLocationOk();
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// A service with the same name whose executable lives outside BinPath belongs to another
        /// folder, so it is not treated as this system's.
        /// </summary>
        public bool ServiceLocationOk()
        {
            if (string.IsNullOrEmpty(ServiceName))
                return false;
            // The parent folder of the service's binary path is compared with BinPath using
            // EqualsI.
            if (ServiceUtil.IsServiceInstalled(ServiceName))
            {
                //need to check this as users coding sometime reset this during 
                //development
                if (IoUtil.GetParentDirectory(ServiceUtil.GetServiceBinaryPath(ServiceName)).EqualsI(BinPath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the service ends up stopped or is not installed. It returns false for
        /// an empty name or for a service in another location.
        /// </summary>
        public bool StopService()
        {
            ServiceController service = null;
            try
            {
                if (string.IsNullOrEmpty(ServiceName))
                    return false;

                if (!ServiceUtil.IsServiceInstalled(ServiceName))
                    return true;

                if (!ServiceLocationOk())
                    return false;

                service = ServiceUtil.GetService(ServiceName);
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                    // Waits at most one minute (TimeSpan of 0 hours, 1 minute, 0 seconds).
                    service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 1, 0));
                }
                service.Refresh();

                return service.Status == ServiceControllerStatus.Stopped;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                // After a timeout, success depends only on the status the controller now reports.
                return service != null && service.Status == ServiceControllerStatus.Stopped;
            }
            catch (Exception e)
            {
                // For any other error the user decides; answering Yes returns true, so the caller
                // carries on as if the service stopped.
                return BrasaTecMessageBox.Show(
                    "An error occurred when stopping the service.\n" + e.Message + "\rDo you want to continue?", "",
                    BrasaTecMessageBoxButtons.YesNo) ==
                       BrasaTecDialogResult.Yes;
            }
        }

        /// <summary>
        /// Prepares a copied system for its new location. It resets the journal keys and replaces
        /// the backup's old install folder with BasePath in both inis. It then moves the web and
        /// ODBC xml files aside as .old and comments out ini values that hold absolute paths.
        /// </summary>
        private void ClearAllPaths()
        {
            SetJournalsDefault();
            if (BackupInstance != null && BackupInstance.HasBinDirectory)
            {
                var oldSetupPath = Path.Combine(BackupInstance.BinDirectoryPath, "setup.ini");
                if (IoUtil.Exists(oldSetupPath))
                {
                    var oldIni = IniStatic.IniReadValue("SETUP", "Bin", "", oldSetupPath);
                    // The old install folder is the parent of the SETUP Bin value in the backup's
                    // setup.ini. For example, Bin=C:\Old\bin gives C:\Old.
                    var oldBin = IoUtil.GetParentDirectory(oldIni);

                    // A second form with the other separator is built so that both spellings are
                    // replaced. C:\Old becomes C:/Old, or the reverse when the value already used
                    // forward slashes.
                    var oldWithAlt = oldBin.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    if (oldBin.Contains(Path.AltDirectorySeparatorChar))
                    {
                        oldWithAlt = oldBin.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                    }
                    

                    // Old paths are replaced with the base folder itself, not with BinPath. For
                    // example, C:\Old\bin becomes D:\New\bin when BasePath is D:\New.
                    var newBin = BasePath;
                    if (IoUtil.Exists(JadeIniPath))
                    {
                        var text = IoUtil.FileContentsAsString(JadeIniPath, false).Replace(oldBin, newBin);
                        text = text.Replace(oldWithAlt, newBin);
                        IoUtil.FileWriteText(JadeIniPath, text);
                    }
                    if (IoUtil.Exists(BrasaTecIniPath))
                    {
                        var text = IoUtil.FileContentsAsString(BrasaTecIniPath, false).Replace(oldBin, newBin);
                        text = text.Replace(oldWithAlt, newBin);
                        IoUtil.FileWriteText(BrasaTecIniPath, text);
                    }
                }
            }
            if (IoUtil.Exists(JadeWebConfigXmlPath))
            {
                // Any earlier .old file is deleted first so the rename has a free target name.
                var oldFile = Path.ChangeExtension(JadeWebConfigXmlPath, "old");
                if (IoUtil.Exists(oldFile))
                {
                    IoUtil.DeleteFile(oldFile);
                }
                IoUtil.RenameFile(JadeWebConfigXmlPath, oldFile);
            }
            if (IoUtil.Exists(JadeOdbcConfigXmlPath))
            {
                var oldFile = Path.ChangeExtension(JadeOdbcConfigXmlPath, "old");
                if (IoUtil.Exists(oldFile))
                {
                    IoUtil.DeleteFile(oldFile);
                }
                IoUtil.RenameFile(JadeOdbcConfigXmlPath, oldFile);
            }
            // The web config setting is removed because the xml file it points to has just been
            // renamed.
            IniStatic.IniDeleteValue("WebOptions", "ApplicationConfigFile", JadeIniPath);
            CleanupAbsolutePaths(JadeIniPath);
            CleanupAbsolutePaths(BrasaTecIniPath);
        }

        /// <summary>
        /// Rewrites an ini file line by line. Each line is trimmed and its forward slashes become
        /// the platform separator. A key=value line whose value looks like a drive-letter path is
        /// prefixed with ";disabled;". For example, "Root = C:\Data\x" becomes ";disabled;Root =
        /// C:\Data\x".
        /// </summary>
        private static void CleanupAbsolutePaths(string iniPath)
        {
            // A missing file is created with a single space so that the read below has something
            // to open.
            if (!IoUtil.CheckExistsFile(iniPath))
                IoUtil.FileWriteText(iniPath, " ");
            // Output is collected in memory because the source file is still open for reading; it
            // is written back only after the reader is closed.
            var ms = new MemoryStream();
            var sw = new StreamWriter(ms) {AutoFlush = true};
            using (var fs = File.OpenRead(iniPath))
            {
                // Read with the system code page, unless a byte order mark names another encoding.
                using (var sr = new StreamReader(fs, Encoding.Default))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        {
                            bool comment = false;
                            var trimLine = line.Trim();
                            if (trimLine.Length > 0 && trimLine.ContainsI("=") && !trimLine.StartsWithI(";"))
                            {
                                // Empty pieces are dropped, so the value is the text between the
                                // first and second '='. For example, "k=a=b" gives a value of "a".
                                var lineParts = trimLine.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                if (lineParts.Length >= 2)
                                {
                                    var value = lineParts[1].Trim();
                                    if (value.ContainsI(@":\") || value.ContainsI(@":/"))
                                    {
                                        try
                                        {
                                            // A value that throws here, for example one with
                                            // invalid path characters, is left enabled.
                                            if (Path.GetDirectoryName(value) != string.Empty)
                                            {
                                                comment = true;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            trimLine = trimLine.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                            sw.WriteLine((comment ? ";disabled;" : "") + trimLine);
                        }
                    }
                }
            }
            // The stream is rewound so the reader starts from the first written line.
            ms.Position = 0L;
            string newini = new StreamReader(ms).ReadToEnd();
            IoUtil.FileWriteText(iniPath, newini);
        }

        /// <summary>
        /// The "&lt;default&gt;" marker is what SetupJournals treats as the default, which sends it
        /// to deploy\journals.
        /// </summary>
        private void SetJournalsDefault()
        {
            IniStatic.IniWriteValue("PersistentDb", "JournalRootDirectory", "<default>", JadeIniPath);
            IniStatic.IniWriteValue("PersistentDb", "JournalArchiveDirectory", "<default>", JadeIniPath);
        }

    }
}
