/*
 * Checks how a registered installation keeps environments in the registry. A system directory set
 * on a named instance is found only under that instance's name. An environment linked to both a
 * database service and an SDE admin service reports the SDE admin service's endpoints. Each test
 * uses uniquely named keys and deletes them in finally.
 */
using System;
using Microsoft.Win32;
using SelroVel.Joob.Internals.Utility;
using Xunit;

namespace SelroVel.Joob.Tests
{
    public class RegisteredEnvironmentTests
    {
        [Fact]
        public void TheSystemDirectoryOfANamedInstanceIsKeptForThatInstance()
        {
            // A fresh key under HKEY_CURRENT_USER keeps runs apart; passing false below makes a
            // missing tree no error.
            string path = @"Software\SelroVel.Joob.Tests-" + Guid.NewGuid().ToString("N");
            try
            {
                using (var installation = new RegisteredInstallation(Registry.CurrentUser.CreateSubKey(path), 20, 0, 1))
                {
                    // The instance made from "Prod" and "Two" is opened later by the name
                    // "Prod-Two".
                    using (var second = installation.NewOrExistingEnvironment("Prod", "Two"))
                        second.SetDatabaseSystemDirectory("/srv/joob/two");

                    using (var second = installation.GetEnvironment("Prod-Two"))
                        Assert.Equal("/srv/joob/two", second.GetDatabaseSystemDirectory());
                    // Plain "Prod" has no system directory, so the value belongs to the instance
                    // alone.
                    using (var first = installation.GetEnvironment("Prod"))
                        Assert.Null(first.GetDatabaseSystemDirectory());
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }

        [Fact]
        public void TheSdeAdminServiceEndpointsAreThoseOfTheSdeAdminService()
        {
            string path = @"Software\SelroVel.Joob.Tests-" + Guid.NewGuid().ToString("N");
            string database = "JoobDb" + Guid.NewGuid().ToString("N"), sdeAdmin = "JoobSde" + Guid.NewGuid().ToString("N");
            try
            {
                // Each service gets a key under the current control set with an account name and
                // one active endpoint in Parameters; writing under HKEY_LOCAL_MACHINE needs
                // administrative rights.
                foreach (var (service, endpoint) in new[] { (database, "net.tcp://host/db"), (sdeAdmin, "net.tcp://host/sde") })
                {
                    using (var key = Registry.LocalMachine.CreateSubKey(RegisteredEnvironment.HKLMServiceCurrentControlSet + "\\" + service))
                    using (var parameters = key.CreateSubKey("Parameters"))
                    {
                        key.SetValue("ObjectName", "LocalSystem");
                        parameters.SetValue(RegisteredEnvironment.RegistryKeyNameActiveEndpoints, new[] { endpoint });
                    }
                }
                using (var installation = new RegisteredInstallation(Registry.CurrentUser.CreateSubKey(path), 20, 0, 1))
                using (var environment = installation.NewOrExistingEnvironment("Prod"))
                {
                    environment.LinkageToNTService(true, RegisteredEnvironment.RegistryKeyNameDatabaseService, database);
                    environment.LinkageToNTService(true, RegisteredEnvironment.RegistryKeyNameSdeAdminService, sdeAdmin);

                    // Only the SDE admin endpoint comes back, not the database's.
                    Assert.Equal(new[] { "net.tcp://host/sde" }, environment.SDEAdminServiceEndpoints());
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
                Registry.LocalMachine.DeleteSubKeyTree(RegisteredEnvironment.HKLMServiceCurrentControlSet + "\\" + database, false);
                Registry.LocalMachine.DeleteSubKeyTree(RegisteredEnvironment.HKLMServiceCurrentControlSet + "\\" + sdeAdmin, false);
            }
        }
    }
}
