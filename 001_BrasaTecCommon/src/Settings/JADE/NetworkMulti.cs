/*
 * Holds the JADE server's TCP port and application-server count, read from an INI file given at
 * construction, and derives the thin-client ports from them. The path constructor stores the path
 * and calls LoadSettings. LoadSettings pushes the INI text through the string setters, so their
 * range checks also apply to loaded values. Each app server's port sits ten above the previous
 * one, starting ten above the server port.
 */
using JetBrains.Annotations;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public class NetworkMulti : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built by the parameterless constructor, so it has an empty INI path and never loads
        /// settings.
        /// </summary>
        internal static readonly NetworkMulti _instance;

        static NetworkMulti()
        {
            _instance = new NetworkMulti();
        }

        internal readonly string _jadeIniPath = "";
        internal int _sds;

        public string JadservInterface { get; internal set; } = string.Empty;

        internal NetworkMulti()
        {
        }

        public static NetworkMulti Instance => _instance;

        public NetworkMulti(string jadeIniPath)
        {
            _jadeIniPath = jadeIniPath;
            LoadSettings();
        }

        public int PortJadServ { get; internal set; }

        [UsedImplicitly]
        public string PortJadServString
        {
            get => $"{PortJadServ}";
            set
            {
                var oldValueString = PortJadServString;
                // The number is parsed from oldValueString, which CheckPropertyChanged receives by
                // ref. Values under 1000 or over 65500 are dropped without changing PortJadServ.
                if (CheckPropertyChanged("PortJadServString", ref oldValueString, ref value))
                {
                    var newInt = oldValueString.ToInt();
                    if ((newInt < 1000) || (newInt > 65500))
                        return;
                    PortJadServ = newInt;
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
                    var newInt = oldValueString.ToInt();
                    // Counts outside 1 to 20 are dropped, and AppServers keeps its previous value.
                    if ((newInt <= 0) || (newInt > 20))
                        return;
                    AppServers = newInt;
                    RaiseEventPropertyChanged("AppServersString");
                }
            }
        }

        [UsedImplicitly]
        public string ThinClientPorts
        {
            get
            {
                // App server i listens on PortJadServ + 10*i. For port 6000 and three servers this
                // yields "6010, 6020, 6030".
                var stringBuilder = $"{PortJadServ + 10}";
                if (AppServers <= 1)
                    return stringBuilder;
                for (var i = 2; i <= AppServers; i++)
                    stringBuilder += $", {PortJadServ + (i * 10)}";
                return stringBuilder;
            }
        }

        public int ThinClientPort => PortJadServ + 10;

        public int SDSPort
        {
            get => _sds;
            set
            {
                if (CheckPropertyChanged("SDSPort", ref _sds, ref value))
                    RaiseEventPropertyChanged("SDSPort");
            }
        }

        public void LoadSettings()
        {
            var tcpIpSpecIdx = 1;
            // Finds the first of NetworkSpecification1 to 9 that starts with TcpIp. If none does,
            // index 1 is read, with TcpIp,Enabled,6000 as its default.
            for (var i = 1; i <= 9; i++)
            {
                if (IniStatic.IniReadValue("JadeServer", $"NetworkSpecification{i}", "", _jadeIniPath).StartsWithI("TcpIp"))
                {
                    tcpIpSpecIdx = i;
                    break;
                }
            }
            var specTemp = IniStatic.IniReadValue("JadeServer", $"NetworkSpecification{tcpIpSpecIdx}", "TcpIp,Enabled,6000", _jadeIniPath);
            PortJadServString = $"{specTemp.ConvertNetworkStringToPort()}";
            JadservInterface = specTemp.ConvertNetworkStringExtra();

            // The stored count passes through IntMinimum(1) and then the setter's 1 to 20 check.
            AppServersString = $"{IniStatic.IniReadValue<int>("JadeServer", "NoAppServer", 1, _jadeIniPath).IntMinimum(1)}";
        }
    }
}
