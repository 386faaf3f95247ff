/*
 * Runs DNFTPConnection against the loopback FTP server in three tests. The first does a plain
 * upload, listing, download and delete round trip. The second shows explicit FTPS refusing the
 * self-signed certificate by default and taking it once its errors are allowed. The third checks
 * that AutoConnect reports the one profile that worked. Every test gets its connection from
 * NewConnection and disposes it.
 */
using System;
using System.IO;
using System.Text;
using BrasaTec.Server;
using BrasaTec.Server.FTP;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class FtpTests
    {
        /// <summary>
        /// Uses the shared test account and a 10000 ms timeout. The caller owns the connection and
        /// must dispose it.
        /// </summary>
        private static DNFTPConnection NewConnection()
        {
            var ftp = new DNFTPConnection();
            ftp.SetCredentials(TestServers.User, TestServers.Password);
            ftp.SetTimeout(10000);
            return ftp;
        }

        [Fact]
        public void UploadListDownloadDelete()
        {
            using (var ftp = NewConnection())
            {
                Assert.True(ftp.Connect(TestServers.Host, 21));
                // A GUID in N form makes the remote name unique per run, so files left by an
                // earlier run cannot satisfy the listing checks.
                var name = "ftp-" + Guid.NewGuid().ToString("N") + ".txt";
                var local = TestServers.TempFile("first line\r\nsecond line");

                Assert.True(ftp.UploadFile(local, name, false));
                Assert.Contains(name, ftp.GetListingFiles(ftp.GetWorkingDirectory()));
                // The CRLF pair must come back byte for byte, so the test fails if the transfer
                // rewrites line endings. TempFile wrote the text as UTF-8.
                Assert.Equal("first line\r\nsecond line", Encoding.UTF8.GetString(ftp.DownloadFileAsBinary(name)));

                ftp.DeleteFile(name);
                Assert.DoesNotContain(name, ftp.GetNameListing(ftp.GetWorkingDirectory()));
                File.Delete(local);
            }
        }

        [Fact]
        public void ExplicitFtpsAcceptsTheServerCertificateOnlyWhenAllowed()
        {
            // The test server's certificate is self-signed: the default check refuses it ...
            using (var ftp = NewConnection())
            {
                ftp.SetEncryptionModeExplicit();
                ftp.SetCertificateAcceptMode(DNEnumCertificateAcceptMode.Default);
                Assert.ThrowsAny<Exception>(() => ftp.Connect(TestServers.Host, 21));
                // The policy errors seen during the failed handshake can still be read after the
                // exception.
                Assert.True(ftp.GetConnectionSslPolicyErrors().HasFlag(DNEnumSslPolicyErrors.RemoteCertificateChainErrors));
            }

            // ... and takes it once its errors are allowed; the session then runs over TLS.
            using (var ftp = NewConnection())
            {
                ftp.SetEncryptionModeExplicit();
                ftp.SetCertificateAcceptMode(DNEnumCertificateAcceptMode.Default);
                ftp.SetAllowedSslPolicyErrors(DNEnumSslPolicyErrors.RemoteCertificateChainErrors | DNEnumSslPolicyErrors.RemoteCertificateNameMismatch);
                Assert.True(ftp.Connect(TestServers.Host, 21));
                Assert.Equal("CN=127.0.0.1", ftp.GetTLSCertificateSubject());
                Assert.True(ftp.UploadFileFromBinary(new byte[] { 1, 2, 3 }, "ftps.bin", false));
                Assert.Equal(new byte[] { 1, 2, 3 }, ftp.DownloadFileAsBinary("ftps.bin"));
                ftp.DeleteFile("ftps.bin");
            }
        }

        [Fact]
        public void AutoConnectReportsTheWorkingProfile()
        {
            using (var ftp = NewConnection())
            {
                ftp.SetCertificateAcceptMode(DNEnumCertificateAcceptMode.AcceptAny);
                Assert.True(ftp.AutoConnect(TestServers.Host, 21));
                var profiles = ftp.AutoConnectProfile;
                // Exactly one profile is reported, and it must be encrypted over TLS 1.2 or 1.3.
                Assert.Equal(1, profiles.GetCount());
                Assert.NotEqual(DNEnumFtpEncryptionMode.None, profiles.GetEncryption(0));
                Assert.True(profiles.GetProtocolTls12(0) || profiles.GetProtocolTls13(0));
            }
        }
    }
}
