/*
 * Keeps the listener network specifications of the JADE server INI file in memory and writes them
 * back, along with the client and application-server keys derived from them. Construction loads
 * NetworkSpecification1 to 9 from the JadeServer section. It then adds any missing TCPIP or
 * JadeLocal entry, and an HPSM entry when VersionUtil.IsJade7PlusServer is true, and removes
 * duplicate entries. The TCPIP entry's port becomes PortJadServ, from which the thin-client and
 * application-server ports are computed in steps of 10. NetworkSpecification parses and rebuilds
 * one comma-separated entry, and the comparer treats entries as equal when their rebuilt strings
 * match ignoring case.
 */
using BrasaTec.Common.Util;
using BrasaTec.Common.UI;
using BrasaTec.Common.FileIO;
using System;
using System.Collections.Generic;
using System.Linq;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings.JADE
{
	public class NetworkServer : NotifyPropertyChangedBase
	{
		/// <summary>
		/// Shared instance built once by the static constructor; the public constructor can still
		/// build more, and each one rereads and may rewrite the INI file.
		/// </summary>
		static readonly NetworkServer _instance;
		private int _sds;
		/// <summary>
		/// Entries in INI key order; each LoadNetworkSpecifications call replaces the list, so
		/// references to an earlier list go stale.
		/// </summary>
		private List<NetworkSpecification> _networkSpecifications;

		static NetworkServer()
		{
			_instance = new NetworkServer();
		}

		public static NetworkServer Instance
		{
			get { return _instance; }
		}

		public NetworkServer()
		{
			// Must run first: the checks below and SaveSettings work on this list and on
			// PortJadServString, which this call sets from the TCPIP entry.
			LoadNetworkSpecifications();
			bool isServerJade7 = BrasaTec.Common.Util.VersionUtil.IsJade7PlusServer;

			bool tcpSpec = false;
			bool localSpec = false;
			bool hpsmSpec = false;

			foreach (var spec in _networkSpecifications)
			{
				switch (spec.Type)
				{
					case NetworkType.TCPIP:
						tcpSpec = true;
						break;
					case NetworkType.JadeLocal:
						localSpec = true;
						break;
					case NetworkType.HPSM:
						hpsmSpec = true;
						break;
				}
			}

			if (!tcpSpec)
			{
				// Parses as a listener with Enabled true and Port "7000".
				var nspec = new NetworkSpecification("TCPIP,Enabled,7000", true);
				_networkSpecifications.Add(nspec);
			}

			if (!localSpec)
			{
				// SaveSettings rebuilds the shared-memory field from Server.Instance.NodeName when
				// it writes, so it stays "Jade" plus the node name.
				var nspec = new NetworkSpecification("JadeLocal,Enabled,Jade" + Server.Instance.NodeName, true);
				_networkSpecifications.Add(nspec);
			}

			if (isServerJade7 && !hpsmSpec)
			{
				var nspec = new NetworkSpecification("HPSM,Enabled,Jade" + Server.Instance.NodeName, true);
				_networkSpecifications.Add(nspec);
			}

			// Saving renumbers the keys from 1 and rewrites the client and app-server keys, and
			// reloading replaces the list with what was written. The condition also holds whenever
			// HPSM is missing, even if no HPSM default was added, and always when
			// IsJade7PlusServer is true.
			if (!tcpSpec || !localSpec || !hpsmSpec || isServerJade7)
			{
				SaveSettings();
				LoadNetworkSpecifications();
			}

			// Entries count as duplicates when their GetIniString output, built with each entry's
			// own SharedMemoryName, matches ignoring case; Distinct keeps the first of each group
			// in order.
			var distinct = _networkSpecifications.Distinct(new NetworkSpecificationEqualityComparer());
			var distinctll = distinct as IList<NetworkSpecification> ?? distinct.ToList();
			if (distinctll.Count < _networkSpecifications.Count)
			{
				// Remove duplicate settings.
				var cts = _networkSpecifications.Count;
				var ndts = distinctll.Count;
				// SaveSettings writes only as many keys as there are entries, so the surplus top
				// keys are deleted here and the lower keys are overwritten by the save. With 5
				// entries and 3 distinct, NetworkSpecification5 and NetworkSpecification4 are
				// removed.
				for (var i = cts; i >= ndts + 1; i--)
				{
					var key = string.Format("NetworkSpecification{0}", i);
					IniStatic.IniDeleteValue("JadeServer", key, JadeServerIO.GetJadeServerIniPath);
				}
				_networkSpecifications = distinctll as List<NetworkSpecification>;
				SaveSettings();
				LoadNetworkSpecifications();
			}

			// NoAppServer defaults to 1 when absent; going through AppServersString sets
			// AppServers and raises the change.
			AppServersString = string.Format("{0}", IniStatic.IniReadValue("JadeServer", "NoAppServer", 1, JadeServerIO.GetJadeServerIniPath).IntMinimum(1));
		}

		/// <summary>
		/// Absent or empty keys are skipped without stopping the scan, so key 3 still loads when
		/// key 2 is missing, and every entry is parsed as a listener. With no TCPIP entry,
		/// PortJadServString keeps its previous value.
		/// </summary>
		private void LoadNetworkSpecifications()
		{
			_networkSpecifications = new List<NetworkSpecification>();

			for (int i = 1; i <= 9; i++)
			{
				var key = string.Format("NetworkSpecification{0}", i);
				var value = IniStatic.IniReadValue("JadeServer", key, string.Empty, JadeServerIO.GetJadeServerIniPath);
				
				if (!string.IsNullOrEmpty(value))
				{
					var networkSpecification = new NetworkSpecification(value, true);
					_networkSpecifications.Add(networkSpecification);
				}
			}

			// Get the BasePort
			var tcpSpec = GetTcpSpec();
			if (tcpSpec != null)
			{
				PortJadServString = tcpSpec.Port;
			}
		}

		/// <summary>
		/// Same scan as LoadNetworkSpecifications, but against any INI path, returning a new list
		/// and leaving this instance's port untouched.
		/// </summary>
		public static List<NetworkSpecification> GetNetworkDetails(string path)
		{
			List<NetworkSpecification> specs = new List<NetworkSpecification>();

			for (int i = 1; i <= 9; i++)
			{
				var key = string.Format("NetworkSpecification{0}", i);
				var value = IniStatic.IniReadValue("JadeServer", key, string.Empty, path);

				if (!string.IsNullOrEmpty(value))
				{
					var networkSpecification = new NetworkSpecification(value, true);
					specs.Add(networkSpecification);
				}
			}

			return specs;
		}

		/// <summary>
		/// Returns the Port text of the first TCPIP entry, or an empty string when there is none.
		/// </summary>
		internal static string GetTcpBasePort(List<NetworkSpecification> specs)
		{
			string BasePort = "";

			if (GetTcpSpecifications(specs) != null)
			{
				BasePort = GetTcpSpecifications(specs).Port;
			}

			return BasePort;
		}

		private static NetworkSpecification GetTcpSpecifications(IEnumerable<NetworkSpecification> specs)
		{
			var spec = specs.FirstOrDefault(tcpip => tcpip.Type == NetworkType.TCPIP);

			return spec;
		}

		/// <summary>
		/// With PortJadServ 7000 this is 7010, the same as ThinClientPort and the first value in
		/// ThinClientPorts.
		/// </summary>
		public int PortAppServer1 {
			get { return PortJadServ + 10; }
		}

		// 7000
		public int PortJadServ { get; private set; }

		public string PortJadServString {
			get { return string.Format("{0}", PortJadServ); }
			set {
				// The current text is copied to a local that CheckPropertyChanged receives by ref;
				// PortJadServ is then parsed from that local, becoming 0 when it is not a number.
				var port = PortJadServString;
				if (!CheckPropertyChanged("PortJadServString", ref port, ref value)) return;
				PortJadServ = port.ToInt(0);
				RaiseEventPropertyChanged("PortJadServString");
			}
		}

		// 1
		public int AppServers { get; private set; }

		public string AppServersString
		{
			get { return string.Format("{0}", AppServers); }
			set {
				var apps = AppServersString;
				if (!CheckPropertyChanged("AppServersString", ref apps, ref value)) return;
				// AppServers becomes 0 when the text is not a number.
				AppServers = apps.ToInt(0);
				RaiseEventPropertyChanged("AppServersString");
			}
		}

		// Comma delimited string
		public string ThinClientPorts {
			get {
				// Lists PortJadServ + 10·i for i from 1 to AppServers. With port 7000 and 3 app
				// servers this gives "7010, 7020, 7030"; with AppServers 0 or 1 it gives just
				// "7010".
				string ports = string.Format("{0}", PortJadServ + 10);

				if (AppServers <= 1) return ports;

				for (int i = 2; i <= AppServers; i++) {
					ports += ", " + string.Format("{0}", PortJadServ + (i * 10));
				}

				return ports;
			}
		}

		public int ThinClientPort {
			get { return PortJadServ + 10; }
		}

		public NetworkSpecification GetTcpSpec()
		{
			var tcp = _networkSpecifications.FirstOrDefault(spec => spec.Type == NetworkType.TCPIP);
			return tcp;
		}

		/// <summary>
		/// The port is copied into the TCPIP entry only when it parses to 1..65535, but the client
		/// and app-server keys below receive PortJadServString regardless.
		/// </summary>
		public void SaveSettings()
		{
			var spec = GetTcpSpec();

			int port;
			if (spec != null)
				if (int.TryParse(PortJadServString, out port))
					if (port > 0 && port < 65536)
						spec.Port = PortJadServString;

			bool isServerJade7 = BrasaTec.Common.Util.VersionUtil.IsJade7PlusServer;
			int spcCount = 1;
			// Keys are renumbered from 1 in list order. JadeLocal and HPSM entries are rebuilt
			// with Server.Instance.NodeName. Entries of other types, and HPSM entries when
			// IsJade7PlusServer is false, are not written.
			foreach (var nspec in _networkSpecifications)
			{
				if (nspec.Type == NetworkType.TCPIP || nspec.Type == NetworkType.JadeLocal || (isServerJade7 && nspec.Type == NetworkType.HPSM))
				{
					IniStatic.IniWriteValue("JadeServer", "NetworkSpecification" + (spcCount++), nspec.GetIniString(Server.Instance.NodeName), JadeServerIO.GetJadeServerIniPath);
				}
			}

			// The hash-prefixed keys hold one ready-made line per transport beside the active
			// ServerNodeSpecifications key.
			IniStatic.IniWriteValue("JadeClient", "#ServerNodeSpecifications", "JadeLocal,Jade" + Server.Instance.NodeName, JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniWriteValue("JadeClient", "##ServerNodeSpecifications", "HPSM,Jade" + Server.Instance.NodeName, JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniWriteValue("JadeClient", "###ServerNodeSpecifications", "TcpIp,127.0.0.1,"+PortJadServString, JadeServerIO.GetJadeServerIniPath);

			if (IniStatic.IniIsEmptyValue("JadeClient", "ServerNodeSpecifications", JadeServerIO.GetJadeServerIniPath))
			{
				if (isServerJade7)
				{
					IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "HPSM,Jade" + Server.Instance.NodeName, JadeServerIO.GetJadeServerIniPath);
				}
				else
				{
					IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "JadeLocal,Jade" + Server.Instance.NodeName, JadeServerIO.GetJadeServerIniPath);
				}
			}

			// An existing client spec keeps its transport, chosen by prefix ignoring case, but is
			// rewritten with the current node name or port; a value with any other prefix is left
			// untouched.
			string serverNodeSpecs = IniStatic.IniReadValue("JadeClient", "ServerNodeSpecifications", "", JadeServerIO.GetJadeServerIniPath);

			if (serverNodeSpecs.StartsWithI("HPSM"))
				IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "HPSM,Jade" + Server.Instance.NodeName, JadeServerIO.GetJadeServerIniPath);

			if (serverNodeSpecs.StartsWithI("JadeLocal"))
				IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "JadeLocal,Jade" + Server.Instance.NodeName, JadeServerIO.GetJadeServerIniPath);

			if (serverNodeSpecs.StartsWithI("TcpIp"))
				IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "TcpIp,127.0.0.1,"+PortJadServString, JadeServerIO.GetJadeServerIniPath);
			
			// With port 7000 the node name is "JadApp-7010" and the description is the node name
			// followed by "AppServer 7010".
			IniStatic.IniWriteValue("JadeAppServer", "NodeName", 
				string.Format("JadApp-{0}", ThinClientPort), JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniWriteValue("JadeAppServer", "NodeNameDescription", 
				string.Format("{0} AppServer {1}", Server.Instance.NodeName, ThinClientPort), JadeServerIO.GetJadeServerIniPath);
			IniStatic.IniDeleteValue("JadeAppServer", "NodeNameFriendly", JadeServerIO.GetJadeServerIniPath);

			IniStatic.IniWriteValue("JadeAppServer", "SSLSecurePort",  PortJadServ + 10, JadeServerIO.GetJadeServerIniPath);
		}

	}

	[Serializable]
	public class NetworkSpecification
	{
		public readonly NetworkType Type;
		public readonly bool Listener;
		public readonly string Address = string.Empty;
		public readonly bool Enabled = true;
		/// <summary>
		/// Port is the only writable field, so SaveSettings can update the TCPIP port in place.
		/// </summary>
		public string Port = string.Empty;
		public readonly string SharedMemoryName = string.Empty;
		public readonly string Interface = string.Empty;

		public NetworkSpecification(string networkSpecification, bool listener)
		{
			Listener = listener;

			var specParts = networkSpecification.Split(',');
			if (specParts.Length >= 1)
				Type = GetType(specParts[0]);

			switch (Type)
			{
				case NetworkType.TCPIP:
					if (specParts.Length >= 2)
					{
						if (listener)
						{
							Enabled = specParts[1].EqualsI("Enabled");
						}
						else
						{
							if (NetworkType.TCPIP == Type)
							{
								Address = specParts[1];
							}
						}
					}
					if (specParts.Length >= 3)
						/* Port */
						if (NetworkType.TCPIP == Type)
							Port = specParts[2];
					if (specParts.Length >= 4)
						Interface = specParts[3];
					break;
				case NetworkType.JadeLocal:
				case NetworkType.HPSM:
					// A listener reads Enabled and the shared-memory name from the second and
					// third fields; a non-listener reads the shared-memory name from the second.
					if (listener)
					{
						Enabled = specParts[1].EqualsI("Enabled");
						SharedMemoryName = specParts[2];
					}
					else
					{
						SharedMemoryName = specParts[1];
					}
					break;
			}
		}

		private static NetworkType GetType(string value)
		{
			if (value.EqualsI("TCPIP")) return NetworkType.TCPIP;
			if (value.EqualsI("JadeLocal")) return NetworkType.JadeLocal;
			if (value.EqualsI("HPSM")) return NetworkType.HPSM;
			return NetworkType.Unknown;
		}

		/// <summary>
		/// The first field is Type's enum name. A disabled TCPIP listener keeps an empty second
		/// field, as in "TCPIP,,7000". JadeLocal and HPSM ignore SharedMemoryName and write "Jade"
		/// plus nodeName instead.
		/// </summary>
		public string GetIniString(string nodeName)
		{
			switch (Type)
			{
				case NetworkType.TCPIP:
					if (Listener)
						return string.Format("{0},{1},{2}{3}", Type, Enabled ? "Enabled" : string.Empty, Port, 
							string.IsNullOrEmpty(Interface) == true ? string.Empty : "," + Interface );
					return string.Format("{0},{1},{2}{3}", Type, Address, Port,
							string.IsNullOrEmpty(Interface) == true ? string.Empty : "," + Interface);
				case NetworkType.JadeLocal:
				case NetworkType.HPSM:
					if (Listener)
						return string.Format("{0},{1},Jade{2}", Type, Enabled ? "Enabled" : string.Empty, nodeName);
					return string.Format("{0},Jade{1}", Type, nodeName);
				case NetworkType.Unknown:
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		
	}

	/// <summary>
	/// Equality and hash both use GetIniString with the entry's own SharedMemoryName, compared
	/// ignoring case and lowercased for the hash, so equal entries always hash alike.
	/// </summary>
	class NetworkSpecificationEqualityComparer : IEqualityComparer<NetworkSpecification>
	{
		public bool Equals(NetworkSpecification ns1, NetworkSpecification ns2)
		{
			if (ns2 == null && ns1 == null)
				return true;
			if (ns1 == null || ns2 == null)
				return false;
			if (ns1.GetIniString(ns1.SharedMemoryName).EqualsI(ns2.GetIniString(ns2.SharedMemoryName)))
				return true;
			else
				return false;
		}

		public int GetHashCode(NetworkSpecification ns)
		{
			return ns.GetIniString(ns.SharedMemoryName).ToLowerInvariant().GetHashCode();
		}
	}
}
