/*
 * Builds a DNS client that sends every lookup to a fixed set of public resolvers. The IPv4 pair is
 * included when ipv4 is true and the IPv6 pair when ipv6 is true. With both flags false the list
 * is empty, so Setup falls back to the system's resolvers instead of failing.
 */
using System.Collections.Generic;

namespace BrasaTec.Common.Network.Dns
{
    public class GoogleLookupClient : CustomLookupClient
    {
        public GoogleLookupClient(bool ipv4 = true, bool ipv6 = false, bool useCache = false)
        {
#pragma warning disable IDE0028 // Simplify collection initialization
            List<string> dnsServerListIPv4 = new List<string>(new string[]
            {
                "8.8.8.8", "8.8.4.4",
            });

            List<string> dnsServerListIPv6 = new List<string>(new string[]
            {
                "2001:4860:4860::8888", "2001:4860:4860::8844",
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

            // Without this call Client stays null and every query returns null.
            Setup(dnsServerList, useCache);
        }
    }
}
