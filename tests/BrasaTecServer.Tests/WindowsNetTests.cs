/*
 * Checks DNEventLog and DNNetworkUtil against real local state. The event log test writes entries
 * through System.Diagnostics.EventLog first; the network test uses a loopback TCP listener with
 * one accepted connection. Expected table rows are tab-separated fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BrasaTec.Server;
using BrasaTec.Server.Net;
using BrasaTec.Server.Windows;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class WindowsNetTests
    {
        [Fact]
        public void ReadsTheEventLog()
        {
            // Mono keeps an event log in files when told where (the Windows host uses its own).
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "evlog-" + Guid.NewGuid().ToString("N")));
            // The log directory is new each run, so only the two entries below exist.
            EventLog.CreateEventSource("BrasaTest", "Application");
            EventLog.WriteEntry("BrasaTest", "payroll sent", EventLogEntryType.Warning);
            EventLog.WriteEntry("BrasaTest", "all fine", EventLogEntryType.Information);

            var log = new DNEventLog();
            Assert.False(log.OpenEventLog("NoSuchSource"));
            Assert.True(log.OpenEventLog("Application"));
            // Only Warning entries from the last day are loaded, giving one event. The XML export
            // with All also holds the Information message.
            Assert.True(log.LoadEventsLastXDays(1, DNEnumEventLogEntryType.Warning));
            Assert.Equal(1, log.GetEventsCount());
            var entry = log.GetEventEntry(0);
            Assert.Equal("payroll sent", entry.Message);
            Assert.Equal("Warning", entry.EntryTypeString);
            Assert.Contains("<Message>all fine</Message>", log.LoadEventsAllXml(DNEnumEventLogEntryType.All));
        }

        [Fact]
        public void TcpTablesShowAListenerAndItsConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                var util = new DNNetworkUtil();
                Assert.Contains("127.0.0.1\t" + port, util.GetActiveTcpListenersTable4());
                Assert.True(util.PortListening(port));

                using (var client = new TcpClient("127.0.0.1", port))
                using (listener.AcceptTcpClient())
                {
                    Assert.True(util.PortEstablishedIP("127.0.0.1", port));
                    // Remote address and port come before the state, so the client side's row
                    // shows the listener's port.
                    Assert.Contains("\t127.0.0.1\t" + port + "\tEstablished", util.GetActiveTcpConnectionsTable4());
                    var clientPort = ((IPEndPoint)client.Client.LocalEndPoint).Port;
                    // The newline ties the port to the row end, so client port 5000 cannot match a
                    // row for 50001.
                    Assert.DoesNotContain("127.0.0.1\t" + clientPort + Environment.NewLine, util.GetActiveTcpListenersTable4());
                    Assert.False(util.PortListening(clientPort));
                }
                Assert.Equal("IPv4", util.GetAddressType("127.0.0.1"));
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
