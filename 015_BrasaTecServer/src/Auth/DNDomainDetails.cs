/*
 * Finds the local domain and its domain controllers through environment variables, the
 * System.DirectoryServices.ActiveDirectory Domain API, or a DNS SRV lookup for a site. The two
 * public site methods turn an empty site name into Default-First-Site-Name and share
 * GetSiteDomainControllersInt. That method queries either the default resolver or
 * DnsServerAddressOverride. Lists come back as CRLF-joined strings, or as an empty string when
 * nothing is found.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Net.Sockets;

using DnDns.Enums;
using DnDns.Query;
using DnDns.Records;

namespace BrasaTec.Server.Auth
{
	public class DNDomainDetails
	{
		internal const string DEFAULT_FIRST_SITE_NAME = "Default-First-Site-Name";

		public string DnsServerAddressOverride;

		/// <summary>
		/// Both environment getters return an empty string when the variable is unset or empty.
		/// </summary>
		public string GetComputerDomainDNSNameEnv()
		{
			var val = Environment.GetEnvironmentVariable("USERDNSDOMAIN");
			return !string.IsNullOrEmpty(val) ? val : "";
		}

		public string GetComputerDomainNameEnv()
		{
			var val = Environment.GetEnvironmentVariable("USERDOMAIN");
			return !string.IsNullOrEmpty(val) ? val : "";
		}

		public string GetComputerDomainName()
		{
			var domain = Domain.GetComputerDomain();
			return domain.Name;
		}

		public string GetComputerDomainControllerIPs()
		{
			var domain = Domain.GetComputerDomain();
			var collection = domain.DomainControllers;

			// An empty controller collection gives an empty string.
			if (collection.Count <= 0)
				return "";

			IEnumerable<string> elements = collection.Cast<DomainController>()
			                                         .Select(domainController => domainController.IPAddress)
			                                         .ToList();
			return string.Join("\r\n", elements);
		}

		public bool HasSiteDomainControllers(string dnsDomainName, string siteName)
		{
			var siteNameNorm = DEFAULT_FIRST_SITE_NAME;
			if (!string.IsNullOrEmpty(siteName))
			{
				siteNameNorm = siteName;
			}
			
			var retif = GetSiteDomainControllersInt(dnsDomainName, siteNameNorm, out var resultList);

			// True only when the lookup returned answers. The list may still hold null entries for
			// answers that are not SRV records.
			return retif && resultList?.Count > 0;
		}

		public string GetSiteDomainControllers(string dnsDomainName, string siteName)
		{
			var siteNameNorm = DEFAULT_FIRST_SITE_NAME;
			if (!string.IsNullOrEmpty(siteName))
			{
				siteNameNorm = siteName;
			}
			
			var retif = GetSiteDomainControllersInt(dnsDomainName, siteNameNorm, out var resultList);
			return retif && resultList?.Count > 0 ? string.Join("\r\n", resultList.ToList()) : "";
		}

		/// <summary>
		/// Throws ArgumentException for a blank domain or site. Example: domain d with an empty
		/// site through the public methods queries
		/// _ldap._tcp.Default-First-Site-Name._sites.dc._msdcs.d.
		/// </summary>
		private bool GetSiteDomainControllersInt(string domainName, string siteName, out List<string> resultList)
		{
			resultList = null;
			if (string.IsNullOrWhiteSpace(domainName))
				throw new ArgumentException("Missing argument domainName");
			if (string.IsNullOrWhiteSpace(siteName))
				throw new ArgumentException("Missing argument siteName");

			var queryStr = $"_ldap._tcp.{siteName}._sites.dc._msdcs.{domainName}";

			var request = new DnsQueryRequest();
			request.Timeout = 5000;

			// A non-blank DnsServerAddressOverride sends the query to that server, otherwise the
			// default resolver is asked. Both paths use TCP.
			var response = (!String.IsNullOrWhiteSpace(DnsServerAddressOverride)
			               ? request.Resolve(DnsServerAddressOverride, queryStr, NsType.SRV, NsClass.INET, ProtocolType.Tcp, null)
			               : request.Resolve(queryStr, NsType.SRV, NsClass.INET, ProtocolType.Tcp));

			var answers = response.Answers;

			var resultLst = new List<string>();

			if (answers.Length > 0)
			{
				foreach (var dnsRecordBase in answers)
				{
					// An answer that is not an SrvRecord adds a null host name.
					resultLst.Add((dnsRecordBase as SrvRecord)?.HostName);
				}

				resultList = resultLst;

				return true;
			}
			else
			{
				// With no answers the result is false and resultList stays null.
				return false;
			}
		}
	}
}
