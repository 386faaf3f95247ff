/*
 * Answers small questions about the local machine's network state: whether TCP ports are free or
 * listened on, what a host name resolves to, which fully qualified names the machine has, and
 * which DNS servers and unicast addresses its interfaces carry. Each method is static and
 * independent; most read a fresh snapshot from IPGlobalProperties, NetworkInterface or Dns on
 * every call and share no state. Most catch their own errors and report failure as null, false, an
 * empty string or an empty list instead of throwing, but GetFQDNs, GetFQDN2, GetFQDN and the
 * interface list methods do not catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Serilog;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Network
{
    public static class NetworkUtil
    {
        /// <summary>
        /// Returns a port number or null if binding fails; it never returns 0.
        /// </summary>
        public static int? GetRandomUnusedPort()
        {
            var logger = Log.ForContext(typeof(NetworkUtil));
            logger.Debug("Probing for an unused loopback TCP port");

            try
            {
                // Binding to port 0 makes the operating system pick a free ephemeral port, which
                // LocalEndpoint then reports.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The listener is stopped before returning, so the port is only known to be free
                // at the moment of the probe.
                listener.Stop();
                return port;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true or false for whether any active TCP listener on any local address uses the
        /// port, and null when the listener table cannot be read.
        /// </summary>
        public static bool? PortListening(int port)
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties()
                    .GetActiveTcpListeners()
                    .Any(e => e.Port == port);
            }
            catch
            { }

            return null;
        }

        /// <summary>
        /// Returns the body fetched from a fixed web address, trimmed and passed through ReplaceI
        /// with "IP=" and an empty string; any download failure leaves the text empty, so the
        /// result is then an empty string.
        /// </summary>
        public static string GetExternalIPAddress()
        {
            string ipstr = @"https://www.netvendor.example/ip.php";
            string ip = "";
            try
            {
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    ip = client.DownloadString(ipstr);
                }
            }
            catch
            {
                // Ignore
            }

            return ((ip ?? string.Empty).Trim()).ReplaceI("IP=", "") ?? "";
        }

        /// <summary>
        /// Accepts 1 to 65535; 0 is rejected because it means "any port" to a socket.
        /// </summary>
        public static bool IsValidPort(int portNumber) => portNumber > 0 && portNumber < 65536;

        /// <summary>
        /// Each of these three checks builds a TestPort with a one-second timeout and differs only
        /// in the host: "localhost" may resolve to IPv4 or IPv6, while the other two pin the
        /// address family.
        /// </summary>
        public static bool TestLocalhostAnyPort(string port) =>
            new TestPort
            {
                Hostname = "localhost", Port = port, TimeoutMilliseconds = 1000
            }.PortIsOpen;

        public static bool TestLocalhost4Port(string port) =>
            new TestPort
            {
                Hostname = "127.0.0.1", Port = port, TimeoutMilliseconds = 1000
            }.PortIsOpen;

        public static bool TestLocalhost6Port(string port) =>
            new TestPort
            {
                Hostname = "::1", Port = port, TimeoutMilliseconds = 1000
            }.PortIsOpen;

        /// <summary>
        /// Returns true if any active TCP listener uses one of the application server ports or,
        /// when isSDSPrimary is set, sdsPort. The server ports step by 10 from basePort and include
        /// both ends, so basePort 8000 with appservers 2 checks 8000, 8010 and 8020.
        /// </summary>
        public static bool CheckPortsAreInUse(int basePort, int appservers, bool isSDSPrimary, int sdsPort)
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();

            foreach (var ep in ipGlobalProperties.GetActiveTcpListeners())
            {
                // The range end depends only on the arguments; it is computed again for each
                // listener.
                var last = basePort + appservers * 10;
                for (var p = basePort; p <= last; p += 10)
                    if (ep.Port == p)
                        return true;

                // sdsPort is only considered when isSDSPrimary is true.
                if (isSDSPrimary && ep.Port == sdsPort)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as PortListening, but exceptions from reading the listener table are not
        /// caught and reach the caller.
        /// </summary>
        public static bool CheckIfPortIsInUse(int port) =>
            IPGlobalProperties.GetIPGlobalProperties()
                .GetActiveTcpListeners()
                .Any(e => e.Port == port);

        /// <summary>
        /// Checks if a string is a valid IP address or DNS host name.
        /// </summary>
        /// <param name="hostname">Eg ip address or service name</param>
        public static bool IsValidAddress(string hostname)
        {
            try
            {
                // Null, empty or blank input is rejected before any parsing.
                if (string.IsNullOrWhiteSpace(hostname))
                    return false;

                hostname = hostname.Trim();

                // Any form IPAddress.TryParse accepts, IPv4 or IPv6, counts as valid.
                if (IPAddress.TryParse(hostname, out _))
                    return true;

                // An all-numeric hostname that is not a valid ip address is rejected.
                if (hostname.All(ch => char.IsDigit(ch) || ch == '.'))
                    return false;

                // Whatever remains is valid only if Uri.CheckHostName classes it as a DNS name.
                return Uri.CheckHostName(hostname) == UriHostNameType.Dns;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Returns the first IPv4 or IPv6 address in the order the resolver returned them, as text.
        /// It returns null for blank input, a failed lookup, or a result with no address of those
        /// two families.
        /// </summary>
        public static string ResolveDNSAddressSingle(string hostname)
        {
            if (string.IsNullOrWhiteSpace(hostname))
                return null;

            try
            {
                IPAddress[] addresslist = System.Net.Dns.GetHostAddresses(hostname);
                foreach (IPAddress theaddress in addresslist)
                {
                    if (theaddress.AddressFamily == AddressFamily.InterNetwork || theaddress.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        try
                        {
                            string remoteString = theaddress.ToString();
                            if (!string.IsNullOrEmpty(remoteString))
                                return remoteString;
                        }
                        catch
                        {
                            // Ignore
                        }
                    }
                }
            }
            catch
            {
                // ignore
            }
            return null;
        }

        /// <summary>
        /// Returns every distinct IPv4 and IPv6 address for the host, in resolver order; blank
        /// input or a failed lookup gives an empty list, never null.
        /// </summary>
        public static List<string> ResolveDNSAddressList(string hostname)
        {
            var results = new List<string>();

            if (string.IsNullOrWhiteSpace(hostname))
                return results;

            try
            {
                IPAddress[] addresslist = System.Net.Dns.GetHostAddresses(hostname);
                foreach (IPAddress theaddress in addresslist)
                {
                    if (theaddress.AddressFamily == AddressFamily.InterNetwork || theaddress.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        try
                        {
                            var remoteString = theaddress.ToString();
                            // Duplicate addresses from the resolver are added once.
                            if (!results.Contains(remoteString))
                                results.Add(remoteString);
                        }
                        catch
                        {
                            // ignore
                        }
                    }
                }
            }
            catch
            {
                // ignore
            }

            return results;
        }

        /// <summary>
        /// Joins the resolved addresses with CRLF, one per line, or returns null when none were
        /// found.
        /// </summary>
        public static string ResolveDNSAddress(string hostname)
        {
            var address = ResolveDNSAddressList(hostname);
            if (address?.Count > 0)
                return string.Join("\r\n", address);

            return null;
        }

        /// <summary>
        /// Resolves the local host name to its addresses, then does a reverse lookup on each IPv4
        /// and IPv6 address. The distinct names are joined with CRLF, or an empty string is
        /// returned when none resolve. A failed reverse lookup skips only that address; a failure
        /// of the first lookup is not caught.
        /// </summary>
        public static string GetFQDNs()
        {
            List<string> hostEntries = new List<string>();
            IPAddress[] addresslist = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            foreach (IPAddress theaddress in addresslist)
            {
                if (theaddress.AddressFamily == AddressFamily.InterNetwork || theaddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    try
                    {
                        string remoteString = System.Net.Dns.GetHostEntry(theaddress.ToString()).HostName;
                        if (!hostEntries.Contains(remoteString))
                            hostEntries.Add(remoteString);
                    }
                    catch
                    {
                        // Ignore
                    }
                }
            }
            return hostEntries.Count == 0 ? string.Empty : string.Join("\r\n", hostEntries);
        }

        /// <summary>
        /// Builds the name from the host name plus the IP domain name. For host "srv01" and domain
        /// "corp.local" it gives "srv01.corp.local"; if the host name already ends with
        /// ".corp.local", nothing is appended.
        /// </summary>
        public static string GetFQDN2()
        {
            string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostname = System.Net.Dns.GetHostName();

            if (!string.IsNullOrEmpty(domain))
            {
                var dom = "." + domain;
                if (!hostname.EndsWith(dom))
                    hostname += dom;
            }

            // Trailing dots are removed, so a name ending in a dot comes back without it.
            return hostname.TrimEnd('.');
        }

        /// <summary>
        /// An empty host name makes GetHostEntry resolve the local machine.
        /// </summary>
        // Mono resolves string.Empty to no name: the local host name is asked for there.
        public static string GetFQDN() => System.Net.Dns.GetHostEntry(Machine.Arch.IsRunningOnMono ? System.Net.Dns.GetHostName() : string.Empty).HostName;

        /// <summary>
        /// True when an active TCP connection has the given remote port and a remote address equal
        /// to any address remoteAddress resolves to. A failed lookup or an error reading the table
        /// gives false.
        /// </summary>
        public static bool PortEstablishedDNS(string remoteAddress, int remotePort)
        {
            try
            {
                var addresslist = System.Net.Dns.GetHostAddresses(remoteAddress);

                // Pairs each connection on the port with every resolved address and keeps the
                // pairs whose addresses are equal.
                if (IPGlobalProperties.GetIPGlobalProperties()
                    .GetActiveTcpConnections()
                    .Where(e => e.RemoteEndPoint.Port == remotePort)
                    .SelectMany(e => addresslist,
                         (e, theaddress) => new {e, theaddress})
                    .Where(a => a.e.RemoteEndPoint.Address.Equals(a.theaddress))
                    .Select(a => a.e).Any())
                    return true;
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Like PortEstablishedDNS but without a lookup: remoteAddress must be a literal IP
        /// address, otherwise the result is false.
        /// </summary>
        public static bool PortEstablishedIP(string remoteAddress, int remotePort)
        {
            try
            {
                if (IPAddress.TryParse(remoteAddress, out var address) &&
                    IPGlobalProperties.GetIPGlobalProperties()
                    .GetActiveTcpConnections()
                    .Any(e => e.RemoteEndPoint.Port == remotePort && e.RemoteEndPoint.Address.Equals(address)))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        public static string GetEnvUserDnsDomain() => Environment.GetEnvironmentVariable("USERDNSDOMAIN");

        /// <summary>
        /// This and the next two getters return an empty string only on
        /// NetworkInformationException; other exceptions reach the caller.
        /// </summary>
        public static string GetIPDomainName()
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (NetworkInformationException)
            {
                return "";
            }
        }

        public static string GetIPHostName()
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().HostName;

            }
            catch (NetworkInformationException)
            {
                return "";
            }
        }

        public static string GetIPDhcpScopeName()
        {
            try
            {
                return IPGlobalProperties.GetIPGlobalProperties().DhcpScopeName;
            }
            catch (NetworkInformationException)
            {
                return "";
            }
        }

        public static List<NetworkInterfaceDetails> GetAllUpNetworkInterfaces(bool skipReservedIPv6 = true) =>
            GetAllNetworkInterfaces(OperationalStatus.Up, skipReservedIPv6);

        /// <summary>
        /// A null RequireOperationalStatus keeps every interface; otherwise only interfaces whose
        /// status equals it are wrapped. skipReservedIPv6 is passed to each NetworkInterfaceDetails
        /// unchanged.
        /// </summary>
        static public List<NetworkInterfaceDetails> GetAllNetworkInterfaces(OperationalStatus? RequireOperationalStatus = null,
                                                                            bool skipReservedIPv6 = true)
        {
            var interfaces = new List<NetworkInterfaceDetails>();
            foreach (var item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (RequireOperationalStatus == null || item.OperationalStatus == RequireOperationalStatus.Value)
                { 
                    interfaces.Add(new NetworkInterfaceDetails(item, skipReservedIPv6));
                }
            }

            return interfaces;
        }

        /// <summary>
        /// With both flags null, every DNS server of every up interface is returned. Otherwise only
        /// a family whose flag is true is included, so ipv4 false with ipv6 null returns an empty
        /// list. Duplicates across interfaces are removed.
        /// </summary>
        static public List<string> GetAllUpDnsServers(bool? ipv4 = null, bool? ipv6 = null)
        {
            var servers = new List<string>();
            foreach (var item in GetAllUpNetworkInterfaces())
            {
                if (ipv4 == null && ipv6 == null)
                    servers.AddRange(item.DnsAddresses);
                else
                {
                    if (ipv4 == true) 
                        servers.AddRange(item.DnsAddresses4);
                    
                    if (ipv6 == true) 
                        servers.AddRange(item.DnsAddresses6);
                }
            }

            return servers.Distinct().ToList();
        }

        /// <summary>
        /// Only up interfaces that have both a gateway and a DNS server contribute. Both flags null
        /// means both address families; otherwise each family is added only when its flag is true.
        /// The result holds no duplicates.
        /// </summary>
        static public List<string> GetAllUpDnsGatewayUnicastAddresses(bool? ipv4 = null, bool? ipv6 = null)
        {
            var addresses = new List<string>();
            foreach (var item in GetAllUpNetworkInterfaces())
            {
                if (item.GatewayIPAddresses.Any() && item.DnsAddresses.Any())
                {
                    if (ipv4 == null && ipv6 == null)
                    {
                        addresses.AddRange(item.UniCastAddresses4);
                        addresses.AddRange(item.UniCastAddresses6);
                    }

                    if (ipv4 == true) 
                        addresses.AddRange(item.UniCastAddresses4);

                    if (ipv6 == true) 
                        addresses.AddRange(item.UniCastAddresses6);
                }
            }

            return addresses.Distinct().ToList();
        }
    }
}
