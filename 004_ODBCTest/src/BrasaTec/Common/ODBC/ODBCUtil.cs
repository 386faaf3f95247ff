/*
 * Wraps Windows ODBC tooling: it launches external programs (the ODBC administrator, odbcconf and
 * a driver's odbcinst) through one RunProcess path, writes DSN values into the registry, writes a
 * client ini file and asks ODBCManager about drivers and DSNs. Each public method forwards to an
 * internal overload that takes delegates for launching, registry access or lookup, so the logic
 * can run against substitutes. SetupInstallDSN depends on call order: SetupThinDSN must first
 * create the system DSN through odbcconf, and only when that returns 0 is the DSN key opened and
 * filled in. Exit codes pass through unchanged, and -1 marks a failed launch, a missing key or a
 * caught exception.
 */
using System;
using System.Diagnostics;

using Microsoft.Win32;

using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.MessageBoxForms;
using BrasaTec.Common.ODBC;
using BrasaTec.Common.ODBC.Enumeration;

namespace BrasaTec.Common.ODBC
{
    public static class ODBCUtil
    {
        /// <summary>
        /// Binds the real Process.Start and a message box to the internal overload; with modal
        /// false the call returns as soon as the program is launched.
        /// </summary>
        public static int RunProcess(string exePath, string paramaters, bool modal = true)
        {
            return RunProcess(
                exePath: exePath,
                paramaters: paramaters,
                modal: modal,
                startProcess: info =>
                {
                    // Process.Start may return null when no new process is started; that null is
                    // passed on and handled by the caller below.
                    Process process = Process.Start(info);
                    if (process != null)
                    {
                        return new ProcessHandle(process);
                    }

                    return null;
                },
                showError: message => BrasaTecMessageBox.Show(message));
        }

