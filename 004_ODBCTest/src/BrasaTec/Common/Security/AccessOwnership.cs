using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using Serilog;

namespace BrasaTec.Common.Security
{
    /// <summary>
    /// Allows a user/process to take ownership of a folder and grant full control. Especially useful for installing local software under system restricted folders.
    /// </summary>
    public class AccessOwnership
    {

        /// <summary>
        /// Takes the ownership of the directory with the specified SID. To use FindSidFromString() with a target--"NT SERVICE\TrustedInstaller" for Windows elevated folders
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="securityIdentifier">The security identifier.</param>
        /// <param name="exception">The exception.</param>
        /// <returns>Returns true if SID processed without exception</returns>
        public static bool TakeOwnershipOfDirectory(string path, SecurityIdentifier securityIdentifier, out Exception exception)
        {
            // Only the path is logged; the target identity is not written to the log.
            Log.ForContext(typeof(AccessOwnership)).Debug("Attempting to take ownership of a directory");
            Log.ForContext(typeof(AccessOwnership)).Debug("Ownership target is {DirectoryPath}", path);
            
            exception = null;
            try
            {
                // Owner changes need the take-ownership privilege enabled on the process token;
                // the enabler scope ends when the using block exits.
                using (new ProcessPrivileges.PrivilegeEnabler(Process.GetCurrentProcess(), ProcessPrivileges.Privilege.TakeOwnership))
                {
                    var info = new DirectoryInfo(path);
                    var ds = info.GetAccessControl();

                    // A null identity returns false with no exception set, and this happens only
                    // after the current ACL has been read, so an unreadable path still reports its
                    // exception.
                    if (securityIdentifier == null)
                    {
                        return false;
                    }

                    ds.SetOwner(securityIdentifier);
                    // Writing the security descriptor back applies only the new owner; the access
                    // rules read earlier are written back unchanged.
                    info.SetAccessControl(ds);
                    return true;
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            return false;
        }
    }
}
