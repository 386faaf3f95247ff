/*
 * Checks and changes file-system access for paths. Write access is tested in two ways: by actually
 * opening or creating a file, or by reading the ACL and matching its rules against the current
 * Windows identity and its groups, where one deny outweighs any number of allows. Other methods
 * clear read-only attributes recursively and add inheritable FullControl allow rules for a given
 * SID, the local Users group or the current domain's users. Almost every method swallows
 * exceptions and returns false; GrantFullControlOfDirectory also hands the exception back through
 * its out parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Security
{
    public static class AccessPermissions
    {
        /// <summary>
        /// Checks the directory permissions by trying to create a file.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <returns>bool</returns>
        public static bool CheckDirectoryWriteAccess(string directory)
        {
            // Starts empty so the finally block can tell whether a probe path was ever built.
            string tempFile = "";
            try
            {
                // A missing directory returns false before any file is created.
                if (!Directory.Exists(directory))
                {
                    return false;
                }

                // A random name keeps the probe unlikely to match a file that is already there.
                string filename = Path.GetRandomFileName();
                tempFile = Path.Combine(directory, filename);

                // The finally block still runs after this return, deleting the probe file whether
                // the check passed or failed.
                return CheckFileWriteAccess(tempFile);
            }
            catch
            {
            }
            finally
            {
                //delete temp file
                try
                {
                    // Cleanup errors are swallowed so they never change the result.
                    if (!string.IsNullOrEmpty(tempFile))
                    {
                        if (File.Exists(tempFile))
                        {
                            File.Delete(tempFile);
                        }
                    }
                }
                catch
                {
                }
            }

            // Reached only when the try block threw.
            return false;
        }

        /// <summary>
        /// Checks the file write access.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public static bool CheckFileWriteAccess(string filePath)
        {
            try
            {
                // OpenOrCreate with write access succeeds if an existing file can be opened for
                // writing or a new one created; when missing, an empty file is left behind.
                // FileShare.ReadWrite lets the open succeed while others hold the file, and any
                // exception, such as access denied or a bad path, gives false.
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Check for local file write permissions
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        /// <seealso href="http://stackoverflow.com/questions/28728641/getaccesscontrol-method-of-filesecurity-raises-unauthorisedaccessexception-when"/>
        public static bool HasWritePermissionOnFile(string path)
        {
            //Both Equals
            bool deny = false;
            bool allow = false;

            IList<FileSystemAccessRule> rules;

            // Both flags start false, so a file with no matching allow rule is reported as not
            // writable.
            try
            {
                // A file that does not exist yet is judged by its folder: C:\data\new.txt is
                // checked as C:\data.
                if (!File.Exists(path))
                {
                    //use parent folder
                    var parent = Path.GetDirectoryName(path);
                    // GetDirectoryName gives null or empty for a root path or a bare name such as
                    // new.txt, which returns false.
                    if (string.IsNullOrEmpty(parent))
                    {
                        return false;
                    }

                    return HasWritePermissionOnDir(parent);
                }

                WindowsIdentity wid = WindowsIdentity.GetCurrent();

                FileInfo lc = new FileInfo(path);
                // Explicit and inherited rules are both read, with identities as SIDs, so they
                // compare by value against the user SID and the group SIDs.
                rules = new List<FileSystemAccessRule>(
                        lc.GetAccessControl()
                            .GetAccessRules(true, true, typeof(SecurityIdentifier))
                            .OfType<FileSystemAccessRule>()
                        );

                // All SIDs among the user's groups are kept, so rules for built-in groups are
                // counted toward allow or deny.
                IList<IdentityReference> identityReferences = wid.Groups?
                    .Where(g => g is SecurityIdentifier)
                    .ToArray()
                    ?? ArrayExtensions.Empty<IdentityReference>();


                //first check for explicit deny or allow against our identity

                //1) direct to file rules
                foreach (FileSystemAccessRule r in rules.Where(r => r.IdentityReference.Equals(wid.User) && !r.IsInherited))
                {
                    // The flags are only ever set to true, so pass order does not change the
                    // outcome. Example: an inherited group rule allowing Write plus an explicit
                    // user rule denying WriteData gives false.
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }

                //2) group rules through inheritance from directories
                foreach (FileSystemAccessRule r in rules.Where(r => r.IdentityReference.Equals(wid.User) && r.IsInherited))
                {
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }

                //3) direct to file rules for our security group
                foreach (FileSystemAccessRule r in rules.Where(r => identityReferences.Contains(r.IdentityReference) && !r.IsInherited))
                {
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }

                //4) group rules through inheritance from directories for our group
                foreach (FileSystemAccessRule r in rules.Where(r => identityReferences.Contains(r.IdentityReference) && r.IsInherited))
                {
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }
            }
            catch
            {
                //error checking rules, definitely deny
                deny = true;
            }

            //only return true if explicit allow without deny
            return (!deny && allow);
        }

        /// <summary>
        /// Check for local directory write permissions
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        /// <seealso href="http://stackoverflow.com/questions/28728641/getaccesscontrol-method-of-filesecurity-raises-unauthorisedaccessexception-when"/>
        public static bool HasWritePermissionOnDir(string path)
        {
            //Both Equals
            bool deny = false;
            bool allow = false;

            try
            {

                // Same four-pass logic as HasWritePermissionOnFile, applied to the directory's own
                // ACL; a missing directory makes GetAccessControl throw, which ends in false.
                WindowsIdentity wid = WindowsIdentity.GetCurrent();

                DirectoryInfo info = new DirectoryInfo(path);
                IList<FileSystemAccessRule> rules = new List<FileSystemAccessRule>(
                        info.GetAccessControl()
                            .GetAccessRules(true, true, typeof(SecurityIdentifier))
                            .OfType<FileSystemAccessRule>()
                        );

                // When Groups is null the list is empty, so only rules naming the user directly
                // can count.
                IList<IdentityReference> identityReferences = wid.Groups?
                     .Where(g => g is SecurityIdentifier)
                     .ToArray()
                     ?? ArrayExtensions.Empty<IdentityReference>();


                //first check for explicit deny or allow against our identity

                //1) direct to file rules
                foreach (FileSystemAccessRule r in rules.Where(r => r.IdentityReference.Equals(wid.User) && !r.IsInherited))
                {
                    // First pass: explicit rules on the directory that name the user.
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }

                //2) group rules through inheritance from directories
                foreach (FileSystemAccessRule r in rules.Where(r => r.IdentityReference.Equals(wid.User) && r.IsInherited))
                {
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }

                //3) direct to file rules for our security group
                foreach (FileSystemAccessRule r in rules.Where(r => identityReferences.Contains(r.IdentityReference) && !r.IsInherited))
                {
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }

                //4) group rules through inheritnce from directories for our group
                foreach (FileSystemAccessRule r in rules.Where(r => identityReferences.Contains(r.IdentityReference) && r.IsInherited))
                {
                    deny |= DeniesWriteAccess(r);
                    allow |= AllowsWriteAccess(r);
                }
            }
            catch
            {
                //error checking rules, definitely deny
                deny = true;
            }

            //only return true if explicit allow without deny
            return (!deny && allow);
        }

        /// <summary>
        /// True for an allow rule holding the composite Write right, or WriteData or AppendData on
        /// their own; HasFlag needs every bit of the tested flag. Example: a rule with only
        /// AppendData counts, ReadAndExecute does not.
        /// </summary>
        internal static bool AllowsWriteAccess(FileSystemAccessRule rule)
        {
            return rule.AccessControlType == AccessControlType.Allow &&
                    (rule.FileSystemRights.HasFlag(FileSystemRights.Write) ||
                     rule.FileSystemRights.HasFlag(FileSystemRights.WriteData) ||
                     rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) ||
                     rule.FileSystemRights.HasFlag(FileSystemRights.WriteData));
        }

        /// <summary>
        /// Mirror of AllowsWriteAccess for deny rules; since a rule has one control type, it counts
        /// on at most one side.
        /// </summary>
        internal static bool DeniesWriteAccess(FileSystemAccessRule rule)
        {
            return rule.AccessControlType == AccessControlType.Deny &&
                    (rule.FileSystemRights.HasFlag(FileSystemRights.Write) ||
                     rule.FileSystemRights.HasFlag(FileSystemRights.WriteData) ||
                     rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) ||
                     rule.FileSystemRights.HasFlag(FileSystemRights.WriteData));
        }

        /// <summary>
        /// Check for local directory write permissions (alternate)
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        /// <seealso href="http://stackoverflow.com/questions/28728641/getaccesscontrol-method-of-filesecurity-raises-unauthorisedaccessexception-when"/>
        public static bool HasWritePermissionOnDirAlt(string path)
        {
            // Unlike HasWritePermissionOnDir, rules are not filtered by identity: a deny for any
            // account blocks the result and an allow for any account satisfies it.
            try
            {

                bool allow = false;
                bool deny = false;

                DirectoryInfo info = new DirectoryInfo(path);
                DirectorySecurity security = info.GetAccessControl();
                // No security descriptor means nothing can be evaluated, so the answer is false.
                if (security == null)
                {
                    return false;
                }

                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                {
                    //INTERSECT of desired rights
                    int rights = (int)(FileSystemRights.Write | FileSystemRights.WriteData);
                    // A rule counts only if it holds every bit of Write and WriteData; FullControl
                    // passes, a rule with only AppendData is ignored.
                    int intersect = rights & (int)(rule.FileSystemRights);

                    if (intersect == rights)
                    {
                        switch (rule.AccessControlType)
                        {
                            case AccessControlType.Allow:
                                allow = true;
                                break;

                            case AccessControlType.Deny:
                                deny = true;
                                break;
                        }
                    }
                }

                //only true if allowed and no deny exists
                return (allow && !deny);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Ensure the file is not read only
        /// </summary>
        /// <param name="path"></param>
        public static void CleanReadOnlyOnFile(string path)
        {
            // The IsReadOnly setter applies the change on disk right away, and Refresh reloads the
            // cached attributes; a missing file throws and is ignored.
            try
            {
                var fi = new System.IO.FileInfo(path)
                {
                    IsReadOnly = false
                };

                fi.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        ///     Loop recursively through files and clear read only.
        /// </summary>
        /// <param name="parentDirectory">
        ///     The directory in which to clear read only
        /// </param>
        public static void ClearReadOnlyOnDirectory(DirectoryInfo parentDirectory)
        {
            // Null returns immediately. The folder's attributes are replaced with Normal, dropping
            // any other attribute it had, while files only lose read-only. An exception ends the
            // remaining work in that folder only, because each recursive call catches its own
            // errors and siblings carry on.
            try
            {
                if (parentDirectory == null)
                {
                    return;
                }

                parentDirectory.Attributes = FileAttributes.Normal;

                foreach (FileInfo fi in parentDirectory.GetFiles())
                {
                    fi.IsReadOnly = false;
                }

                foreach (DirectoryInfo dir in parentDirectory.GetDirectories())
                {
                    ClearReadOnlyOnDirectory(dir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Grants the full control of directory. To use FindSidFromString() with a target--"NT SERVICE\TrustedInstaller"
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="securityIdentifier">The security identifier.</param>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        public static bool GrantFullControlOfDirectory(string path, SecurityIdentifier securityIdentifier, out Exception exception)
        {
            // exception stays null on success and on a null SID; the ACL is read before the SID
            // check, so a missing directory is reported as an exception.
            exception = null;
            try
            {
                var info = new System.IO.DirectoryInfo(path);
                var ds = info.GetAccessControl();

                if (securityIdentifier == null)
                {
                    return false;
                }

                // ContainerInherit and ObjectInherit with no propagation limits make the rule
                // apply to the folder, its subfolders and its files.
                var rule1 = new System.Security.AccessControl.FileSystemAccessRule(
                    securityIdentifier,
                    System.Security.AccessControl.FileSystemRights.FullControl,
                    System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                    System.Security.AccessControl.PropagationFlags.None,
                    System.Security.AccessControl.AccessControlType.Allow);

                ds.AddAccessRule(rule1);

                // Writing the ACL back needs the right to change permissions; a failure lands in
                // the out parameter and returns false.
                info.SetAccessControl(ds);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            return false;
        }

        /// <summary>
        /// Sets the ACL building permissions for local directory
        /// </summary>
        public static bool SetACLFullControlToLocalUsers(string path)
        {
            // Builtin Users is a well-known SID that needs no domain, so null is passed; the rule
            // itself is added by SetAccessControl.
            try
            {
                //Local Users
                SecurityIdentifier sid1 = new SecurityIdentifier(
                    WellKnownSidType.BuiltinUsersSid,
                    null);

                //ok
                return SetAccessControl(path, sid1);
            }
            catch
            {
            }

            return false;
        }

        public static bool SetACLFullControlToDomainUsers(string path)
        {
            try
            {

                // The Domain Users SID is built from the account domain of the current user's SID;
                // when that domain part is null the constructor throws and the method returns
                // false.
                var wid = System.Security.Principal.WindowsIdentity.GetCurrent();
                SecurityIdentifier domainSid = wid.User;

                if (domainSid != null)
                {

                    SecurityIdentifier sid1 = new SecurityIdentifier(
                          WellKnownSidType.AccountDomainUsersSid, domainSid.AccountDomainSid);

                    //ok
                    return SetAccessControl(path, sid1);
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Adds the same inheritable FullControl allow rule as GrantFullControlOfDirectory but
        /// swallows errors, so false covers a null SID, a missing folder and a refused ACL write
        /// alike.
        /// </summary>
        public static bool SetAccessControl(string path, System.Security.Principal.SecurityIdentifier sid)
        {
            try
            {
                var info = new System.IO.DirectoryInfo(path);
                var ds = info.GetAccessControl();

                if (sid == null)
                {
                    return false;
                }

                System.Security.AccessControl.FileSystemAccessRule rule1 = new System.Security.AccessControl.FileSystemAccessRule(
                    sid,
                    System.Security.AccessControl.FileSystemRights.FullControl,
                    System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                    System.Security.AccessControl.PropagationFlags.None,
                    System.Security.AccessControl.AccessControlType.Allow);

                ds.AddAccessRule(rule1);

                info.SetAccessControl(ds);
                return true;
            }
            catch
            {
            }

            return false;
        }
    }
}
