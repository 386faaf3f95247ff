/*
 * Loads and persists the thin-client launcher settings kept in a wrapper ini file, exposing each
 * as a bindable property whose setter raises change notifications and writes the new value
 * straight back to that ini. The constructor creates the wrapper ini from a template on first run,
 * reads the settings, fills blanks from SchemaDetails, seeds missing default keys and records the
 * install-level ini paths. The architecture choice (auto, 32Bit or 64Bit) is resolved against the
 * OS, the process and whether a 64-bit jade.exe exists, and that result, with the administrator,
 * Mono and install-folder checks, decides which JADE and BrasaTec ini files and folders are used.
 * WriteIni hands the wrapper values to JADEIniThinClient for the selected JADE ini, then
 * UpdateLastUser points its directories and handles the lastuser entry.
 */
using BrasaTec.Common.Extension;
using BrasaTec.Common.UI;
using BrasaTec.Common.Settings.BrasaTecAppData;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.JADE;
using System;
using BrasaTec.Common.Security;
using BrasaTec.Common.Machine;
using System.IO;

namespace BrasaTec.Common.Settings.JADE
{
    public class ThinClient : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Created during type initialization through the parameterless constructor, so the first
        /// use of ThinClient reads the executable name, the wrapper ini and the file system; an
        /// exception thrown there surfaces as a type initialization failure.
        /// </summary>
        internal static readonly ThinClient _instance = new ThinClient();
        #region singleton constructor logic

        public ThinClient(string exePath)
        {
            // SchemaDetails supplies title, schema and app values that are used only where the
            // wrapper ini leaves those keys empty.
            SchemaDetails schema = new SchemaDetails(exePath);

            string title = schema.GetTitle;
            string schemaTemp = schema.GetSchema;
            string app = schema.GetApplication;
            string ini = schema.GetIniName;
            string path = JadeThinIO.GetWrapperIniPath;

            // On first run the wrapper ini is created from the template so every later read finds
            // its keys; FirstRun is true only in this case.
            if (!IoUtil.Exists(path))
            {
                StreamWriter sw = new StreamWriter(path);
                sw.WriteLine(_blankThinClientIni);
                sw.Close();

                FirstRun = true;
            }

            // Must be assigned before the property assignments below, because each persisted
            // setter writes through this IniFile.
            _wrapperIniFile = new IniFile(path);

            ServerAddress = _wrapperIniFile.IniReadValue("ThinClient", "server");
            ServerPort = _wrapperIniFile.IniReadValue("ThinClient", "port");
            ServerSSL = _wrapperIniFile.IniReadValue("ThinClient", "ssl", false);
            SSLMutualAuth = _wrapperIniFile.IniReadValue("ThinClient","sslmutualauthenticaton", false);
            SkipServerOnlineCheck = _wrapperIniFile.IniReadValue("ThinClient", "skipserveronlinecheck", false);

            // A missing or empty exitonrun is written as false before it is read, so the key is
            // present in the file after construction.
            if (_wrapperIniFile.IniIsEmptyValue("ThinClient", "exitonrun"))
                _wrapperIniFile.IniWriteValue("ThinClient", "exitonrun", false);
            ExitOnRun = _wrapperIniFile.IniReadValue("ThinClient", "exitonrun", false);

            ThinClientTitle = _wrapperIniFile.IniReadValue("ThinClient", "title");
            ThinClientSchema = _wrapperIniFile.IniReadValue("ThinClient", "schema");
            ThinClientApplication = _wrapperIniFile.IniReadValue("ThinClient", "app");

            // Precedence for title, schema and app is the wrapper ini value, then the
            // SchemaDetails value, and for the title only the literal Generic. Example: title=
            // blank in the ini and an empty SchemaDetails title leave ThinClientTitle as Generic,
            // which its setter then saves to the ini.
            if (ThinClientTitle.Length == 0 && title.Length != 0)
                ThinClientTitle = title;

            if (ThinClientSchema.Length == 0 && schemaTemp.Length != 0)
                ThinClientSchema = schemaTemp;

            if (ThinClientApplication.Length == 0 && app.Length != 0)
                ThinClientApplication = app;

            if (ThinClientTitle.Length == 0)
                ThinClientTitle = "Generic";

            // Kept as text; anything other than auto or 64Bit resolves to 32Bit in
            // ThinClientArchitectureResolved.
            ThinClientArchitecture = _wrapperIniFile.IniReadValue("ThinClient", "arch", "auto");

            ThinClientVerifyLocale = _wrapperIniFile.IniReadValue("ThinClient", "locale", 0);

            // UseInstallFolder has no setter, so after construction its value is fixed for the
            // life of the object; it is seeded as false when absent.
            if (_wrapperIniFile.IniIsEmptyValue("ThinClient", "useinstallfolder"))
                _wrapperIniFile.IniWriteValue("ThinClient", "useinstallfolder", false);
            UseInstallFolder = _wrapperIniFile.IniReadValue("ThinClient", "useinstallfolder", false);

            #region JadeThinClient Section

            // Each JadeThinClient key is written only when empty, so values already in the file
            // are kept; <default> is written as literal text.
            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLProxyDetect"))
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLProxyDetect", true);

            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLProxyHost"))
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLProxyHost", "<default>");

            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLProxyPort"))
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLProxyPort", "<default>");

            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLCertificateFile"))
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLCertificateFile", "<default>");

            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLPrivateKeyFile"))
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLPrivateKeyFile", "<default>");

            if (_wrapperIniFile.IniIsEmptyValue("JadeThinClient", "SSLMethod"))
                _wrapperIniFile.IniWriteValue("JadeThinClient", "SSLMethod", "<default>");

            #endregion JadeThinClient Section

            // Must be set before the path lookups below. GetJadeIniPath and GetBrasaTecIniPath
            // branch on it.
            RunningAsAdmin = UAC.IsAdmin;

            //Detect if Existing Production Install
            BrasaTecAppData.BrasaTecAppData.Instance.InstallJadeIniPath = JadeThinIO.GetJadeThinIniPath(!Arch.IsRunningOnMono && !UseInstallFolder ? Bit32String : ThinClientArchitectureResolved);
            // With the assignment above, the install-level ini paths are looked up under the
            // 32-bit location unless running on Mono or with the install folder option, in which
            // case the resolved architecture is used.
            BrasaTecAppData.BrasaTecAppData.Instance.InstallBrasaTecIniPath = JadeThinIO.GetJadeThinBrasaTecIniPath(!Arch.IsRunningOnMono && !UseInstallFolder ? Bit32String : ThinClientArchitectureResolved);
        }

