/*
 * Finds the bin directory by reading a BinDirectory value from a machine-wide registry key chosen
 * by this assembly's version. When the key or its value is absent, it falls back to a versioned
 * folder under Program Files.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Reflection;

namespace SelroVel.Joob.Configuration
{
    internal static class InstallationHelper
    {
        internal static string ResolveInstallationDirectoryFromRegistry()
        {
            string binDirectory = string.Empty;
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            int ver1 = assemblyName.Version.Major;
            int ver2 = assemblyName.Version.Minor;
            int ver3 = assemblyName.Version.Build;
            // Build is padded to two digits, so assembly version 7.1.3 gives 7.1.03 and 7.1.12
            // stays 7.1.12. The same text names both the registry key and the fallback folder.
            string ver303flat = string.Format("{0}.{1}.{2:D2}", ver1, ver2, ver3);
            string keyPath = string.Format("{0}\\{1}\\{2}", @"Software\SelroVel\JADE", ver303flat, @"Installer");

            using (RegistryKey keyName = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if(keyName != null) {
                    binDirectory = keyName.GetValue("BinDirectory") as string;
                }
            }
            // A missing key, a missing value, a non-string value or an empty string all lead to
            // the Program Files path.
            if(string.IsNullOrEmpty(binDirectory)) {
                string pathTemplate = string.Format("{0}\\{1}\\{2}\\bin", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"SelroVel", ver303flat);
                binDirectory = string.Format(CultureInfo.InvariantCulture, pathTemplate, ver1, ver2, ver3);
            }
            return binDirectory;
        }
    }
}
