/*
 * Static helpers for the grid: fixed status colours, plus the app-server port scheme where server
 * i uses basePort + 10*i. That scheme is used to list, probe and count those ports.
 */
using System.Collections.Generic;
using System.Drawing;
using BrasaTec.Common.Network;
using System.IO;
using BrasaTec.Common.FileIO;

namespace BrasaTec
{
    public class Utils
    {
        #region Colours.
        public static readonly Color ColourErrorInstalled = Color.Red;
        public static readonly Color ColourInUse = Color.Magenta;
        public static readonly Color ColourNull = Color.Transparent;
        public static readonly Color ColourPortFree = Color.DeepSkyBlue;
        public static readonly Color ColourPortOkRunning = Color.Lime;
        public static readonly Color ColourPortConnectedRunning = Color.LightGreen;
        public static readonly Color ColorWindow = Color.FromKnownColor(KnownColor.Window);

        #endregion // Colours.


        /// <summary>
        /// Returns true only if every app-server port is listening. basePort + 10 is always probed,
        /// so appServers of 0 or less still returns that port's state.
        /// </summary>
        public static bool AppServerPortsListening(int basePort, int appServers)
        {
            // result is true when the port is not listening, which fails the whole check at once.
            var result = NetworkUtil.PortListening(basePort + 10) == false;

            if (result)
            {
                return false;
            }

            if (appServers <= 1)
            {
                return true;
            }

            for (var i = 2; i <= appServers; i += 1)
            {
                result = NetworkUtil.PortListening(basePort + (i * 10)) == false;

                if (result)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Connected uses a lighter green only for an SDS secondary; any other unlisted status
        /// falls back to the window colour.
        /// </summary>
        public static Color GetStatusColour(NetworkPortStatusEnum status, bool isSDSSecondary = false)
        {
            switch (status)
            {
                case NetworkPortStatusEnum.Free:
                    return ColourPortFree;
                case NetworkPortStatusEnum.Listening:
                    return ColourPortOkRunning;
                case NetworkPortStatusEnum.Connected:
                    return isSDSSecondary ? ColourPortConnectedRunning : ColourPortOkRunning;
                case NetworkPortStatusEnum.Used:
                    return ColourErrorInstalled;
            }
            return ColorWindow;
        }

        /// <summary>
        /// Takes a fresh TCP snapshot on each call. An appServers of 0 or less yields no ports and
        /// a count of 0.
        /// </summary>
        public static int GetThinClientConnectionCount(int dbPort, int appServers)
        {
            var appPorts = new List<int>();
            for (var i = 1; i <= appServers; i += 1)
            {
                appPorts.Add(dbPort + (i * 10));
            }

            var connectionCount = 0;
            var tcpTableRows = TcpTable.GetAllTCPConnections(true, true);
            foreach (var entry in tcpTableRows)
            {
                if (entry.State == PInvokeNetwork.MibTcpState.MibTcpStateEstablished)
                {
                    if (appPorts.Contains(entry.LocalPort)) connectionCount += 1;
                }
            }
            return connectionCount;
        }

        /// <summary>
        /// dbPort 6000 with appServers 3 gives "6010, 6020, 6030". Zero or negative gives "".
        /// </summary>
        public static string GetThinClientPorts(int dbPort, int appServers)
        {
            var result = "";
            if (appServers > 0)
            {
                result = $"{dbPort + 10}";
            }
            if (appServers <= 1)
            {
                return result;
            }

            for (var i = 2; i <= appServers; i += 1)
            {
                result += string.Format(", {0}", dbPort + (i * 10));
            }

            return result;
        }

        /// <summary>
        /// Checks for bin\jadrap.exe under the given install base.
        /// </summary>
        public static bool HasJadRap(string path)
        {
            var jadrapCheckPath = Path.Combine(path, "bin");
            return IoUtil.CheckExistsDirectory(jadrapCheckPath) && IoUtil.CheckExistsFile(Path.Combine(jadrapCheckPath, "jadrap.exe"));
        }
    }
}
