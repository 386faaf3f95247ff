/*
 * Holds the fixed host, accounts, key file paths and passwords the tests use for the loopback
 * servers. It also has a helper that writes a temporary file.
 */
using System.IO;

namespace BrasaTecServer.Tests
{
    /// <summary>
    /// The loopback servers and the test user that .ci/run sets up (vsftpd, sshd, slapd): see
    /// the 015 lines there.
    /// </summary>
    internal static class TestServers
    {
        public const string Host = "127.0.0.1";
        public const string User = "brasatest";
        public const string Password = "Brasa-Test-1";

        public const string KeyFile = "/etc/brasatest/id_ed25519";
        public const string PuttyKeyFile = "/etc/brasatest/id_ed25519.ppk";
        public const string PuttyKeyPassphrase = "Key-Pass-1";

        public const string LdapBase = "dc=example,dc=test";
        public const string LdapUserDn = "uid=jdoe,ou=people,dc=example,dc=test";
        public const string LdapUserPassword = "Jdoe-Pass-1";
        public const string LdapAdminDn = "cn=admin,dc=example,dc=test";
        public const string LdapAdminPassword = "adminpw";

        public static string TempFile(string content)
        {
            // GetTempFileName creates an empty file with a unique name, which the content then
            // overwrites as UTF-8. The caller deletes the file.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }
    }
}
