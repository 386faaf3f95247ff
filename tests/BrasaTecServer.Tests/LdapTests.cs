/*
 * Runs DNActiveDirectory against the loopback LDAP server. It checks passwords by a direct bind
 * and looks users up bound as themselves or through a separate bind account. It also covers a zero
 * operation timeout and reading the root DSE. Directory() gives each call a fresh object, except
 * where one object is reused on purpose.
 */
using BrasaTec.Server;
using BrasaTec.Server.Auth;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class LdapTests
    {
        /// <summary>
        /// Maps the account-name attribute to uid; ReadsAUsersDetails expects SAMAccountName to
        /// hold the uid value.
        /// </summary>
        private static DNActiveDirectory Directory() => new DNActiveDirectory
        {
            ServerAddresses = TestServers.Host,
            Port = 389,
            SAMAccountNameAttribute = "uid"
        };

        [Fact]
        public void ValidatesAUsersPassword()
        {
            var good = Directory().ValidateUser(TestServers.LdapUserDn, TestServers.LdapUserPassword);
            Assert.True(good.Success && good.IsConnected && good.IsBound);

            var bad = Directory().ValidateUser(TestServers.LdapUserDn, "wrong");
            // A wrong password still connects; only the bind fails, and Success follows the bind.
            Assert.True(bad.IsConnected);
            Assert.False(bad.IsBound);
            Assert.False(bad.Success);
        }

        [Fact]
        public void ReadsAUsersDetails()
        {
            var user = Directory().GetUserDetails(TestServers.LdapUserDn, TestServers.LdapUserPassword, TestServers.LdapBase,
                DNEnumActiveDirectoryScope.Sub, "(uid=jdoe)", true);
            Assert.NotNull(user);
            Assert.Equal(TestServers.LdapUserDn, user.DistinguishedName);
            Assert.Equal("jdoe", user.SAMAccountName);
            Assert.Equal("Jane Doe", user.DisplayName);
            Assert.Equal("jdoe@example.test", user.EmailAddress);

            // A failed bind yields null instead of a partly filled user.
            Assert.Null(Directory().GetUserDetails(TestServers.LdapUserDn, "wrong", TestServers.LdapBase,
                DNEnumActiveDirectoryScope.Sub, "(uid=jdoe)", true));
        }

        [Fact]
        public void ChecksAUsersPasswordThroughABindAccount()
        {
            // the bind account searches, then the entry found is bound with the given password
            var directory = Directory();
            directory.BindUsername = TestServers.LdapAdminDn;
            directory.BindPassword = TestServers.LdapAdminPassword;
            // One object runs 50 wrong-then-right pairs, so a failed bind must leave nothing that
            // spoils the next search or bind.
            for (var i = 0; i < 50; i++)
            {
                // A bare account name is passed here, not a DN. The bind account's search with the
                // filter supplies the entry's DN.
                Assert.Null(directory.GetUserDetails("jdoe", "wrong", TestServers.LdapBase, DNEnumActiveDirectoryScope.Sub, "(uid=jdoe)", true));
                Assert.Equal(TestServers.LdapUserDn, directory.GetUserDetails("jdoe", TestServers.LdapUserPassword, TestServers.LdapBase,
                    DNEnumActiveDirectoryScope.Sub, "(uid=jdoe)", true)?.DistinguishedName);
            }
        }

        [Fact]
        public void ZeroOperationTimeoutMeansNoTimeout()
        {
            var directory = Directory();
            // Zero must mean no limit, so the bind succeeds instead of timing out at once.
            directory.SetOperationTimeout(0);
            Assert.True(directory.ValidateUser(TestServers.LdapUserDn, TestServers.LdapUserPassword).Success);
        }

        [Fact]
        public void ReadsTheRootDse()
        {
            var directory = Directory();
            Assert.True(directory.LoadRootDseInfo().Success);
            // Read after LoadRootDseInfo: the naming contexts must include the test base, and
            // other attributes come back as strings.
            Assert.Contains(TestServers.LdapBase, directory.GetRootDseNamingContexts());
            Assert.Contains("supportedLDAPVersion", directory.GetRootDseOtherAttributeKeys());
            Assert.Equal("3", directory.GetRootDseOtherAttributeValues("supportedLDAPVersion"));
        }
    }
}
