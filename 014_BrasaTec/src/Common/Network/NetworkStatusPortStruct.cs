/*
 * Serializable value record for one host and port check: the name, its resolved addresses, the
 * port as text, a connection count and a status.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using BrasaTec.Common.Extension;
using BrasaTec.Common.Exceptions;

namespace BrasaTec.Common.Network
{
    [Serializable]
    public struct NetworkStatusPortStruct
    {
        public string DNSAddress;
        public IPAddress IPAddress;
        public List<IPAddress> IPAddresses;
        public string PortString;
        public int ConnectionCount;
        public NetworkPortStatusEnum Status;

        /// <summary>
        /// Derived from PortString on every read via ToInt with 0 as its fallback argument; nothing
        /// is cached.
        /// </summary>
        public int Port { get { return PortString.ToInt(0); } }
    }
}
