/*
 * Static helpers that query the local machine's TCP listeners and connections, probe loopback
 * ports, resolve host and domain names, and gather per-adapter addresses. Several queries are
 * wrapped so that a failure becomes null, false or an empty string, but some DNS lookups let
 * resolver exceptions reach the caller. The adapter helpers build on GetAllNetworkInterfaces,
 * which wraps each adapter in NetworkInterfaceDetails. The DNS-server and unicast helpers then
 * filter those snapshots by address family and remove duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

using Microsoft.VisualBasic;

using BrasaTec.Common.Extension;
using BrasaTec.Common.Exceptions;

namespace BrasaTec.Common.Network
{
    public static class NetworkUtil
    {
        /// <summary>
        /// Binding port 0 on loopback lets the operating system choose a free port. The listener is
        /// stopped before returning, so the number is only known to have been free at that moment.
        /// Returns null if creating or starting the listener throws.
        /// </summary>
        public static int? GetRandomUnusedPort()
        {
            try
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Returns null rather than false when the listener table cannot be read, so callers can
        /// tell "not listening" from "unknown". Matches on the port number only, across all local
        /// addresses.
        /// </summary>
        public static bool? PortListening(int port)
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Any download failure is swallowed, and the trim and ReplaceI step with "IP=" and an
        /// empty string then runs on the initial empty string instead.
        /// </summary>
        public static string GetExternalIPAddress()
        {
            string URLWebSite = "http://www.ipcheck.example/ip.php";

            string IP = "";
            try
            {
                WebClient Client = new WebClient();
                IP = Client.DownloadString(URLWebSite);
            }
            catch { }

            return IP.Trim().ReplaceI("IP=", "");
        }

        /// <summary>
        /// Accepts 1 to 65535; 0 is rejected even though sockets use it to request any port.
        /// </summary>
        public static bool IsValidPort(int portnumber)
        {
            return (portnumber > 0) && (portnumber < 65536);
        }

        /// <summary>
        /// Probes through TestPort with a 1000 ms timeout and passes the port text through
        /// unparsed. The three TestLocalhost helpers differ only in the host: this name, the IPv4
        /// loopback literal and the IPv6 loopback literal.
        /// </summary>
        public static bool TestLocalhostAnyPort(string port)
        {
            var testport = new TestPort
            {
                Hostname = "localhost",
                Port = port,
                TimeoutMilliseconds = 1000
            };
            return testport.PortIsOpen;
        }

        public static bool TestLocalhost4Port(string port)
        {
            var testport = new TestPort
            {
                Hostname = "127.0.0.1",
                Port = port,
                TimeoutMilliseconds = 1000
            };
            return testport.PortIsOpen;
        }

        public static bool TestLocalhost6Port(string port)
        {
            var testport = new TestPort
            {
                Hostname = "::1",
                Port = port,
                TimeoutMilliseconds = 1000
            };
            return testport.PortIsOpen;
        }

        /// <summary>
        /// True as soon as any active TCP listener uses one of the ports basePort, basePort + 10,
        /// up to basePort + appservers * 10 inclusive, or uses sdsPort when isSDSPrimary is set.
        /// Example: basePort 8000 and appservers 2 check 8000, 8010 and 8020. With appservers 0
        /// only basePort is checked, and a negative count checks none of the stepped ports.
        /// </summary>
        public static bool CheckPortsAreInUse(int basePort, int appservers, bool isSDSPrimary, int sdsPort)
        {
            IPEndPoint[] tcpepList = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();

            foreach (IPEndPoint ep in tcpepList)
            {
                int maxport = basePort + (appservers * 10);

                for (int port = basePort; port <= maxport; port = port + 10)
                    if (ep.Port == port)
                        return true;

                // SDS Separate Port
                if (isSDSPrimary && ep.Port == sdsPort)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same listener query as PortListening, but any exception from it propagates instead of
        /// yielding null.
        /// </summary>
        public static bool CheckIfPortIsInUse(int port)
        {
            IPEndPoint[] tcpepList = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            return tcpepList.Any(e => e.Port == port);
        }

        /// <summary>
        /// Checks syntax only, with no lookup: DNS names and IPv4 and IPv6 literals pass, while
        /// null, empty or malformed text gives Unknown and thus false.
        /// </summary>
        public static bool IsValidAddress(string hostname)
        {
            try
            {
                return Uri.CheckHostName(hostname) != UriHostNameType.Unknown;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Returns the first IPv4 or IPv6 address in the order the resolver supplies, or an empty
        /// string when there is none. An exception from Dns.GetHostAddresses itself is not caught
        /// here.
        /// </summary>
        public static string ResolveDNSAddressSingle(string hostname)
        {
            foreach (var currentAddress in Dns.GetHostAddresses(hostname).Where(currentAddress => currentAddress.AddressFamily == AddressFamily.InterNetwork || currentAddress.AddressFamily == AddressFamily.InterNetworkV6))
            {
                try
                {
                    if (!string.IsNullOrEmpty(currentAddress.ToString()))
                        return currentAddress.ToString();
                }
                catch { }
            }
            return string.Empty;
        }

        /// <summary>
        /// Keeps resolver order and drops repeated text forms, so an address listed twice appears
        /// once. Resolver exceptions propagate as in ResolveDNSAddressSingle.
        /// </summary>
        public static List<string> ResolveDNSAddressList(string hostname)
        {
            List<string> result = new List<string>();

            foreach (var currentAddress in Dns.GetHostAddresses(hostname).Where(currentAddress => currentAddress.AddressFamily == AddressFamily.InterNetwork || currentAddress.AddressFamily == AddressFamily.InterNetworkV6))
            {
                try
                {
                    string currentAddressResult = currentAddress.ToString();
                    if (!result.Contains(currentAddressResult))
                        result.Add(currentAddressResult);
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Joins the list with CRLF, one address per line; an empty list gives an empty string.
        /// </summary>
        public static string ResolveDNSAddress(string hostname)
        {
            List<string> addressList = ResolveDNSAddressList(hostname);
            if (addressList?.Count > 0)
                return string.Join("\r\n", addressList);

            return string.Empty;
        }

        /// <summary>
        /// Reverse-resolves every IPv4 and IPv6 address of the local host and collects the distinct
        /// host names, one per line. Addresses whose reverse lookup throws are skipped, so the
        /// result can be empty.
        /// </summary>
        public static string GetFQDNs()
        {
            var FQDNList = new List<string>();

            var LocHost = Dns.GetHostName();
            foreach (var currentAddress in Dns.GetHostAddresses(LocHost).Where(currentAddress => currentAddress.AddressFamily == AddressFamily.InterNetwork || currentAddress.AddressFamily == AddressFamily.InterNetworkV6))
            {
                try
                {
                    string currentFQDN = Dns.GetHostEntry(currentAddress.ToString()).HostName;
                    if (!FQDNList.Contains(currentFQDN))
                        FQDNList.Add(currentFQDN);
                }
                catch { }
            }
            return string.Join("\r\n", FQDNList);
        }

        /// <summary>
        /// Appends the primary DNS suffix unless the host name already ends with it. Example: host
        /// "srv1" with domain "corp.local" gives "srv1.corp.local". With an empty domain the suffix
        /// is just ".", so "srv1" becomes "srv1.", and that trailing dot is what the final
        /// TrimEnd(".") call targets.
        /// </summary>
        public static string GetFQDN2()
        {
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = Dns.GetHostName();

            domainName = "." + domainName;
            if (!hostName.EndsWith(domainName))
                hostName += domainName;

            return hostName.TrimEnd(".");
        }

        public static string GetFQDN()
        {
            // Resolving the empty string looks up the local computer, and HostName is the name the
            // resolver returns for it.
            string hostName = Dns.GetHostEntry("").HostName;

            return hostName;
        }

        /// <summary>
        /// True when any active TCP connection's remote end has remotePort and one of the addresses
        /// remoteAddress resolves to. Resolution or query errors give false, and the connection
        /// state is not inspected.
        /// </summary>
        public static bool PortEstablishedDNS(string remoteAddress, int remotePort)
        {
            try
            {
                IPAddress[] addresslist = Dns.GetHostAddresses(remoteAddress);

                // inner join 'my' connections with the relevant ip addresses of the hostname
                var ips =
                    from e in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                    where e.RemoteEndPoint.Port == remotePort
                    from theaddress in addresslist
                    where e.RemoteEndPoint.Address.Equals(theaddress)
                    select e;

                if (ips.Any())
                    return true;
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Like PortEstablishedDNS, but remoteAddress must be an IP literal; text that does not
        /// parse gives false without querying connections.
        /// </summary>
        public static bool PortEstablishedIP(string remoteAddress, int remotePort)
        {
            try
            {
                if (IPAddress.TryParse(remoteAddress, out var address))
                {
                    var activeTcpConnections = IPGlobalProperties.GetIPGlobalProperties()
                                                                 .GetActiveTcpConnections();

                    if (activeTcpConnections.Any(e => e.RemoteEndPoint.Port == remotePort && e.RemoteEndPoint.Address.Equals(address)))
                        return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the variable is not set in this process's environment.
        /// </summary>
        public static string GetEnvUserDnsDomain()
        {
            return Environment.GetEnvironmentVariable("USERDNSDOMAIN");
        }

        /// <summary>
        /// Gets the computer's primary DNS suffix
        /// </summary>
        /// <returns>The primary DNS suffix</returns>
        public static string GetIPDomainName()
        {
            // Only NetworkInformationException becomes an empty string; other exceptions reach the
            // caller. The host-name and DHCP-scope helpers below behave the same way.
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (System.Net.NetworkInformation.NetworkInformationException)
            {
                // ignore...
            }

            return string.Empty;
        }

        public static string GetIPHostName()
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().HostName;
            }
            catch (System.Net.NetworkInformation.NetworkInformationException)
            {
                // ignore...
            }

            return string.Empty;
        }

        public static string GetIPDhcpScopeName()
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().DhcpScopeName;
            }
            catch (System.Net.NetworkInformation.NetworkInformationException)
            {
                // ignore...
            }

            return string.Empty;
        }

        /// <summary>
        /// The DNS and unicast helpers below call this with the default flag, so reserved IPv6
        /// addresses are excluded from their results.
        /// </summary>
        public static List<NetworkInterfaceDetails> GetAllUpNetworkInterfaces(bool skipReservedIPv6 = true)
        {
            return GetAllNetworkInterfaces(OperationalStatus.Up, skipReservedIPv6);
        }

        /// <summary>
        /// A null status keeps every adapter; otherwise only adapters whose status equals it are
        /// kept. Each kept adapter's IP properties are read right away while its
        /// NetworkInterfaceDetails is built.
        /// </summary>
        public static List<NetworkInterfaceDetails> GetAllNetworkInterfaces(OperationalStatus? RequireOperationalStatus = null, bool skipReservedIPv6 = true)
        {
            var result = new List<NetworkInterfaceDetails>();

            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (!RequireOperationalStatus.HasValue || networkInterface.OperationalStatus == RequireOperationalStatus.Value)
                    result.Add(new NetworkInterfaceDetails(networkInterface, skipReservedIPv6));
            }

            return result;
        }

        /// <summary>
        /// With both flags null, each up adapter's combined DNS list is used; otherwise only the
        /// families whose flag is true are used. Example: ipv4 true with ipv6 null gives IPv4
        /// servers only, and both false gives an empty list. Distinct removes servers shared by
        /// several adapters.
        /// </summary>
        public static List<string> GetAllUpDnsServers(bool? ipv4 = null, bool? ipv6 = null)
        {
            var result = new List<string>();
            var all = GetAllUpNetworkInterfaces();

            foreach (var item in all)
            {
                if (!ipv4.HasValue && !ipv6.HasValue)
                {
                    result.AddRange(item.DnsAddresses);
                    continue;
                }

                if (ipv4.GetValueOrDefault())
                    result.AddRange(item.DnsAddresses4);

                if (ipv6.GetValueOrDefault())
                    result.AddRange(item.DnsAddresses6);
            }

            return result.Distinct().ToList();
        }

        /// <summary>
        /// Collects unicast addresses only from up adapters with at least one gateway and at least
        /// one DNS server. The DNS test uses the filtered list, so an adapter whose only DNS
        /// servers are judged reserved IPv6 addresses is skipped. Family flags work as in
        /// GetAllUpDnsServers, and duplicates are removed.
        /// </summary>
        public static List<string> GetAllUpDnsGatewayUnicastAddresses(bool? ipv4 = null, bool? ipv6 = null)
        {
            var result = new List<string>();
            var all = GetAllUpNetworkInterfaces();

            foreach (var item in all)
            {
                if (!item.GatewayIPAddresses.Any())
                    continue;

                if (!item.DnsAddresses.Any())
                    continue;

                if (!ipv4.HasValue && !ipv6.HasValue)
                {
                    result.AddRange(item.UniCastAddresses4);
                    result.AddRange(item.UniCastAddresses6);
                    continue;
                }

                if (ipv4.GetValueOrDefault())
                    result.AddRange(item.UniCastAddresses4);

                if (ipv6.GetValueOrDefault())
                    result.AddRange(item.UniCastAddresses6);
            }

            return result.Distinct().ToList();
        }
    }
}
