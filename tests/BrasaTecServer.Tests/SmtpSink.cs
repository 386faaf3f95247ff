/*
 * Runs a minimal SMTP server for one client on an ephemeral loopback port, so tests can see
 * exactly what a client sent. The constructor starts listening and launches Serve at once; tests
 * connect to Port and collect the transcript with WaitForSession. Received is rebuilt after every
 * line read, so it also holds a partial transcript.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BrasaTecServer.Tests
{
    /// <summary>
    /// A one-session SMTP sink on 127.0.0.1 for the tests: it accepts every command and keeps the
    /// raw bytes the client sent, so line endings can be checked.
    /// </summary>
    internal sealed class SmtpSink : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Task _session;

        public SmtpSink()
        {
            _listener.Start();
            _session = Task.Run(Serve);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;
        public string Received { get; private set; } = "";

        /// <summary>Waits for the session to end (QUIT or disconnect).</summary>
        public string WaitForSession()
        {
            // Waits at most 20 seconds and returns whatever arrived, whether or not the session
            // ended.
            _session.Wait(TimeSpan.FromSeconds(20));
            return Received;
        }

        private void Serve()
        {
            using (var client = _listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                var raw = new StringBuilder();
                void Reply(string line) { var b = Encoding.ASCII.GetBytes(line + "\r\n"); stream.Write(b, 0, b.Length); }
                string ReadLine()
                {
                    var line = new List<byte>();
                    int c;
                    // Reads one byte at a time so CR and LF are kept exactly. A line ends after LF
                    // or at end of stream.
                    while ((c = stream.ReadByte()) >= 0)
                    {
                        line.Add((byte)c);
                        if (c == '\n') break;
                    }
                    var text = Encoding.ASCII.GetString(line.ToArray());
                    raw.Append(text);
                    Received = raw.ToString();
                    // At end of stream a partial line is still recorded, but the null return ends
                    // the session loop.
                    return c < 0 ? null : text;
                }

                Reply("220 sink ESMTP");
                string command;
                while ((command = ReadLine()) != null)
                {
                    var verb = command.Trim().Split(' ')[0].ToUpperInvariant();
                    // The second EHLO line advertises a size limit of 1000000, which SmtpTests
                    // reads back through GetMaxSize.
                    if (verb == "EHLO") { Reply("250-sink"); Reply("250 SIZE 1000000"); }
                    else if (verb == "DATA")
                    {
                        Reply("354 go ahead");
                        string line;
                        // Message lines are recorded but not answered; a lone dot ends the data.
                        while ((line = ReadLine()) != null && line.TrimEnd('\r', '\n') != ".") { }
                        Reply("250 queued");
                    }
                    else if (verb == "QUIT") { Reply("221 bye"); break; }
                    else Reply("250 ok");
                }
            }
            _listener.Stop();
        }

        public void Dispose() => _listener.Stop();
    }
}