        /// <summary>
        /// Result rules: modal with a started process gives the child's exit code, non-modal gives
        /// 0 without waiting, modal with a null handle gives -1, and any exception from starting or
        /// waiting is shown and gives -1. For example, a modal odbcconf run that exits with 1
        /// returns 1.
        /// </summary>
        internal static int RunProcess(
            string exePath,
            string paramaters,
            bool modal,
            Func<ProcessStartInfo, IProcessHandle> startProcess,
            Action<string> showError)
        {
            ProcessStartInfo info = new ProcessStartInfo(exePath, paramaters);
            // Without the shell the path is run directly, and CreateNoWindow only takes effect
            // when UseShellExecute is false.
            info.UseShellExecute = false;
            info.CreateNoWindow = true;

            try
            {
                // The using block disposes the handle on every exit path, and a null handle is
                // accepted by using and simply skipped.
                using (IProcessHandle process = startProcess(info))
                {
                    if (modal)
                    {
                        if (process != null)
                        {
                            process.WaitForExit();
                            // ExitCode is read only after WaitForExit, when the child has finished
                            // and the code is available.
                            return process.ExitCode;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // showError may be null, in which case the failure is silent and only the -1
                // return reports it.
                showError?.Invoke("Error:\\r\\n" + ex);
            }

            return -1;
        }

        public static void ODBCAdmin()
        {
            ODBCAdmin(RunProcess);
        }

        /// <summary>
        /// Opens the administrator from System32 without waiting; the returned code is discarded.
        /// </summary>
        internal static void ODBCAdmin(Func<string, string, bool, int> runProcess)
        {
            runProcess("C:/Windows/System32/odbcad32.exe", "", false);
        }

        public static void ODBCAdminWow64()
        {
            ODBCAdminWow64(RunProcess);
        }

        /// <summary>
        /// On 64-bit Windows the SysWOW64 copy is the 32-bit administrator, which manages the
        /// 32-bit drivers and DSNs.
        /// </summary>
        internal static void ODBCAdminWow64(Func<string, string, bool, int> runProcess)
        {
            runProcess("C:/Windows/SysWOW64/odbcad32.exe", "", false);
        }

        public static bool RemoveDSN(string driverName, string dsnName, bool wow64)
        {
            return RemoveDSN(
                driverName: driverName,
                dsnName: dsnName,
                wow64: wow64,
                deleteDsn: ODBCManager.DeleteSystemDSNRegistryKey);
        }

        /// <summary>
        /// The result is whatever deleteDsn returns.
        /// </summary>
        internal static bool RemoveDSN(string driverName, string dsnName, bool wow64, Func<string, string, bool, bool> deleteDsn)
        {
            return deleteDsn(driverName, dsnName, wow64);
        }

        public static int SetupInstallDSN(string driverName,
                                          string dsnName,
                                          string schema,
                                          string viewName,
                                          string serveraddress,
                                          string serverport,
                                          bool wow64)
        {
            return SetupInstallDSN(
                driverName: driverName,
                dsnName: dsnName,
                schema: schema,
                viewName: viewName,
                serveraddress: serveraddress,
                serverport: serverport,
                wow64: wow64,
                setupThinDsn: SetupThinDSN,
                getDsnKey: (name, writable, useWow64) => ODBCManager.GetSystemDSNRegistryKey(name, writable, useWow64));
        }

        /// <summary>
        /// Creates the DSN first, then writes its connection values into the DSN's registry key; a
        /// failure at either step stops before any value is written.
        /// </summary>
        internal static int SetupInstallDSN(string driverName,
                                          string dsnName,
                                          string schema,
                                          string viewName,
                                          string serveraddress,
                                          string serverport,
                                          bool wow64,
                                          Func<string, string, bool, int> setupThinDsn,
                                          Func<string, bool, bool, RegistryKey> getDsnKey)
        {
            // A nonzero odbcconf exit code is returned as is and the registry is left untouched.
            int retval = setupThinDsn(driverName, dsnName, wow64);
            if (retval != 0)
            {
                return retval;
            }

            // The key is opened writable because SetValue needs write access.
            RegistryKey dsn = getDsnKey(dsnName, true, wow64);

            if (dsn == null)
            {
                // odbcconf reported success but no key was found for the DSN name.
                return -1;
            }

            dsn.SetValue("BufferSize", "10M");
            dsn.SetValue("CapitalisedKeywords", "Upper or Lower");
            // A null schema or view name is stored as an empty string, while address and port are
            // written exactly as given.
            dsn.SetValue("SchemaName", schema ?? "");
            dsn.SetValue("ServerHostname", serveraddress);
            dsn.SetValue("ServerPort", serverport);
            dsn.SetValue("ServerTransport", "TcpIPv4");
            dsn.SetValue("ViewName", viewName ?? "");

            return 0;
        }

        public static int InstallThinDriver(string binpath, string drivername)
        {
            return InstallThinDriver(binpath, drivername, RunProcess);
        }

        /// <summary>
        /// Builds an odbcinst command inside the driver's bin folder and runs it modally, so
        /// odbcinst's exit code is returned. Example: binpath C:\drv\bin and name My Driver give
        /// C:\drv\bin\odbcinst with registryKey="My Driver" binDir="C:\drv\bin"
        /// dllName=jadodbc_c.dll.
        /// </summary>
        internal static int InstallThinDriver(string binpath, string drivername, Func<string, string, bool, int> runProcess)
        {
            string cmdexe = binpath + "\\odbcinst";
            string parm = "registryKey=\"" + StripQuotes(drivername) + "\" binDir=\"" + StripQuotes(binpath) + "\" dllName=jadodbc_c.dll";

            return runProcess(cmdexe, parm, true);
        }

        internal static int SetupThinDSN(string driverName, string dsnName, bool wow64 = false)
        {
            return SetupThinDSN(driverName, dsnName, wow64, Environment.Is64BitOperatingSystem, RunProcess);
        }

        /// <summary>
        /// Example: driver My Driver and DSN Sales give /A {CONFIGSYSDSN "My Driver" "DSN=Sales"}.
        /// The SysWOW64 odbcconf is used only when both wow64 and the 64-bit OS flag are true;
        /// otherwise the bare file name is resolved by the normal process search.
        /// </summary>
        internal static int SetupThinDSN(
            string driverName,
            string dsnName,
            bool wow64,
            bool is64BitOperatingSystem,
            Func<string, string, bool, int> runProcess)
        {
            string parm = "/A {CONFIGSYSDSN \"" + StripQuotes(driverName) + "\" \"DSN=" + StripQuotes(dsnName) + "\"}";
            string exe = "odbcconf.exe";
            if (wow64 & is64BitOperatingSystem)
                exe = @"C:\Windows\SysWOW64\odbcconf.exe";

            return runProcess(exe, parm, true);
        }

        public static void SetThinIni(string iniPath)
        {
            string port = string.Format("{0}", JadeServerIO.GetJadServPort);
            IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "TcpIp,127.0.0.1," + port, iniPath);
            IniStatic.IniWriteValue("JadeClient", "//ServerNodeSpecifications", "TcpIp," + Environment.MachineName + "," + port, iniPath);
            IniStatic.IniWriteValue("JadeClient", "ObjectCacheSizeLimit", "100M", iniPath);
            IniStatic.IniWriteValue("JadeClient", "TransientCacheSizeLimit", "50M", iniPath);
            IniStatic.IniWriteValue("JadeClient", "AutomaticCacheCoherency", "ServerDefault", iniPath);
            IniStatic.IniWriteValue("JadeClient", "TerminateProcessOnDisconnect", false, iniPath);

            IniStatic.IniWriteValue("JadeServer", "DoubleDeadlockException", false, iniPath);
            IniStatic.IniWriteValue("JadeServer", "DisableUserSignOn", false, iniPath);
            IniStatic.IniWriteValue("JadeServer", "RunAsService", false, iniPath);

            IniStatic.IniWriteValue("TransientDb", "DefFileGrowthIncrement", "1M", iniPath);
            IniStatic.IniWriteValue("TransientDb", "DefInitialFileSize", "1M", iniPath);

            IniStatic.IniWriteValue("JadeInterpreter", "MethodCache", "Single", iniPath);
            IniStatic.IniWriteValue("JadeInterpreter", "MethodCacheLimit", "20M", iniPath);
            IniStatic.IniWriteValue("JadeInterpreter", "StringPoolLimit", "20M", iniPath);
            IniStatic.IniWriteValue("JadeInterpreter", "WriteEnabled", "false", iniPath);

            IniStatic.IniWriteValue("JadeOdbc", "QueryExecutionTraceOn", false, iniPath);
            IniStatic.IniWriteValue("JadeOdbc", "ServerResultSetBufferSize", "50M", iniPath);

            IniStatic.UpdateIniSpacing(iniPath);
        }

        public static int SetupRemoveDriver(string binpath, string driverName)
        {
            return SetupRemoveDriver(binpath, driverName, RunProcess);
        }

        /// <summary>
        /// Same odbcinst command as InstallThinDriver with a trailing deinstall argument.
        /// </summary>
        internal static int SetupRemoveDriver(string binpath, string driverName, Func<string, string, bool, int> runProcess)
        {
            string cmdexe = binpath + "\\odbcinst";
            string parm = "registryKey=\"" + StripQuotes(driverName) + "\" binDir=\"" + StripQuotes(binpath) + "\" dllName=jadodbc_c.dll deinstall";

            return runProcess(cmdexe, parm, true);
        }

        /// <summary>
        /// Turns null into an empty string and removes every double quote, so a value cannot close
        /// its surrounding quoted argument early; a"b becomes ab.
        /// </summary>
        private static string StripQuotes(string value)
        {
            return (value ?? string.Empty).Replace("\"", string.Empty);
        }

        public static bool DriverIsInstalled(string name, bool wow64 = false)
        {
            return DriverIsInstalled(name, wow64, ODBCManager.GetODBCDriver);
        }

        /// <summary>
        /// A null or empty name returns false without a lookup; otherwise true when the lookup
        /// returns a driver.
        /// </summary>
        internal static bool DriverIsInstalled(string name, bool wow64, Func<string, bool, ODBCDriver> getDriver)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            return getDriver(name ?? string.Empty, wow64) != null;
        }

        public static bool DSNIsInstalled(string name, bool wow64 = false)
        {
            return DSNIsInstalled(name, wow64, ODBCManager.GetSystemDSN);
        }

        /// <summary>
        /// Same rule as DriverIsInstalled, applied to system DSNs.
        /// </summary>
        internal static bool DSNIsInstalled(string name, bool wow64, Func<string, bool, ODBCDSN> getDsn)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            return getDsn(name ?? string.Empty, wow64) != null;
        }

