// Stand-in for the thin client's driver installer "odbcinst" (bin\odbcinst of the JADE thin client,
// not unixODBC's odbcinst, whose options differ):
//   odbcinst registryKey="<driver name>" binDir="<bin folder>" dllName=<driver dll> [deinstall]
// It registers the driver under HKLM\SOFTWARE\ODBC\ODBCINST.INI (the "ODBC Drivers" list and the
// driver's own key with Driver, Setup and UsageCount), or removes both with deinstall.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace OdbcTools
{
    internal static class OdbcInst
    {
        internal static int Run(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bool deinstall = false;
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq > 0)
                    options[arg.Substring(0, eq)] = arg.Substring(eq + 1).Trim('"');
                else if (arg.Equals("deinstall", StringComparison.OrdinalIgnoreCase))
                    deinstall = true;
            }

            string driverName, binDir, dllName;
            if (!options.TryGetValue("registryKey", out driverName) || driverName.Length == 0 ||
                !options.TryGetValue("binDir", out binDir) || !options.TryGetValue("dllName", out dllName))
            {
                Console.Error.WriteLine("Usage: odbcinst registryKey=\"<driver name>\" binDir=\"<bin folder>\" dllName=<dll> [deinstall]");
                return 2;
            }

            return deinstall ? Remove(driverName) : Install(driverName, Path.Combine(binDir, dllName));
        }

        private static int Install(string driverName, string driverPath)
        {
            using (RegistryKey drivers = Registry.LocalMachine.CreateSubKey(OdbcRegistry.OdbcDrivers))
            {
                drivers.SetValue(driverName, "Installed");
            }

            using (RegistryKey driver = Registry.LocalMachine.CreateSubKey(OdbcRegistry.OdbcInstIni + @"\" + driverName))
            {
                driver.SetValue("Driver", driverPath);
                driver.SetValue("Setup", driverPath);
                driver.SetValue("UsageCount", OdbcRegistry.GetUsageCount(driver), RegistryValueKind.DWord);
            }

            return 0;
        }

        private static int Remove(string driverName)
        {
            using (RegistryKey driver = OdbcRegistry.OpenDriver(driverName, false))
            {
                if (driver == null)
                {
                    Console.Error.WriteLine("Driver '" + driverName + "' is not installed");
                    return 1;
                }
            }

            Registry.LocalMachine.DeleteSubKeyTree(OdbcRegistry.OdbcInstIni + @"\" + driverName);
            using (RegistryKey drivers = Registry.LocalMachine.OpenSubKey(OdbcRegistry.OdbcDrivers, true))
            {
                drivers?.DeleteValue(driverName, false);
            }

            return 0;
        }
    }
}