        /// <summary>
        /// Passes the executable's file name without its extension as the value SchemaDetails is
        /// built from.
        /// </summary>
        public ThinClient() : this(Path.GetFileNameWithoutExtension(ApplicationX.ExecutablePath))
        {
        }

        #endregion

        /// <summary>
        /// Instance field initializers run before the constructor body, so this template is ready
        /// when the constructor writes it on first run.
        /// </summary>
        internal readonly string _blankThinClientIni = "[ThinClient]" + Environment.NewLine +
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
                                   "[JadeThinClient]"+ Environment.NewLine +
                                   "SSLProxyDetect=true" + Environment.NewLine +
                                   "SSLProxyHost=<default>" + Environment.NewLine +
                                   "SSLProxyPort=<default>" + Environment.NewLine +
                                   "SSLCertificateFile=<default>" + Environment.NewLine +
                                   "SSLPrivateKeyFile=<default>" + Environment.NewLine +
                                   "SSLMethod=<default>" + Environment.NewLine;


        public static ThinClient Instance => _instance;
        internal string _serverAddress = "";
        internal string _serverPort = "";
        internal bool _serverSsl;
        internal bool _sslMutualAuthentication;
        internal bool _skipServerOnlineCheck;
        internal string _thinClientTitle = "";
        internal string _thinClientSchema = "";
        internal string _thinClientApplication = "";
        internal string _thinClientArchitecture = "";
        internal int _thinClientVerifyLocale;

        //General Info
        public readonly bool FirstRun = false;
        public bool UsingBrasaTecAppDataJadeIni = false;
        public bool UsingInstallDirJadeIni = false;
        /// <summary>
        /// A plain field: the constructor loads it from the ini, but assigning it later neither
        /// raises a notification nor writes the ini.
        /// </summary>
        public bool ExitOnRun = false;

        internal readonly IniFile _wrapperIniFile;

        /// <summary>
        /// Reads the file on every access, so it can differ from ThinClientSchema if the ini is
        /// edited outside this object.
        /// </summary>
        public string WrapperIniSchema => _wrapperIniFile.IniReadValue("ThinClient", "schema");

        public string IniFilePath => _wrapperIniFile.IniFilePath;

