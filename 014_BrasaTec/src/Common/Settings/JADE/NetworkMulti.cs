/*
 * Reads the TCP/IP network settings of a JADE server from an INI file: the server port, the
 * interface part of the network specification and the number of app servers. Thin-client ports are
 * derived from these. LoadSettings picks the first TcpIp specification and feeds the values
 * through the string setters, whose range checks decide what is accepted.
 */
#region Using Directives


using BrasaTec.Common.DataProcessing;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

#endregion Using Directives

namespace BrasaTec.Common.Settings.JADE
{
    public class NetworkMulti : NotifyPropertyChangedBase
    {
        private static readonly NetworkMulti _instance;

        static NetworkMulti()
        {
            _instance = new NetworkMulti();
        }

        private readonly string _jadeIniPath = "";

        /// <summary>
        /// Leaves the path empty and loads nothing, so Instance keeps port 0, zero app servers and
        /// a null interface until LoadSettings runs.
        /// </summary>
        private NetworkMulti()
        {
        }

        public static NetworkMulti Instance
        {
            get { return _instance; }
        }

        public string JadservInterface { get; private set; }

        public NetworkMulti(string jadeIniPath)
        {
            _jadeIniPath = jadeIniPath;

            LoadSettings();
        }

        public int PortJadServ { get; private set; }

        public string PortJadServString
        {
            get { return string.Format("{0}", PortJadServ); }
            set
            {
                // CheckPropertyChanged compares the current text through this local, and the port
                // is then parsed from the same local. Numbers outside 1000 to 65500 are dropped
                // silently, with no event.
                var oldValue = PortJadServString;
                if (!CheckPropertyChanged("PortJadServString", ref oldValue, ref value))
                    return;
                int p = oldValue.ToInt();
                if (p < 1000 || 65500 < p)
                    return;
                PortJadServ = p;
                RaiseEventPropertyChanged("PortJadServString");
            }
        }

        public int AppServers { get; private set; }

        public string AppServersString
        {
            get { return string.Format("{0}", AppServers); }
            set
            {
                // Works like the port setter. Only counts from 1 to 20 are accepted; anything else
                // leaves AppServers unchanged.
                var oldValue = AppServersString;
                if (!CheckPropertyChanged("AppServersString", ref oldValue, ref value))
                    return;
                int a = oldValue.ToInt();
                if (a <= 0 || 20 < a)
                    return;
                AppServers = a;
                RaiseEventPropertyChanged("AppServersString");
            }
        }

        /// <summary>
        /// Ports step by 10 from the server port, one per app server. Port 6000 with 3 app servers
        /// gives "6010, 6020, 6030", and 0 or 1 app server gives only the first port.
        /// </summary>
        public string ThinClientPorts
        {
            get
            {
                string text = string.Format("{0}", PortJadServ + 10);

                if (1 >= AppServers)
                    return text;

                for (int i = 2; i <= AppServers; i++)
                {
                    text += string.Format(", {0}", PortJadServ + i * 10);
                }

                return text;
            }
        }

        public int ThinClientPort
        {
            get { return PortJadServ + 10; }
        }

        private int _sds;

        public int SDSPort
        {
            get { return _sds; }
            set
            {
                if (!CheckPropertyChanged("SDSPort", ref _sds, ref value))
                    return;
                RaiseEventPropertyChanged("SDSPort");
            }
        }

        public void LoadSettings()
        {
            // Starts at 1, so specification 1 is used when none of the nine begins with TcpIp.
            int sectionNumber = 1;
            string jadMultiText;

            //find correct settings (see TCP/IP)
            for (int s = 1; s <= 9; s++)
            {
                if (IniStatic.IniReadValue("JadeServer", string.Format("NetworkSpecification{0}", s), "", _jadeIniPath).StartsWithI("TcpIp"))
                {
                    sectionNumber = s;
                    break;
                }
            }

            // The default string applies only when the chosen key is missing. Passing through the
            // string setters enforces the port and count ranges. IntMinimum(1) lifts the count to
            // at least 1, but the setter still rejects values above 20.
            jadMultiText = IniStatic.IniReadValue("JadeServer", string.Format("NetworkSpecification{0}", sectionNumber), "TcpIp,Enabled,6000", _jadeIniPath);
            PortJadServString = string.Format("{0}", jadMultiText.ConvertNetworkStringToPort(0));
            JadservInterface = jadMultiText.ConvertNetworkStringExtra();

            AppServersString = string.Format("{0}", IniStatic.IniReadValue("JadeServer", "NoAppServer", 1, _jadeIniPath).IntMinimum(1));
        }
    }
}
