/*
 * Configures an ODBC thin-client driver and DSN, either from the command line or through a form
 * when started without arguments. In console mode all arguments are first collected into flags and
 * values, then validated. They then build a ThinClientODBC settings object for the chosen
 * architecture folder, and any value given on the command line overrides it. Those settings drive
 * one of three paths: a state report, a thin-client self-update, or a chain of install and remove
 * steps run in a fixed order through ODBCUtil. Main returns the exit code: 0 on success, 1 for
 * usage errors and some failures, or the exit code of an external setup step.
 */
using System;
using System.Windows.Forms;
using System.IO;
using BrasaTec.Common;
using BrasaTec.Common.Crypto.Certificate;
using BrasaTec.Common.Debugging;
using BrasaTec.Common.Extension;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Windows;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Processes;
using BrasaTec.Common.ODBC;

using BrasaTec.Common.Settings.JADE;

namespace ODBCConfig
{
    static class Program
    {
        /// <summary>
        /// Option prefixes. Each argument is tested against every one of them with StartsWithI, so
        /// an argument only has to begin with the option text. Options ending in '=' carry their
        /// value as whatever follows the '='.
        /// </summary>
        public const string Help_Arg = "--help";
        public const string Help2_Arg = "/?";

        public const string ShowState_Arg = "--ShowState";

        /// <summary>
        /// Exactly one of these must be given whenever any argument other than help is supplied.
        /// The choice picks the thin32 or thin64 folder and the architecture flag passed to every
        /// ODBCUtil call.
        /// </summary>
        public const string Arch32_Arg = "--32";
        public const string Arch64_Arg = "--64";

        public const string ThinClientSelfUpdate_Arg = "--ThinClientSelfUpdate";

        public const string InstallDriver_Arg = "--InstallDriver";
        public const string InstallDSN_Arg = "--InstallDSN";

        public const string RemoveDriver_Arg = "--RemoveDriver";
        public const string RemoveDSN_Arg = "--RemoveDSN";

        public const string SetDriverName_Arg = "--SetDriverName=";
        public const string SetDSNName_Arg = "--SetDSNName=";

