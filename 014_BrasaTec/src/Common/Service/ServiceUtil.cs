/*
 * Wraps the Windows Service Control Manager for the rest of the library: it reads service details
 * through ServiceController, the service's registry key under CurrentControlSet\Services and a WMI
 * Win32_Service query, and changes services through native SCM calls in PInvokeService. Binary
 * path, image path and logon account are read from the registry first, and WMI is asked only when
 * the registry gives nothing. The start-mode, logon and uninstall paths each open the SCM
 * database, then the service, make one ChangeServiceConfig or DeleteService call, and close both
 * handles in finally blocks, service handle first. A one-second cache of installed services is
 * shared by every ServiceIsInstalled call, and a fixed list of stock Windows service names lets
 * callers skip system services.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Security;
using BrasaTec.Common.Utility;

namespace BrasaTec.Common.Service
{
    public static class ServiceUtil
    {
        /// <summary>
        /// Account names passed to ChangeServiceConfig by SetLogonToLocalSystem and
        /// SetLogonToNetworkService; the LocalSystem name carries the local-machine prefix.
        /// </summary>
        public const string LocalSystemSet = @".\LocalSystem";
        public const string NetworkServiceSet = @"NT AUTHORITY\NetworkService";

        /// <summary>
        /// Plain, fully qualified and short spellings of the same two built-in accounts.
        /// </summary>
        public const string LocalSystem = "LocalSystem";
        public const string NetworkService = "NetworkService";
        public const string LocalSystemFull = @"NT AUTHORITY\SYSTEM";
        public const string LocalSystemShort = @"SYSTEM";
        public const string NetworkServiceFull = @"NT AUTHORITY\NETWORK SERVICE";
        public const string NetworkServiceShort = @"NETWORK SERVICE";

        /// <summary>
        /// Name of the user right that lets an account log on as a service; SetLogonToSpecificUser
        /// grants it before switching the service to that user.
        /// </summary>
        public const string SeServiceLogonRight = "SeServiceLogonRight";

        /// <summary>
        /// Standard SCM access masks: full manager access is used by SetStartMode and SetUserPass,
        /// enumerate access by GetServicesCount, and generic write by UninstallService to open the
        /// manager.
        /// </summary>
        private const uint ScManagerAllAccess = 0xF003F;
        private const uint ScManagerEnumerateService = 0x0004;
        private const uint GenericWrite = 0x40000000;
        /// <summary>
        /// Service-level masks: query plus change-config for reconfiguring a service, and delete
        /// access alone for uninstalling it.
        /// </summary>
        private const uint ServiceQueryConfig = 0x0001;
        private const uint ServiceChangeConfig = 0x0002;
        private const uint ServiceDelete = 0x10000;

        /// <summary>
        /// Time of the last refresh of _servicesCached; ServiceIsInstalled reloads the cache once
        /// this is more than one second old.
        /// </summary>
        private static DateTime _servicesCachedUpdated;
        /// <summary>
        /// Snapshot from ServiceController.GetServices shared by every ServiceIsInstalled call, and
        /// through it by GetService, StartService and StopService; it stays null until the first
        /// call.
        /// </summary>
        private static ServiceController[] _servicesCached;

        /// <summary>
        /// Comma-separated service names from stock installs; the static constructor merges both
        /// lists into DefaultWindowsServices.
        /// </summary>
        private const string Win7ServicesString = "AeLookupSvc,ALG,AppIDSvc,Appinfo,AppMgmt,AudioEndpointBuilder,AudioSrv,AxInstSV,BDESVC,BFE,BITS,Browser,bthserv,CertPropSvc,clr_optimization_v2.0.50727_32,clr_optimization_v2.0.50727_64,clr_optimization_v4.0.30319_32,clr_optimization_v4.0.30319_64,COMSysApp,CryptSvc,CscService,DcomLaunch,defragsvc,Dhcp,Dnscache,dot3svc,DPS,EapHost,EFS,ehRecvr,ehSched,eventlog,EventSystem,Fax,fdPHost,FDResPub,FontCache,FontCache3.0.0.0,gpsvc,hidserv,hkmsvc,HomeGroupListener,HomeGroupProvider,idsvc,IKEEXT,IPBusEnum,iphlpsvc,KeyIso,KtmRm,LanmanServer,LanmanWorkstation,lltdsvc,lmhosts,Mcx2Svc,MMCSS,MpsSvc,MSDTC,MSiSCSI,msiserver,napagent,Netlogon,Netman,netprofm,NetTcpPortSharing,NlaSvc,nsi,p2pimsvc,p2psvc,PcaSvc,PeerDistSvc,PerfHost,pla,PlugPlay,PNRPAutoReg,PNRPsvc,PolicyAgent,Power,ProfSvc,ProtectedStorage,QWAVE,RasAuto,RasMan,RemoteAccess,RemoteRegistry,RpcEptMapper,RpcLocator,RpcSs,SamSs,SCardSvr,Schedule,SCPolicySvc,SDRSVC,seclogon,SENS,SensrSvc,SessionEnv,SharedAccess,ShellHWDetection,SNMPTRAP,Spooler,sppsvc,sppuinotify,SSDPSRV,SstpSvc,stisvc,StorSvc,swprv,SysMain,TabletInputService,TapiSrv,TBS,TermService,Themes,THREADORDER,TrkWks,TrustedInstaller,UI0Detect,UmRdpService,upnphost,UxSms,VaultSvc,vds,VSS,W32Time,WatAdminSvc,wbengine,WbioSrvc,wcncsvc,WcsPlugInService,WdiServiceHost,WdiSystemHost,WebClient,Wecsvc,wercplsupport,WerSvc,WinDefend,WinHttpAutoProxySvc,Winmgmt,WinRM,Wlansvc,wmiApSrv,WMPNetworkSvc,WPCSvc,WPDBusEnum,wscsvc,WSearch,wuauserv,wudfsvc,WwanSvc";
        private const string Win10ServicesString = "AJRouter,ALG,AppIDSvc,Appinfo,AppMgmt,AppReadiness,AppVClient,AppXSvc,AudioEndpointBuilder,Audiosrv,AxInstSV,BDESVC,BFE,BITS,BrokerInfrastructure,Browser,BthHFSrv,bthserv,CDPSvc,CertPropSvc,ClipSVC,COMSysApp,CoreMessagingRegistrar,CryptSvc,CscService,DcomLaunch,defragsvc,DeviceAssociationService,DeviceInstall,DevQueryBroker,Dhcp,diagnosticshub.standardcollector.service,DiagTrack,DmEnrollmentSvc,dmwappushservice,Dnscache,DoSvc,dot3svc,DPS,DsmSvc,DsSvc,DusmSvc,EapHost,EFS,embeddedmode,EntAppSvc,EventLog,EventSystem,Fax,fdPHost,FDResPub,fhsvc,FontCache,FrameServer,gpsvc,hidserv,HomeGroupListener,HomeGroupProvider,HvHost,icssvc,IKEEXT,iphlpsvc,IpxlatCfgSvc,irmon,KeyIso,KtmRm,LanmanServer,LanmanWorkstation,lfsvc,LicenseManager,lltdsvc,lmhosts,LSM,MapsBroker,MpsSvc,MSDTC,MSiSCSI,msiserver,NaturalAuthentication,NcaSvc,NcbService,NcdAutoSetup,Netlogon,Netman,netprofm,NetSetupSvc,NetTcpPortSharing,NgcCtnrSvc,NgcSvc,NlaSvc,nsi,p2pimsvc,p2psvc,PcaSvc,PeerDistSvc,PerfHost,PhoneSvc,pla,PlugPlay,PNRPAutoReg,PNRPsvc,PolicyAgent,Power,PrintNotify,ProfSvc,QWAVE,RasAuto,RasMan,RemoteAccess,RemoteRegistry,RetailDemo,RmSvc,RpcEptMapper,RpcLocator,RpcSs,SamSs,SCardSvr,ScDeviceEnum,Schedule,SCPolicySvc,SDRSVC,seclogon,SecurityHealthService,SEMgrSvc,SENS,Sense,SensorDataService,SensorService,SensrSvc,SessionEnv,SharedAccess,ShellHWDetection,shpamsvc,smphost,SmsRouter,SNMPTRAP,spectrum,Spooler,sppsvc,SSDPSRV,SstpSvc,StateRepository,stisvc,StorSvc,svsvc,swprv,SysMain,SystemEventsBroker,TabletInputService,TapiSrv,TermService,Themes,TieringEngineService,tiledatamodelsvc,TimeBrokerSvc,TokenBroker,TrkWks,TrustedInstaller,tzautoupdate,UevAgentService,UI0Detect,UmRdpService,upnphost,UserManager,UsoSvc,VaultSvc,VBoxService,vds,vmicguestinterface,vmicheartbeat,vmickvpexchange,vmicrdv,vmicshutdown,vmictimesync,vmicvmsession,vmicvss,VSS,W32Time,WalletService,wbengine,WbioSrvc,Wcmsvc,wcncsvc,WdiServiceHost,WdiSystemHost,WdNisSvc,WebClient,Wecsvc,WEPHOSTSVC,wercplsupport,WerSvc,WFDSConMgrSvc,WiaRpc,WinDefend,WinHttpAutoProxySvc,Winmgmt,WinRM,wisvc,WlanSvc,wlidsvc,WLMS,wlpasvc,wmiApSrv,WMPNetworkSvc,workfolderssvc,WPDBusEnum,WpnService,wscsvc,WSearch,wuauserv,wudfsvc,WwanSvc,xbgm,XblAuthManager,XblGameSave,XboxGipSvc,XboxNetApiSvc,CDPUserSvc_2f51e,DevicesFlowUserSvc_2f51e,MessagingService_2f51e,OneSyncSvc_2f51e,PimIndexMaintenanceSvc_2f51e,UnistoreSvc_2f51e,UserDataSvc_2f51e,WpnUserService_2f51e";

        /// <summary>
        /// Merged, de-duplicated name list built once in the static constructor and read by
        /// IsDefaultWindowsService.
        /// </summary>
        public static List<string> DefaultWindowsServices;

        static ServiceUtil()
        {
            // The timestamp starts at now, but the cache is still null, so the first
            // ServiceIsInstalled call loads it anyway because the null check comes first.
            _servicesCachedUpdated = DateTime.Now;

            var win7Services = Win7ServicesString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var win10Services = Win10ServicesString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            var defaultServices = new List<string>();
            defaultServices.AddRange(win7Services);
            defaultServices.AddRange(win10Services);
            // Distinct uses the default case-sensitive string comparison, so names that differ
            // only in case, such as AudioSrv and Audiosrv, are both kept.
            DefaultWindowsServices = defaultServices.Distinct().ToList();
        }

        #region getters
        /// <summary>
        /// Linear scan of DefaultWindowsServices using EqualsI for each comparison;
        /// SetNodeNameFromExistingService calls it once per installed service.
        /// </summary>
        public static bool IsDefaultWindowsService(string serviceName)
        {
            return DefaultWindowsServices.Any(service => service.EqualsI(serviceName));
        }

        /// <summary>
        /// Returns a controller only for a name that is non-empty, present in the cached service
        /// list and whose Status can be read; every failure collapses to null instead of an
        /// exception.
        /// </summary>
        public static ServiceController GetService(string serviceName)
        {
            if (string.IsNullOrEmpty(serviceName) || !ServiceIsInstalled(serviceName))
            {
                return null;
            }

            try
            {
                var service = new ServiceController(serviceName);

                //Need to be a little proactive here regarding Access denied exceptions and catch them
                var temp = service.Status;
                return service;
            }
            catch
            {
                // Any exception, including the access-denied case the Status read is meant to
                // expose, becomes null.
                return null;
            }
        }

        /// <summary>
        /// Attempts to set the NodeName from an existing service.
        /// </summary>
        /// <param name="jadServPath">Path to the JadServer.exe.</param>
        /// <param name="iniPath">Path to the existing ini file.</param>
        /// <returns>Returns whether something was set.</returns>
        public static bool SetNodeNameFromExistingService(string jadServPath, string iniPath)
        {
            // The third argument is the value returned when the key is absent; the next check
            // decides whether the value read counts as unset.
            var nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "<default>", iniPath);

            if (nodeName.IsDefault() || string.IsNullOrEmpty(nodeName))
            {
                return false;
            }

            // Every installed service is a candidate; the first one whose executable path equals
            // jadServPath wins, and its name becomes the new NodeName.
            var allServices = ServiceController.GetServices();

            foreach (var allService in allServices)
            {
                // Skips the service already named in the ini, which needs no rewrite, and stock
                // Windows services, saving a registry read and possible WMI query for each.
                if (allService == null || allService.ServiceName == nodeName || IsDefaultWindowsService(allService.ServiceName))
                {
                    continue;
                }

                // GetServiceBinaryPath already drops surrounding quotes and arguments; the extra
                // Replace removes any quote still inside the path before it is compared with
                // jadServPath.
                var binPath = GetServiceBinaryPath(allService.ServiceName).Replace("\"", "");
                if (!binPath.EqualsI(jadServPath))
                {
                    continue;
                }

                // Only the first match is written, so any later service running the same
                // executable is never considered.
                IniStatic.IniWriteValue("JadeServer", "NodeName", allService.ServiceName, iniPath);
                return true;
            }

            // Reached when no non-default service runs the given executable; the ini is left
            // unchanged.
            return false;
        }

        /// <summary>
        /// Returns just the executable path. The registry ImagePath is cleaned of quotes and
        /// arguments, and only when that gives an empty string is the WMI PathName fetched and
        /// cleaned the same way. The result is an empty string, never null, when both fail.
        /// </summary>
        public static string GetServiceBinaryPath(string serviceName)
        {
            var path = CleanServiceBinaryPath(GetServiceRegString(serviceName, "ImagePath"));

            return string.IsNullOrEmpty(path) ? CleanServiceBinaryPath(GetServiceInfo(serviceName, "PathName")) : path;
        }

        /// <summary>
        /// Unlike GetServiceBinaryPath, this returns the raw command line, quotes and arguments
        /// included, from the registry or else from WMI.
        /// </summary>
        public static string GetServiceImagePath(string serviceName)
        {
            var path = GetServiceRegString(serviceName, "ImagePath");

            return string.IsNullOrEmpty(path) ? GetServiceInfo(serviceName, "PathName") : path;
        }

        /// <summary>
        /// True only when the DelayedAutostart registry value is exactly 1; a missing value reads
        /// as -1 and so gives false.
        /// </summary>
        private static bool GetServiceDelayedAutostart(string serviceName)
        {
            return GetServiceRegInt(serviceName, "DelayedAutostart") == 1;
        }

        /// <summary>
        /// Runs a WMI query against Win32_Service for one property of one service and returns the
        /// first result as a string; no match, a null property or any exception gives an empty
        /// string.
        /// </summary>
        private static string GetServiceInfo(string serviceName, string property)
        {
            try
            {
                // Backslashes and single quotes are escaped because WQL string literals treat both
                // as special, e.g. a name O'Svc becomes O\'Svc inside the quotes; a null name
                // formats as an empty literal and matches nothing.
                var escapedName = serviceName?.Replace("\\", "\\\\").Replace("'", "\\'");
                var objvar = string.Format(CultureInfo.InvariantCulture, "SELECT {0} FROM Win32_Service WHERE Name = '{1}'", property, escapedName);
                var wmi = new System.Management.ManagementObjectSearcher(objvar);
                var objget = wmi.Get();

                if (objget.Count == 0)
                {
                    return string.Empty;
                }

                // Only the first object is read; service names are unique, so at most one row is
                // expected.
                foreach (var managementBaseObject in objget)
                {
                    return managementBaseObject.GetPropertyValue(property)?.ToString() ?? string.Empty;
                }
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Delegates to GetServiceBinaryPath, which already includes the WMI fallback and returns
        /// an empty string rather than null.
        /// </summary>
        public static string GetServiceExePath(string serviceName)
        {
            return GetServiceBinaryPath(serviceName) ?? GetServiceInfo(serviceName, "PathName");
        }

        /// <summary>
        /// Maps the registry Start value: 2 to Auto, 3 to Manual, 4 to Disabled; boot and system
        /// starts (0 and 1), a missing key or an unreadable value give null.
        /// </summary>
        private static string GetServiceStart(string serviceName) // returns Auto, Manual or Disabled
        {
            switch (GetServiceRegInt(serviceName, "Start"))
            {
                case 2:
                    return "Auto";

                case 3:
                    return "Manual";

                case 4:
                    return "Disabled";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Expands Auto into the label for normal or delayed automatic start; Manual, Disabled and
        /// null pass through unchanged.
        /// </summary>
        public static string GetServiceStartMode(string serviceName)
        {
            var serviceStartMode = GetServiceStart(serviceName);
            // For example, Start=2 with DelayedAutostart=1 yields Automatic (Delayed Start), and
            // Start=2 with no DelayedAutostart value yields Automatic.
            return "Auto".Equals(serviceStartMode) ? (!GetServiceDelayedAutostart(serviceName) ? "Automatic" : "Automatic (Delayed Start)") : serviceStartMode;
        }

        /// <summary>
        /// Enum counterpart of GetServiceStartMode built from the same registry values; anything
        /// but 2, 3 or 4, including the -1 failure code, maps to Unknown.
        /// </summary>
        public static ServiceStartModeX GetServiceStartX(string serviceName)
        {
            switch (GetServiceRegInt(serviceName, "Start"))
            {
                case 2:
                    return !GetServiceDelayedAutostart(serviceName) ? ServiceStartModeX.Automatic : ServiceStartModeX.AutomaticDelayed;

                case 3:
                    return ServiceStartModeX.Manual;

                case 4:
                    return ServiceStartModeX.Disabled;

                default:
                    return ServiceStartModeX.Unknown;
            }
        }

        /// <summary>
        /// Registry ObjectName holds the logon account; WMI StartName is asked only when the
        /// registry read returns null, not when it returns an empty string.
        /// </summary>
        public static string GetServiceStartName(string serviceName)
        {
            return GetServiceRegString(serviceName, "ObjectName") ?? GetServiceInfo(serviceName, "StartName");
        }

        /// <summary>
        /// Missing, inaccessible and unreadable services all report Stopped, so a stopped service
        /// cannot be told apart from an absent one by this result.
        /// </summary>
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            var service = GetService(serviceName);

            if (service == null)
            {
                return ServiceControllerStatus.Stopped;
            }

            try
            {
                // Status is read again here because the service may have changed state or gone
                // away since GetService checked it.
                return service.Status;
            }
            catch (Exception)
            {
                return ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>
        /// Turns a status into display text. A null status gives an empty string, and a running
        /// service is shown as still waiting while the caller says it is starting.
        /// </summary>
        public static string GetServiceStatusString(ServiceControllerStatus? status, bool serviceStarting)
        {
            if (!status.HasValue)
            {
                return "";
            }

            if (serviceStarting && status == ServiceControllerStatus.Running)
            {
                return "Waiting on App Server start.";
            }

            string statusString;

            if (status != null)
                switch (status)
                {
                    case ServiceControllerStatus.ContinuePending:
                        statusString = "Continue Pending";
                        break;

                    case ServiceControllerStatus.Paused:
                        statusString = "Paused";
                        break;

                    case ServiceControllerStatus.PausePending:
                        statusString = "Pause Pending";
                        break;

                    case ServiceControllerStatus.Running:
                        statusString = "Running";
                        break;

                    case ServiceControllerStatus.StartPending:
                        statusString = "Starting";
                        break;

                    case ServiceControllerStatus.Stopped:
                        statusString = "Stopped";
                        break;

                    case ServiceControllerStatus.StopPending:
                        statusString = "Stopping";
                        break;

                    // Reached for values outside the seven named states, e.g. an integer cast to
                    // the enum.
                    default:
                        statusString = "Unknown";
                        break;
                }
            else
            {
                statusString = "Unknown";
            }

            return statusString;
        }

        /// <summary>
        /// The delimiter is appended after every name, so the result ends with it: services A and B
        /// with ';' give A;B;, and no services give an empty string.
        /// </summary>
        public static string JoinAllServices(string delimiter)
        {
            var services = new StringBuilder();

            foreach (var service in ServiceController.GetServices())
            {
                services.Append(service.ServiceName + delimiter);
            }

            return services.ToString();
        }

        /// <summary>
        /// Same output as the other overload, plus the number of services in the same snapshot the
        /// names came from.
        /// </summary>
        public static string JoinAllServices(string delimiter, out int serviceCount)
        {
            serviceCount = 0;
            var services = new StringBuilder();

            var serviceControllers = ServiceController.GetServices();

            serviceCount = serviceControllers.Length;

            foreach (var service in serviceControllers)
            {
                services.Append(service.ServiceName + delimiter);
            }

            return services.ToString();
        }

        /// <summary>
        /// Checks the name against the cached snapshot, then constructs a controller for it; any
        /// exception from that construction gives false.
        /// </summary>
        public static bool ServiceIsInstalled(string serviceName)
        {
            // avoid an IO check more than once per second
            var refresh = (DateTime.Now - _servicesCachedUpdated).TotalSeconds > 1.0;
            // Reload when nothing is cached yet or the snapshot is more than one second old, e.g.
            // calls 0.4 s and 0.9 s after a load reuse it, and one at 1.2 s reloads.
            if (_servicesCached == null || refresh)
            {
                _servicesCached = ServiceController.GetServices();
                _servicesCachedUpdated = DateTime.Now;
            }

            try
            {
                // The name comparison is ordinal and case-sensitive, so a name that differs only
                // in case from the installed one is reported as not installed.
                if (_servicesCached.Where(service => service != null).Any(service => service.ServiceName == serviceName))
                {
                    // throws an exception if the service can't be accessed i.e. AccessDenied or ArgumentException
                    // is called quite often - so need to catch and return quickly
                    new ServiceController(serviceName);
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Skips the cache and the installed-list check: true whenever the name is non-empty and
        /// constructing a ServiceController for it does not throw.
        /// </summary>
        public static bool IsServiceInstalled(string serviceName)
        {
            try
            {
                if (!string.IsNullOrEmpty(serviceName))
                {
                    new ServiceController(serviceName);
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Reading Status queries the service, so a missing or inaccessible service throws and is
        /// reported as not running; only Running returns true, not StartPending.
        /// </summary>
        public static bool IsServiceRunning(string serviceName)
        {
            ServiceController service;
            try
            {
                if (!string.IsNullOrEmpty(serviceName))
                {
                    service = new ServiceController(serviceName);
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch { }

            return false;
        }
        #endregion

        /// <summary>
        /// Change the logon of a service to LocalSystem.
        /// This will cause the service to run as the SYSTEM account.
        /// However, this account will be able to access network resources.
        /// </summary>
        /// <param name="serviceName">The service to change.</param>
        /// <param name="errorMessage">If an error occurs, what the error is.</param>
        /// <returns>Status of changing.</returns>
        public static bool SetLogonToLocalSystem(string serviceName, ref string errorMessage)
        {
            // The built-in account takes no password, so null is passed.
            return SetLogonDetails(serviceName, LocalSystemSet, null, ref errorMessage);
        }

        /// <summary>
        /// Change the logon of a service to NetworkService.
        /// This will cause the service to run as the default NetworkService account.
        /// However, this account will be able to access network resources.
        /// </summary>
        /// <param name="serviceName">The service to change.</param>
        /// <param name="errorMessage">If an error occurs, what the error is.</param>
        /// <returns>Status of changing.</returns>
        public static bool SetLogonToNetworkService(string serviceName, ref string errorMessage)
        {
            // As for LocalSystem, the built-in account is set with a null password.
            return SetLogonDetails(serviceName, NetworkServiceSet, null, ref errorMessage);
        }

        /// <summary>
        /// Change the logon of a service to a specific user.
        /// This will also automatically grant the logon rights to the specified user.
        /// </summary>
        /// <param name="serviceName">The service to change.</param>
        /// <param name="username">Username of the account.</param>
        /// <param name="password">Password for the account.</param>
        /// <param name="errorMessage">If an error occurs, what the error is.</param>
        /// <returns>Status of changing.</returns>
        /// <exception cref="System.ArgumentException">Defines what and why parameters are missing.</exception>
        public static bool SetLogonToSpecificUser(string serviceName, string username, string password, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Missing required logon name.", nameof(password));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Missing required password.", nameof(password));
            }

            // Ensure the proper logon rights are given first.
            var tempResult = SecurityUtility.SetRight(username, SeServiceLogonRight);
            // SetRight returns zero on success; any other value is appended to errorMessage and
            // the logon account is left unchanged.
            if (tempResult != 0)
            {
                // errorMessage is appended to rather than replaced, so any text the caller already
                // held stays in front.
                errorMessage += $"Privilege not added: {tempResult}";
                return false;
            }

            // A separate buffer collects the Win32 message from SetUserPass, so the summary line
            // is written first and the detail follows after a line break.
            var tempMessage = "";
            if (!SetUserPass(serviceName, username, password, ref tempMessage))
            {
                errorMessage += $"Can't change the Logon As User to {username}.";
                if (!tempMessage.IsNullOrEmpty())
                {
                    errorMessage += "\r\n" + tempMessage;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Change the logon of a service to a specific account.
        /// This does not automatically set user rights for the account.
        /// </summary>
        /// <param name="serviceName">The service to change.</param>
        /// <param name="username">Username of the account.</param>
        /// <param name="password">Password for the account.</param>
        /// <param name="errorMessage">If an error occurs, what the error is.</param>
        /// <returns>Status of changing.</returns>
        public static bool SetLogonDetails(string serviceName, string username, string password, ref string errorMessage)
        {
            // SetUserPass sets errorMessage only when ChangeServiceConfig itself fails; when the
            // manager or service cannot be opened it returns false without a message, and the
            // generic text below fills the gap.
            var result = SetUserPass(serviceName, username, password, ref errorMessage);

            if (!result && errorMessage.IsNullOrEmpty())
            {
                errorMessage = "Can't change the Logon As User to " + username + ".";
            }

            return result;
        }

        /// <summary>
        /// Changes only the start type: nStartType is passed straight to ChangeServiceConfig, and
        /// serviceAutoStartDelayed is applied only when that type is automatic start. Returns false
        /// with errorMessage untouched if the manager or service cannot be opened.
        /// </summary>
        public static bool SetStartMode(string serviceName, uint nStartType, bool serviceAutoStartDelayed, ref string errorMessage)
        {
            // Get the handle of the service manager's database.
            var schSCManager = IntPtr.Zero;
            // Both handles start at zero so the finally block can tell which ones were actually
            // opened.
            var schService = IntPtr.Zero;

            try
            {
                schSCManager = PInvokeService.OpenSCManager(
                   null,             // local machine
                   null,             // ServicesActive database 
                   ScManagerAllAccess);

                if (schSCManager == IntPtr.Zero)
                {
                    return false;
                }

                schService = PInvokeService.OpenService(
                    schSCManager,       // SCM database 
                    serviceName,          // name of service 
                    ServiceQueryConfig | ServiceChangeConfig);     // need QUERY and CHANGE access 
                // don't want to change binary path for instance

                if (schService == IntPtr.Zero)
                {
                    return false;
                }

                var configured = PInvokeService.ChangeServiceConfig(
                    schService,             // handle of service 
                    PInvokeService.SERVICE_NO_CHANGE,          // service type: no change 
                    nStartType,             // service start type 
                    PInvokeService.SERVICE_NO_CHANGE,          // error control: no change 
                    null,                   // binary path: no change 
                    null,                   // load order group: no change 
                    IntPtr.Zero,            // tag ID: no change 
                    null,                   // dependencies: no change 
                    null,                   // account: no change 
                    null,                   // password: no change 
                    null);                  // service name: no change

                // Captured straight after the call, before any other interop call can overwrite
                // the thread's last error; it is used only on failure.
                var lastError = Marshal.GetLastWin32Error();

                if (configured)
                {
                    // Delayed start is a separate setting that ChangeServiceConfig does not carry,
                    // so it is applied through a ServiceController handle after the start type has
                    // been changed.
                    if (nStartType == PInvokeService.SERVICE_AUTO_START)
                    {
                        // An exception from this step is not caught; it reaches the caller after
                        // the finally block has closed the native handles.
                        var service = new ServiceController(serviceName);
                        ServiceAutoStartInfo.ChangeDelayedAutoStart(service.ServiceHandle.DangerousGetHandle(), serviceAutoStartDelayed);
                    }

                    return true;
                }

                // Win32Exception turns the saved error code into its system message text.
                var e = new Win32Exception(lastError);
                errorMessage = e.Message;
            }
            finally
            {
                // The service handle is closed before the manager handle it was opened from; a
                // zero handle means that stage never succeeded.
                if (schService != IntPtr.Zero)
                {
                    PInvokeService.CloseServiceHandle(schService);
                }

                if (schSCManager != IntPtr.Zero)
                {
                    PInvokeService.CloseServiceHandle(schSCManager);
                }
            }

            // Reached only after ChangeServiceConfig has failed, with errorMessage set.
            return false;
        }

        /// <summary>
        /// Changes the service username and password.
        /// </summary>
        /// <param name="serviceName">Service name.</param>
        /// <param name="username">Service account username.</param>
        /// <param name="password">Service account password.</param>
        /// <param name="errorMessage">The error generated.</param>
        /// <returns>If it was successful.</returns>
        public static bool SetUserPass(string serviceName, string username, string password, ref string errorMessage)
        {
            // Get the handle of the service manager's database.
            var schSCManager = IntPtr.Zero;
            // Only the account and password are changed; start type, binary path and every other
            // setting are left alone through SERVICE_NO_CHANGE and null arguments.
            var schService = IntPtr.Zero;

            try
            {
                schSCManager = PInvokeService.OpenSCManager(
                   null,             // local machine
                   null,             // ServicesActive database 
                   ScManagerAllAccess);

                if (schSCManager == IntPtr.Zero)
                {
                    return false;
                }

                schService = PInvokeService.OpenService(
                    schSCManager,       // SCM database 
                    serviceName,          // name of service 
                    ServiceQueryConfig | ServiceChangeConfig);     // need QUERY and CHANGE access 
                // don't want to change binary path for instance

                if (schService == IntPtr.Zero)
                {
                    return false;
                }

                // The account and password arguments are the only ones carrying values in this
                // call.
                if (PInvokeService.ChangeServiceConfig(
                    schService,             // handle of service 
                    PInvokeService.SERVICE_NO_CHANGE,          // service type: no change 
                    PInvokeService.SERVICE_NO_CHANGE,          // service start type: no change 
                    PInvokeService.SERVICE_NO_CHANGE,          // error control: no change 
                    null,                   // binary path: no change 
                    null,                   // load order group: no change 
                    IntPtr.Zero,            // tag ID: no change 
                    null,                   // dependencies: no change 
                    username,               // account 
                    password,               // password 
                    null))                  // service name: no change
                {
                    return true;
                }

                // The last error is read here, before the CloseServiceHandle calls in finally
                // could replace it.
                var e = new Win32Exception(Marshal.GetLastWin32Error());
                errorMessage = e.Message;
            }
            finally
            {
                if (schService != IntPtr.Zero)
                {
                    PInvokeService.CloseServiceHandle(schService);
                }

                if (schSCManager != IntPtr.Zero)
                {
                    PInvokeService.CloseServiceHandle(schSCManager);
                }
            }

            // Reached when ChangeServiceConfig failed; errorMessage then holds the system text.
            return false;
        }

        /// <summary>
        /// Starts a Windows service by name.
        /// </summary>
        /// <param name="serviceName">Service's display name.</param>
        /// <param name="errorMessage">Error message if Windows service exists but didn't start.</param>
        /// <returns>True if Windows service starts, false if service doesn't exist.</returns>
        public static bool StartService(string serviceName, out string errorMessage)
        {
            // Cleared up front, so the message stays empty both on success and when the service is
            // not installed; false with an empty message therefore means not installed.
            errorMessage = "";

            if (!ServiceIsInstalled(serviceName))
            {
                return false;
            }

            // Only InvalidOperationException is caught; other exception types reach the caller.
            try
            {
                var service = new ServiceController(serviceName);
                // Only a Stopped service is started; running, paused or pending services return
                // true with no call, and Start does not wait for the service to reach Running.
                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    service.Start();
                }

                return true;
            }
            catch (InvalidOperationException e)
            {
                var message = e.Message;
                // The inner exception, usually the Win32Exception from the SCM call, carries the
                // more specific text, so it replaces the outer message when present.
                if (e.InnerException != null)
                {
                    message = e.InnerException.Message ?? "";
                }
                errorMessage = "An exception occurred when trying to start " + serviceName + ".\nMessage: " + message;
                return false;
            }
        }

        /// <summary>
        /// Stops the Windows service by name.
        /// </summary>
        /// <param name="serviceName">Service's display name.</param>
        /// <param name="errorMessage">Error message if Windows service exists but didn't stop.</param>
        /// <returns>True if Windows service stops, false if service doesn't exist.</returns>
        public static bool StopService(string serviceName, out string errorMessage)
        {
            // Same contract as StartService: false with an empty message means the service is not
            // installed.
            errorMessage = "";

            if (!ServiceIsInstalled(serviceName))
            {
                return false;
            }

            try
            {
                var service = new ServiceController(serviceName);
                // Stop is skipped for Stopped and StopPending; every other state, including Paused
                // and StartPending, gets a stop request, and the method returns without waiting.
                if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
                {
                    service.Stop();
                }

                return true;
            }
            catch (InvalidOperationException e)
            {
                var message = e.Message;
                if (e.InnerException != null)
                {
                    message = e.InnerException.Message ?? "";
                }
                errorMessage = "An exception occurred when trying to stop " + serviceName + ".\nThis is probably due to a lack of Administrator permissions.\nMessage: " + message;
                return false;
            }
        }

        public static bool UninstallService(string svcName)
        {
            // Only generic write access is requested from the manager; the service itself is
            // opened with delete access alone.
            var scmHndl = PInvokeService.OpenSCManager(null, null, GenericWrite);
            if (scmHndl == IntPtr.Zero)
            {
                return false;
            }

            try
            {
                // A zero handle here, e.g. for a name that does not exist, falls through to false.
                var serviceHndl = PInvokeService.OpenService(scmHndl, svcName, ServiceDelete);
                if (serviceHndl != IntPtr.Zero)
                {
                    try
                    {
                        // DeleteService marks the service for deletion; the SCM removes it once it
                        // has stopped and all handles to it are closed, so true does not mean it
                        // is already gone.
                        if (PInvokeService.DeleteService(serviceHndl))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        if (serviceHndl != IntPtr.Zero)
                        {
                            PInvokeService.CloseServiceHandle(serviceHndl);
                        }
                    }
                }
            }
            finally
            {
                if (scmHndl != IntPtr.Zero)
                {
                    PInvokeService.CloseServiceHandle(scmHndl);
                }
            }

            return false;
        }

        /// <summary>
        /// Extracts the executable from a service command line. A quoted leading part is returned
        /// without its quotes, otherwise the first space-separated token is used: "C:\Program
        /// Files\App\svc.exe" -run gives C:\Program Files\App\svc.exe, and C:\App\svc.exe -run
        /// gives C:\App\svc.exe.
        /// </summary>
        private static string CleanServiceBinaryPath(string servicePath)
        {
            if (string.IsNullOrEmpty(servicePath))
            {
                return string.Empty;
            }

            var trimmedPath = servicePath.Trim();
            if (trimmedPath.StartsWith("\""))
            {
                var closingQuote = trimmedPath.IndexOf('"', 1);
                // IndexOf starts at 1 to skip the opening quote; with no closing quote (-1), every
                // quote is removed and the rest, arguments included, is returned.
                return closingQuote > 0 ? trimmedPath.Substring(1, closingQuote - 1) : trimmedPath.Replace("\"", string.Empty);
            }

            var parts = servicePath.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // A value made only of spaces reaches this point with no tokens and gives an empty
            // string.
            if (parts.Length < 1)
            {
                return string.Empty;
            }

            return parts[0].Replace("\"", string.Empty);
        }

        /// <summary>
        /// Reads a numeric value from the service's registry key; -1 stands for a missing key, a
        /// missing or non-numeric value, or any exception.
        /// </summary>
        private static int GetServiceRegInt(string serviceName, string valueName)
        {
            try
            {
                var key = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + serviceName, false);
                if (key == null)
                {
                    return -1;
                }

                // Registry value names are case-insensitive, so upper-casing the name does not
                // change which value is found.
                var keyValue = key.GetValue(valueName.ToUpper());
                if (keyValue == null || string.IsNullOrEmpty(string.Format("{0}", keyValue)) || !string.Format("{0}", keyValue).IsNumber())
                {
                    return -1;
                }

                // The cast needs a boxed int, which a DWORD value provides; a numeric string value
                // passes the IsNumber check but fails the cast and lands in the catch as -1.
                return (int)keyValue;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the value as a string, or null when the key or value is missing, the value is
        /// not a string type, or the read throws.
        /// </summary>
        private static string GetServiceRegString(string serviceName, string valueName)
        {
            try
            {
                var key = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + serviceName, false);
                return (string)key?.GetValue(valueName.ToUpper());
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Counts Win32 services with drivers excluded, the same set ServiceController.GetServices
        /// returns, so WindowsServices can compare it with its stored count to detect installs and
        /// removals.
        /// </summary>
        public static int GetServicesCount()
        {
            // Code-access demand for browse rights on all local services; it throws before any
            // native call if the permission is not granted.
            new ServiceControllerPermission(
                ServiceControllerPermissionAccess.Browse, ".", "*").Demand();

            CheckEnvironment();

            var dbHandle = (IntPtr)0;
            var coreServices = (IntPtr)0;
            var resNull = 0;

            try
            {
                dbHandle = GetDataBaseHandleWithEnumerateAccess(".");

                int ret1, ret2;
                // This first call passes a null, zero-length buffer only to learn the needed byte
                // count in ret1; its failure is expected and its return value ignored.
                PInvokeService.EnumServicesStatus(
                        dbHandle, 48/*SERVICE_WIN32*/, 3/*SERVICE_STATE_ALL*/,
                        IntPtr.Zero, 0, out ret1,
                        out ret2, ref resNull
                    );

                coreServices = Marshal.AllocHGlobal((IntPtr)ret1);

                // The second call fills the buffer sized from ret1 and reports the number of
                // services in ret2.
                PInvokeService.EnumServicesStatus(
                        dbHandle, 48/*SERVICE_WIN32*/, 3/*SERVICE_STATE_ALL*/,
                        coreServices, ret1, out ret1,
                        out ret2, ref resNull
                    );

                // Only the count is used; the filled buffer is released in finally without being
                // read.
                return ret2;
            }
            finally
            {
                Marshal.FreeHGlobal(coreServices);
                if (dbHandle != IntPtr.Zero)
                {
                    PInvokeService.CloseServiceHandle(dbHandle);
                }
            }
        }

        /// <summary>
        /// Throws on any non-NT platform; it runs both in GetServicesCount and inside
        /// GetDataBaseHandleWithAccess.
        /// </summary>
        private static void CheckEnvironment()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                throw new PlatformNotSupportedException("Services need Win32 NT");
            }
        }

        private static IntPtr GetDataBaseHandleWithEnumerateAccess(string machineName)
        {
            return GetDataBaseHandleWithAccess(machineName, ScManagerEnumerateService);
        }

        /// <summary>
        /// Both "." and an empty string mean the local machine and are sent to OpenSCManager as
        /// null; any other name targets that remote machine. A zero handle becomes an
        /// InvalidOperationException wrapping the Win32 error.
        /// </summary>
        private static IntPtr GetDataBaseHandleWithAccess(string machineName, uint serviceControlManaqerAccess)
        {
            CheckEnvironment();

            // Get the handle of the service manager's database.
            var dbHandle = machineName.Equals(".") || machineName.Length == 0 ? PInvokeService.OpenSCManager(null, null, serviceControlManaqerAccess)
                : PInvokeService.OpenSCManager(machineName, null, serviceControlManaqerAccess);
            if (dbHandle == IntPtr.Zero)
            {
                var inner = CreateSafeWin32Exception();
                throw new InvalidOperationException("OpenSC " + machineName, inner);
            }
            return dbHandle;
        }

        /// <summary>
        /// Asserts unrestricted permission only around creating the Win32Exception, whose
        /// parameterless constructor reads the last Win32 error, and reverts the assert in finally
        /// even if construction throws.
        /// </summary>
        private static Win32Exception CreateSafeWin32Exception()
        {
            new System.Security.Permissions.SecurityPermission(System.Security.Permissions.PermissionState.Unrestricted).Assert();
            try
            {
                return new Win32Exception();
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }
    }
}
