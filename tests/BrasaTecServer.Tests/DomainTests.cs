/*
 * Checks that DNDomainDetails sends its SRV lookup for a site's domain controllers to an
 * overridden DNS server and returns the target it gets back. The test hosts a one-shot responder
 * that speaks DNS over TCP on loopback and builds its reply by hand. It then waits for that task,
 * so a lookup that never reached the responder fails.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BrasaTec.Server.Auth;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class DomainTests
    {
        /// <summary>
        /// Answers one DNS query over TCP on 127.0.0.1:53 with one SRV record pointing at target.
        /// </summary>
        private static Task AnswerOneSrvQuery(TcpListener listener, string target)
        {
            return Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var lengthBytes = new byte[2];
                    stream.Read(lengthBytes, 0, 2);
                    // DNS over TCP puts a two-byte, high-byte-first length before each message, so
                    // 0x00 0x2A means 42 bytes. The loop keeps reading because one Read may return
                    // less than asked.
                    var query = new byte[lengthBytes[0] << 8 | lengthBytes[1]];
                    for (var read = 0; read < query.Length;) read += stream.Read(query, read, query.Length - read);

                    // the question: the name's labels up to the empty one, then type and class
                    var end = 12;
                    while (query[end] != 0) end += query[end] + 1;
                    // The 12 header bytes are skipped, then each label is passed by its length
                    // byte plus one: for 7 example 4 test 0, end goes 12, 20, 25 and stops on the
                    // zero. The reply keeps the query's ID, copies bytes 12 through end+4 (the
                    // zero plus type and class) and adds the fixed start of one record.
                    var answer = query.Take(2).Concat(new byte[] { 0x81, 0x80, 0, 1, 0, 1, 0, 0, 0, 0 })
                        .Concat(query.Skip(12).Take(end + 5 - 12))
                        .Concat(new byte[] { 0xC0, 0x0C, 0, 33, 0, 1, 0, 0, 0, 60 }).ToList();
                    // Fixed fields are followed by the target as length-prefixed labels and a
                    // zero: dc1.example.test gives 18 bytes, so rdata is 24.
                    var rdata = new byte[] { 0, 0, 0, 100, 1, 0x85 }.Concat(target.Split('.').SelectMany(l => new[] { (byte)l.Length }.Concat(System.Text.Encoding.ASCII.GetBytes(l)))).Concat(new byte[] { 0 }).ToArray();
                    answer.AddRange(new[] { (byte)(rdata.Length >> 8), (byte)rdata.Length });
                    answer.AddRange(rdata);
                    var response = new[] { (byte)(answer.Count >> 8), (byte)answer.Count }.Concat(answer).ToArray();
                    stream.Write(response, 0, response.Length);
                }
            });
        }

        [Fact]
        public void FindsTheSitesDomainControllersThroughDns()
        {
            var listener = new TcpListener(IPAddress.Loopback, 53);
            listener.Start();
            try
            {
                var server = AnswerOneSrvQuery(listener, "dc1.example.test");
                var details = new DNDomainDetails { DnsServerAddressOverride = "127.0.0.1" };
                Assert.Equal("dc1.example.test", details.GetSiteDomainControllers("example.test", ""));
                // Proves the responder really answered instead of timing out.
                Assert.True(server.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
