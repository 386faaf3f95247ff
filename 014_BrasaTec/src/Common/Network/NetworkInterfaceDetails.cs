/*
 * Captures one network adapter's gateway, DNS server and unicast addresses as strings, reading its
 * IP properties once in the constructor. DNS and unicast addresses are split by family into IPv4
 * and IPv6 lists. Each combined list is then built by appending the IPv4 list and then the IPv6
 * list. When skipReservedIPv6 is set, IPv6 addresses for which IsIPv6Reserved returns true are
 * left out of both the per-family and the combined lists. A null adapter yields empty lists and a
 * null status.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Network
{
    public class NetworkInterfaceDetails
    {
        public NetworkInterfaceDetails(NetworkInterface networkInterface, bool skipReservedIPv6)
        {
            NetworkInterface = networkInterface;
            OperationalStatus = NetworkInterface?.OperationalStatus;

            // All lists are created before the null check, so callers can enumerate them without
            // null checks even when no adapter was given.
            DnsAddresses4 = new List<string>();
            DnsAddresses6 = new List<string>();
            DnsAddresses = new List<string>();

            UniCastAddresses4 = new List<string>();
            UniCastAddresses6 = new List<string>();
            UniCastAddresses = new List<string>();

            GatewayIPAddresses = new List<string>();

            if (NetworkInterface == null)
                return;

            IPInterfaceProperties ipProperties = NetworkInterface.GetIPProperties();

            // Gateway addresses keep their default text form, with no family split, lowercasing or
            // reserved filter.
            foreach (GatewayIPAddressInformation ipAddr in ipProperties.GatewayAddresses)
                GatewayIPAddresses.Add(ipAddr.Address.ToString());

            foreach (IPAddress ipAddr in ipProperties.DnsAddresses)
            {
                // Lowercasing makes IPv6 hex digits uniform, so the same address seen on two
                // adapters compares equal as a string, for example in a later Distinct.
                if (ipAddr.AddressFamily == AddressFamily.InterNetwork)
                    DnsAddresses4.Add(string.Format("{0}", ipAddr).ToLowerInvariant());


                if (ipAddr.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    string ip = string.Format("{0}", ipAddr).ToLowerInvariant();
                    // With the flag off the reserved test is never evaluated, so every IPv6 DNS
                    // server is kept.
                    if (!skipReservedIPv6 || !ip.IsIPv6Reserved())
                        DnsAddresses6.Add(ip);
                }

            }

            // Callers reading DnsAddresses get every IPv4 server before any IPv6 server, whatever
            // order the adapter reported them in.
            DnsAddresses.AddRange(DnsAddresses4);
            DnsAddresses.AddRange(DnsAddresses6);

            foreach (UnicastIPAddressInformation uniCast in ipProperties.UnicastAddresses)
            {
                if (uniCast.Address.AddressFamily == AddressFamily.InterNetwork)
                    UniCastAddresses4.Add(string.Format("{0}", uniCast.Address).ToLowerInvariant());

                if (uniCast.Address.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    string ip = string.Format("{0}", uniCast.Address).ToLowerInvariant();
                    if (!skipReservedIPv6 || !ip.IsIPv6Reserved())
                        UniCastAddresses6.Add(ip);
                }
            }

            // Same ordering rule as DnsAddresses: all IPv4 unicast addresses first, then the IPv6
            // ones that passed the filter.
            UniCastAddresses.AddRange(UniCastAddresses4);
            UniCastAddresses.AddRange(UniCastAddresses6);
        }

        public NetworkInterface NetworkInterface { get; private set; }

        public List<string> DnsAddresses4 { get; private set; }

        public List<string> DnsAddresses6 { get; private set; }

        public List<string> DnsAddresses { get; private set; }

        public List<string> UniCastAddresses4 { get; private set; }

        public List<string> UniCastAddresses6 { get; private set; }

        public List<string> UniCastAddresses { get; private set; }

        public List<string> GatewayIPAddresses { get; private set; }

        /// <summary>
        /// Null only when the constructor received no adapter.
        /// </summary>
        public OperationalStatus? OperationalStatus { get; private set; }
    }
}
