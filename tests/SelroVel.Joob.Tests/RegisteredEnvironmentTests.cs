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
            // A fresh key under the current user for each run, so earlier runs leave nothing
            // behind here.
            string path = @"Software\SelroVel.Joob.Tests-" + Guid.NewGuid().ToString("N");
            try
            {
                using (var installation = new RegisteredInstallation(Registry.CurrentUser.CreateSubKey(path), 20, 0, 1))
                {
                    using (var second = installation.NewOrExistingEnvironment("Prod", "Two"))
                        second.SetDatabaseSystemDirectory("/srv/joob/two");

                    // The named instance is looked up as name and instance joined by a hyphen.
                    using (var second = installation.GetEnvironment("Prod-Two"))
                        Assert.Equal("/srv/joob/two", second.GetDatabaseSystemDirectory());
                    // The plain environment of the same name must not pick up the instance's
                    // directory.
                    using (var first = installation.GetEnvironment("Prod"))
                        Assert.Null(first.GetDatabaseSystemDirectory());
                }
            }
            finally
            {
                // false: no exception if the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }
    }
}
