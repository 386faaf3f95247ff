/*
 * Loads, defaults and persists the settings of a JADE thin client wrapper, stored in a wrapper ini
 * whose path JadeThinIO supplies, and exposes them as change-notifying properties for binding. The
 * constructor creates that ini from a blank template when it is absent and seeds missing keys. It
 * then passes each value it reads through the matching property setter, and a setter that sees a
 * change raises notifications and writes the value straight back to the ini. The architecture
 * choice (auto, 32Bit or 64Bit), together with OS and process bitness and the presence of a 64-bit
 * jade.exe, decides which global JADE and BrasaTec ini files apply. The path getters switch
 * between per-user app data files and those global files depending on Mono, admin rights and the
 * install-folder flag, and WriteIni uses them to write the thin client ini and record the last
 * user.
 */
using System;
using System.IO;
using System.Security.Principal;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.JADE;
using BrasaTec.Common.Machine;
using BrasaTec.Common.Security;
using BrasaTec.Common.Settings.BrasaTecAppData;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    // sets some default values. note first time and then reloads params from ini
    public class ThinClient : NotifyPropertyChangedBase
    {
        // ReSharper disable InconsistentNaming

        private static readonly ThinClient _instance = new ThinClient();

        /// <summary>
        /// Template written verbatim when the wrapper ini does not exist. Its key names must match
        /// those the constructor reads, including sslmutualauthenticaton as spelled, or those reads
        /// fall back to defaults. The empty server, port, title, schema and app entries let the
        /// constructor use values derived from the executable.
        /// </summary>
        private readonly string _blankThinClientIni = "[ThinClient]" + Environment.NewLine +
                                                      "server=" + Environment.NewLine +
                                                      "port=" + Environment.NewLine +
                                                      "ssl=false" + Environment.NewLine +
                                                      "sslmutualauthenticaton=false" + Environment.NewLine +
                                                      Environment.NewLine +
                                                      "title=" + Environment.NewLine +
                                                      "schema=" + Environment.NewLine +
                                                      "app=" + Environment.NewLine +
                                                      Environment.NewLine +
                                                      "arch=auto" + Environment.NewLine +
                                                      "locale=-" + Environment.NewLine +
                                                      Environment.NewLine +
                                                      "exitonrun=false" + Environment.NewLine +
                                                      "skipserveronlinecheck=false" + Environment.NewLine +
                                                      "useinstallfolder=false" + Environment.NewLine +
                                                      "dontsavelastuser=false" + Environment.NewLine +
                                                      Environment.NewLine +
                                                      "[JadeThinClient]" + Environment.NewLine +
                                                      "SSLProxyDetect=true" + Environment.NewLine +
                                                      "SSLProxyHost=<default>" + Environment.NewLine +
                                                      "SSLProxyPort=<default>" + Environment.NewLine +
                                                      "SSLCertificateFile=<default>" + Environment.NewLine +
                                                      "SSLPrivateKeyFile=<default>" + Environment.NewLine +
                                                      "SSLMethod=<default>" + Environment.NewLine;

        /// <summary>
        /// Backing fields start empty or false. When the constructor assigns an equal value read
        /// from the ini, the setter sees no change, so it raises nothing and writes nothing back.
        /// </summary>
        private string _serverAddress = "";
        private string _serverPort = "";
        private bool _serverSsl;
        private bool _sslMutualAuthentication;
        private bool _skipServerOnlineCheck;
        private string _thinClientTitle = "";
        private string _thinClientSchema = "";
        private string _thinClientApplication = "";
        private string _thinClientArchitecture = "";
        private int _thinClientVerifyLocale;
        /// <summary>
        /// Opened once in the constructor, and every persisting property setter writes through it,
        /// so it must be assigned before the first property assignment.
        /// </summary>
        private readonly Ini _wrapperIniFile;
        /// <summary>
        /// True only when this instance created the wrapper ini from the blank template.
        /// </summary>
        public readonly bool FirstRun;
        public bool UsingBrasaTecAppDataJadeIni; // if related to BrasaTecAppData jade.ini
        public bool UsingInstallDirJadeIni; // if related to BrasaTec paybizU5 jade.ini

        /// <summary>
        /// Read from exitonrun, which the constructor seeds with false when empty. Because this is
        /// a plain field, changing it later does not touch the ini.
        /// </summary>
        public bool ExitOnRun;

        public string ExtraJadecliIniSettings = "";
        public string OverrideSchema = "";
        public string OverrideApp = "";

        public const string Bit64String = "64Bit";
        public const string Bit32String = "32Bit";

        // ReSharper restore InconsistentNaming
        public static ThinClient Instance {
            // Returns the instance built during type initialization through the parameterless
            // constructor, so the wrapper ini is created or read when the type is first used.
            get { return _instance; }
        }

        /// <summary>
        /// Steps must run in this order: the wrapper ini must exist before it is opened, it must be
        /// opened before any property setter writes to it, and RunningAsAdmin must be set before
        /// the install paths are resolved.
        /// </summary>
        public ThinClient(string exePath)
        {
            // Derives fallback title, schema and application from the executable name; these apply
            // only where the wrapper ini leaves the matching keys empty.
            var schemaDetails = new SchemaDetails(exePath, false);
            string titleFromWrapper = schemaDetails.GetTitle;
            string schemaFromWrapper = schemaDetails.GetSchema;
            string appFromWrapper = schemaDetails.GetApplication;
            string iniNameFromWrapper = schemaDetails.GetIniName;

            string wrapperIniPath = JadeThinIO.GetWrapperIniPath;

            // Only a missing file triggers the template, so an existing file, even an empty one,
            // keeps its contents and FirstRun stays false.
            if (!IoUtil.Exists(wrapperIniPath))
            {
                var writer = new StreamWriter(wrapperIniPath);
                writer.WriteLine(_blankThinClientIni);
                writer.Close();
                FirstRun = true;
            }

            _wrapperIniFile = new Ini(wrapperIniPath);

            // ServerAddress
            ServerAddress = _wrapperIniFile.IniReadValue("ThinClient", "server", string.Empty);
            ServerPort = _wrapperIniFile.IniReadValue("ThinClient", "port", string.Empty);
            ServerSSL = _wrapperIniFile.IniReadValue("ThinClient", "ssl", false);
            SSLMutualAuth = _wrapperIniFile.IniReadValue("ThinClient", "sslmutualauthenticaton", false);
            SkipServerOnlineCheck = _wrapperIniFile.IniReadValue("ThinClient", "skipserveronlinecheck", false);
            // Seeds an empty exitonrun key with false so the key appears in the file with its
            // default; the read below then returns false either way.
            if (_wrapperIniFile.IniIsEmptyValue("ThinClient", "exitonrun")) {
                _wrapperIniFile.IniWriteValue("ThinClient", "exitonrun", false);
            }
            ExitOnRun = _wrapperIniFile.IniReadValue("ThinClient", "exitonrun", false);

            // values based on exe name
            ThinClientTitle = _wrapperIniFile.IniReadValue("ThinClient", "title", string.Empty);
            ThinClientSchema = _wrapperIniFile.IniReadValue("ThinClient", "schema", string.Empty);
            ThinClientApplication = _wrapperIniFile.IniReadValue("ThinClient", "app", string.Empty);

            // Each value takes the ini entry first, then the value derived from the executable.
            // Because the setters persist, a derived value is written into the wrapper ini: an
            // empty title= with a derived title stores that title.
            if (ThinClientTitle.Length == 0 && titleFromWrapper.Length != 0) ThinClientTitle = titleFromWrapper;
            if (ThinClientSchema.Length == 0 && schemaFromWrapper.Length != 0) ThinClientSchema = schemaFromWrapper;
            if (ThinClientApplication.Length == 0 && appFromWrapper.Length != 0)
            {
                ThinClientApplication = appFromWrapper;
            }
            // The title never ends up empty. When neither the ini nor the executable supplies one,
            // Generic is used and written back.
            if (ThinClientTitle.Length == 0) ThinClientTitle = "Generic";

            // A missing arch reads as auto. Any other text is stored as is, and a value other than
            // auto, 32Bit or 64Bit leaves all three architecture flags false, which
            // ThinClientArchitectureResolved treats as 32Bit.
            ThinClientArchitecture = _wrapperIniFile.IniReadValue("ThinClient", "arch", "auto"); // default auto

            // locale
            ThinClientVerifyLocale = _wrapperIniFile.IniReadValue("ThinClient", "locale", 0); // default 0

            // Seeded before the read because UseInstallFolder is get-only and is fixed by this
            // single read for the object's lifetime.
            if (_wrapperIniFile.IniIsEmptyValue("ThinClient", "useinstallfolder"))
            {
                _wrapperIniFile.IniWriteValue("ThinClient", "useinstallfolder", false);
            }
            UseInstallFolder = _wrapperIniFile.IniReadValue("ThinClient", "useinstallfolder", false); // default false


            // SSL based settings

            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLProxyDetect"))
            {
                // Each SSL key in the JadeThinClient section is seeded only when empty, so values
                // already in the file are kept; these keys are not mirrored into properties here.
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLProxyDetect", true);
            }
            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLProxyHost"))
            {
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLProxyHost", "<default>");
            }
            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLProxyPort"))
            {
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLProxyPort", "<default>");
            }
            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLCertificateFile"))
            {
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLCertificateFile", "<default>");
            }
            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLPrivateKeyFile"))
            {
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLPrivateKeyFile", "<default>");
            }
            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLMethod"))
            {
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLMethod", "<default>");
            }


            // Must be set before the paths below and before any later call to GetJadeIniPath or
            // GetBrasaTecIniPath, which switch to the global files when running as admin.
            RunningAsAdmin = UAC.IsAdmin;

            // On Mono, or when the install folder is in use, the 32Bit install paths are chosen
            // whatever the resolved architecture. Otherwise the auto/32/64 resolution decides,
            // which probes the file system for the 64-bit jade.exe.
            BrasaTecAppData.BrasaTecAppData.Instance.InstallJadeIniPath = JadeThinIO.GetJadeThinIniPath(Arch.IsRunningOnMono || UseInstallFolder ? ThinClient.Bit32String : ThinClientArchitectureResolved);
            BrasaTecAppData.BrasaTecAppData.Instance.InstallBrasaTecIniPath = JadeThinIO.GetJadeThinBrasaTecIniPath(Arch.IsRunningOnMono || UseInstallFolder ? ThinClient.Bit32String : ThinClientArchitectureResolved);
        }

        /// <summary>
        /// Passes the executable's file name without extension to SchemaDetails.
        /// </summary>
        public ThinClient()
            : this(Path.GetFileNameWithoutExtension(Extension.ApplicationX.ExecutablePath))
        {
        }

        /// <summary>
        /// Reads the schema from the ini on every call instead of using the cached field, so it
        /// reflects edits made to the file outside this object.
        /// </summary>
        public string WrapperIniSchema
        {
            get { return _wrapperIniFile.IniReadValue("ThinClient", "schema", string.Empty); }
        }

        public string IniFilePath
        {
            get { return _wrapperIniFile.IniFilePath; }
        }

        /// <summary>
        /// Assigned once in the constructor. The path getters and folder selection treat it like
        /// running on Mono or as admin, sending everything to the global files.
        /// </summary>
        public bool UseInstallFolder { get; }

        public string ServerAddress {
            get { return _serverAddress; }
            set
            {
                // Setters in this class follow one pattern: CheckPropertyChanged decides whether
                // the value changed, and only then are notifications raised and the value written
                // to the wrapper ini, so repeating a value causes no disk write.
                if (!CheckPropertyChanged("ServerAddress", ref _serverAddress, ref value)) return;
                RaiseEventPropertyChanged("ServerAddress");

                _wrapperIniFile.IniWriteValue("ThinClient", "server", ServerAddress);
            }
        }


        public string ServerPort
        {
            get { return _serverPort; }
            set
            {
                if (!CheckPropertyChanged("ServerPort", ref _serverPort, ref value)) return;
                RaiseEventPropertyChanged("ServerPort");

                _wrapperIniFile.IniWriteValue("ThinClient", "port", ServerPort);
            }
        }

        /// <summary>
        /// Reading this property has a side effect: a default or empty dontsavelastuser key is
        /// first rewritten as false, so after a read the file carries the key.
        /// </summary>
        internal bool DontSaveLastUser {
            get {
                if (_wrapperIniFile.IniIsDefaultOrEmptyValue("ThinClient", "dontsavelastuser")) {
                    _wrapperIniFile.IniWriteValue("ThinClient", "dontsavelastuser", false);
                }

                return _wrapperIniFile.IniReadValue("ThinClient", "dontsavelastuser", false);
            }
        }

        public bool ServerSSL
        {
            get { return _serverSsl; }
            set
            {
                if (!CheckPropertyChanged("ServerSSL", ref _serverSsl, ref value)) return;
                RaiseEventPropertyChanged("ServerSSL");
                RaiseEventPropertyChanged("ServerSSLValue"); // update two.state

                _wrapperIniFile.IniWriteValue("ThinClient", "ssl", ServerSSL);
            }
        }

        public bool SSLMutualAuth
        {
            get { return _sslMutualAuthentication; }
            set
            {
                if (!CheckPropertyChanged("SSLMutualAuth", ref _sslMutualAuthentication, ref value)) return;
                RaiseEventPropertyChanged("SSLMutualAuth");
                RaiseEventPropertyChanged("SSLMutualAuthValue"); // update two.state

                _wrapperIniFile.IniWriteValue("ThinClient", "sslmutualauthenticaton", SSLMutualAuth);
            }
        }

        public bool SkipServerOnlineCheck
        {
            get { return _skipServerOnlineCheck; }
            set
            {
                if (!CheckPropertyChanged("SkipServerOnlineCheck", ref _skipServerOnlineCheck, ref value)) return;
                RaiseEventPropertyChanged("SkipServerOnlineCheck");
                RaiseEventPropertyChanged("SkipServerOnlineCheckValue"); // update two.state

                _wrapperIniFile.IniWriteValue("ThinClient", "skipserveronlinecheck", SkipServerOnlineCheck);
            }
        }

        public string ThinClientArchitectureResolved
        {
            get
            {
                // Auto picks 64Bit only when the OS and this process are both 64-bit and bin64
                // holds jade.exe; an explicit 64Bit needs only jade.exe in bin64. For example,
                // auto on a 64-bit OS in a 32-bit process gives 32Bit, and 64Bit with jade.exe
                // absent from bin64 also gives 32Bit.
                return ThinClientArchitectureAuto && Has64BinJadeExe && Environment.Is64BitOperatingSystem && Arch.Is64BitProcess
                    ? ThinClient.Bit64String
                    : (ThinClientArchitecture64Bit && Has64BinJadeExe ? ThinClient.Bit64String : ThinClient.Bit32String);
            }
        }

        public string ThinClientArchitecture
        {
            get { return _thinClientArchitecture; }
            set
            {
                // Besides the raw value, the three flag properties are re-announced because they
                // are computed from it, keeping bindings on the flags in step.
                if (!CheckPropertyChanged("ThinClientArchitecture", ref _thinClientArchitecture, ref value))
                {
                    return;
                }

                RaiseEventPropertyChanged("ThinClientArchitecture");
                RaiseEventPropertyChanged("ThinClientArchitectureAuto");
                RaiseEventPropertyChanged("ThinClientArchitecture32Bit");
                RaiseEventPropertyChanged("ThinClientArchitecture64Bit");

                _wrapperIniFile.IniWriteValue("ThinClient", "arch", ThinClientArchitecture);
            }
        }

        public bool ThinClientArchitectureAuto
        {
            get { return ThinClientArchitecture.EqualsI("auto"); }
            set
            {
                // Assigning false does nothing; only true selects a value, so clearing a flag
                // never changes the stored architecture.
                if (value)
                {
                    ThinClientArchitecture = "auto";
                }
            }
        }

        public bool ThinClientArchitecture32Bit
        {
            get { return ThinClientArchitecture.EqualsI(Bit32String); }
            set
            {
                if (value)
                {
                    ThinClientArchitecture = Bit32String;
                }
            }
        }


        public bool ThinClientArchitecture64Bit
        {
            get { return ThinClientArchitecture.EqualsI(Bit64String); }
            set
            {
                if (value)
                {
                    ThinClientArchitecture = Bit64String;
                }
            }
        }

        internal bool Has64BinJadeExe
        {
            get
            {
                // This getter hits the file system on every access, and both architecture
                // resolution getters call it each time they are read.
                string x64BinPath = JadeThinIO.GetJadeThinClientBinPath(true);

                bool has64BinFolder = IoUtil.Exists(x64BinPath);

                // it's possible that bin64 folder already exists without the jade 64bit binaries
                bool has64BinJadeCli = has64BinFolder && IoUtil.CheckExistsFile(IoUtil.GetChildPath(x64BinPath, "jade.exe"));

                return has64BinJadeCli;
            }
        }

        internal string ThinClientArchitectureDetectedSuffix
        {
            get
            {
                // Yields the suffix matching ThinClientArchitectureResolved: 64 exactly when that
                // resolves to 64Bit, 32 otherwise. It is passed to GetAppJadeIniPath and
                // UpdateAppJadeIni.
                return ThinClientArchitectureAuto ? (Environment.Is64BitOperatingSystem && Arch.Is64BitProcess && Has64BinJadeExe ? "64" : "32") :
                                                     ThinClientArchitecture32Bit ? "32" : ThinClientArchitecture64Bit && Has64BinJadeExe ? "64" : "32";
            }
        }

        /// <summary>
        /// Set in the constructor from UAC.IsAdmin but settable later; changing it redirects
        /// GetJadeIniPath and GetBrasaTecIniPath between the per-user and global files.
        /// </summary>
        public bool RunningAsAdmin { get; set; }

        public int ThinClientVerifyLocale
        {
            get {
                return _thinClientVerifyLocale;
            }
            set {
                if (!CheckPropertyChanged("ThinClientVerifyLocale", ref _thinClientVerifyLocale, ref value)) return;
                RaiseEventPropertyChanged("ThinClientVerifyLocale");

                _wrapperIniFile.IniWriteValue("ThinClient", "locale", ThinClientVerifyLocale);
            }
        }

        public string ThinClientSchema
        {
            get { return _thinClientSchema; }
            set
            {
                if (!CheckPropertyChanged("ThinClientSchema", ref _thinClientSchema, ref value)) return;
                RaiseEventPropertyChanged("ThinClientSchema");

                _wrapperIniFile.IniWriteValue("ThinClient", "schema", ThinClientSchema);
            }
        }

        public string ThinClientApplication
        {
            get { return _thinClientApplication; }
            set
            {
                if (!CheckPropertyChanged("ThinClientApplication", ref _thinClientApplication, ref value)) return;
                RaiseEventPropertyChanged("ThinClientApplication");

                _wrapperIniFile.IniWriteValue("ThinClient", "app", ThinClientApplication);
            }
        }

        public string ThinClientTitle
        {
            get { return _thinClientTitle; }
            set
            {
                if (!CheckPropertyChanged("ThinClientTitle", ref _thinClientTitle, ref value)) return;
                RaiseEventPropertyChanged("ThinClientTitle");

                _wrapperIniFile.IniWriteValue("ThinClient", "title", ThinClientTitle);
            }
        }

        /// <summary>
        /// Runs from WriteIni after the thin client ini is written. It refreshes the JADE folder
        /// entries and the lastuser entries of the BrasaTec ini files.
        /// </summary>
        private void UpdateLastUser()
        {
            // In global mode the shared BrasaTec ini is handled first. With DontSaveLastUser set,
            // an existing file is deleted. Otherwise lastuser, under the section named after the
            // schema, is filled with the current user name only when it reads as default, so a
            // name already present is kept.
            if (Arch.IsRunningOnMono || RunningAsAdmin || UseInstallFolder)
            {
                if (DontSaveLastUser && IoUtil.Exists(GetGlobalBrasaTecIniPath))
                {
                    IoUtil.DeleteFile(GetGlobalBrasaTecIniPath);
                }
                else if (IniStatic.IniReadValue(ThinClientSchema, "lastuser", "<default>", GetGlobalBrasaTecIniPath).IsDefault())
                {
                    IniStatic.IniWriteValue(ThinClientSchema, "lastuser", Environment.UserName, GetGlobalBrasaTecIniPath);
                }
            }

            // The JADE folder entries are refreshed between the global pass and the mode-specific
            // lastuser pass.
            ThinClientWriteSpecificUserBrasaTecIni();

            // The same delete-or-fill rule is then applied to the BrasaTec ini that
            // GetBrasaTecIniPath selects for the current mode.
            if (DontSaveLastUser && IoUtil.Exists(GetBrasaTecIniPath))
            {
                IoUtil.DeleteFile(GetBrasaTecIniPath);
            }
            else if (IniStatic.IniReadValue(ThinClientSchema, "lastuser", "<default>", GetBrasaTecIniPath).IsDefault())
            {
                IniStatic.IniWriteValue(ThinClientSchema, "lastuser", Environment.UserName, GetBrasaTecIniPath);
            }
        }

        public void ThinClientWriteSpecificUserBrasaTecIni()
        {
            // Any exception, for instance from a path lookup or an ini write, ends the method
            // without reporting, leaving the keys after the failing step unchanged.
            try
            {
                // Asks BrasaTecAppData to update the app JADE ini from the global JADE ini path
                // and the detected suffix before the folder keys below are adjusted.
                BrasaTecAppData.BrasaTecAppData.Instance.UpdateAppJadeIni(JadeThinIO.GetJadeThinIniPath(ThinClientArchitectureResolved), false, ThinClientArchitectureDetectedSuffix);

                string iniPath = GetJadeIniPath;
                string appFolder = BrasaTecAppDataUtil.GetAppFolderPath;

                // Defaults are the 32-bit global folders, and on Mono they are always kept.
                string tempFolderValue = JadeThinIO.GetJade32Temp;
                string progDataFolderValue = JadeThinIO.GetJade32Thin;
                string userDataFolderValue = JadeThinIO.GetJade32Thin;
                string logFolderValue = JadeThinIO.GetJade32Logs;

                // The per-user app data folders apply only to a per-user ini outside Mono, admin
                // and install-folder mode. Otherwise a resolved 64Bit switches to the 64-bit
                // global folders.
                if (!Arch.IsRunningOnMono && !iniPath.EqualsI(GetGlobalJadeIniPath) && !UseInstallFolder && !RunningAsAdmin)
                {
                    tempFolderValue = BrasaTecAppDataUtil.GetAppTempPath;
                    progDataFolderValue = appFolder;
                    userDataFolderValue = appFolder;
                    logFolderValue = BrasaTecAppDataUtil.GetAppLogsPath;
                }
                else if (!Arch.IsRunningOnMono && ThinClient.Bit64String.EqualsI(ThinClientArchitectureResolved))
                {
                    tempFolderValue = JadeThinIO.GetJade64Temp;
                    progDataFolderValue = JadeThinIO.GetJade64Thin;
                    userDataFolderValue = JadeThinIO.GetJade64Thin;
                    logFolderValue = JadeThinIO.GetJade64Logs;
                }

                // Each key is written only when it differs, so repeated runs leave an up-to-date
                // ini untouched.
                UpdateDefaultIniEntry("JadeEnvironment", "JadeWorkDirectory", tempFolderValue, iniPath);
                UpdateDefaultIniEntry("JadeEnvironment", "ProgramDataDirectory", progDataFolderValue, iniPath);
                UpdateDefaultIniEntry("JadeEnvironment", "UserDataDirectory", userDataFolderValue, iniPath);
                UpdateDefaultIniEntry("JadeLog", "LogDirectory", logFolderValue, iniPath);
            }
            catch (Exception)
            {
            }
        }

        private static void UpdateDefaultIniEntry(string section, string key, string value, string iniPath)
        {
            // A missing key reads as empty, so an empty value for an absent key writes nothing.
            if (IniStatic.IniReadValue(section, key, string.Empty, iniPath) != value)
                IniStatic.IniWriteValue(section, key, value, iniPath);
        }

        /// <summary>
        /// The global JADE ini for the resolved architecture, independent of admin, Mono or
        /// install-folder mode.
        /// </summary>
        public string GetGlobalJadeIniPath
        {
            get { return JadeThinIO.GetJadeThinIniPath(ThinClientArchitectureResolved); }
        }

        public string GetGlobalJadeIniPathUsingArch(string archSuffix = "")
        {
            // A suffix starting with 32 or 64 overrides the resolved architecture; for example, 64
            // or 64Bit selects 64Bit. An empty or unrecognised suffix keeps
            // ThinClientArchitectureResolved.
            string arch = ThinClientArchitectureResolved;

            if (!string.IsNullOrEmpty(archSuffix))
            {
                if (archSuffix.StartsWithI("32")) arch = ThinClient.Bit32String;
                if (archSuffix.StartsWithI("64")) arch = ThinClient.Bit64String;
            }

            return JadeThinIO.GetJadeThinIniPath(arch);
        }

        public string GetJadeIniPath
        {
            get
            {
                // Global mode (Mono, admin or install folder) always uses the global JADE ini.
                // Otherwise the per-user app ini for the detected suffix is tried, and any
                // exception there falls back to the global file.
                if (Arch.IsRunningOnMono || RunningAsAdmin || UseInstallFolder)
                {
                    return GetGlobalJadeIniPath;
                }

                try
                {
                    // need .ini for shortcuts
                    return BrasaTecAppData.BrasaTecAppData.Instance.GetAppJadeIniPath(ThinClientArchitectureDetectedSuffix, shortcut: false);
                }
                catch
                {
                    // fallback to global settings
                }

                return GetGlobalJadeIniPath;
            }
        }

        public string GetGlobalBrasaTecIniPath
        {
            get
            {
                // On Mono the 32Bit BrasaTec ini is used whatever the architecture.
                return JadeThinIO.GetJadeThinBrasaTecIniPath(Arch.IsRunningOnMono ? ThinClient.Bit32String : ThinClientArchitectureResolved);
            }
        }

        public string GetBrasaTecIniPath
        {
            get
            {
                // Same selection as GetJadeIniPath, applied to the BrasaTec ini.
                if (Arch.IsRunningOnMono || RunningAsAdmin || UseInstallFolder) {
                    return GetGlobalBrasaTecIniPath;
                }

                try
                {
                    return BrasaTecAppData.BrasaTecAppData.Instance.GetAppBrasaTecIniPath;
                }
                catch
                {
                    // fallback to global settings
                }

                return GetGlobalBrasaTecIniPath;
            }
        }

        /// <summary>
        /// Targets the JADE ini that GetJadeIniPath chooses for the current mode.
        /// </summary>
        public void WriteIni()
        {
            WriteIni(GetJadeIniPath);
        }

        public void WriteIni(string iniPath)
        {
            // The thin client ini is written first, from the wrapper settings and this object, and
            // only then does UpdateLastUser adjust the folders and last-user entries.
            JADEIniThinClient.WriteThinClientIni(new Ini(iniPath), _wrapperIniFile, this);
            UpdateLastUser();
        }
    }
}
