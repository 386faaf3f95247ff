// Stand-in for Windows' odbcconf.exe, for the one action the program runs:
//   odbcconf.exe /A {CONFIGSYSDSN "<driver name>" "DSN=<name>[;<key>=<value>...]"}
// It creates the system DSN under HKLM\SOFTWARE\ODBC\ODBC.INI (its key with Driver and the given
// values, and its entry in "ODBC Data Sources"), and counts it in the driver's UsageCount, which the
// program reads as the number of DSNs on the driver. The driver must be installed first.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace OdbcTools
{
    internal static class OdbcConf
    {
        internal static int Run(string[] args)
        {
            // "/A", "{CONFIGSYSDSN", "<driver>", "DSN=<name>}" once the command line is split.
            var tokens = new List<string>(args);
            if (tokens.Count != 4 || !tokens[0].Equals("/A", StringComparison.OrdinalIgnoreCase) ||
                !tokens[1].StartsWith("{") || !tokens[3].EndsWith("}"))
            {
                Console.Error.WriteLine("Usage: odbcconf.exe /A {CONFIGSYSDSN \"<driver>\" \"DSN=<name>[;key=value]\"}");
                return 2;
            }

            string action = tokens[1].Substring(1);
            if (!action.Equals("CONFIGSYSDSN", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("Action not supported: " + action);
                return 1;
            }

            string driverName = tokens[2];
            var attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in tokens[3].Substring(0, tokens[3].Length - 1).Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    attributes[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }

            string dsnName;
            if (!attributes.TryGetValue("DSN", out dsnName) || dsnName.Length == 0)
            {
                Console.Error.WriteLine("CONFIGSYSDSN needs DSN=<name>");
                return 1;
            }

            return ConfigSysDsn(driverName, dsnName, attributes);
        }

        private static int ConfigSysDsn(string driverName, string dsnName, Dictionary<string, string> attributes)
        {
            using (RegistryKey driver = OdbcRegistry.OpenDriver(driverName, true))
            {
                if (driver == null)
                {
                    Console.Error.WriteLine("Driver '" + driverName + "' is not installed");
                    return 1;
                }

                bool isNew;
                using (RegistryKey odbcIni = Registry.LocalMachine.CreateSubKey(OdbcRegistry.OdbcIni))
                {
                    isNew = odbcIni.OpenSubKey(dsnName) == null;
                }

                using (RegistryKey dsn = Registry.LocalMachine.CreateSubKey(OdbcRegistry.OdbcIni + @"\" + dsnName))
                {
                    dsn.SetValue("Driver", driver.GetValue("Driver", "").ToString());
                    foreach (KeyValuePair<string, string> attribute in attributes)
                    {
                        if (!attribute.Key.Equals("DSN", StringComparison.OrdinalIgnoreCase))
                            dsn.SetValue(attribute.Key, attribute.Value);
                    }
                }

                using (RegistryKey sources = Registry.LocalMachine.CreateSubKey(OdbcRegistry.DataSources))
                {
                    sources.SetValue(dsnName, driverName);
                }

                if (isNew)
                    driver.SetValue("UsageCount", OdbcRegistry.GetUsageCount(driver) + 1, RegistryValueKind.DWord);
            }

            return 0;
        }
    }
}