        public string ExtraJadecliIniSettings = "";
        public string OverrideSchema = "";
        public string OverrideApp = "";

        public bool UseInstallFolder{get; }

        /// <summary>
        /// Pattern shared by the persisted properties below: when CheckPropertyChanged returns
        /// false the setter stops with no notification and no write; otherwise the notification is
        /// raised and the new value saved to the wrapper ini at once.
        /// </summary>
        public string ServerAddress
        {
            get => _serverAddress;
            set
            {
                if (!CheckPropertyChanged(nameof(ServerAddress), ref _serverAddress, ref value)) return;

                RaiseEventPropertyChanged();
                _wrapperIniFile.IniWriteValue("ThinClient", "server", ServerAddress);
            }
        }

        public string ServerPort
        {
            get => _serverPort;
            set
            {
                if (!CheckPropertyChanged(nameof(ServerPort), ref _serverPort, ref value)) return;

                RaiseEventPropertyChanged();
                _wrapperIniFile.IniWriteValue("ThinClient", "port", ServerPort);
            }
        }

        /// <summary>
        /// Reading has a side effect: an empty or default dontsavelastuser is rewritten as false
        /// before the value is read. Nothing is cached, so each access goes to the file.
        /// </summary>
        internal bool DontSaveLastUser
        {
            get
            {
                if (_wrapperIniFile.IniIsDefaultOrEmptyValue("ThinClient", "dontsavelastuser"))
                    _wrapperIniFile.IniWriteValue("ThinClient", "dontsavelastuser", false);

                return _wrapperIniFile.IniReadValue("ThinClient", "dontsavelastuser", false);
            }
        }

        public bool ServerSSL
        {
            get => _serverSsl;
            set
            {
                if (!CheckPropertyChanged(nameof(ServerSSL), ref _serverSsl, ref value)) return;

                RaiseEventPropertyChanged();
                // Also raised under the name ServerSSLValue for listeners bound to that name.
                RaiseEventPropertyChanged("ServerSSLValue");
                _wrapperIniFile.IniWriteValue("ThinClient", "ssl", ServerSSL);
            }
        }

