/*
 * Reads ODBC driver and data source definitions from the Windows registry, and can delete a system
 * data source. Each lookup opens a LocalMachine or CurrentUser base key in the 64-bit view, or the
 * 32-bit view when wow64 is true. It walks to a path one segment at a time with OpenComplexSubKey
 * and copies every value as a string. The name and value arrays then go to
 * ODBCDriver.ParseForDriver or ODBCDSN.ParseForODBCDSN. Lists are built by enumerating an index
 * key's value names and loading each entry; a missing key or an empty result comes back as null,
 * not as an empty array.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Win32;

namespace BrasaTec.Common.ODBC
{
    public static class ODBCManager
    {
        private const string ODBC_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\";
        /// <summary>
        /// Each data source has its own subkey under this path, named by the data source and
        /// holding its settings.
        /// </summary>
        private const string ODBC_INI_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBC.INI\";
        /// <summary>
        /// Index key in which each value name is a data source name and its data is that source's
        /// driver name, as read by GetDSN.
        /// </summary>
        private const string DSN_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources\";
        /// <summary>
        /// Each driver has a subkey here named by the driver, holding its settings including
        /// UsageCount.
        /// </summary>
        private const string ODBCINST_INI_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBCINST.INI\";
        /// <summary>
        /// Index key whose value names are the driver names that GetODBCDrivers enumerates.
        /// </summary>
        private const string ODBC_DRIVERS_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers\";

        /// <summary>
        /// Loads each value name under the drivers index through GetODBCDriver, skipping names with
        /// no matching subkey or a null parse result. Returns null when the key is missing, has no
        /// values, or nothing loaded.
        /// </summary>
        public static ODBCDriver[] GetODBCDrivers(bool wow64 = false)
        {
            ArrayList driverList = new ArrayList();
            RegistryKey mykey = OpenComplexSubKey(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, wow64 ? RegistryView.Registry32 : RegistryView.Registry64), ODBC_DRIVERS_LOC_IN_REGISTRY, false);
            if (mykey == null)
            {
                return null;
            }

            string[] valueNames = mykey.GetValueNames();
            mykey.Close();
            if (valueNames.Length == 0)
            {
                return null;
            }

            foreach (string name in valueNames)
            {
                ODBCDriver driver = GetODBCDriver(name, wow64);
                if (driver != null)
                {
                    driverList.Add(driver);
                }
            }

            if (driverList.Count > 0)
            {
                var odbcDrivers = new ODBCDriver[driverList.Count];
                driverList.CopyTo(odbcDrivers, 0);

                return odbcDrivers;
            }

            return null;
        }


        /// <summary>
        /// Copies every value under the driver's subkey as a string in enumeration order, so
        /// driverVars[i] stays paired with driverVals[i] for the parser. Returns null when the
        /// subkey is absent.
        /// </summary>
        public static ODBCDriver GetODBCDriver(string driverName, bool wow64 = false)
        {
            RegistryKey mykey = OpenComplexSubKey(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, wow64 ? RegistryView.Registry32 : RegistryView.Registry64), ODBCINST_INI_LOC_IN_REGISTRY + driverName, false);
            if (mykey == null)
            {
                return null;
            }

            string[] driverVars = mykey.GetValueNames();
            string[] driverVals = new string[driverVars.Length];
            int i = 0;
            foreach (string driverVar in driverVars)
            {
                object value = mykey.GetValue(driverVar);
                driverVals[i] = value.ToString();
                i++;
            }

            var driver = ODBCDriver.ParseForDriver(driverName, driverVars, driverVals);
            mykey.Close();
            return driver;
        }


        public static ODBCDSN[] GetSystemDSNList(bool wow64 = false)
        {
            return GetDSNList(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, wow64 ? RegistryView.Registry32 : RegistryView.Registry64));
        }

        public static ODBCDSN GetSystemDSN(string dsnName, bool wow64 = false)
        {
            return GetDSN(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, wow64 ? RegistryView.Registry32 : RegistryView.Registry64), dsnName);
        }

        /// <summary>
        /// A call that passes only a name binds to this overload rather than the one above, because
        /// C# prefers the candidate that needs no default argument. So such a call reads the
        /// registry view that matches the current process.
        /// </summary>
        public static ODBCDSN GetSystemDSN(string dsnName)
        {
            return GetDSN(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default), dsnName);
        }

        public static ODBCDSN[] GetUserDSNList(bool wow64 = false)
        {
            return GetDSNList(RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, wow64 ? RegistryView.Registry32 : RegistryView.Registry64));
        }

        public static ODBCDSN GetUserDSN(string dsnName, bool wow64 = false)
        {
            return GetDSN(RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, wow64 ? RegistryView.Registry32 : RegistryView.Registry64), dsnName);
        }

        public static ODBCDSN GetUserDSN(string dsnName)
        {
            return GetDSN(RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default), dsnName);
        }

        /// <summary>
        /// Loads every name in the data-source index through GetDSN against the same base key. A
        /// name listed there but lacking its own subkey is dropped. Returns null for a null base
        /// key, a missing index, or when nothing loaded.
        /// </summary>
        private static ODBCDSN[] GetDSNList(RegistryKey baseKey)
        {
            ArrayList dsnList = new ArrayList();
            ODBCDSN[] dsnArray = null;

            if (baseKey == null)
            {
                return null;
            }

            RegistryKey key = OpenComplexSubKey(baseKey, DSN_LOC_IN_REGISTRY, false);

            if (key == null)
            {
                return null;
            }

            string[] dsnNames = key.GetValueNames();

            if (dsnNames.Length != 0)
            {
                foreach (string dsnName in dsnNames)
                {
                    ODBCDSN driver = GetDSN(baseKey, dsnName);

                    if (driver != null)
                    {
                        dsnList.Add(driver);
                    }
                }

                if (dsnList.Count > 0)
                {
                    dsnArray = new ODBCDSN[dsnList.Count];
                    dsnList.CopyTo(dsnArray, 0);
                }
            }

            key.Close();

            return dsnArray;
        }


        /// <summary>
        /// Removes the data source's settings subkey and its index entry, each only if present,
        /// with names matched case-insensitively. If either removal succeeded, it lowers the
        /// driver's UsageCount. A failure in either delete is written to the console and does not
        /// stop the rest. Returns true whenever no exception escapes, even if nothing was found;
        /// returns false for empty arguments or an unexpected error.
        /// </summary>
        public static bool DeleteSystemDSNRegistryKey(string driverName, string dsnName, bool wow64 = false)
        {
            if (string.IsNullOrEmpty(driverName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(dsnName))
            {
                return false;
            }

            try
            {
                bool removed = false;
                var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, wow64 ? RegistryView.Registry32 : RegistryView.Registry64);

                RegistryKey source = OpenComplexSubKey(key, ODBC_INI_LOC_IN_REGISTRY, true);

                if (source != null
                    && source.GetSubKeyNames().Contains(dsnName, System.StringComparer.OrdinalIgnoreCase)
                    )
                {
                    try
                    {
                        source.DeleteSubKeyTree(dsnName);
                        removed = true;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }

                RegistryKey dsnKey = OpenComplexSubKey(key, DSN_LOC_IN_REGISTRY, true);

                if (dsnKey != null
                    && dsnKey.GetValueNames().Contains(dsnName, System.StringComparer.OrdinalIgnoreCase)
                    )
                {
                    try
                    {
                        dsnKey.DeleteValue(dsnName);
                        removed = true;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }

                if (removed)
                {
                    RegistryKey driverKey = OpenComplexSubKey(key, ODBCINST_INI_LOC_IN_REGISTRY + driverName, true);

                    if (driverKey != null)
                    {
                        var useCount = "UsageCount";

                        if (driverKey.GetValueNames().Contains(useCount, System.StringComparer.OrdinalIgnoreCase))
                        {
                            if (driverKey.GetValue(useCount) is int)
                            {
                                // The count is only changed when it reads back as an int, which is
                                // how a DWORD value is returned. For example, 3 becomes 2, while 0
                                // stays 0 and is written back unchanged.
                                var newCount = (int)driverKey.GetValue(useCount);
                                if (newCount > 0)
                                {
                                    newCount--;
                                }

                                driverKey.SetValue(useCount, newCount, RegistryValueKind.DWord);
                            }
                        }

                        // Saved and closed: an open key stays in Mono's registry cache (and the driver looks installed).
                        driverKey.Flush();
                        driverKey.Close();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return false;
        }

        /// <summary>
        /// Returns the data source's settings subkey opened with the requested access, or null.
        /// Nothing here closes it, so the key belongs to the caller.
        /// </summary>
        public static RegistryKey GetSystemDSNRegistryKey(string dsnName, bool writable = false, bool wow64 = false)
        {
            if (string.IsNullOrEmpty(dsnName))
            {
                return null;
            }

            return GetDSNRegistryKey(RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, wow64 ? RegistryView.Registry32 : RegistryView.Registry64), dsnName, writable);
        }

        public static RegistryKey GetUserDSNRegistryKey(string dsnName, bool writable = false, bool wow64 = false)
        {
            if (string.IsNullOrEmpty(dsnName))
            {
                return null;
            }

            return GetDSNRegistryKey(RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, wow64 ? RegistryView.Registry32 : RegistryView.Registry64), dsnName, writable);
        }

        private static RegistryKey GetDSNRegistryKey(RegistryKey baseKey, string dsnName, bool writable)
        {
            if (string.IsNullOrEmpty(dsnName))
            {
                return null;
            }

            // The name is appended to the path as is, so a name containing a backslash is treated
            // as more than one path segment.
            RegistryKey mykey = OpenComplexSubKey(baseKey, ODBC_INI_LOC_IN_REGISTRY + dsnName, writable);

            return mykey;
        }

        /// <summary>
        /// Reads the driver name from the data-source index first; it is null when the index or the
        /// value is missing. Then it copies every value from the data source's own subkey. A
        /// missing subkey returns null even when the index lists the name.
        /// </summary>
        private static ODBCDSN GetDSN(RegistryKey baseKey, string dsnName)
        {
            string driverName = null;
            RegistryKey dataSourceKey = OpenComplexSubKey(baseKey, DSN_LOC_IN_REGISTRY, false);
            if (dataSourceKey != null)
            {
                driverName = dataSourceKey.GetValue(dsnName)?.ToString();
                dataSourceKey.Close();
            }

            RegistryKey mykey = OpenComplexSubKey(baseKey, ODBC_INI_LOC_IN_REGISTRY + dsnName, false);
            if (mykey == null)
            {
                return null;
            }

            string[] dsnVars = mykey.GetValueNames();
            string[] dsnVals = new string[dsnVars.Length];
            int i = 0;
            foreach (string dsnVar in dsnVars)
            {
                dsnVals[i] = mykey.GetValue(dsnVar).ToString();
                i++;
            }

            ODBCDSN dsn = ODBCDSN.ParseForODBCDSN(dsnName, driverName, dsnVars, dsnVals);
            if (dataSourceKey != null)
            {
                dataSourceKey.Close();
            }

            return dsn;
        }

        /// <summary>
        /// Splits the path on backslashes and opens one segment at a time with the same access,
        /// skipping empty segments. For example, the path SOFTWARE\ODBC\ODBC.INI\ yields SOFTWARE,
        /// ODBC, ODBC.INI and a final empty piece that is skipped. Once a segment is missing, rval
        /// becomes null and stays null to the end. A null path returns baseKey itself.
        /// </summary>
        private static RegistryKey OpenComplexSubKey(RegistryKey baseKey, string complexKeyStr, bool writable)
        {
            int pos = 0;
            int endPos;
            RegistryKey rval = baseKey;
            if (baseKey == null)
            {
                return null;
            }

            if (complexKeyStr == null)
            {
                return rval;
            }

            do
            {
                endPos = complexKeyStr.IndexOf(@"\", pos, StringComparison.InvariantCultureIgnoreCase);
                
                string tempKey = complexKeyStr;
                if (endPos != -1)
                {
                    tempKey = complexKeyStr.Substring(pos, endPos - pos);
                    // Moving pos past the separator makes the next IndexOf search start at the
                    // following segment. After a trailing backslash pos equals the length, so
                    // IndexOf returns -1 and the last piece is empty.
                    pos = endPos + 1;
                }
                else
                {
                    tempKey = complexKeyStr.Substring(pos);
                }

                if (!tempKey.Equals(string.Empty))
                {
                    // The null-conditional call keeps a missing earlier segment from throwing, so
                    // any missing step gives null for the whole path.
                    rval = rval?.OpenSubKey(tempKey, writable);
                }

            } while (endPos != -1);

            return rval;
        }
    }
}
