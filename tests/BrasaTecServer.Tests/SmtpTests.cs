/*
 * Sends mail through DNMailKitSMTPClient and drives DNSMTPConnection line by line, each against
 * its own SmtpSink. The tests then compare the sink's transcript with the client's log. They check
 * that the envelope comes from the message headers, that lines end in CRLF, and that a credential
 * on an AUTH line is masked in the log.
 */
using System.Text;
using BrasaTec.Server;
using BrasaTec.Server.SMTP;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class SmtpTests
    {
        /// <summary>
        /// Headers and body end in CRLF; the test expects the From and To headers to become the
        /// envelope addresses.
        /// </summary>
        private const string Eml = "From: a@example.test\r\nTo: b@example.test\r\nSubject: Hello\r\n\r\nBody text\r\n";

        [Fact]
        public void MailKitClientSendsAMessage()
        {
            using (var sink = new SmtpSink())
            {
                var client = new DNMailKitSMTPClient { Timeout = 10000 };
                Assert.True(client.Connect(TestServers.Host, sink.Port, DNEnumMailKitSecureSocketOptions.None));
                Assert.Equal(1000000, client.GetMaxSize());
                Assert.True(client.SendMessage(Encoding.ASCII.GetBytes(Eml), out var error), error);
                client.CleanUpClient();

                // Read after CleanUpClient. WaitForSession returns after at most 20 seconds even
                // if the session stays open.
                var received = sink.WaitForSession();
                Assert.Contains("RCPT TO:<b@example.test>", received);
                Assert.Contains("Subject: Hello", received);
                Assert.Contains("C: MAIL FROM:<a@example.test>", client.GetLog());
            }
        }

        [Fact]
        public void RawConnectionSpeaksSmtpWithCrlfLines()
        {
            using (var sink = new SmtpSink())
            {
                var smtp = new DNSMTPConnection { EnableLogging = true };
                smtp.SetTimeout(10000);
                Assert.True(smtp.Connect(TestServers.Host, sink.Port));
                Assert.StartsWith("220", smtp.ReadLine());
                smtp.WriteLine("EHLO client");
                Assert.StartsWith("250-", smtp.ReadLine());
                Assert.StartsWith("250 ", smtp.ReadLine());
                smtp.WriteLine("QUIT");
                Assert.StartsWith("221", smtp.ReadLine());

                // The exact transcript shows WriteLine adds CRLF and sends nothing else.
                Assert.Equal("EHLO client\r\nQUIT\r\n", sink.WaitForSession());
                Assert.Contains("C: EHLO client", smtp.GetLog());
            }
        }

        [Fact]
        public void RawConnectionLogMasksAnInlineAuthCredential()
        {
            using (var sink = new SmtpSink())
            {
                var smtp = new DNSMTPConnection { EnableLogging = true };
                smtp.SetTimeout(10000);
                Assert.True(smtp.Connect(TestServers.Host, sink.Port));
                smtp.ReadLine();
                // The sink answers any AUTH with 250 ok; reading each reply keeps the exchange in
                // step.
                smtp.WriteLine("AUTH PLAIN AHVzZXIAc2VjcmV0");
                smtp.ReadLine();
                smtp.WriteLine("QUIT");
                smtp.ReadLine();

                Assert.Contains("C: AUTH PLAIN ", smtp.GetLog());
                Assert.DoesNotContain("AHVzZXIAc2VjcmV0", smtp.GetLog());
            }
        }
    }
}
