/*
 * Wraps a DnsClient LookupClient so lookups return null instead of throwing. Setup must run first
 * to build Client, either from resolver IP strings on port 53 or from the system defaults when the
 * list is empty. Each query method clears LastException, runs the lookup through Client, and on
 * failure stores the exception's ExceptionTree text and returns null. A null Client also gives
 * null, with LastException left empty. CheckFqdnDns builds on GetHostEntry to give a yes/no answer
 * and follows aliases when no address comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DnsClient;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Network.Dns
{
    public class CustomLookupClient
    {
        public LookupClient Client;

        /// <summary>
        /// Reset to empty at the start of each public call and filled only by a caught exception,
        /// so it describes the most recent call alone.
        /// </summary>
        public string LastException { get; private set; } = "";

        public void Setup(List<string> dnsServerList, bool useCache = false)
        {
            LookupClientOptions options;

            if (dnsServerList.Count > 0)
            {
                // IPAddress.Parse throws on any entry that is not an IP literal, and Setup does
                // not catch it, so host names cannot be used as resolver entries.
                options = new LookupClientOptions(dnsServerList.Select(dnsServer => new IPEndPoint(IPAddress.Parse(dnsServer), 53)).ToArray())
                {
                    UseCache = useCache
                };
            }
            else
            {
                options = new LookupClientOptions
                {
                    UseCache = useCache,
                };
            }

            Client = new LookupClient(options);
        }


        public IDnsQueryResponse Query(string query, QueryType queryType)
        {
            LastException = "";

            IDnsQueryResponse resp = null;

            try
            {
                resp = Client?.Query(query, queryType);
            }
            catch (Exception e)
            {
                LastException = e.ExceptionTree();
            }

            return resp;
        }


        public IDnsQueryResponse QueryReverse(string ipAddress)
        {
            LastException = "";

            IDnsQueryResponse resp = null;

            try
            {
                // Parsing sits inside the try, so a malformed ipAddress is reported through
                // LastException and a null return rather than thrown.
                resp = Client?.QueryReverse(IPAddress.Parse(ipAddress));
            }
            catch (Exception e)
            {
                LastException = e.ExceptionTree();
            }

            return resp;
        }


        public IPHostEntry GetHostEntry(string hostname)
        {
            LastException = "";
            
            IPHostEntry hostEntry = null;
            
            try
            {
                hostEntry = Client?.GetHostEntry(hostname);
            }
            catch (Exception e)
            {
                LastException = e.ExceptionTree();
            }

            return hostEntry;
        }


        /// <summary>
        /// True when the name resolves to at least one address, or when any alias does so through a
        /// recursive call. GetHostEntry catches its own errors, so a failed lookup shows up here as
        /// null and gives false. Each recursive call clears LastException first, so after a false
        /// result it holds only the error from the last lookup attempted.
        /// </summary>
        public bool CheckFqdnDns(string fqdn)
        {
            LastException = "";

            try
            {
                var info = GetHostEntry(fqdn);

                if (info == null)
                {
                    return false;
                }

                if (info.AddressList.Any())
                {
                    return true;
                }

                if (info.Aliases.Any(CheckFqdnDns))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                LastException = e.ExceptionTree();
            }

            return false;
        }
    }
}
