/*
 * Keeps the listener entries NetworkSpecification1 to 9 of the JADE server INI file in a list of
 * NetworkSpecification objects, and writes them back along with the matching client and app-server
 * keys. Construction loads the entries and adds any missing kinds: a TCP/IP entry on port 7000, a
 * JadeLocal entry, and an HPSM entry when JadeVersionUtil.IsJade7PlusServer is true. It then saves
 * and reloads. Next it removes duplicate entries, deletes the surplus numbered keys and saves
 * again. Every load copies the first TCP/IP port into PortJadServString, and SaveSettings derives
 * the client, app-server and SSL port keys from that port and the node name.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.JadeServer;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public class NetworkServer : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Created in the static constructor, so the first use of the type already reads, and may
        /// rewrite, the server INI file.
        /// </summary>
        internal static readonly NetworkServer _instance;
        internal int _sds;

        static NetworkServer()
        {
            _instance = new NetworkServer();
        }

        public static NetworkServer Instance => _instance;

        /// <summary>
        /// Replaced wholesale by each LoadNetworkSpecifications call, so references taken before a
        /// save and reload go stale.
        /// </summary>
        internal List<NetworkSpecification> _networkSpecifications = new List<NetworkSpecification>();

        /// <summary>
        /// Building an instance reads and may rewrite the server INI file, so the order below
        /// matters: load, fill missing kinds, save, reload, prune, save, reload.
        /// </summary>
        public NetworkServer()
        {
            LoadNetworkSpecifications();
            var showHPSM = JadeVersionUtil.IsJade7PlusServer;
            var hasTcp = false;
            var hasLocal = false;
            var hasHPSM = false;
            foreach (var t in _networkSpecifications)
            {
                switch (t.Type)
                {
                    case NetworkType.TCPIP:
                        hasTcp = true;
                        break;

                    case NetworkType.JadeLocal:
                        hasLocal = true;
                        break;

                    case NetworkType.HPSM:
                        hasHPSM = true;
                        break;
                }
            }
            if (!hasTcp)
            {
                var newNetworkSpecification = new NetworkSpecification($"TCPIP,Enabled,7000", true);
                _networkSpecifications.Add(newNetworkSpecification);
            }
            if (!hasLocal)
            {
                var newNetworkSpecification = new NetworkSpecification($"JadeLocal,Enabled,Jade{Server.Instance.NodeName}", true);
                _networkSpecifications.Add(newNetworkSpecification);
            }
            if (showHPSM && !hasHPSM)
            {
                var newNetworkSpecification = new NetworkSpecification($"HPSM,Enabled,Jade{Server.Instance.NodeName}", true);
                _networkSpecifications.Add(newNetworkSpecification);
            }
            // Saves whenever a kind was added or HPSM is shown. Because !hasHPSM alone is enough,
            // a file without HPSM is rewritten even when HPSM is not shown.
            if (((!hasTcp || !hasLocal) || (!hasHPSM)) || showHPSM)
            {
                SaveSettings();
                LoadNetworkSpecifications();
            }

            // Duplicates are specs whose rebuilt INI strings match ignoring case, e.g. two
            // TCPIP,Enabled,7000 lines. Distinct keeps the first of each.
            var networkSpecificationsPruned = _networkSpecifications.Distinct(new NetworkSpecificationEqualityComparer());
            var specificationsPruned = networkSpecificationsPruned as IList<NetworkSpecification> ?? networkSpecificationsPruned.ToList();
            if (specificationsPruned.Count < _networkSpecifications.Count)
            {
                var specCount = _networkSpecifications.Count;
                // SaveSettings renumbers from 1, so only the keys above the pruned count are
                // removed: four entries pruned to three deletes NetworkSpecification4.
                for (var i = specificationsPruned.Count + 1; i <= specCount; i++)
                {
                    var networkSpecValue = $"NetworkSpecification{i}";
                    IniStatic.IniDeleteValue("JadeServer", networkSpecValue, JadeServerIO.GetJadeServerIniPath);
                }
                _networkSpecifications = specificationsPruned.ToList();
                SaveSettings();
                LoadNetworkSpecifications();
            }


            // Read only here, not in LoadNetworkSpecifications. Unlike in NetworkMulti, the setter
            // does no range check.
            AppServersString = $"{IniStatic.IniReadValue<int>("JadeServer", "NoAppServer", 1, JadeServerIO.GetJadeServerIniPath).IntMinimum(1)}";
        }

        /// <summary>
        /// Empty or missing keys are skipped, so gaps in the numbering close up in the list.
        /// </summary>
        internal void LoadNetworkSpecifications()
        {
            _networkSpecifications = new List<NetworkSpecification>();
            for (var i = 1; i <= 9; i++)
            {
                var networkSpecValue = $"NetworkSpecification{i}";
                var temp = IniStatic.IniReadValue("JadeServer", networkSpecValue, string.Empty, JadeServerIO.GetJadeServerIniPath);
                if (!string.IsNullOrEmpty(temp))
                {
                    var newNetworkSpecification = new NetworkSpecification(temp, true);
                    _networkSpecifications.Add(newNetworkSpecification);
                }
            }
            var retTcp = GetTcpSpec();
            // Without a TCP/IP entry the port keeps its previous value.
            if (retTcp != null)
                PortJadServString = retTcp.Port;
        }

        /// <summary>
        /// Same reading loop as LoadNetworkSpecifications, but for any INI path and without
        /// touching instance state.
        /// </summary>
        public static List<NetworkSpecification> GetNetworkDetails(string path)
        {
            var networkSpecifications = new List<NetworkSpecification>();
            for (var i = 1; i <= 9; i++)
            {
                var networkSpecValue = $"NetworkSpecification{i}";
                var temp = IniStatic.IniReadValue("JadeServer", networkSpecValue, string.Empty, path);
                if (!string.IsNullOrEmpty(temp))
                {
                    var newNetworkSpecification = new NetworkSpecification(temp, true);
                    networkSpecifications.Add(newNetworkSpecification);
                }
            }
            return networkSpecifications;
        }

        internal static string GetTcpBasePort(List<NetworkSpecification> specs)
        {
            // Returns an empty string when no TCP/IP entry exists.
            var retTcp = "";
            var networkSpecificationTcp = GetTcpSpecifications(specs);
            if (networkSpecificationTcp != null)
                retTcp = networkSpecificationTcp.Port;
            return retTcp;
        }

        internal static NetworkSpecification GetTcpSpecifications(IEnumerable<NetworkSpecification> specs)
        {
            return specs.FirstOrDefault(spec => spec.Type == NetworkType.TCPIP);
        }

        public int PortAppServer1 => PortJadServ + 10;

        public int PortJadServ { get; internal set; }

        [UsedImplicitly]
        public string PortJadServString
        {
            get => $"{PortJadServ}";
            set
            {
                var oldValueString = PortJadServString;
                if (CheckPropertyChanged("PortJadServString", ref oldValueString, ref value))
                {
                    // Parsed from oldValueString after CheckPropertyChanged receives it by ref.
                    // There is no range check here; SaveSettings applies one before copying the
                    // port to the TCP entry.
                    PortJadServ = oldValueString.ToInt();
                    RaiseEventPropertyChanged("PortJadServString");
                }
            }
        }

        public int AppServers { get; internal set; }

        [UsedImplicitly]
        public string AppServersString
        {
            get => $"{AppServers}";
            set
            {
                var oldValueString = AppServersString;
                if (CheckPropertyChanged("AppServersString", ref oldValueString, ref value))
                {
                    AppServers = oldValueString.ToInt();
                    RaiseEventPropertyChanged("AppServersString");
                }
            }
        }

        [UsedImplicitly]
        public string ThinClientPorts
        {
            get
            {
                // For 7000 and two app servers this yields "7010, 7020".
                var stringBuilder = $"{PortJadServ + 10}";
                if (AppServers <= 1)
                    return stringBuilder;
                for (var i = 2; i <= AppServers; i++)
                    stringBuilder += ", " + $"{PortJadServ + (i * 10)}";
                return stringBuilder;
            }
        }

        public int ThinClientPort => PortJadServ + 10;

        public NetworkSpecification GetTcpSpec()
        {
            return _networkSpecifications.FirstOrDefault(spec => spec.Type == NetworkType.TCPIP);
        }

        public void SaveSettings()
        {
            // The port is copied to the TCP entry only if it parses and lies between 1 and 65335.
            var networkSpecificationTcp = GetTcpSpec();
            if (networkSpecificationTcp != null)
                if (int.TryParse(PortJadServString, out var portJadServNew))
                    if ((portJadServNew > 0) && (portJadServNew < 65336))
                        networkSpecificationTcp.Port = PortJadServString;
            var showHPSM = JadeVersionUtil.IsJade7PlusServer;
            // Only TCPIP, JadeLocal and (when shown) HPSM entries are written, numbered
            // consecutively from 1. Unknown types and hidden HPSM entries are therefore skipped,
            // and any keys above the written count keep their old content.
            var j = 1;
            foreach (var networkSpecification in _networkSpecifications)
            {
                if (networkSpecification.Type == NetworkType.TCPIP ||
                    networkSpecification.Type == NetworkType.JadeLocal || (showHPSM && networkSpecification.Type == NetworkType.HPSM))
                    IniStatic.IniWriteValue("JadeServer", $"NetworkSpecification{j++}",
                        networkSpecification.GetIniString(Server.Instance.NodeName), JadeServerIO.GetJadeServerIniPath);
            }
            // The #, ## and ### keys store the JadeLocal, HPSM and TCP/IP client specs alongside
            // the active key.
            IniStatic.IniWriteValue("JadeClient", "#ServerNodeSpecifications", $"JadeLocal,Jade{Server.Instance.NodeName}", JadeServerIO.GetJadeServerIniPath);
            IniStatic.IniWriteValue("JadeClient", "##ServerNodeSpecifications", $"HPSM,Jade{Server.Instance.NodeName}", JadeServerIO.GetJadeServerIniPath);
            IniStatic.IniWriteValue("JadeClient", "###ServerNodeSpecifications", "TcpIp,127.0.0.1," + PortJadServString, JadeServerIO.GetJadeServerIniPath);
            // An empty active key gets HPSM when shown, otherwise JadeLocal.
            if (IniStatic.IniIsEmptyValue("JadeClient", "ServerNodeSpecifications", JadeServerIO.GetJadeServerIniPath))
            {
                if (showHPSM)
                    IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", $"HPSM,Jade{Server.Instance.NodeName}", JadeServerIO.GetJadeServerIniPath);
                else
                    IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", $"JadeLocal,Jade{Server.Instance.NodeName}", JadeServerIO.GetJadeServerIniPath);
            }
            // Whatever transport the active key names, it is rewritten with the current node name
            // or TCP port so it stays in step with the listener entries.
            var serverNodeSpecifications = IniStatic.IniReadValue("JadeClient", "ServerNodeSpecifications", "", JadeServerIO.GetJadeServerIniPath);
            if (serverNodeSpecifications.StartsWithI("HPSM"))
                IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", $"HPSM,Jade{Server.Instance.NodeName}", JadeServerIO.GetJadeServerIniPath);
            if (serverNodeSpecifications.StartsWithI("JadeLocal"))
                IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", $"JadeLocal,Jade{Server.Instance.NodeName}", JadeServerIO.GetJadeServerIniPath);
            if (serverNodeSpecifications.StartsWithI("TcpIp"))
                IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", "TcpIp,127.0.0.1," + PortJadServString, JadeServerIO.GetJadeServerIniPath);
            // The app-server node name and SSL port follow the first thin-client port: a JadServ
            // port of 7000 gives JadApp-7010 and SSLSecurePort 7010.
            IniStatic.IniWriteValue("JadeAppServer", "NodeName", $"JadApp-{ThinClientPort}", JadeServerIO.GetJadeServerIniPath);
            IniStatic.IniWriteValue("JadeAppServer", "NodeNameDescription", $"{Server.Instance.NodeName} AppServer {ThinClientPort}",
                JadeServerIO.GetJadeServerIniPath);
            IniStatic.IniDeleteValue("JadeAppServer", "NodeNameFriendly", JadeServerIO.GetJadeServerIniPath);
            IniStatic.IniWriteValue("JadeAppServer", "SSLSecurePort", PortJadServ + 10, JadeServerIO.GetJadeServerIniPath);
        }
    }
}
