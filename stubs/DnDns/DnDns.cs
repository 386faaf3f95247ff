// Replacement for the DnDns resolver library, which no registry serves: only the members that
// BrasaTec.Server.Auth.DNDomainDetails calls. The queries themselves are made by DnsClient.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DnDns.Enums;
using DnDns.Records;
using DnsClient;

namespace DnDns.Enums
{
    /// <summary>Record type asked for; the value is the DNS wire type code.</summary>
    public enum NsType
    {
        SRV = 33
    }

    /// <summary>Query class; the value is the DNS wire class code.</summary>
    public enum NsClass
    {
        INET = 1
    }
}

namespace DnDns.Records
{
    /// <summary>One answer record. Records of a type with no class of their own come back as this.</summary>
    public class DnsRecordBase
    {
    }

    /// <summary>A service location record.</summary>
    public class SrvRecord : DnsRecordBase
    {
        /// <summary>The target host, without the trailing dot.</summary>
        public string HostName { get; internal set; }
    }
}

namespace DnDns.Query
{
    /// <summary>The answer section of one response.</summary>
    public class DnsQueryResponse
    {
        public DnsRecordBase[] Answers { get; internal set; }
    }

    /// <summary>Sends one query to the system's name servers or to a given server.</summary>
    public class DnsQueryRequest
    {
        /// <summary>Milliseconds to wait for the answer.</summary>
        public int Timeout { get; set; } = 5000;

        /// <summary>Asks the name servers this machine is set up with.</summary>
        public DnsQueryResponse Resolve(string host, NsType queryType, NsClass queryClass, ProtocolType protocol)
        {
            return Query(new LookupClientOptions(), host, queryType, queryClass, protocol);
        }

        /// <summary>
        /// Asks the given server (an address or a host name, port 53). The last argument is a
        /// message-signing provider; none is supported, and callers pass null.
        /// </summary>
        public DnsQueryResponse Resolve(string dnsServer, string host, NsType queryType, NsClass queryClass, ProtocolType protocol, object messageSecurityProvider)
        {
            if (messageSecurityProvider != null)
                throw new NotSupportedException("Signed DNS messages are not supported.");

            if (!IPAddress.TryParse(dnsServer, out var address))
                address = Dns.GetHostAddresses(dnsServer).First();

            return Query(new LookupClientOptions(new IPEndPoint(address, 53)), host, queryType, queryClass, protocol);
        }

        private DnsQueryResponse Query(LookupClientOptions options, string host, NsType queryType, NsClass queryClass, ProtocolType protocol)
        {
            options.Timeout = TimeSpan.FromMilliseconds(Timeout);
            options.UseTcpOnly = protocol == ProtocolType.Tcp;
            options.UseCache = false;
            options.ThrowDnsErrors = false;

            var client = new LookupClient(options);
            var response = client.Query(host, (QueryType)(int)queryType, (QueryClass)(int)queryClass);

            return new DnsQueryResponse
            {
                Answers = response.Answers.Select(ToRecord).ToArray()
            };
        }

        private static DnsRecordBase ToRecord(DnsClient.Protocol.DnsResourceRecord record)
        {
            if (record is DnsClient.Protocol.SrvRecord srv)
                return new SrvRecord { HostName = srv.Target.Value.TrimEnd('.') };
            return new DnsRecordBase();
        }
    }
}
