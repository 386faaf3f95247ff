// Stand-in helper for the ODBC tools stand-ins: the registry keys of the Windows ODBC driver manager
// (HKLM\SOFTWARE\ODBC\ODBCINST.INI and ODBC.INI), which Mono keeps in its own registry store.
using Microsoft.Win32;

namespace OdbcTools
{
    internal static class OdbcRegistry
    {
        internal const string OdbcInstIni = @"SOFTWARE\ODBC\ODBCINST.INI";
        internal const string OdbcDrivers = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers";
        internal const string OdbcIni = @"SOFTWARE\ODBC\ODBC.INI";
        internal const string DataSources = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources";

        internal static RegistryKey OpenDriver(string driverName, bool writable)
        {
            return Registry.LocalMachine.OpenSubKey(OdbcInstIni + @"\" + driverName, writable);
        }

        internal static int GetUsageCount(RegistryKey driver)
        {
            object value = driver.GetValue("UsageCount");
            return value is int count ? count : 0;
        }
    }
}
