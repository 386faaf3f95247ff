/*
 * Finds versioned installation keys under HKLM Software\SelroVel\JADE and returns them as
 * RegisteredInstallation objects, each owning its opened key. The constructor takes this
 * assembly's major, minor and build numbers as the current version, makes sure the JADE key path
 * exists, and sets the static Writable flag that later OpenSubKey calls here and in
 * RegisteredInstallation pass. Only subkeys named with three dot-separated integers count as
 * installations. Environment lookups search across all such installations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;

namespace SelroVel.Joob.Internals.Utility;

internal class RegisteredSoftware : IDisposable
{
    // Fields
    //
    private readonly int _majorVersion;
    private readonly int _minorVersion;
    private readonly int _buildVersion;
    
    /// <summary>
    /// Only records whether Dispose ran; no key is held between calls.
    /// </summary>
    private bool _disposed;

    // Properties
    //
    internal static bool Writable
    {
        // Static and shared by all instances and by RegisteredInstallation; it keeps the value set
        // by the most recently constructed RegisteredSoftware.
        get { return _writable; }
        private set { _writable = value; }
    }

    /// <summary>
    /// Stays true until a constructor runs.
    /// </summary>
    private static bool _writable = true;

    // Constructors / Destructors
    //
    public RegisteredSoftware()
    {
        // Set the main properties
        var executingAssembly = Assembly.GetExecutingAssembly();
        // Versions come from the executing assembly, so an assembly at 7.1.5 targets the
        // installation subkey 7.1.05.
        var assemblyName = executingAssembly.GetName();

        _majorVersion = assemblyName.Version.Major;
        _minorVersion = assemblyName.Version.Minor;
        _buildVersion = assemblyName.Version.Build;

        RegistryKey manufacturerKey = null;
        RegistryKey jadeKey = null;
        RegistryKey lmMachineKey = null;

        try
        {
            try
            {
                // Opening for write decides the flag: a SecurityException means read-only access,
                // and later opens that pass Writable use false.
                lmMachineKey = Registry.LocalMachine.OpenSubKey(@"Software\SelroVel\JADE", true);
                Writable = true;
            }
            catch (System.Security.SecurityException)
            {
                Writable = false;
            }

            // Reached when the JADE key is missing or could not be opened; the path is then walked
            // one level at a time, opening each part or creating it.
            if (lmMachineKey == null)
            {
                // Create the key association
                //
                var names = @"Software\SelroVel\JADE".Split('\\');

                manufacturerKey = Registry.LocalMachine.OpenSubKey(names[0], Writable) ??
                                  Registry.LocalMachine.CreateSubKey(names[0]);
                
                jadeKey = manufacturerKey.OpenSubKey(names[1], Writable) ?? manufacturerKey.CreateSubKey(names[1]);
                
                lmMachineKey = jadeKey.OpenSubKey(names[2], Writable) ?? jadeKey.CreateSubKey(names[2]);
            }
        }
        finally
        {
            // All three keys are closed here, so construction leaves nothing open and other
            // methods reopen the path themselves.
            if(lmMachineKey != null) lmMachineKey.Close();
            if(jadeKey != null) jadeKey.Close();
            if(manufacturerKey != null) manufacturerKey.Close();
        }
    }
    // Methods
    //
    public void UpdateDiscoveryService(bool isInstalling)
    {
        using (var lmMachineKey = Registry.LocalMachine.OpenSubKey(@"Software\SelroVel\JADE", Writable))
        {
            // The value name is RegisteredEnvironment.RegistryKeyNameDiscoveryService followed by
            // Version.
            var valueName = string.Format(CultureInfo.InvariantCulture, "{0}Version", RegisteredEnvironment.RegistryKeyNameDiscoveryService);

            if (isInstalling)
            {
                // Stored as major.minor with the build padded to two digits, for example 7.1.05,
                // which matches the installation subkey naming.
                var valueString = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2:D2}", _majorVersion, _minorVersion, _buildVersion);
                lmMachineKey.SetValue(valueName, valueString, RegistryValueKind.String);
            }
            else
            {
                // Passing false means no exception when the value is already absent.
                lmMachineKey.DeleteValue(valueName, false);
            }
        }
    }
    
    /// <summary>
    /// Returns the first subkey, in the order GetSubKeyNames reports, whose name is three integers;
    /// it returns null when JADE is missing or no subkey qualifies. The caller owns the returned
    /// installation and its key.
    /// </summary>
    public static RegisteredInstallation DiscoveryServiceInstallation()
    {
        using (var jadeKey = Registry.LocalMachine.OpenSubKey(@"Software\SelroVel\JADE"))
        {
            if (jadeKey == null)
                return null;

            var jadeInstallationNames = jadeKey.GetSubKeyNames();
            
            foreach (var jadeInstallationName in jadeInstallationNames)
            {
                RegistryKey installationKey = null;

                try
                {
                    bool isInstallationName = false;

                    var major = 0;
                    var minor = 0;
                    var build = 0;

                    var nameParts = jadeInstallationName.Split('.');
                    
                    // 7.1.05 parses to 7, 1 and 5; names such as 7.1 or 7.1.x fail, and the entry
                    // is skipped before any key is opened.
                    if (nameParts.Length == 3 &&
                        int.TryParse(nameParts[0], out major) && 
                        int.TryParse(nameParts[1], out minor) && 
                        int.TryParse(nameParts[2], out build))
                    {
                        isInstallationName = true;
                    }

                    if (!isInstallationName)
                        continue;

                    installationKey = jadeKey.OpenSubKey(jadeInstallationName, Writable);
                    
                    // The first properly formed installation key encountered is used.
                    //
                    if (installationKey != null)
                    {
                        return new RegisteredInstallation(installationKey, major, minor, build);
                    }
                }
                catch (Exception)
                {
                    if(installationKey != null)
                        installationKey.Close();
                    throw;
                }
            }
            
            return null;
        }
    }

    /// <summary>
    /// Counts every subkey of JADE, including ones whose names are not versions, so the result can
    /// exceed the number AllInstallations returns.
    /// </summary>
    public static int InstallationCount()
    {
        using (var jadeKey = Registry.LocalMachine.OpenSubKey(@"Software\SelroVel\JADE"))
        {
            return jadeKey == null ? 0 : jadeKey.SubKeyCount;
        }
    }
    
    /// <summary>
    /// Requires the JADE key to exist, which the constructor ensures; the subkey for this
    /// assembly's version is created when absent.
    /// </summary>
    public RegisteredInstallation GetCurrentInstallation()
    {
        using (var jadeKey = Registry.LocalMachine.OpenSubKey(@"Software\SelroVel\JADE", Writable))
        {
            var installationVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2:D2}", _majorVersion, _minorVersion, _buildVersion);

            var installationKey = jadeKey.OpenSubKey(installationVersion, Writable) ??
                                  jadeKey.CreateSubKey(installationVersion);

            // The installation takes ownership of installationKey; the using closes only jadeKey.
            return new RegisteredInstallation(installationKey, _majorVersion, _minorVersion, _buildVersion);
        }
    }
    
    /// <summary>
    /// An absent JADE key yields an empty list rather than null.
    /// </summary>
    public static List<RegisteredInstallation> AllInstallations()
    {
        var installations = new List<RegisteredInstallation>();

        using (var jadeKey = Registry.LocalMachine.OpenSubKey(@"Software\SelroVel\JADE"))
        {
            if (jadeKey == null)
                return installations;

            foreach (var jadeInstallationName in jadeKey.GetSubKeyNames())
            {
                RegistryKey installationKey = null;

                try
                {
                    installationKey = jadeKey.OpenSubKey(jadeInstallationName, Writable);
                    
                    if (installationKey == null)
                        continue;

                    var isInstallationName = false;

                    var major = 0;
                    var minor = 0;
                    var build = 0;

                    var nameParts = jadeInstallationName.Split('.');
                    
                    if (nameParts.Length == 3 &&
                        int.TryParse(nameParts[0], out major) && 
                        int.TryParse(nameParts[1], out minor) && 
                        int.TryParse(nameParts[2], out build))
                    {
                        isInstallationName = true;
                    }

                    // Only names made of three integers become installations, and each one owns
                    // its opened key.
                    if (isInstallationName)
                    {
                        installations.Add(new RegisteredInstallation(installationKey, major, minor, build));
                    }
                }
                catch (Exception)
                {
                    if(installationKey != null) installationKey.Close();
                    throw;
                }
            }
        }

        return installations;
    }
    
    /// <summary>
    /// Compares parsed numbers, so build 5 matches a subkey named 7.1.05 or 7.1.5; the first match
    /// in AllInstallations order wins, and null is returned when none matches.
    /// </summary>
    public static RegisteredInstallation GetInstallation(int majorVersion, int minorVersion, int buildVersion)
    {
        var installations = AllInstallations();

        foreach (var registeredInstallation in installations)
        {
            if (registeredInstallation.MajorVersion == majorVersion &&
                registeredInstallation.MinorVersion == minorVersion &&
                registeredInstallation.BuildVersion == buildVersion)
                return registeredInstallation;
        }

        return null;
    }
    
    /// <summary>
    /// Joins each installation's environments in installation order; every environment name carries
    /// the local host name.
    /// </summary>
    public static IEnumerable<RegisteredEnvironment> AllEnvironments()
    {
        var environments = new List<RegisteredEnvironment>();
        
        var installations = AllInstallations();
        
        foreach (var registeredInstallation in installations)
        {
            environments.AddRange(registeredInstallation.AllEnvironments());
        }

        return environments;
    }
    
    /// <summary>
    /// Null or empty names throw; otherwise each installation is asked in turn, and the first one
    /// holding the environment's subkey supplies the result.
    /// </summary>
    public static RegisteredEnvironment GetEnvironment(string environmentName)
    {
        if (string.IsNullOrEmpty(environmentName))
            throw new ArgumentNullException(nameof(environmentName));

        var installations = AllInstallations();

        foreach (var registeredInstallation in installations)
        {
            var environment = registeredInstallation.GetEnvironment(environmentName);

            if (environment != null)
                return environment;
        }

        return null;
    }

    #region IDisposable Members
    public void Dispose()
    {
        Dispose(true);
        // Note disposing has done.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// No key or handle is stored, so disposal only sets the flag.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        _disposed = true;
    }
    #endregion

    #region Destructors
    ~RegisteredSoftware()
    {
        Dispose(false);
    }
    #endregion
}
