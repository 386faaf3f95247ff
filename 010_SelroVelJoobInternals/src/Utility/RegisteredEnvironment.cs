/*
 * Wraps one environment's registry key under an installation, reading and writing per-instance
 * values that name Windows services and the database system directory. Value names get a
 * "-InstanceName" suffix when an instance name is set, so several instances share one environment
 * key. Endpoint lists are read from and written to each service's Parameters key as the
 * ActiveEndpoints multi-string. That key lives under HKLM Services for built-in service accounts,
 * and otherwise under the service account's HKEY_USERS hive, keyed by SID and installation
 * version. The instance owns the environment key and closes it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Security.Principal;

using Microsoft.Win32;

namespace SelroVel.Joob.Internals.Utility;

[DebuggerDisplay("Version={InstallationMajorVersion}.{InstallationMinorVersion}.{InstallationBuildVersion}, EnvironmentName={EnvironmentName}")]
internal class RegisteredEnvironment : IDisposable
{
    /// <summary>
    /// Besides naming the product key, this path is embedded in the per-user Parameters path that
    /// GetNtServiceParametersKey builds under HKEY_USERS.
    /// </summary>
    public const string RegistryHKLMSelroVelJoob = @"Software\SelroVel\JADE";
    internal const string RegistryKeyNameSystemManagementService = "SystemManagementService";
    public const string RegistryKeyNameDatabaseService = "DatabaseService";
    public const string RegistryKeyNameDiscoveryService = "DiscoveryService";
    public const string RegistryKeyNameMonitorService = "MonitorService";
    public const string RegistryKeyNameSchemaDeploymentService = "SchemaDeploymentService";
    public const string RegistryKeyNameSdeAdminService = "SDEAdminService";
    public const string RegistryKeyNameOdbcService = "JoobOdbcServer";
    public const string RegistryKeyNameSystemDir = "SystemDir";
    public const string RegistryKeyNameActiveEndpoints = "ActiveEndpoints";
    
    public const string HKLMServiceCurrentControlSet = @"SYSTEM\CurrentControlSet\Services";
    
    // Fields
    //
    private RegisteredInstallation _installation;
    private RegistryKey _environmentKey;
    
    /// <summary>
    /// Value names that GetInstanceNames scans for instance suffixes; SystemManagementService is
    /// not among them, so it never contributes an instance name.
    /// </summary>
    private string[] knownRegistryKeyNames =
    [
        RegistryKeyNameDatabaseService, RegistryKeyNameDiscoveryService, RegistryKeyNameMonitorService,
        RegistryKeyNameSchemaDeploymentService, RegistryKeyNameSdeAdminService, RegistryKeyNameOdbcService,
        RegistryKeyNameSystemDir
    ];
    
    private bool _disposed;
    
    // Properties
    //
    public string HostName { get; private set; }
    public string EnvironmentId { get; private set; }
    public string InstanceName { get; private set; }
    /// <summary>
    /// For example, EnvironmentId "Prod" with InstanceName "B" gives "Prod-B"; a null or whitespace
    /// instance gives just "Prod".
    /// </summary>
    public string EnvironmentName => !string.IsNullOrWhiteSpace(InstanceName) ? EnvironmentId + '-' + InstanceName : EnvironmentId;

    // This is the full installation number, not just the groupable numbers
    //
    public int InstallationMajorVersion => _installation.MajorVersion;
    public int InstallationMinorVersion => _installation.MinorVersion;
    public int InstallationBuildVersion => _installation.BuildVersion;
    
    // Constructors / Destructors
    //
    public RegisteredEnvironment(RegisteredInstallation installation, RegistryKey key, string environmentName, string instanceName = null)
    {
        _installation  = installation;
        _environmentKey = key;

        var s = environmentName.Split('/');
        HostName = s[0];
        EnvironmentId = s[1];

        InstanceName = instanceName;
    }

    // Methods
    //
    public string InstallationDirectory()
    {
        return _installation.InstallDirectory();
    }
    
    public string DefaultInstallationDirectory()
    {
        return _installation.DefaultBinDirectory();
    }

    public string GetDatabaseSystemDirectory()
    {
        // Returns null when the value is absent or is not a string.
        return _environmentKey.GetValue(InstanceQualifiedName(RegistryKeyNameSystemDir)) as string;
    }

    public void SetDatabaseSystemDirectory(string systemDirectory)
    {
        // Null or empty removes the value; the false argument keeps DeleteValue from throwing when
        // it is already absent.
        if (string.IsNullOrEmpty(systemDirectory))
        {
            _environmentKey.DeleteValue(InstanceQualifiedName(RegistryKeyNameSystemDir), false);
        }
        else
        {
            _environmentKey.SetValue(InstanceQualifiedName(RegistryKeyNameSystemDir), systemDirectory, RegistryValueKind.String);
        }
    }

    public string DatabaseServiceNTServiceName()
    {
        return GetNTServiceName(RegistryKeyNameDatabaseService);
    }

    /// <summary>
    /// Resolves the NT service name from the environment key, then reads that service's
    /// ActiveEndpoints; any missing link yields an empty list.
    /// </summary>
    public List<string> SDEAdminServiceEndpoints()
    {
        return GetNTServiceParameterStrings(GetNTServiceName(RegistryKeyNameSdeAdminService), RegistryKeyNameActiveEndpoints);
    }

    public string DiscoveryServiceNTServiceName()
    {
        return GetNTServiceName(RegistryKeyNameDiscoveryService);
    }

    public List<string> DiscoveryServiceEndpoints()
    {
        return GetNTServiceParameterStrings(DiscoveryServiceNTServiceName(), RegistryKeyNameActiveEndpoints);
    }

    public string MonitorServiceNTServiceName()
    {
        return GetNTServiceName(RegistryKeyNameMonitorService);
    }

    public List<string> MonitorServiceEndpoints()
    {
        return GetNTServiceParameterStrings(MonitorServiceNTServiceName(), RegistryKeyNameActiveEndpoints);
    }

    public string SchemaDeploymentServiceNTServiceName()
    {
        return GetNTServiceName(RegistryKeyNameSchemaDeploymentService);
    }

    public List<string> SchemaDeploymentServiceServiceEndpoints()
    {
        return GetNTServiceParameterStrings(SchemaDeploymentServiceNTServiceName(), RegistryKeyNameActiveEndpoints);
    }

    public string OdbcServiceNTServiceName()
    {
        return GetNTServiceName(RegistryKeyNameOdbcService);
    }

    public List<string> OdbcServiceEndpoints()
    {
        return GetNTServiceParameterStrings(OdbcServiceNTServiceName(), RegistryKeyNameActiveEndpoints);
    }

    // ReSharper disable once MemberCanBePrivate.Global
    public string GetNTServiceName(string serviceName)
    {
        return _environmentKey.GetValue(InstanceQualifiedName(serviceName)) as string;
    }

    /// <summary>
    /// Null uris deletes ActiveEndpoints and returns true even when no Parameters key exists.
    /// Non-null uris with no key returns false, because there is nowhere to write. A writable open
    /// may create missing keys in the user hive.
    /// </summary>
    public bool SetActiveEndpoints(string ntServiceName, ReadOnlyCollection<Uri> uris)
    {
        using (var ntServiceParametersKey = GetNtServiceParametersKey(ntServiceName, true))
        {
            if (uris == null)
            {
                if(ntServiceParametersKey != null) ntServiceParametersKey.DeleteValue(RegistryKeyNameActiveEndpoints, false);
            }
            else
            {
                if (ntServiceParametersKey == null)
                    return false;

                var urisArray = new string[uris.Count];
                var urisIndex = 0;
                foreach (var uri in uris)
                {
                    // Uri.ToString() is the form stored, one string per REG_MULTI_SZ entry, in
                    // collection order.
                    urisArray[urisIndex++] = uri.ToString();
                }

                ntServiceParametersKey.SetValue(RegistryKeyNameActiveEndpoints, urisArray, RegistryValueKind.MultiString);
            }
        }

        return true;
    }

    /// <summary>
    /// Installing records the web-service-to-NT-service link under the instance-qualified name.
    /// Uninstalling removes it only if it still points at this NT service.
    /// </summary>
    public void LinkageToNTService(bool isInstalling, string webServiceName, string ntServiceName)
    {
        var valueName = InstanceQualifiedName(webServiceName);
        
        if (isInstalling)
        {
            _environmentKey.SetValue(valueName, ntServiceName, RegistryValueKind.String);
        }
        else
        {
            var existingService = _environmentKey.GetValue(valueName) as string;

            if(!string.IsNullOrEmpty(existingService) && existingService == ntServiceName)
            {
                _environmentKey.DeleteValue(valueName, false);
            }

            // This check runs on every uninstall, even when nothing was deleted. An environment
            // key left with no values and no subkeys is removed through the installation.
            if (_environmentKey.SubKeyCount == 0 && _environmentKey.ValueCount == 0)
            {
                _installation.DeleteEnvironment(EnvironmentId);
            }
        }
    }

    /// <summary>
    /// Returns distinct instance names found as suffixes on the known value names, in first-seen
    /// order; an unsuffixed known name adds the empty string for the default instance.
    /// </summary>
    public List<string> GetInstanceNames()
    {
        var instanceNames = new List<string>();

        foreach (var name in _environmentKey.GetValueNames())
        {
            foreach (var registryKeyName in knownRegistryKeyNames)
            {
                if (name == registryKeyName)
                {
                    if (!instanceNames.Contains(string.Empty))
                    {
                        instanceNames.Add(string.Empty);
                    }
                }
                else if (name.StartsWith(registryKeyName, StringComparison.Ordinal))
                {
                    // Requires a hyphen right after the known name and at least two characters
                    // after it. "DatabaseService-B2" yields "B2", while "DatabaseService-B" and
                    // "DatabaseServiceX" are skipped.
                    if (name.Length > registryKeyName.Length + 2 && name[registryKeyName.Length] == '-')
                    {
                        var instanceName = name.Substring(registryKeyName.Length + 1);

                        if (!instanceNames.Contains(instanceName))
                        {
                            instanceNames.Add(instanceName);
                        }
                    }
                }
            }
        }

        return instanceNames;
    }

    /// <summary>
    /// Same suffix rule as EnvironmentName: "SystemDir" becomes "SystemDir-B" for instance "B", or
    /// stays "SystemDir" when there is no instance.
    /// </summary>
    protected string InstanceQualifiedName(string name)
    {
        return !string.IsNullOrWhiteSpace(InstanceName) ? name + '-' + InstanceName : name;
    }

    /// <summary>
    /// Reads a single string straight from HKLM Services\name\Parameters, without the per-account
    /// lookup used by GetNtServiceParametersKey; returns null for a null or empty service name.
    /// </summary>
    protected static string GetNTServiceParameterString(string ntServiceName, string parameterName)
    {
        string parameterString = null;

        if (!string.IsNullOrEmpty(ntServiceName))
        {
            var subKeyName = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\{2}", HKLMServiceCurrentControlSet, ntServiceName, "Parameters");
            
            using (var registryKey = Registry.LocalMachine.OpenSubKey(subKeyName))
            {
                parameterString = registryKey.GetValue(parameterName) as string;
            }
        }
        
        return parameterString;
    }

    /// <summary>
    /// Copies the multi-string into a new list. The list is empty for a null or empty service name,
    /// a missing key or value, or a value that is not REG_MULTI_SZ.
    /// </summary>
    protected List<string> GetNTServiceParameterStrings(string ntServiceName, string parameterName)
    {
        string[] parameterStrings = null;

        if (!string.IsNullOrEmpty(ntServiceName))
        {
            using (var ntServiceParametersKey = GetNtServiceParametersKey(ntServiceName, false))
            {
                if (ntServiceParametersKey != null)
                    parameterStrings = ntServiceParametersKey.GetValue(parameterName) as string[];
            }
        }

        var returnStrings = new List<string>();

        if (parameterStrings != null && parameterStrings.Length != 0)
        {
            foreach (string s in parameterStrings)
            {
                returnStrings.Add(s);
            }
        }

        return returnStrings;
    }

    /// <summary>
    /// Returns an open Parameters key that the caller must dispose, or null when the service key
    /// or, for a read, the path does not exist. ObjectName is the service's logon account, which
    /// chooses between HKLM and the account's user hive.
    /// </summary>
    protected RegistryKey GetNtServiceParametersKey(string ntServiceName, bool writable)
    {
        RegistryKey parametersKey = null;
        RegistryKey localMachineServiceKey = null;

        try
        {
            var subKeyName = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", HKLMServiceCurrentControlSet, ntServiceName);

            localMachineServiceKey = Registry.LocalMachine.OpenSubKey(subKeyName);
            
            if (localMachineServiceKey != null)
            {
                var accountName = localMachineServiceKey.GetValue("ObjectName") as string;

                // Built-in accounts are matched case-insensitively and keep their parameters under
                // HKLM Services\name\Parameters.
                var isKnownSid = string.Compare(accountName, "LocalSystem", true) == 0 || 
                                 string.Compare(accountName, @"NT AUTHORITY\LocalService", true) == 0 ||
                                 string.Compare(accountName, @"NT AUTHORITY\NetworkService", true) == 0;

                if (isKnownSid)
                {
                    parametersKey = localMachineServiceKey.OpenSubKey("Parameters", writable);
                }
                else
                {
                    // Other accounts are translated to a SID string, which names that account's
                    // loaded hive under HKEY_USERS.
                    var ntAccount = new NTAccount(accountName);
                    var securityIdentifier = ntAccount.Translate(typeof (SecurityIdentifier)) as SecurityIdentifier;
                    var sid = securityIdentifier.ToString();
                    
                    var major = _installation.MajorVersion;
                    var minor = _installation.MinorVersion;
                    var build = _installation.BuildVersion;
                    
                    // The build is padded to two digits, so version 7.1.3 gives "7.1.03", and
                    // 7.1.123 gives "7.1.123".
                    var installationVersion = string.Format(CultureInfo.InvariantCulture, @"{0}.{1}.{2:D2}", major, minor, build);
                    
                    subKeyName = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\{2}\Services\{3}\Parameters", sid, RegistryHKLMSelroVelJoob, installationVersion, ntServiceName);
                    
                    parametersKey = Registry.Users.OpenSubKey(subKeyName, writable);

                    // The direct open failed, so the path is walked one segment at a time.
                    // Read-only access stops at the first missing segment and returns null, while
                    // writable access creates each missing segment. Each parent is closed once its
                    // child is open, leaving only the final key open.
                    if (parametersKey == null)
                    {
                        RegistryKey registryKey = Registry.Users;

                        try
                        {
                            foreach (var candidate in subKeyName.Split('\\'))
                            {
                                parametersKey = registryKey.OpenSubKey(candidate, writable);
                            
                                if (parametersKey == null)
                                {
                                    if (!writable)
                                    {
                                        parametersKey = null;
                                        break;
                                    }
                                    else
                                    {
                                        parametersKey = registryKey.CreateSubKey(candidate);
                                    }
                                }

                                registryKey.Close();
                                registryKey = parametersKey;
                            }
                        }
                        finally
                        {
                            // After a full walk, registryKey is the returned key and stays open.
                            // After a break, or an exception mid-walk, the last opened parent is
                            // closed here.
                            if (registryKey != null && registryKey != parametersKey)
                                registryKey.Close();
                        }
                    }
                }
            }
        }
        finally
        {
            // The service key is always closed; a Parameters key opened from it is a separate
            // handle and remains valid for the caller.
            if(localMachineServiceKey != null)
                localMachineServiceKey.Close();
        }
        
        return parametersKey;
    }
    
    // IDisposable Members
    //
    public void Dispose()
    {
        Dispose(true);
        // Note disposing has done.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// _disposed makes repeated calls a no-op. The environment key is closed only on the Dispose
    /// path, while the finalizer path just drops the references.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_disposed)
            return;
        
        _disposed = true;

        try
        {
            // Managed Resources
            //
            if (disposing)
            {
                if(_environmentKey != null)
                    _environmentKey.Close();
            }
        }
        finally
        {
            // Unmanaged resources
            //
            _installation = null;
            _environmentKey = null;
        }
    }

    #region Destructors
    /// <summary>
    /// Runs only if Dispose was not called, since Dispose suppresses finalization.
    /// </summary>
    ~RegisteredEnvironment()
    {
        Dispose(false);
    }
    #endregion
}
