/*
 * Wraps one open registry key for a versioned installation and reads or edits what lies beneath
 * it: an Installer subkey that holds the bin directory value, and an Environment subkey whose
 * children are per-environment keys. Environment names take the form host/id-instance, with host
 * and instance optional, and DecodeEnvironmentName splits them before any subkey is opened. Keys
 * opened for environments pass to RegisteredEnvironment objects that own them, while Dispose
 * closes the installation key itself. Write access follows the shared RegisteredSoftware.Writable
 * flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using Microsoft.Win32;

namespace SelroVel.Joob.Internals.Utility;

// ReSharper disable once InconsistentNaming
internal class RegisteredInstallation : IDisposable
{
    // Fields
    //
    private RegistryKey _installationKey;

    /// <summary>
    /// Guards Dispose so the installation key is closed at most once.
    /// </summary>
    private bool _disposed;

    // Property
    //
    internal int MajorVersion { get; private set; }
    internal int MinorVersion { get; private set; }
    internal int BuildVersion { get; private set; }

    // Constructors / Destructors
    //
    public RegisteredInstallation(RegistryKey key, int majorVersion, int minorVersion, int buildVersion)
    {
        // The instance takes ownership of the key, which stays open for the life of this object
        // until Dispose closes it.
        _installationKey = key;

        MajorVersion = majorVersion;
        MinorVersion = minorVersion;
        BuildVersion = buildVersion;
    }

    // Methods
    //
    public string InstallDirectory()
    {
        // Stays null when the Installer subkey or its BinDirectory value is missing, or when the
        // value is not a string.
        string installerKeyValue = null;
        
        using (var installerKey = _installationKey.OpenSubKey(@"Installer", RegistryKeyPermissionCheck.ReadSubTree))
        {
            if (installerKey != null)
                installerKeyValue = installerKey.GetValue("BinDirectory") as string;
        }

        return installerKeyValue;
    }

    public string DefaultBinDirectory()
    {
        // With Program Files at C:\Program Files and version 7, 1, 5 this yields C:\Program
        // Files\SelroVel\7.1.05\bin; D2 pads the build number to two digits.
        const string programFilesGroupLocation = @"{0}\SelroVel\{1}.{2}.{3:D2}\bin";
        var programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        return string.Format(CultureInfo.InvariantCulture, programFilesGroupLocation, programFilesFolder, MajorVersion, MinorVersion, BuildVersion);
    }
    
    public void SetBinDirectory(string binDirectory)
    {
        // Rejects both null and empty input, and reports either case as ArgumentNullException.
        if (string.IsNullOrEmpty(binDirectory))
        {
            throw new ArgumentNullException(nameof(binDirectory));
        }

        RegistryKey installerKey = null;

        try
        {
            // This opens for write only when the shared Writable flag is true; CreateSubKey opens
            // with write access, so a missing Installer subkey is created on first use.
            installerKey = _installationKey.OpenSubKey(@"Installer", RegisteredSoftware.Writable);
            
            if (installerKey == null)
            {
                installerKey = _installationKey.CreateSubKey(@"Installer");
            }

            installerKey.SetValue("BinDirectory", binDirectory, RegistryValueKind.String);
        }
        finally
        {
            // Closed in finally so the subkey is released even when SetValue throws.
            if(installerKey != null)
                installerKey.Close();
        }
    }

    public int EnvironmentCount()
    {
        // Counts every child of Environment, or returns 0 when that subkey does not exist.
        using (var environmentsKey = _installationKey.OpenSubKey(@"Environment"))
            return environmentsKey?.SubKeyCount ?? 0;
    }

    /// <summary>
    /// Builds one entry per child of Environment, named with this machine's host name, so a child
    /// abc becomes myhost/abc; an absent Environment key yields an empty collection.
    /// </summary>
    public Collection<RegisteredEnvironment> AllEnvironments()
    {
        var environments = new Collection<RegisteredEnvironment>();

        using (var environmentsKey = _installationKey.OpenSubKey(@"Environment"))
        {
            if (environmentsKey != null)
            {
                var names = environmentsKey.GetSubKeyNames();

                foreach (var name in names)
                {
                    RegistryKey key = null;
                    
                    try
                    {
                        // The key is kept open outside a using statement, because the environment owns it
                        key = environmentsKey.OpenSubKey(name, RegistryKeyPermissionCheck.ReadSubTree);

                        if (key != null)
                        {
                            environments.Add(new RegisteredEnvironment(this, key, Dns.GetHostName() + '/' + name));
                        }
                    }
                    catch (Exception)
                    {
                        // Closes the key that was not yet handed to an environment, then rethrows.
                        if(key != null) key.Close();
                        throw;
                    }
                }
            }
        }

        return environments;
    }

    public RegisteredEnvironment GetEnvironment(string environmentName)
    {
        RegistryKey key = null;

        try
        {
            // The instance part does not enter the key path: both abc and abc-2 open
            // Environment\abc, and the instance name goes to the environment instead.
            DecodeEnvironmentName(environmentName, out var hostName, out var environmentId, out var instanceName);

            key = _installationKey.OpenSubKey(@"Environment\" + environmentId, RegisteredSoftware.Writable);

            // A missing environment subkey yields null rather than an exception.
            if (key == null)
                return null;

            // On success the returned environment owns the key; the catch below closes it only
            // when construction fails.
            return new RegisteredEnvironment(this, key, hostName + '/' + environmentId, instanceName);
        }
        catch (Exception)
        {
            if(key != null) key.Close();
            throw;
        }
    }

    /// <summary>
    /// Reuses the environment subkey if it exists and otherwise creates it, so repeated calls with
    /// the same id work on the same subkey.
    /// </summary>
    public RegisteredEnvironment NewOrExistingEnvironment(string environmentName, string instanceName = null)
    {
        RegistryKey key = null;

        try
        {
            // The decoded instance is discarded; the instanceName parameter, which defaults to
            // null, is what reaches the environment.
            DecodeEnvironmentName(environmentName, out var hostName, out var environmentId, out _);

            key = _installationKey.OpenSubKey(@"Environment\" + environmentId, RegisteredSoftware.Writable);

            if (key == null)
            {
                key = _installationKey.CreateSubKey(@"Environment\" + environmentId);
            }

            return new RegisteredEnvironment(this, key, hostName + '/' + environmentName, instanceName);
        }
        catch (Exception)
        {
            if(key != null) key.Close();
            throw;
        }
    }

    public void DeleteEnvironment(string environmentName)
    {
        DecodeEnvironmentName(environmentName, out _, out var environmentId, out var instanceName);
        
        RegistryKey environmentsKey = null;

        try
        {
            environmentsKey = _installationKey.OpenSubKey("Environment", RegisteredSoftware.Writable);
            
            if (environmentsKey != null)
            {
                RegistryKey environmentKey = null;

                try
                {
                    // Here the target includes the instance when one is given: host/abc-2 removes
                    // Environment\abc-2, while host/abc removes Environment\abc.
                    var subName = string.IsNullOrEmpty(instanceName) ? environmentId : string.Format(CultureInfo.InvariantCulture, "{0}-{1}", environmentId, instanceName);

                    environmentKey = environmentsKey.OpenSubKey(subName);
                    
                    if (environmentKey != null)
                    {
                        // Only an empty key is deleted; a key with any values or subkeys stays in
                        // place and no error is raised.
                        var isEmpty = environmentKey.SubKeyCount == 0 &&  environmentKey.ValueCount == 0;
                        // The key is closed and cleared before deletion, so it is not held open
                        // during DeleteSubKey and the finally block does not close it twice.
                        environmentKey.Close();
                        environmentKey = null;

                        if (isEmpty)
                        {
                            // Passing false suppresses the exception if the subkey is already
                            // gone.
                            environmentsKey.DeleteSubKey(subName, false);
                        }
                    }
                }
                finally
                {
                    if(environmentKey != null) environmentKey.Close();
                }
            }
        }
        finally
        {
            if(environmentsKey != null) environmentsKey.Close();
        }
    }


    /// <summary>
    /// Example: myhost/abc-2 gives host myhost, id abc and instance 2, while abc gives the local
    /// host name, id abc and a null instance. Fields after a second slash or a second dash are
    /// dropped, so abc-2-x yields instance 2.
    /// </summary>
    protected static void DecodeEnvironmentName(string environmentName, out string hostName, out string environmentId, out string instanceName)
    {
        hostName = Dns.GetHostName();
        environmentId = environmentName;
        instanceName = null;

        var fields = environmentName.Split('/');
        if (fields.Length > 1)
        {
            hostName = fields[0];
            environmentId = fields[1];
        }

        fields = environmentId.Split('-');
        if (fields.Length > 1)
        {
            environmentId = fields[0];
            instanceName = fields[1];
        }
    }

    #region IDisposable Members
    public void Dispose()
    {
        Dispose(true);
        // Note disposing has done.
        GC.SuppressFinalize(this);
    }
    private void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        // Set before closing, so a second call returns at once even if Close throws.
        _disposed = true;
        // The key is closed only on explicit disposal; the finalizer path just drops the
        // reference.
        try
        {
            // Managed Resources
            //
            if (disposing)
            {
                if(_installationKey != null)
                    _installationKey.Close();
            }
        }
        finally
        {
            // Unmanaged resources
            //
            _installationKey = null;
        }
    }
    #endregion

    #region Destructors
    ~RegisteredInstallation()
    {
        // Passes false, so the finalizer never closes the key from here.
        Dispose(false);
    }
    #endregion
}
