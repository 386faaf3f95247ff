using System;
using System.Net.NetworkInformation;

namespace BrasaTec.Common.Machine
{
	/// <summary>
	/// The machine's domain names.
	/// </summary>
	public static class Env
	{
		/// <summary>The NetBIOS domain of this machine (USERDOMAIN); empty when it is not in one.</summary>
		public static string GetDomain()
		{
			var domain = Environment.GetEnvironmentVariable("USERDOMAIN") ?? string.Empty;
			return domain.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) ? string.Empty : domain;
		}

		/// <summary>The DNS domain of this machine; empty when it has none.</summary>
		public static string GetDnsDomain()
		{
			try
			{
				return IPGlobalProperties.GetIPGlobalProperties().DomainName ?? string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
	}
}
