/*
 * Writes a uniquely named environment and an installation bin directory into the local machine
 * registry before each test, and deletes the whole installation key afterward. The test checks
 * that an environment reads its bin directory from the installer key and that only the service
 * named under the environment counts as installed. It also checks that removing the unregistered
 * monitor service still reports success.
 */
using System;
using Microsoft.Win32;
using SelroVel.Joob.Management.Environment;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    /// <summary>
    /// The service wrappers find their Windows services through the environment's registry entries (Mono
    /// emulates the registry); starting, stopping and installing are joined to the Windows service host.
    /// </summary>
    public class JoobServiceTests : IDisposable
    {
        const string Installation = @"Software\SelroVel\JADE\99.0.01";
        /// <summary>
        /// Eight hex characters from a new GUID keep each test instance's environment key distinct.
        /// </summary>
        readonly string _environment = "MGMT" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public JoobServiceTests()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Installation + @"\Environment\" + _environment))
                key.SetValue("DatabaseService", "JoobDatabase_" + _environment);
            using (var key = Registry.LocalMachine.CreateSubKey(Installation + @"\Installer"))
                key.SetValue("BinDirectory", "/opt/joob/bin");
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Installation, false);
        }

        [Fact]
        public void AServiceIsInstalledWhenTheEnvironmentRegistersIt()
        {
            var environment = new Environment.Environment(_environment);

            Assert.Equal("/opt/joob/bin", environment.Installation.Directory.FullName);
            Assert.True(new JoobDatabaseService(environment).IsInstalled());
            Assert.False(new JoobMonitorService(environment).IsInstalled());
            Assert.True(new JoobMonitorService(environment).Remove());
            Assert.False(new JoobDatabaseService(new Environment.Environment("NOSUCHENV")).IsInstalled());
        }
    }
}
