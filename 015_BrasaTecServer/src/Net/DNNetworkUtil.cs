using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace BrasaTec.Server.Net
{
    /// <summary>
    /// Utilities to interrogate objects relating to networking.
    /// </summary>
    public class DNNetworkUtil
    {
        /// <summary>
        /// Get a list of active TCP IPv4 listeners
        /// </summary>
        /// <returns>multi-line string of ip and port</returns>
        public String GetActiveTcpListenersTable4()
        {
            return GetActiveTcpListenersTable(AddressFamily.InterNetwork);
        }

        /// <summary>
        /// Get a list of active TCP IPv6 listeners
        /// </summary>
        /// <returns>multi-line string of ip and port</returns>
        public String GetActiveTcpListenersTable6()
        {
            return GetActiveTcpListenersTable(AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// Get a list of active TCP listeners (local port must be open)
        /// </summary>
        /// <returns>multi-line string of ip and port</returns>
        static string GetActiveTcpListenersTable(AddressFamily networkAddressFamily)
        {
            var sb = new StringBuilder();
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var ipEndPoints = GetActiveTcpListeners(properties);
            // Each line is address TAB port, terminated by the environment newline; an empty
            // string means no listeners in that family.
            foreach (var e in ipEndPoints.Where(e => e.AddressFamily == networkAddressFamily))
                sb.AppendLine(string.Format("{0}\t{1}", e.Address, e.Port));
            return sb.ToString();
        }

        /// <summary>
        /// The local ends of the TCP listeners. Mono answers GetActiveTcpListeners with the local end
        /// of every socket, so under Mono the connections in the Listen state are taken instead.
        /// </summary>
        static IPEndPoint[] GetActiveTcpListeners(IPGlobalProperties properties) => BrasaTec.Common.Machine.Arch.IsRunningOnMono
            ? properties.GetActiveTcpConnections().Where(c => c.State == TcpState.Listen).Select(c => c.LocalEndPoint).ToArray()
            : properties.GetActiveTcpListeners();

        /// <summary>
        /// Get a list of active IPv4 TCP connections
        /// </summary>
        /// <returns>multi-line string of (local ip|local port|remote ip|remote port|status)</returns>
        public String GetActiveTcpConnectionsTable4()
        {
            return GetActiveTcpConnectionsTable(AddressFamily.InterNetwork);
        }

        /// <summary>
        /// Get a list of active IPv6 TCP connections
        /// </summary>
        /// <returns>multi-line string of (local ip|local port|remote ip|remote port|status)</returns>
        public String GetActiveTcpConnectionsTable6()
        {
            return GetActiveTcpConnectionsTable(AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// Gives the enum member name; an undefined value gives null, which appends as empty text.
        /// </summary>
        static string TcpStateString(TcpState state)
        {
            return Enum.GetName(typeof(TcpState), state);
        }


        /// <summary>
        /// Get a list of active TCP connections
        /// </summary>
        /// <returns>multi-line string of (local ip|local port|remote ip|remote port|status)</returns>
        static String GetActiveTcpConnectionsTable(AddressFamily networkAddressFamily)
        {
            var sb = new StringBuilder();
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var connections = properties.GetActiveTcpConnections();
            // Both endpoints must be in the requested family, so mixed-family rows are excluded
            // from both tables.
            foreach (var c in connections.Where(c => c.LocalEndPoint.AddressFamily == networkAddressFamily &&
                                                     c.RemoteEndPoint.AddressFamily == networkAddressFamily))
                sb.AppendLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", c.LocalEndPoint.Address, c.LocalEndPoint.Port,
                    c.RemoteEndPoint.Address, c.RemoteEndPoint.Port, TcpStateString(c.State)));
            return sb.ToString();
        }

        /// <summary>
        /// Accurrate but not guaranteed way to test if a port is open
        /// </summary>
        public bool PortListening(int port)
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var ipEndPoints = GetActiveTcpListeners(properties);
            // Matches the port on any address and either IPv4 or IPv6. A listener found here may
            // still refuse connections, and a later bind can still fail.
            return ipEndPoints.Any(e => e.Port == port);
        }

        /// <summary>
        /// Tries to verify if a hostname is ip or dns
        /// </summary>
        /// <param name="hostname">like 127.0.0.1</param>
        public String GetAddressType(String hostname)
        {
            try
            {
                return Enum.GetName(typeof(UriHostNameType), Uri.CheckHostName(hostname));
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Reverse-resolves each local IPv4 and IPv6 address. It returns the distinct host names
        /// joined by CRLF, in first-seen order.
        /// </summary>
        public String GetFQDNs()
        {
            var result = new List<string>();
            var addressList = Dns.GetHostAddresses(Dns.GetHostName());
            foreach (var address in addressList)
            {
                // Skips families the reverse lookup does not handle.
                if ((address.AddressFamily != AddressFamily.InterNetwork) &&
                    (address.AddressFamily != AddressFamily.InterNetworkV6)) continue;
                try
                {
                    // Addresses without a reverse entry throw and are skipped, so the result can
                    // be empty.
                    var host = Dns.GetHostEntry(address.ToString());
                    var canonicalName = host.HostName;
                    // Several addresses often map to one name; duplicates are dropped with an
                    // ordinal comparison.
                    if (!result.Contains(canonicalName)) result.Add(canonicalName);
                }
                catch
                {
                    ;
                }
            }

            return string.Join("\r\n", result);
        }

        /// <summary>
        /// Return true if we are currently connected to a remote address and port combination.<br />
        /// Note!!!<br />
        /// For DNS (i.e., non-numeric) entries, remoteAddress should contain ALL possible DNS mappings (as returned by both IPV4 and IPV6 calls)
        /// because we may have connected to an IPV6 address while we asked for an IPV4, or vice versa.
        /// </summary>
        public bool PortEstablishedDNS(string remoteAddress, int remotePort)
        {
            // Throws for unresolvable names, and this is not caught. An IP literal resolves to
            // itself.
            var addresslist = Dns.GetHostAddresses(remoteAddress);
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var connections = properties.GetActiveTcpConnections();
            // True when any connection on the port has a remote address equal to any resolved
            // address. Connection state is not checked, so closing states also count.
            return connections.Where(e => e.RemoteEndPoint.Port == remotePort)
                .SelectMany(e => addresslist,(e,theaddress) => new
                {
                    e, theaddress
                })
                .Where(c => c.e.RemoteEndPoint.Address.Equals(c.theaddress))
                .Select(c => c.e)
                .Any();
        }


        /// <summary>
        /// Return true if we are currently connected to a remote address and port combination.
        /// </summary>
        public bool PortEstablishedIP(string remoteAddress, int remotePort)
        {
            // A non-IP string returns false, with no DNS lookup.
            if (IPAddress.TryParse(remoteAddress, out var address))
            {
                var properties = IPGlobalProperties.GetIPGlobalProperties();
                var connections = properties.GetActiveTcpConnections();
                // Connection state is not checked, so any row with the remote endpoint matches.
                if (connections.Any(e => e.RemoteEndPoint.Port == remotePort && e.RemoteEndPoint.Address.Equals(address))) return true;
            }

            return false;
        }
    }
}