        public const string SetServerAddress_Arg = "--SetServerAddress=";
        public const string SetServerOdbcAppPort_Arg = "--SetServerOdbcAppPort=";
        public const string SetServerThinClientPort_Arg = "--SetServerThinClientPort=";
        public const string SetServerThinClientTLS_Arg = "--SetServerThinClientTLS=";
        public const string SetOdbcSchema_Arg = "--SetOdbcSchema=";
        public const string SetOdbcViewName_Arg = "--SetOdbcViewName=";
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            DebugHooks.Instance.Setup();
            // Any argument at all selects console mode; with none, the program asks for the
            // architecture in a message box and opens the form instead.
            if (args.Length > 0)
            {
                // Prepared before parsing, because every path through this branch reports by
                // writing to Console.
                FormsConsole.InitConsoleHandles();
                // Flags and values are only collected here and nothing acts until all arguments
                // are read, so option order does not matter. A repeated value option keeps its
                // last occurrence.
                bool help = false;
                bool showstate = false;
                bool thinselfupdate = false;
                bool bit32 = false;
                bool bit64 = false;
                bool installdriver = false;
                bool installdsn = false;
                bool removedriver = false;
                bool removedsn = false;
                string driverName = null;
                string dsnName = null;
                string serverAddress = null;
                string serverOdbcAppPort = null;
                string serverThinClientPort = null;
                bool? serverThinClientTLS = null;
                string odbcSchema = null;
                string odbcViewName = null;                
                // The checks are separate ifs, not else-ifs, so each argument is tested against
                // every option prefix.
                foreach (string arg in args)
                {
                    if (arg.StartsWithI(Help_Arg) || arg.StartsWithI(Help2_Arg))
                    {
                        help = true;
                    }
                    if (arg.StartsWithI(ShowState_Arg))
                    {
                        showstate = true;
                    }
                    if (arg.StartsWithI(ThinClientSelfUpdate_Arg))
                    {
                        thinselfupdate = true;
                    }
                    if (arg.StartsWithI(Arch32_Arg))
                    {
                        bit32 = true;
                    }
                    if (arg.StartsWithI(Arch64_Arg))
                    {
                        bit64 = true;
                    }
                    if (arg.StartsWithI(InstallDriver_Arg))
                    {
                        installdriver = true;
                    }
                    if (arg.StartsWithI(InstallDSN_Arg))
                    {
                        installdsn = true;
                    }
                    if (arg.StartsWithI(RemoveDriver_Arg))
                    {
                        removedriver = true;
                    }
                    if (arg.StartsWithI(RemoveDSN_Arg))
                    {
                        removedsn = true;
                    }
                    if (arg.StartsWithI(SetDriverName_Arg))
                    {
                        // Substring drops exactly the prefix length: '--SetDriverName=MyDriver'
                        // yields 'MyDriver'. '--SetDriverName=' yields an empty string, which is
                        // not null and so still overrides the setting later.
                        driverName = arg.Substring(SetDriverName_Arg.Length);
                    }
                    if (arg.StartsWithI(SetDSNName_Arg))
                    {
                        dsnName = arg.Substring(SetDSNName_Arg.Length);
                    }
                    if (arg.StartsWithI(SetServerAddress_Arg))
                    {
                        serverAddress = arg.Substring(SetServerAddress_Arg.Length);
                    }
                    if (arg.StartsWithI(SetServerOdbcAppPort_Arg))
                    {
                        serverOdbcAppPort = arg.Substring(SetServerOdbcAppPort_Arg.Length);
                    }
                    if (arg.StartsWithI(SetServerThinClientPort_Arg))
                    {
                        serverThinClientPort = arg.Substring(SetServerThinClientPort_Arg.Length);
                    }
                    if (arg.StartsWithI(SetServerThinClientTLS_Arg))
                    {
                        // Surrounding double quotes are trimmed before parsing, so a quoted true
                        // and a bare True both give true. A value Boolean.TryParse rejects, such
                        // as 'yes', leaves serverThinClientTLS null, so the setting keeps the
                        // value ThinClientODBC gave it.
                        string value = arg.Substring(SetServerThinClientTLS_Arg.Length).Trim('\"');
                        bool boolresult;
                        if (!value.IsNullOrEmpty() && Boolean.TryParse(value, out boolresult))
                        {
                            serverThinClientTLS = boolresult;
                        }
                    }
                    if (arg.StartsWithI(SetOdbcSchema_Arg))
                    {
                        odbcSchema = arg.Substring(SetOdbcSchema_Arg.Length);
                    }
                    if (arg.StartsWithI(SetOdbcViewName_Arg))
                    {
                        odbcViewName = arg.Substring(SetOdbcViewName_Arg.Length);
                    }
                }
                // Help is checked before the architecture rule, so '--help' alone exits with 0 and
                // overrides every other option.
                if (help)
                {
                    Console.WriteLine("Options:");
                    Console.WriteLine("\t--help or /?\t\t\t\t\tShows this help");
                    Console.WriteLine("");
                    Console.WriteLine("\t--ShowState\t\t\t\t\tShow the current install state of the Driver and DSN");
                    Console.WriteLine("\t--ThinClientSelfUpdate\t\t\t\tRun a self update against the server");
                    Console.WriteLine("");
                    Console.WriteLine("ODBC archecture --32 or --64 is required");
                    Console.WriteLine("\t--32\t\t\t\t\t\tUse 32bit ODBC");
                    Console.WriteLine("\t--64\t\t\t\t\t\tUse 64bit ODBC");
                    Console.WriteLine("");
                    Console.WriteLine("Install options");
                    Console.WriteLine("\t--InstallDriver\t\t\t\t\tInstall the ODBC driver");
                    Console.WriteLine("\t--InstallDSN\t\t\t\t\tInstall the ODBC DSN");
                    Console.WriteLine("");
                    Console.WriteLine("Remove options");
                    Console.WriteLine("\t--RemoveDriver\t\t\t\t\tUninstall the ODBC driver");
                    Console.WriteLine("\t--RemoveDSN\t\t\t\t\tUninstall the ODBC DSN");
                    Console.WriteLine("");
                    Console.WriteLine("Configuration options");
                    Console.WriteLine("\t--SetDriverName=<DriverName>\t\t\tDriver Name");
                    Console.WriteLine("\t--SetDSNName=<DsnName>\t\t\t\tDSN Name");
                    Console.WriteLine("\t--SetServerAddress=<FQDN or IP Address>\t\tAddress of the appserver");
                    Console.WriteLine("\t--SetServerOdbcAppPort=<PostNumber>\t\tPort of the ODBC app on the appserver");
                    Console.WriteLine("\t--SetServerThinClientPort=<PortNumber>\t\tPort of the thin client on the appserver");
                    Console.WriteLine("\t--SetServerThinClientTLS=<true or false>\tWhether or not to use TLS to connect on the thin client port");
                    Console.WriteLine("\t--SetOdbcSchema=<SchemaName>\t\t\tSchema name of the ODBC exposure");
                    Console.WriteLine("\t--SetOdbcViewName=<ViewName>\t\t\tView name of the ODBC exposure");
                    Console.WriteLine("");
                    return 0;
                }
                // Validation failures exit with 1 before any path or setting is built.
                if ((!bit32 && !bit64))
                {
                    Console.WriteLine("You need to set the ODBC archecture. Use --32 or --64");
                    return 1;
                }
                if (bit32 && bit64)
                {
                    Console.WriteLine("You can't put both --32 and --64");
                    return 1;
                }

                // Only opposite operations on the same object are rejected. Mixed pairs such as
                // --InstallDSN with --RemoveDriver pass and run in the order of the blocks below.
                if (installdriver && removedriver)
                {
                    Console.WriteLine("You can't put both --InstallDriver and --RemoveDriver");
                    return 1;
                }
                if (installdsn && removedsn)
                {
                    Console.WriteLine("You can't put both --InstallDSN and --RemoveDSN");
                    return 1;
                }

                bool is64 = bit64;
                // Every file the tool uses sits under the executable's folder. For example, with
                // the executable in C:\Tools and --64, the driver binaries are taken from
                // C:\Tools\thin64\bin and the ini file from C:\Tools\thin64.
                String path = Path.GetDirectoryName(Application.ExecutablePath);

                string folderName = "thin" + (is64 ? "64" : "32");
                string thincientPath = IoUtil.GetChildPath(path, folderName);
                string binFullPath = IoUtil.GetChildPath(thincientPath, "bin");
                string iniFullName = IoUtil.GetChildPath(thincientPath,"jadeodbc.ini");
                //DEFAULT VALUES
                string odbcServerHostname = "localhost";
                // Passed to ThinClientODBC together with the ini path. The overrides below run
                // after construction, so any value given on the command line replaces whatever the
                // constructor set.
                string odbcServerPort = "7002";
                string odbcServerThinClientPort = "7010";
                bool odbcServerThinClientTLS = false;
                ThinClientODBC settings = new ThinClientODBC(iniFullName, odbcServerHostname, odbcServerPort, odbcServerThinClientPort, odbcServerThinClientTLS);
                //READ VALUES FROM INI, THEN OVER RIDE WITH THE CMD ARGS
                if (driverName != null)
                {
                    // Each override is applied only when its option was present (non-null), so an
                    // absent option never blanks a setting.
                    settings.DriverName = driverName;
                }
                if (dsnName != null)
                {
                    settings.DsnName = dsnName;
                }
                if (serverAddress != null)
                {
                    settings.OdbcServerHostname = serverAddress;
                }
                if (serverOdbcAppPort != null)
                {
                    settings.OdbcServerPort = serverOdbcAppPort;
                }
                if (serverThinClientPort != null)
                {
                    settings.OdbcServerThinClientPort = serverThinClientPort;
                }
                if (serverThinClientTLS != null)
                {
                    settings.OdbcServerThinClientTLS = serverThinClientTLS.Value;
                }
                if (odbcSchema != null)
                {
                    settings.OdbcSchema = odbcSchema;
                }
                if (odbcViewName != null)
                {
                    settings.OdbcViewName = odbcViewName;
                }
                // The second argument is !is64, so these calls receive true when --32 was chosen.
                // This state is read once for --ShowState; the install and remove blocks re-query
                // it, because an earlier block in the same run may have changed it.
                bool driverInstalled = ODBCUtil.DriverIsInstalled(settings.DriverName, !is64);
                bool dsnInstalled = ODBCUtil.DSNIsInstalled(settings.DsnName, !is64);
                bool isUsedByDSN = ODBCUtil.DriverIsUsedByDSN(settings.DriverName, !is64);
                int countUsedByDSN = ODBCUtil.DriverIsUsedByDSNCount(settings.DriverName, !is64);
                // --ShowState only reports and exits with 0. It takes priority over the
                // self-update and over every install or remove option given with it.
                if (showstate)
                {
                    Console.WriteLine(String.Format("Driver: '{0}' is installed: {1}", settings.DriverName, driverInstalled));
                    Console.WriteLine(String.Format("DsnName: '{0}' is installed: {1}", settings.DsnName, dsnInstalled));
                    Console.WriteLine(String.Format("Driver: '{0}' is used by a DSN: {1}, By :{2} DSN(s)", settings.DriverName, isUsedByDSN, countUsedByDSN));
                    return 0;
                }
                // Runs the thin-client executable from the bin folder against the configured
                // server and ends the run with that process's exit code. No install or remove
                // option is processed after it.
                if (thinselfupdate)
                {
                    string file = binFullPath + "\\jade.exe";

                    string execute = binFullPath;
                    string arguments;
                    string iniFile = iniFullName;
                    string so = "Brasatec_base";
                    string app = "ThinClientUpdate";
                    string server = settings.OdbcServerHostname;
                    string port = settings.OdbcServerThinClientPort;
                    // The ini is edited before launch: the DownLoadVersion value is removed and
                    // the encryption hook entry is written. This matches the
                    // RPCEncryptionHookDLL=SSL_TLS passed in the arguments below.
                    IniStatic.IniDeleteValue("JadeThinClient", "DownLoadVersion", iniFile);

                    IniStatic.IniWriteValue("JadeThinClient", "RPCEncryptionHookDLL", "SSL_TLS", iniFile);
                    // TLS can only be switched on here, never off. When it is not already set, the
                    // server is probed on the thin-client port, and a port string that ToInt
                    // cannot parse is passed as 0.
                    if (!settings.OdbcServerThinClientTLS && TlsServerCert.IsUsingTls(server, port.ToInt(0)))
                    {
                        settings.OdbcServerThinClientTLS = true;
                    }
                    // The thin-client port serves as both appServerPort and the secure port, and
                    // the bool is formatted as True or False. For example, server localhost, port
                    // 7010 and TLS false give 'appServer=localhost appServerPort=7010
                    // ...SSLSecurePort=7010 ...RPCEncryptionEnabled=False ...'.
                    arguments = String.Format("appServer={0} appServerPort={1} JadeThinClient.SSLSecurePort={2} JadeThinClient.RPCEncryptionEnabled={3} JadeThinClient.RPCEncryptionHookDLL=SSL_TLS app={4} schema={5} ini=\"{6}\"", server, port, port, settings.OdbcServerThinClientTLS, app, so, iniFile);

                    string output;
                    int result = ProcessRun.RunProcess(file, execute, arguments, out output, true, false, true, true);
                    // A non-zero exit code is printed along with any captured output, and that
                    // code becomes the program's exit code.
                    if (result != 0)
                    {
                        if (!string.IsNullOrEmpty(output))
                            Console.WriteLine("Exception: " + output);
                        Console.WriteLine(String.Format("Thin Client self update failed. Exit code: {0}.", result));
                    }
                    return result;
                }
                // The four operation blocks run in a fixed order: install driver, install DSN,
                // remove DSN, remove driver. Each one either returns or, when a later operation
                // was also requested, falls through to the next block.
                if (installdriver)
                {
                    driverInstalled = ODBCUtil.DriverIsInstalled(settings.DriverName, !is64);
                    // An existing driver is not reinstalled; the run stops with 0 unless a DSN
                    // operation follows.
                    if (driverInstalled)
                    {
                        Console.WriteLine("Driver: '" + settings.DriverName + "' is already installed");
                        if (!installdsn && !removedsn)
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        int result = ODBCUtil.InstallThinDriver(binFullPath, settings.DriverName);
                        if (result != 0)
                        {
                            Console.WriteLine(String.Format("Thin Client Driver setup failed. Exit code: {0}.", result));
                        }
                        else
                        {
                            Console.WriteLine("Driver: '" + settings.DriverName + "' installed");
                        }
                        // Falls through only when a DSN install follows, or when a DSN removal
                        // follows and the driver install succeeded; otherwise the install result
                        // is the exit code. With --InstallDSN it falls through even after a failed
                        // install, and the DSN block then stops on its own driver check.
                        if (!installdsn && (!removedsn || result != 0))
                        {
                            return result;
                        }
                        
                    }
                }
                if (installdsn)
                {
                    // Re-queried because the block above may have just installed the driver; a
                    // missing driver ends the run with 1.
                    driverInstalled = ODBCUtil.DriverIsInstalled(settings.DriverName, !is64);
                    dsnInstalled = ODBCUtil.DSNIsInstalled(settings.DsnName, !is64);
                    if (!driverInstalled)
                    {
                        Console.WriteLine("Driver: '" + settings.DriverName + "' is NOT installed. Please install it first");
                        return 1;
                    }
                    if (dsnInstalled)
                    {
                        Console.WriteLine("DsnName: '" + settings.DsnName + "' is already installed");
                        // Only --RemoveDriver can follow a DSN install here, since --RemoveDSN
                        // together with --InstallDSN was rejected earlier.
                        if (!removedriver)
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        string driver = settings.DriverName;
                        string dsn = settings.DsnName;
                        string server = settings.OdbcServerHostname;
                        string port = settings.OdbcServerPort;
                        string schema = settings.OdbcSchema;
                        string view = settings.OdbcViewName;
                        // The DSN is built from the ODBC app port, not the thin-client port, plus
                        // the schema and view names, with the inverted architecture flag last.
                        int result = ODBCUtil.SetupInstallDSN(driver, dsn, schema, view, server, port, !is64);
                        if (result != 0)
                        {
                            Console.WriteLine(String.Format("Thin Client DSN setup failed = {0}.\r\n", result) + "Please try manually from the ODBC Data Source Administrator");
                        }
                        else
                        {
                            Console.WriteLine("DsnName: '" + settings.DsnName + "' installed");
                        }
                        // Continues to driver removal only after a successful DSN install with
                        // --RemoveDriver given.
                        if (result != 0 || !removedriver)
                        {
                            return result;
                        }
                    }
                }
                if (removedsn)
                {
                    string driver = settings.DriverName;
                    string dsn = settings.DsnName;
                    // Looked up again by name, because an earlier block in this run may have
                    // changed the DSN list.
                    dsnInstalled = ODBCUtil.DSNIsInstalled(dsn, !is64);
                    if (!dsnInstalled)
                    {
                        Console.WriteLine("DsnName: '" + dsn + "' is NOT installed");
                        // An absent DSN is not an error; with --RemoveDriver given, execution
                        // carries on.
                        if (!removedriver)
                        {
                            return 0;
                        }
                    }
                    bool removed = ODBCUtil.RemoveDSN(driver, dsn, !is64);
                    // A failed removal exits with 1 and skips any driver removal.
                    if (!removed)
                    {
                        Console.WriteLine("DsnName: " + dsn + " removal failed.\r\nPlease try manually from the ODBC Data Source Administrator");
                        return 1;
                    }
                    else
                    {
                        Console.WriteLine("DsnName: '" + dsn + "' removed");
                    }
                    // Without --RemoveDriver the run ends after the DSN removal.
                    if (!removedriver)
                    {
                        return (removed ? 0 : 1);
                    }
                    
                }
                if (removedriver)
                {
                    string driver = settings.DriverName;
                    driverInstalled = ODBCUtil.DriverIsInstalled(driver, !is64);
                    // Removing a driver that is not installed counts as success.
                    if (!driverInstalled)
                    {
                        Console.WriteLine("Driver: '" + driver + "' is NOT installed");
                        return 0;
                    }
                    // Uninstalls using the binaries in the bin folder of the chosen architecture;
                    // a non-zero result is printed and returned as the exit code.
                    int result = ODBCUtil.SetupRemoveDriver(binFullPath, driver);
                    if (result != 0)
                    {
                        Console.WriteLine(String.Format("Thin Client Driver removal failed = {0}.", result));
                        return result;
                    }
                    else
                    {
                        Console.WriteLine("Driver: '" + driver + "' removed");
                    }
                    return result;
                }
                // Reached when arguments were given but no operation option was, for example '--64
                // --SetDSNName=Sales' alone.
                Console.WriteLine("Missing operation to run");
                return 1;
            }
            else
            {
                // Yes, which is also the default button, opens the form in 64-bit mode; any other
                // result opens it in 32-bit mode.
                BrasaTecDialogResult dialogResult = BrasaTecMessageBox.Show("Is this for a 64bit Driver/DSN?","Select ODBC architecture",BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
                Application.Run(new ODBCThinClientForm(dialogResult == BrasaTecDialogResult.Yes));
            }
            // The form path exits with 0 once the form closes.
            return 0;
        }
    }
}
