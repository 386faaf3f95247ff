/*
 * Registers the WMI provider at install time through two installer classes that RunInstaller(true)
 * marks for the install tool; neither adds anything to its base class.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Management.Instrumentation;
using System.Security;
using System.ServiceProcess;

[RunInstaller(true)]
[SecurityCritical]
public class JoobManagementInstaller : DefaultManagementInstaller
{
    public JoobManagementInstaller()
    {
    }
}
[RunInstaller(true)]
[SecurityCritical]
public class JoobManagementProjectInstaller : DefaultManagementProjectInstaller
{
    public JoobManagementProjectInstaller()
    {
    }
}
