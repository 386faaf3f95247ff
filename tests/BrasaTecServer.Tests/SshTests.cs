/*
 * Runs DNSFTPConnection against the loopback SSH server. It covers password sessions with a file
 * round trip, a download into a longer existing local file, and logins with an OpenSSH key and a
 * passphrase-protected PuTTY key. It also checks a required host key that does not match. Remote
 * names carry a fresh GUID so runs do not collide.
 */
using System;
using System.IO;
using BrasaTec.Server.SSH;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class SshTests
    {
        [Fact]
        public void SftpWithPasswordUploadsListsDownloadsAndDeletes()
        {
            using (var sftp = new DNSFTPConnection { ConnectionTimeoutMilliseconds = 10000 })
            {
                Assert.True(sftp.Connect(TestServers.Host, 22, TestServers.User, TestServers.Password));
                var name = "sftp-" + Guid.NewGuid().ToString("N") + ".bin";

                Assert.True(sftp.UploadFileFromBinary(new byte[] { 7, 8, 9 }, name, false));
                // Listing entries are expected with a leading slash.
                Assert.Contains("/" + name, sftp.ListCurrentDirectory());
                Assert.Equal(new byte[] { 7, 8, 9 }, sftp.DownloadFileAsBinary(name));
                Assert.True(sftp.DeleteFile(name));
                Assert.False(sftp.Exists(name));
                sftp.Disconnect();
            }
        }

        [Fact]
        public void ResumedDownloadOverALargerLocalFileLeavesNoStaleBytes()
        {
            using (var sftp = new DNSFTPConnection { ConnectionTimeoutMilliseconds = 10000 })
            {
                Assert.True(sftp.Connect(TestServers.Host, 22, TestServers.User, TestServers.Password));
                var name = "sftp-" + Guid.NewGuid().ToString("N") + ".txt";
                Assert.True(sftp.UploadFileFromBinary(new byte[] { 1, 2, 3 }, name, false));
                // The 19-character local file is longer than the 3-byte remote file.
                var local = TestServers.TempFile("a longer local file");

                // With the third argument true, the local file must end up exactly 3 bytes long,
                // not the new bytes followed by the old tail.
                Assert.True(sftp.DownloadFile(name, local, true));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(local));
                sftp.DeleteFile(name);
                File.Delete(local);
            }
        }

        [Fact]
        public void SftpWithOpenSshAndPuttyKeys()
        {
            var openSshKey = new DNSSHKey();
            Assert.True(openSshKey.LoadPrivateKeyString(File.ReadAllText(TestServers.KeyFile)));
            using (var sftp = new DNSFTPConnection())
            {
                Assert.True(sftp.ConnectUsingPrivateKey(TestServers.Host, 22, TestServers.User, openSshKey));
                sftp.Disconnect();
            }

            var puttyKey = new DNSSHKey();
            var ppk = File.ReadAllText(TestServers.PuttyKeyFile);
            // A wrong passphrase makes the load return false rather than throw. The same object
            // then loads with the right one.
            Assert.False(puttyKey.LoadEncryptedPrivateKeyString(ppk, "wrong passphrase"));
            Assert.True(puttyKey.LoadEncryptedPrivateKeyString(ppk, TestServers.PuttyKeyPassphrase));
            Assert.Equal("ssh-ed25519", puttyKey.KeyName);
            using (var sftp = new DNSFTPConnection())
            {
                // ConnectMulti takes only host, port and user, so the key is added first.
                sftp.AddAuthenticationMethodPrivateKey(TestServers.User, puttyKey);
                Assert.True(sftp.ConnectMulti(TestServers.Host, 22, TestServers.User));
                sftp.Disconnect();
            }
        }

        [Fact]
        public void HostKeyMustMatchWhenRequired()
        {
            using (var sftp = new DNSFTPConnection())
            {
                // A required expected host key that differs from the server's must make Connect
                // throw.
                sftp.SetExpectedHostKey(Convert.ToBase64String(new byte[16]), true);
                Assert.ThrowsAny<Exception>(() => sftp.Connect(TestServers.Host, 22, TestServers.User, TestServers.Password));
                // HostKey64 still holds the key the server presented, though the connection
                // failed.
                Assert.False(string.IsNullOrEmpty(sftp.HostKey64));
            }
        }
    }
}
