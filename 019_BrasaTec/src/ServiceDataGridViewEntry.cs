/*
 * Holds one grid row describing a JADE server install, either a Windows service or a plain
 * directory, and raises change notifications through SetField. Both constructors and both
 * UpdateValues overloads end in UpdateValues(ServiceControllerXValues), which sets GUID, Path and
 * the service fields and then calls LoadDetails. LoadDetails reads the ini files and the jade.exe
 * version. When reloadAll is true, it also loads network and SDS settings and refreshes the
 * connection counts. Those counts scan DataInstance.Instance.tcpTable, which these methods read
 * but never fill, so it must be current before a refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Network;
using BrasaTec.Common.Service;
using BrasaTec.Common.Settings.JADE;
using BrasaTec.Common.UI;
using BrasaTec.Common.Extension;

namespace BrasaTec
{
    /// <summary>
    /// Data grid values.
    /// </summary>
    [Serializable]
    public class ServiceDataGridViewEntry : NotifyPropertyChangedBase
    {
        #region Fields

        #region Private instance values

        /// <summary>
        /// Set by UpdateValues from a directory check on Path. It gates LoadDetails,
        /// RefreshSDSCount and RefreshThinClientsCount.
        /// </summary>
        private bool pathExistsValue;
        private bool binPathExistsValue;
        /// <summary>
        /// These four paths are derived from Path in LoadDetails and stay null until it first runs.
        /// </summary>
        private string jadeIniPath;
        private string setupIniPath;
        private string jadeExePath;
        private string jadservExePath;
        private string guidValue;
        private string serviceNameValue = "";
        private string serviceStatusValue = "";
        private string startTypeValue = "";
        private string serviceUserValue = "";
        private string pathValue = "";
        private string dbPortValue = "";
        private string appServersValue = "";
        private string tlsValue = "";
        private string appPortsValue = "";
        private string jadeVersionValue = "";
        private string appVersionValue = "";
        private string thinClientsValue = "";
        private string sdsValue = "";
        /// <summary>
        /// For a service this is the binary path the service reports; otherwise it is Path plus
        /// "bin".
        /// </summary>
        private string binPathValue = "";

        // Resolved remote address for this client, if any (used for SDSSecondary)
        private List<IPAddress> sdsRemoteAddresses = new List<IPAddress>();

        #endregion // Private instance values

        #region Public instance values

        /// <summary>
        /// Chooses the branch in every update: services take name, status and start type from the
        /// service record, while directory rows read their name from the ini file.
        /// </summary>
        public bool IsService;
        /// <summary>
        /// Both SDS role flags are only reassigned when LoadDetails runs with reloadAll.
        /// </summary>
        public bool IsSDSPrimary;
        public bool IsSDSSecondary;

        /// <summary>
        /// Created lazily from the first jade ini path found and never recreated, so a later change
        /// of Path still loads settings from the old file.
        /// </summary>
        public SDS SdsSettings;
        public NetworkMulti NetworkSettings;

        /// <summary>
        /// Filled from NetworkSettings on a full reload; zero means unknown and disables the thin
        /// client count.
        /// </summary>
        private int portJadServ;
        private int appServers;
        /// <summary>
        /// Reset to -1 at the start of each RefreshSDSCount and set only on an SDS primary.
        /// </summary>
        private int portSdsOwningPid;
        /// <summary>
        /// Holds the node's own SDS port on a primary and the primary's port on a secondary; zero
        /// disables the SDS count.
        /// </summary>
        private int portSdsPrimary;
        private int portSdsConnections;

        #endregion // Public instance values

        #endregion // Fields

        #region Properties

        public string ServiceName
        {
            get { return serviceNameValue; }
            set { SetField(ref serviceNameValue, value); }
        }

        public string ServiceStatus
        {
            get { return serviceStatusValue; }
            set { SetField(ref serviceStatusValue, value); }
        }

        public string DBPort
        {
            get { return dbPortValue; }
            set { SetField(ref dbPortValue, value); }
        }
        public string AppPorts
        {
            get { return appPortsValue; }
            set { SetField(ref appPortsValue, value); }
        }
        public string ThinClients
        {
            get { return thinClientsValue; }
            set { SetField(ref thinClientsValue, value); }
        }
        public string SDS
        {
            get { return sdsValue; }
            set { SetField(ref sdsValue, value); }
        }
        public string TLS
        {
            get { return tlsValue; }
            set { SetField(ref tlsValue, value); }
        }
        public string AppServers
        {
            get { return appServersValue; }
            set { SetField(ref appServersValue, value); }
        }
        public string JADEVersion
        {
            get { return jadeVersionValue; }
            set { SetField(ref jadeVersionValue, value); }
        }
        public string AppVersion
        {
            get { return appVersionValue; }
            set { SetField(ref appVersionValue, value); }
        }

        /// <summary>
        /// Holds display text, with AutomaticDelayed shown as "Automatic (Delayed Start)".
        /// UpdateValues(ServiceDataGridViewEntry) parses this text back.
        /// </summary>
        public string StartType
        {
            get { return startTypeValue; }
            set { SetField(ref startTypeValue, value); }
        }
        public string ServiceUser
        {
            get { return serviceUserValue; }
            set { SetField(ref serviceUserValue, value); }
        }

        public string Path
        {
            get { return pathValue; }
            set { SetField(ref pathValue, value); }
        }

        public bool PathExists
        {
            get { return pathExistsValue; }
            set { SetField(ref pathExistsValue, value); }
        }

        public string GUID
        {
            get { return guidValue; }
            set { SetField(ref guidValue, value); }
        }

        #endregion

        #region Class constructors and methods

        /// <summary>
        /// Default empty constructure.
        /// </summary>
        public ServiceDataGridViewEntry()
        { }

        /// <summary>
        /// Constructor for non-service.
        /// </summary>
        /// <param name="basePath"></param>
        public ServiceDataGridViewEntry(string basePath)
        {
            // Each call makes a fresh GUID, so two rows built for the same directory get different
            // GUIDs.
            IsService = false;

            var entry = new ServiceControllerXValues
            {
                GUID = Guid.NewGuid().ToString(),
                Path = basePath,
            };

            UpdateValues(entry, true);
        }

        /// <summary>
        /// Constructor for service.
        /// </summary>
        /// <param name="current"></param>
        public ServiceDataGridViewEntry(ServiceControllerXValues current)
        {
            // Runs a full load, including network, SDS and TCP counts.
            IsService = true;

            UpdateValues(current, true);
        }

        /// <summary>
        /// Checks Path\bin\jadserv.exe directly rather than using jadservExePath, so it works
        /// before LoadDetails has run.
        /// </summary>
        public bool BinsExist()
        {
            var directoryExists = IoUtil.CheckExistsDirectory(this.Path);
            var fileExists = IoUtil.CheckExistsFile(System.IO.Path.Combine(System.IO.Path.Combine(this.Path, "bin"), "jadserv.exe"));

            return directoryExists && fileExists;
        }

        /// <summary>
        /// Update values to the same as current.
        /// </summary>
        /// <param name="current">Corresponding current (but without details) values.</param>
        public void UpdateValues(ServiceDataGridViewEntry current, bool reloadAll = false)
        {
            // Rebuilds a ServiceControllerXValues from another row's display strings so that the
            // other overload does all the work.
            var entry = new ServiceControllerXValues
            {
                GUID = current.GUID,
                ServiceName = current.ServiceName,
            };

            // Each check is an independent if. Text that matches none of them leaves
            // entry.StartType as the initializer left it.
            if (IsService)
            {
                if (current.StartType.EqualsI("Automatic (Delayed Start)"))
                {
                    entry.StartType = ServiceStartModeX.AutomaticDelayed;
                }
                if (current.StartType.EqualsI(ServiceStartModeX.Automatic.ToString()))
                {
                    entry.StartType = ServiceStartModeX.Automatic;
                }
                if (current.StartType.EqualsI(ServiceStartModeX.Disabled.ToString()))
                {
                    entry.StartType = ServiceStartModeX.Disabled;
                }
                if (current.StartType.EqualsI(ServiceStartModeX.Manual.ToString()))
                {
                    entry.StartType = ServiceStartModeX.Manual;
                }
                if (current.StartType.EqualsI(ServiceStartModeX.Unknown.ToString()))
                {
                    entry.StartType = ServiceStartModeX.Unknown;
                }
                // The other overload strips two directory levels from a service's path, so passing
                // the jade.exe path under bin gives back the install base.
                entry.Path = current.jadeExePath;
            }
            else
            {
                entry.Path = current.Path;
            }

            // The status is saved first because the next call overwrites ServiceStatus from
            // entry.Status, which is never set here. Restoring it keeps the copied text.
            var serviceStatus = current.ServiceStatus;
            UpdateValues(entry, reloadAll);
            if (IsService) ServiceStatus = serviceStatus;
        }

        /// <summary>
        /// Update values to the same as current.
        /// </summary>
        /// <param name="current">Corresponding current values.</param>
        public void UpdateValues(ServiceControllerXValues current, bool reloadAll = false)
        {
            // GUID is copied for both services and directories, so rows stay matched across
            // updates.
            GUID = current.GUID;

            if (IsService)
            {
                ServiceName = current.ServiceName;
                ServiceStatus = ServiceUtil.GetServiceStatusString(current.Status);
                // Uses the same label that UpdateValues(ServiceDataGridViewEntry) tests for
                // AutomaticDelayed; other modes use the enum name.
                StartType = current.StartType == ServiceStartModeX.AutomaticDelayed ? "Automatic (Delayed Start)" : current.StartType.ToString();

                // Set path from binary path.
                var parentPath = IoUtil.GetParentDirectory(IoUtil.GetParentDirectory(current.Path));
                // All ini and exe paths in LoadDetails are derived from this value.
                Path = parentPath;

                binPathValue = current.Path;
            }
            else
            {
                Path = current.Path;

                // Directory rows assume a fixed bin subfolder under the base.
                binPathValue = System.IO.Path.Combine(Path, "bin");
            }

            // Recomputed on every update, so a removed install stops loading details.
            PathExists = IoUtil.CheckExistsDirectory(Path);

            LoadDetails(reloadAll);
        }

        /// <summary>
        /// Load detailed sections of the form.
        /// </summary>
        public void LoadDetails(bool reloadAll = false)
        {
            // Only services have a logon account; directory rows keep their previous ServiceUser.
            if (IsService) ServiceUser = ServiceUtil.GetServiceStartName(ServiceName);

            // The paths are recomputed before the existence checks, so GetJadServPath has a value
            // even for a missing install.
            jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(Path);
            setupIniPath = JadeServerIO.GetJadeServerSetupIniPathFromBase(Path);
            jadeExePath = JadeServerIO.GetJadeServerBinChildPathFromBase(Path, "jade.exe");
            jadservExePath = JadeServerIO.GetJadeServerBinChildPathFromBase(Path, "jadserv.exe");

            // Returning early here keeps the previous AppVersion, JADEVersion, TLS and counts
            // instead of clearing them.
            if (!PathExists) return;

            if (!IoUtil.CheckExistsFile(jadeIniPath)) return;

            if (IoUtil.CheckExistsFile(jadeIniPath))
            {
                if (NetworkSettings == null) NetworkSettings = new NetworkMulti(jadeIniPath);
                if (SdsSettings == null) SdsSettings = new SDS(jadeIniPath);
            }

            // Network and SDS settings are reread from disk only on a full reload; otherwise the
            // cached ports are kept.
            if (reloadAll)
            {
                // Network settings.
                NetworkSettings?.LoadSettings();
                portJadServ = NetworkSettings?.PortJadServ ?? 0;
                appServers = NetworkSettings?.AppServers ?? 0;
                DBPort = portJadServ.ToString();
                AppServers = appServers.ToString();
                // With portJadServ 6000 and appServers 2, this shows "6010, 6020".
                AppPorts = Utils.GetThinClientPorts(portJadServ, appServers);

                // SDS settings.
                SdsSettings?.LoadSettings();
                IsSDSPrimary = SdsSettings?.IsSDSPrimary() ?? false;
                IsSDSSecondary = SdsSettings?.IsSDSSecondary() ?? false;
                // A primary counts connections on its own port, while a secondary counts outgoing
                // connections to the primary's port.
                if (IsSDSPrimary)
                {
                    portSdsPrimary = SdsSettings?.GetMyPort(true, false) ?? 0;
                }
                else if (IsSDSSecondary)
                {
                    portSdsPrimary = SdsSettings?.GetPrimaryPort(false, true) ?? 0;
                }
                else
                {
                    portSdsPrimary = 0;
                }

                if (IsSDSSecondary)
                {
                    // Cleared first so that addresses from an earlier load never match. Any
                    // failure below leaves the list empty, giving a secondary count of 0.
                    sdsRemoteAddresses.Clear();
                    try
                    {
                        var connectionParam = SdsSettings?.GetPrimaryConnectionParam();
                        if (connectionParam != null)
                        {
                            var address = connectionParam.ServerNodeSpecifications.Address;
                            IPAddress ipAddress;
                            // A literal IP is used as is; a host name is resolved together with
                            // its aliases.
                            if (IPAddress.TryParse(address, out ipAddress))
                            {
                                sdsRemoteAddresses.Add(ipAddress);
                            }
                            else
                            {
                                var ipAddresses = GetIpAddresses(address);
                                if (ipAddresses?.Count > 0)
                                {
                                    sdsRemoteAddresses.AddRange(ipAddresses);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // App Version.
            var appVersion = "";
            // AppVersion becomes empty when the setup ini is missing.
            if (IoUtil.CheckExistsFile(setupIniPath))
            {
                appVersion = IniStatic.IniReadValue("SETUP", "Version", "", setupIniPath);
            }
            AppVersion = appVersion;

            // JADE Version.
            var jadeVersion = "";
            if (IoUtil.CheckExistsFile(jadeExePath))
            {
                var versionInfo = IoUtil.GetExeVersion(jadeExePath);
                if (versionInfo != null)
                {
                    // The build part is padded to two digits: major 22, minor 0, build 1 gives
                    // "22.0.01".
                    jadeVersion = $"{versionInfo.FileMajorPart}.{versionInfo.FileMinorPart}.{versionInfo.FileBuildPart.ToStringI().PadLeft(2, '0')}";
                }
            }
            JADEVersion = jadeVersion;

            // Service name.
            if (!IsService) ServiceName = IniStatic.IniReadValue("JadeServer", "NodeName", "", jadeIniPath);

            // TLS.
            TLS = IniStatic.IniReadValue("JadeAppServer", "RPCEncryptionEnabled", false, jadeIniPath).ToString();

            // Run last because both methods rely on the ports and SDS flags set in the first
            // reloadAll block.
            if (reloadAll)
            {
                RefreshThinClientsCount();
                RefreshSDSCount();
            }
        }

        /// <summary>
        /// Resolves a host through DefaultClient and then each alias recursively. Depths 1 to 3
        /// resolve and depth 4 returns empty, which stops alias loops. A failure at any level
        /// contributes nothing, and duplicates are not removed.
        /// </summary>
        private List<IPAddress> GetIpAddresses(string address, int depth = 1)
        {
            var ipAddresses = new List<IPAddress>();
            if (depth >= 4) return ipAddresses;
            try
            {
                var result = DataInstance.Instance.DefaultClient.GetHostEntry(address);
                if (result != null)
                {
                    ipAddresses.AddRange(result.AddressList);
                    if (result.Aliases?.Length > 0)
                    {
                        foreach (var alias in result.Aliases)
                        {
                            var ipResults = GetIpAddresses(alias, depth + 1);
                            if (ipResults?.Count > 0)
                            {
                                ipAddresses.AddRange(ipResults);
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
            return ipAddresses;
        }

        /// <summary>
        /// Empty until LoadDetails has computed the path.
        /// </summary>
        public string GetJadServPath()
        {
            return jadservExePath ?? string.Empty;
        }

        public int GetSDSPrimaryPort()
        {
            return portSdsPrimary;
        }
        /// <summary>
        /// Holds the count from the last RefreshSDSCount.
        /// </summary>
        public int GetSDSPortConnections()
        {
            return portSdsConnections;
        }


        /// <summary>
        /// Counts established TCP rows that belong to this node's SDS link and shows them with a
        /// role letter.
        /// </summary>
        public void RefreshSDSCount()
        {
            portSdsOwningPid = -1;
            // A missing install, an unknown port or no SDS role clears the column.
            if (!PathExists || portSdsPrimary <= 0 || (!IsSDSPrimary && !IsSDSSecondary))
            {
                SDS = "";
                return;
            }
            var connections = 0;
            foreach (var entry in DataInstance.Instance.tcpTable)
            {
                // The owning PID is taken from any row on the port, whatever its state. When
                // several rows match, the last one wins.
                if (IsSDSPrimary && entry.LocalPort == portSdsPrimary)
                {
                    portSdsOwningPid = entry.OwningPid;
                }
                if (entry.State == PInvokeNetwork.MibTcpState.MibTcpStateEstablished)
                {
                    if (IsSDSPrimary && entry.LocalPort == portSdsPrimary)
                    {
                        connections++;
                    }
                    // A secondary's connection counts only when both the remote port and one of
                    // the resolved primary addresses match.
                    if (IsSDSSecondary && entry.RemotePort == portSdsPrimary && sdsRemoteAddresses.Any(ipAddress => Equals(entry.RemoteAddress, ipAddress)))
                    {
                        connections++;
                    }
                }
            }
            portSdsConnections = connections;
            if (IsSDSPrimary)
            {
                // Primary port 7000 with 3 established connections shows "P 7000: 3".
                SDS = $"P {portSdsPrimary}: {connections}";
            }
            else if (IsSDSSecondary)
            {
                SDS = $"S {portSdsPrimary}: {connections}";
            }
            else
            {
                SDS = "";
            }
        }

        /// <summary>
        /// Counts established connections whose local port is one of the app-server ports. It uses
        /// the shared tcpTable rather than taking a new snapshot.
        /// </summary>
        public void RefreshThinClientsCount()
        {
            if (PathExists && portJadServ > 0 && appServers > 0)
            {
                var tcpTableRows = DataInstance.Instance.tcpTable;

                var appPorts = new List<int>();
                for (int i = 1; i <= appServers; i++)
                {
                    // App server i listens on portJadServ + 10*i, for example 6010 and 6020 for
                    // base 6000.
                    appPorts.Add(portJadServ + i * 10);
                }

                var connectionCount = tcpTableRows.Where(entry => entry.State == PInvokeNetwork.MibTcpState.MibTcpStateEstablished)
                    .Where(entry => appPorts.Contains(entry.LocalPort)).Count();

                ThinClients = connectionCount.ToString();
            }
            else
            {
                // A missing install or an unknown port or server count clears the column instead
                // of showing 0.
                ThinClients = "";
            }
        }
        #endregion // Class constructors and methods
    }
}