        public static bool DriverIsUsedByDSN(string name, bool wow64 = false)
        {
            return DriverIsUsedByDSN(name, wow64, ODBCManager.GetODBCDriver);
        }

        /// <summary>
        /// For a missing driver ?. yields a null int?, and a lifted comparison of null with 0 is
        /// false.
        /// </summary>
        internal static bool DriverIsUsedByDSN(string name, bool wow64, Func<string, bool, ODBCDriver> getDriver)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            return getDriver(name ?? string.Empty, wow64)?.GetUsageCount() > 0;
        }

        public static int DriverIsUsedByDSNCount(string name, bool wow64 = false)
        {
            return DriverIsUsedByDSNCount(name, wow64, ODBCManager.GetODBCDriver);
        }

        /// <summary>
        /// A missing driver or an empty name both give 0.
        /// </summary>
        internal static int DriverIsUsedByDSNCount(string name, bool wow64, Func<string, bool, ODBCDriver> getDriver)
        {
            if (string.IsNullOrEmpty(name))
                return 0;

            return getDriver(name ?? string.Empty, wow64)?.GetUsageCount() ?? 0;
        }

        /// <summary>
        /// Narrows a started process to the three members RunProcess uses, so the internal overload
        /// can take a substitute.
        /// </summary>
        internal interface IProcessHandle : IDisposable
        {
            int ExitCode { get; }
            void WaitForExit();
        }

        /// <summary>
        /// Owns the wrapped Process and disposes it when the handle is disposed.
        /// </summary>
        private sealed class ProcessHandle : IProcessHandle
        {
            private readonly Process _process;

            public ProcessHandle(Process process)
            {
                this._process = process;
            }

            public int ExitCode => this._process.ExitCode;

            public void WaitForExit()
            {
                this._process.WaitForExit();
            }

            public void Dispose()
            {
                this._process.Dispose();
            }
        }
    }
}