        public bool SSLMutualAuth
        {
            get => _sslMutualAuthentication;
            set
            {
                if (!CheckPropertyChanged(nameof(SSLMutualAuth), ref _sslMutualAuthentication, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("SSLMutualAuthValue");
                _wrapperIniFile.IniWriteValue("ThinClient", "sslmutualauthenticaton", SSLMutualAuth);
            }
        }

        public bool SkipServerOnlineCheck
        {
            get => _skipServerOnlineCheck;
            set
            {
                if (!CheckPropertyChanged(nameof(SkipServerOnlineCheck), ref _skipServerOnlineCheck, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("SkipServerOnlineCheckValue");
                _wrapperIniFile.IniWriteValue("ThinClient", "skipserveronlinecheck", SkipServerOnlineCheck);
            }
        }

        public const string Bit64String = "64Bit";
        public const string Bit32String = "32Bit";

        /// <summary>
        /// Auto picks 64Bit only when the OS and the process are both 64-bit and a 64-bit jade.exe
        /// exists; an explicit 64Bit still falls back to 32Bit without that exe, and any other text
        /// yields 32Bit. Example: arch=64Bit with no jade.exe in the 64-bit bin folder resolves to
        /// 32Bit. Reaching Has64BinJadeExe checks the file system on each call.
        /// </summary>
        public string ThinClientArchitectureResolved
        {
            get
            {
                if (ThinClientArchitectureAuto)
                    return Environment.Is64BitOperatingSystem && Arch.Is64BitProcess && Has64BinJadeExe ? Bit64String : Bit32String;
                return ThinClientArchitecture64Bit && Has64BinJadeExe ? Bit64String : Bit32String;
            }
        }

        public string ThinClientArchitecture
        {
            get => _thinClientArchitecture;
            set
            {
                if (!CheckPropertyChanged(nameof(ThinClientArchitecture), ref _thinClientArchitecture, ref value)) return;

                // The three mode flags are derived from this string, so all of them are
                // re-announced when it changes.
                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged(nameof(ThinClientArchitectureAuto));
                RaiseEventPropertyChanged(nameof(ThinClientArchitecture32Bit));
                RaiseEventPropertyChanged(nameof(ThinClientArchitecture64Bit));
                _wrapperIniFile.IniWriteValue("ThinClient", "arch", ThinClientArchitecture);
            }
        }

        /// <summary>
        /// Setting false does nothing; the stored mode changes only when one of the three flags is
        /// set to true.
        /// </summary>
        public bool ThinClientArchitectureAuto
        {
            get => ThinClientArchitecture.EqualsI("auto");
            set { if (value) ThinClientArchitecture = "auto"; }
        }

        public bool ThinClientArchitecture32Bit
        {
            get => ThinClientArchitecture.EqualsI(Bit32String);
            set { if (value) ThinClientArchitecture = Bit32String; }
        }

        public bool ThinClientArchitecture64Bit
        {
            get => ThinClientArchitecture.EqualsI(Bit64String);
            set { if (value) ThinClientArchitecture = Bit64String; }
        }

        /// <summary>
        /// True only when the 64-bit bin folder exists and contains a jade.exe file; the folder
        /// test comes first and skips the file lookup when it fails.
        /// </summary>
        internal bool Has64BinJadeExe
        {
            get
            {
                var jade64BinPath = JadeThinIO.GetJadeThinClientBinPath(true);

                if (!IoUtil.Exists(jade64BinPath)) return false;

                var jade64ExePath = IoUtil.GetChildPath(jade64BinPath, "jade.exe");

                return jade64ExePath != null && IoUtil.CheckExistsFile(jade64ExePath);
            }
        }

        /// <summary>
        /// Mirrors ThinClientArchitectureResolved but yields 32 or 64 for use as a suffix; an
        /// explicit 32Bit returns 32 without touching the file system.
        /// </summary>
        internal string ThinClientArchitectureDetectedSuffix
        {
            get
            {
                if (ThinClientArchitectureAuto)
                    return Environment.Is64BitOperatingSystem && Arch.Is64BitProcess && Has64BinJadeExe ? "64" : "32";
                if (ThinClientArchitecture32Bit)
                    return "32";

                if (ThinClientArchitecture64Bit && Has64BinJadeExe)
                    return "64";
                return "32";
            }
        }

        /// <summary>
        /// Set by the constructor from UAC.IsAdmin; while true, the JADE and BrasaTec ini paths
        /// resolve to the global locations.
        /// </summary>
        public bool RunningAsAdmin { get; set; }
        

        public int ThinClientVerifyLocale
        {
            get => _thinClientVerifyLocale;
            set
            {
                if (!CheckPropertyChanged(nameof(ThinClientVerifyLocale), ref _thinClientVerifyLocale, ref value)) return;

                RaiseEventPropertyChanged();
                _wrapperIniFile.IniWriteValue("ThinClient", "locale", ThinClientVerifyLocale);
            }
        }

        public string ThinClientSchema
        {
            get => _thinClientSchema;
            set
            {
                if (!CheckPropertyChanged(nameof(ThinClientSchema), ref _thinClientSchema, ref value)) return;

                RaiseEventPropertyChanged();
                _wrapperIniFile.IniWriteValue("ThinClient", "schema", ThinClientSchema);
            }
        }

        public string ThinClientApplication
        {
            get => _thinClientApplication;
            set
            {
                if (!CheckPropertyChanged(nameof(ThinClientApplication), ref _thinClientApplication, ref value)) return;
                
                 RaiseEventPropertyChanged();
                _wrapperIniFile.IniWriteValue("ThinClient", "app", ThinClientApplication);
            }
        }

        public string ThinClientTitle
        {
            get => _thinClientTitle;
            set
            {
                if (!CheckPropertyChanged(nameof(ThinClientTitle), ref _thinClientTitle, ref value)) return;

                RaiseEventPropertyChanged();
                _wrapperIniFile.IniWriteValue("ThinClient", "title", ThinClientTitle);
                
            }
        }

        /// <summary>
        /// In global mode (Mono, administrator or install folder) the global BrasaTec ini is
        /// handled first: it is deleted when DontSaveLastUser is set and the file exists, which
        /// also ends the method; otherwise a lastuser entry with the current user name is added
        /// under the schema's section. The JADE ini directories are then updated and the same
        /// lastuser rule applied to GetBrasaTecIniPath, which in global mode is that same global
        /// file.
        /// </summary>
        internal void UpdateLastUser()
        {


            if (Arch.IsRunningOnMono ||
                RunningAsAdmin || 
                UseInstallFolder)
            {
                if (DontSaveLastUser && IoUtil.Exists(GetGlobalBrasaTecIniPath))
                {
                    IoUtil.DeleteFile(GetGlobalBrasaTecIniPath);
                    return;
                }
                else
                {
                    // A missing key reads back as <default> and is passed to IsDefault; a lastuser
                    // value that IsDefault rejects is left as it is.
                    if (IniStatic.IniReadValue(ThinClientSchema, "lastuser", "<default>", GetGlobalBrasaTecIniPath).IsDefault())
                        IniStatic.IniWriteValue(ThinClientSchema, "lastuser", Environment.UserName, GetGlobalBrasaTecIniPath);
                }
            }

            ThinClientWriteSpecificUserBrasaTecIni();

            if (DontSaveLastUser && IoUtil.Exists(GetBrasaTecIniPath))
            {
                IoUtil.DeleteFile(GetBrasaTecIniPath);
            }
            else
            {
                if (IniStatic.IniReadValue(ThinClientSchema, "lastuser", "<default>", GetBrasaTecIniPath).IsDefault())
                    IniStatic.IniWriteValue(ThinClientSchema, "lastuser", Environment.UserName, GetBrasaTecIniPath);
            }
        }

        /// <summary>
        /// Points the work, data and log directory entries of the JADE ini in use at the folders for the current mode and architecture.
        /// </summary>
        public void ThinClientWriteSpecificUserBrasaTecIni()
        {
            // Any exception from the steps below is swallowed, so entries already written stay
            // written and the rest are left unchanged.
            try
            {
                // The app JADE ini is refreshed with the global path and suffix for the current
                // architecture before GetJadeIniPath is read below.
                BrasaTecAppData.BrasaTecAppData.Instance.UpdateAppJadeIni(JadeThinIO.GetJadeThinIniPath(ThinClientArchitectureResolved),
                    false, ThinClientArchitectureDetectedSuffix);

                // The four directory entries are later written to this path, whichever ini
                // GetJadeIniPath selects.
                var iniPath = GetJadeIniPath;
                var appPath = BrasaTecAppDataUtil.GetAppFolderPath;
                string expectedTempPath, expectedThinClientPath, expectedDataDirectoryPath, expectedLogsPath;

                //First we determine if we got the global JADEThinClient directories or are overriding those
                if (!Arch.IsRunningOnMono)
                {
                    // Outside Mono, the JADE thin-client folders for the resolved architecture are
                    // used when the ini in use is the global one or when the install folder option
                    // or administrator rights force global mode; otherwise the per-app temp, app
                    // and logs folders are used.
                    if (GetGlobalJadeIniPath.EqualsI(iniPath) || UseInstallFolder || RunningAsAdmin)
                    {
                        if (ThinClientArchitectureResolved.EqualsI(Bit64String))
                        {
                            expectedTempPath = JadeThinIO.GetJade64Temp;
                            expectedThinClientPath = JadeThinIO.GetJade64Thin;
                            // Program data and user data point at the same folder in every branch.
                            expectedDataDirectoryPath = JadeThinIO.GetJade64Thin;
                            expectedLogsPath = JadeThinIO.GetJade64Logs;
                        }
                        else
                        {
                            expectedTempPath = JadeThinIO.GetJade32Temp;
                            expectedThinClientPath = JadeThinIO.GetJade32Thin;
                            expectedDataDirectoryPath = JadeThinIO.GetJade32Thin;
                            expectedLogsPath = JadeThinIO.GetJade32Logs;
                        }
                    }
                    else
                    {
                        expectedTempPath = BrasaTecAppDataUtil.GetAppTempPath;
                        expectedThinClientPath = appPath;
                        expectedDataDirectoryPath = appPath;
                        expectedLogsPath = BrasaTecAppDataUtil.GetAppLogsPath;
                    }
                }

                else
                {
                    // On Mono the 32-bit JADE folders are used, whatever the architecture setting.
                    expectedTempPath = JadeThinIO.GetJade32Temp;
                    expectedThinClientPath = JadeThinIO.GetJade32Thin;
                    expectedDataDirectoryPath = JadeThinIO.GetJade32Thin;
                    expectedLogsPath = JadeThinIO.GetJade32Logs;
                }

                //Now we can Update all the Section:VariableNames with the expected values based on the above logic
                UpdateDefaultIniEntry("JadeEnvironment", "JadeWorkDirectory", expectedTempPath, iniPath);
                // UpdateDefaultIniEntry skips unchanged entries, so only paths that differ are
                // rewritten.
                UpdateDefaultIniEntry("JadeEnvironment", "ProgramDataDirectory", expectedThinClientPath, iniPath);
                UpdateDefaultIniEntry("JadeEnvironment", "UserDataDirectory", expectedDataDirectoryPath, iniPath);
                UpdateDefaultIniEntry("JadeLog", "LogDirectory", expectedLogsPath, iniPath);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Reads with an empty fallback and writes only on a difference. Example: a stored
        /// LogDirectory equal to value causes no write, and a missing key with an empty value also
        /// reads as equal and is not written.
        /// </summary>
        internal static void UpdateDefaultIniEntry(string section, string key, string value, string iniPath)
        {
            if (IniStatic.IniReadValue(section, key, string.Empty, iniPath) == value) return;

            IniStatic.IniWriteValue(section, key, value, iniPath);

        }

        public string GetGlobalJadeIniPath
        {
            get
            {
                return JadeThinIO.GetJadeThinIniPath(ThinClientArchitectureResolved);

            }
        }

        /// <summary>
        /// A suffix starting with 32 or 64 overrides the resolved architecture; null, empty or
        /// other text keeps it. Example: 64Bit selects Bit64String whatever arch is configured.
        /// </summary>
        public string GetGlobalJadeIniPathUsingArch(string archSuffix ="")
        {
            var thinClientArch = ThinClientArchitectureResolved;
            
                if (!string.IsNullOrEmpty(archSuffix))
                {
                    
                        if (archSuffix.StartsWithI("32")) thinClientArch = Bit32String;
                        if (archSuffix.StartsWithI("64")) thinClientArch = Bit64String;
                    
                }

            return JadeThinIO.GetJadeThinIniPath(thinClientArch);

        }

        /// <summary>
        /// Global mode (Mono, administrator or install folder) uses the global ini; otherwise the
        /// per-app ini for the detected suffix, falling back to the global ini when that lookup
        /// throws.
        /// </summary>
        public string GetJadeIniPath
        {
            //JADE.ini which is located in the local machine %APPDATA%\BrasaTec\JadeThinClient\JADE32|JADE64\JADE.ini
            get
            {
                if (Arch.IsRunningOnMono || RunningAsAdmin || UseInstallFolder)
                {
                    return GetGlobalJadeIniPath;
                }

                try
                {
                    return BrasaTecAppData.BrasaTecAppData.Instance.GetAppJadeIniPath(ThinClientArchitectureDetectedSuffix);
                }
                catch
                {
                    // ignored
                }

                return GetGlobalJadeIniPath;
            }
        }

        public string GetGlobalBrasaTecIniPath
        {
            get
            {
                    // On Mono the 32-bit path is always used, matching the 32-bit folders chosen
                    // in ThinClientWriteSpecificUserBrasaTecIni.
                    if (Arch.IsRunningOnMono)
                    {
                        return JadeThinIO.GetJadeThinBrasaTecIniPath(Bit32String);
                    }

                    return JadeThinIO.GetJadeThinBrasaTecIniPath(ThinClientArchitectureResolved);
            }
        }

        /// <summary>
        /// Same rule as GetJadeIniPath for the BrasaTec ini: global mode or a failed per-app lookup
        /// yields GetGlobalBrasaTecIniPath.
        /// </summary>
        public string GetBrasaTecIniPath
        {
            get
            {
                if (Arch.IsRunningOnMono || RunningAsAdmin || UseInstallFolder)
                {
                    return GetGlobalBrasaTecIniPath;
                }

                try
                {
                    return  BrasaTecAppData.BrasaTecAppData.Instance.GetAppBrasaTecIniPath;
                }
                catch
                {
                    // ignored
                }

                return GetGlobalBrasaTecIniPath;
            }
        }

        /// <summary>
        /// Targets GetJadeIniPath, so the file written depends on RunningAsAdmin, UseInstallFolder
        /// and Mono.
        /// </summary>
        public void WriteIni()
        {
            WriteIni(GetJadeIniPath);
        }

        /// <summary>
        /// The JADE ini is written from the wrapper values first; UpdateLastUser then adjusts its
        /// directory entries and the lastuser entries in the files it selects.
        /// </summary>
        public void WriteIni(string iniPath)
        {
            JADEIniThinClient.WriteThinClientIni(new IniFile(iniPath), _wrapperIniFile, this);
            UpdateLastUser();
        }
    }
}
