/*
 * Holds a local account's name, SAM account name and SID, either copied from a Principal or left
 * empty. ToString returns Name, so list controls display it.
 */
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;

namespace WinFormsApp1
{
    public class LocalUserEntry
    {
        /// <summary>
        /// An entry built this way has empty strings and a null Sid.
        /// </summary>
        public LocalUserEntry()
        {
            Name = "";
            SamAccountName = "";
        }

        public LocalUserEntry(Principal principal)
        {
            Name = principal.Name;
            SamAccountName = principal.SamAccountName;
            Sid = principal.Sid;
        }

        public string Name { get; set; }
        public string SamAccountName { get; set; }
        public SecurityIdentifier Sid { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
