/*
 * Builds a DNS client that sends every lookup to a fixed set of public resolvers. The two IPv4
 * servers are added when ipv4 is true and the two IPv6 servers when ipv6 is true, in that order.
 * If both flags are false the list stays empty, and Setup then uses the system's configured
 * resolvers.
 */
using System.Collections.Generic;

namespace BrasaTec.Common.Network.Dns
{
    public class CloudflareLookupClient : CustomLookupClient
    {
        public CloudflareLookupClient(bool ipv4 = true, bool ipv6 = false, bool useCache = false)
        {
#pragma warning disable IDE0028 // Simplify collection initialization
            List<string> dnsServerListIPv4 = new List<string>(new string[]
            {
                "1.1.1.1", "1.0.0.1",
            });

            List<string> dnsServerListIPv6 = new List<string>(new string[]
            {
                "2606:4700:4700::1111", "2606:4700:4700::1001",
            });
#pragma warning restore IDE0028 // Simplify collection initialization

            List<string> dnsServerList = new List<string>();

            if (ipv4)
            {
                dnsServerList.AddRange(dnsServerListIPv4);
            }

            if (ipv6)
            {
                dnsServerList.AddRange(dnsServerListIPv6);
            }

            // Setup must run here because the base class has no constructor that builds Client;
            // without this call every query returns null.
            Setup(dnsServerList, useCache);
        }
    }
}
