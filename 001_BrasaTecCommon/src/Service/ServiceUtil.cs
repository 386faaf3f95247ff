/*
 * Helpers for Windows services. They check whether a service exists and read its status through
 * ServiceController. They read a service's configuration from the registry key
 * HKLM\System\CurrentControlSet\Services\<name>, falling back to a WMI Win32_Service query. They
 * change, delete and count services through service-manager P/Invoke calls, each of which opens
 * and closes its own handles. ServiceIsInstalled keeps a process-wide service list that is
 * refreshed at most once a second, and GetService, StartService and StopService check it before
 * touching a service. The static constructor merges two built-in name lists into
 * DefaultWindowsServices, which SetNodeNameFromExistingService uses to skip system services while
 * it looks for a service whose executable matches a given path. Most failures come back as false,
 * null, an empty string or a ref/out message rather than as an exception.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;

using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Machine;
using BrasaTec.Common.Security;

#endregion

namespace BrasaTec.Common.Service
{
	public static class ServiceUtil
	{
		/// <summary>The start types ChangeServiceConfig takes.</summary>
		public enum ServiceStartType : uint { Boot = 0, System = 1, Automatic = 2, Manual = 3, Disabled = 4 }

		#region Fields

		/// <summary>
		/// Account names that SetLogonToLocalSystem and SetLogonToNetworkService pass as the logon
		/// user, together with a null password.
		/// </summary>
		public const string LocalSystemSet = @".\LocalSystem";
		public const string NetworkServiceSet = @"NT AUTHORITY\NetworkService";

		/// <summary>
		/// Other spellings of the same two built-in accounts; within this file, only the two names
		/// above are passed to the service manager.
		/// </summary>
		public const string LocalSystem = "LocalSystem";
		public const string NetworkService = "NetworkService";
		public const string LocalSystemFull = @"NT AUTHORITY\SYSTEM";
		public const string LocalSystemShort = "SYSTEM";
		public const string NetworkServiceFull = @"NT AUTHORITY\NETWORK SERVICE";
		public const string NetworkServiceShort = "NETWORK SERVICE";

		/// <summary>
		/// The user right that SetLogonToSpecificUser grants to an account before making it a
		/// service's logon account.
		/// </summary>
		public const string SeServiceLogonRight = "SeServiceLogonRight";

#pragma warning disable IDE0090
		/// <summary>
		/// Time of the last refresh of _servicesCached; ServiceIsInstalled treats the list as stale
		/// once more than one second has passed since this stamp.
		/// </summary>
		internal static DateTime _servicesCachedUpdated = DateTime.Now;
		/// <summary>
		/// Process-wide snapshot of installed services, null until the first ServiceIsInstalled
		/// call. It is volatile so that the unlocked null-and-age check sees the latest array
		/// reference written under _cacheLock.
		/// </summary>
		internal static volatile ServiceController[] _servicesCached = null;
		internal static readonly object _cacheLock = new object();
#pragma warning restore IDE0090

		/// <summary>
		/// Comma-separated service names; the static constructor splits this string and
		/// Win10ServicesString and merges them into DefaultWindowsServices.
		/// </summary>
		internal const string Win7ServicesString = @"AeLookupSvc,ALG,AppIDSvc,Appinfo,AppMgmt,AudioEndpointBuilder,AudioSrv,AxInstSV,BDESVC,BFE,BITS,Browser,bthserv,CertPropSvc,clr_optimization_v2.0.50727_32,clr_optimization_v2.0.50727_64,clr_optimization_v4.0.30319_32,clr_optimization_v4.0.30319_64,COMSysApp,CryptSvc,CscService,DcomLaunch,defragsvc,Dhcp,Dnscache,dot3svc,DPS,EapHost,EFS,ehRecvr,ehSched,eventlog,EventSystem,Fax,fdPHost,FDResPub,FontCache,FontCache3.0.0.0,gpsvc,hidserv,hkmsvc,HomeGroupListener,HomeGroupProvider,idsvc,IKEEXT,IPBusEnum,iphlpsvc,KeyIso,KtmRm,LanmanServer,LanmanWorkstation,lltdsvc,lmhosts,Mcx2Svc,MMCSS,MpsSvc,MSDTC,MSiSCSI,msiserver,napagent,Netlogon,Netman,netprofm,NetTcpPortSharing,NlaSvc,nsi,p2pimsvc,p2psvc,PcaSvc,PeerDistSvc,PerfHost,pla,PlugPlay,PNRPAutoReg,PNRPsvc,PolicyAgent,Power,ProfSvc,ProtectedStorage,QWAVE,RasAuto,RasMan,RemoteAccess,RemoteRegistry,RpcEptMapper,RpcLocator,RpcSs,SamSs,SCardSvr,Schedule,SCPolicySvc,SDRSVC,seclogon,SENS,SensrSvc,SessionEnv,SharedAccess,ShellHWDetection,SNMPTRAP,Spooler,sppsvc,sppuinotify,SSDPSRV,SstpSvc,stisvc,StorSvc,swprv,SysMain,TabletInputService,TapiSrv,TBS,TermService,Themes,THREADORDER,TrkWks,TrustedInstaller,UI0Detect,UmRdpService,upnphost,UxSms,VaultSvc,vds,VSS,W32Time,WatAdminSvc,wbengine,WbioSrvc,wcncsvc,WcsPlugInService,WdiServiceHost,WdiSystemHost,WebClient,Wecsvc,wercplsupport,WerSvc,WinDefend,WinHttpAutoProxySvc,Winmgmt,WinRM,Wlansvc,wmiApSrv,WMPNetworkSvc,WPCSvc,WPDBusEnum,wscsvc,WSearch,wuauserv,wudfsvc,WwanSvc";

		internal const string Win10ServicesString = @"AJRouter,ALG,AppIDSvc,Appinfo,AppMgmt,AppReadiness,AppVClient,AppXSvc,AudioEndpointBuilder,Audiosrv,AxInstSV,BDESVC,BFE,BITS,BrokerInfrastructure,Browser,BthHFSrv,bthserv,CDPSvc,CertPropSvc,ClipSVC,COMSysApp,CoreMessagingRegistrar,CryptSvc,CscService,DcomLaunch,defragsvc,DeviceAssociationService,DeviceInstall,DevQueryBroker,Dhcp,diagnosticshub.standardcollector.service,DiagTrack,DmEnrollmentSvc,dmwappushservice,Dnscache,DoSvc,dot3svc,DPS,DsmSvc,DsSvc,DusmSvc,EapHost,EFS,embeddedmode,EntAppSvc,EventLog,EventSystem,Fax,fdPHost,FDResPub,fhsvc,FontCache,FrameServer,gpsvc,hidserv,HomeGroupListener,HomeGroupProvider,HvHost,icssvc,IKEEXT,iphlpsvc,IpxlatCfgSvc,irmon,KeyIso,KtmRm,LanmanServer,LanmanWorkstation,lfsvc,LicenseManager,lltdsvc,lmhosts,LSM,MapsBroker,MpsSvc,MSDTC,MSiSCSI,msiserver,NaturalAuthentication,NcaSvc,NcbService,NcdAutoSetup,Netlogon,Netman,netprofm,NetSetupSvc,NetTcpPortSharing,NgcCtnrSvc,NgcSvc,NlaSvc,nsi,p2pimsvc,p2psvc,PcaSvc,PeerDistSvc,PerfHost,PhoneSvc,pla,PlugPlay,PNRPAutoReg,PNRPsvc,PolicyAgent,Power,PrintNotify,ProfSvc,QWAVE,RasAuto,RasMan,RemoteAccess,RemoteRegistry,RetailDemo,RmSvc,RpcEptMapper,RpcLocator,RpcSs,SamSs,SCardSvr,ScDeviceEnum,Schedule,SCPolicySvc,SDRSVC,seclogon,SecurityHealthService,SEMgrSvc,SENS,Sense,SensorDataService,SensorService,SensrSvc,SessionEnv,SharedAccess,ShellHWDetection,shpamsvc,smphost,SmsRouter,SNMPTRAP,spectrum,Spooler,sppsvc,SSDPSRV,SstpSvc,StateRepository,stisvc,StorSvc,svsvc,swprv,SysMain,SystemEventsBroker,TabletInputService,TapiSrv,TermService,Themes,TieringEngineService,tiledatamodelsvc,TimeBrokerSvc,TokenBroker,TrkWks,TrustedInstaller,tzautoupdate,UevAgentService,UI0Detect,UmRdpService,upnphost,UserManager,UsoSvc,VaultSvc,VBoxService,vds,vmicguestinterface,vmicheartbeat,vmickvpexchange,vmicrdv,vmicshutdown,vmictimesync,vmicvmsession,vmicvss,VSS,W32Time,WalletService,wbengine,WbioSrvc,Wcmsvc,wcncsvc,WdiServiceHost,WdiSystemHost,WdNisSvc,WebClient,Wecsvc,WEPHOSTSVC,wercplsupport,WerSvc,WFDSConMgrSvc,WiaRpc,WinDefend,WinHttpAutoProxySvc,Winmgmt,WinRM,wisvc,WlanSvc,wlidsvc,WLMS,wlpasvc,wmiApSrv,WMPNetworkSvc,workfolderssvc,WPDBusEnum,WpnService,wscsvc,WSearch,wuauserv,wudfsvc,WwanSvc,xbgm,XblAuthManager,XblGameSave,XboxGipSvc,XboxNetApiSvc,CDPUserSvc_2f51e,DevicesFlowUserSvc_2f51e,MessagingService_2f51e,OneSyncSvc_2f51e,PimIndexMaintenanceSvc_2f51e,UnistoreSvc_2f51e,UserDataSvc_2f51e,WpnUserService_2f51e";

		/// <summary>
		/// Filled once by the static constructor; because it is a public writable field, replacing
		/// it changes what IsDefaultWindowsService matches.
		/// </summary>
		public static IReadOnlyList<string> DefaultWindowsServices = null;

		/// <summary>
		/// Whitelist of propeties that can be queried via WMI
		/// </summary>
		internal static readonly HashSet<string> AllowedWmiProperties = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"Name", "DisplayName", "State", "StartMode", "PathName", "Description", "StartName", "ServiceType",
			"ProcessId", "ExitCode", "DesktopInteract", "AcceptPause", "AcceptStop", "Caption",
			"Status", "SystemName", "TagId", "CheckPoint", "WaitHint", "ErrorControl", "Started",
			"ServiceSpecificExitCode", "CreationClassName", "InstallDate", "SystemCreationClassName"
		};
		#endregion

		/// <summary>
		/// Runs once before the class is first used, so DefaultWindowsServices is populated before
		/// any static method reads it.
		/// </summary>
		static ServiceUtil()
		{
			// RemoveEmptyEntries drops blanks left by stray or trailing commas; names are not
			// trimmed, so a space after a comma would stay part of the next name.
			var arr1 = Win7ServicesString.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
			var arr2 = Win10ServicesString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			var list = new List<string>();
			list.AddRange(arr1);
			list.AddRange(arr2);
			// Distinct uses the default ordinal, case-sensitive string comparer, so names that
			// differ only in case, such as "AudioSrv" and "Audiosrv", both stay in the list.
			DefaultWindowsServices = list.Distinct().ToList();
		}

		public static bool IsDefaultWindowsService(string serviceName)
		{
			// Scans the whole merged list on every call, comparing each entry with serviceName
			// through EqualsI.
			return DefaultWindowsServices.Any(service => service.EqualsI(serviceName));
		}

		/// <summary>
		/// Returns a live ServiceController, or null for a null or empty name, a name missing from
		/// the cached list, or a controller whose Status cannot be read. The caller owns the
		/// returned controller and is responsible for disposing it.
		/// </summary>
		public static ServiceController GetService(string serviceName)
		{
			if (string.IsNullOrEmpty(serviceName))
				return null;
			// The cached list is checked first, so a service installed within the last second can
			// be reported as missing, and on Mono this always returns null.
			if (!ServiceIsInstalled(serviceName))
				return null;
			try
			{
				ServiceController svc = new ServiceController(serviceName);
				// This is a simple way to test if a valid ServiceController was created
				// Just return null if this fails
				ServiceControllerStatus rc = svc.Status;
				return svc;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Reads NodeName from the ini file, using "&lt;default&gt;" as the fallback when the key
		/// is missing, and gives up if IsDefault reports the value or the value is empty. Otherwise
		/// it searches all services for one whose executable path equals jadServPath, writes that
		/// service's name back as NodeName, and returns true only when such a write happened.
		/// </summary>
		public static bool SetNodeNameFromExistingService(string jadServPath, string iniPath)
		{
			// See if the current NodeName is pointing to a valid Jade service.
			string nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "<default>", iniPath);
			if (nodeName.IsDefault())
				return false;
			if (string.IsNullOrEmpty(nodeName))
				return false;
			// Takes a fresh GetServices list here rather than the one-second cache used by
			// ServiceIsInstalled.
			ServiceController[] serviceControllers = ServiceController.GetServices();
			foreach (ServiceController svc in serviceControllers)
			{
				if (svc == null)
					continue;
				// The service already named by NodeName is skipped, so only a different service
				// with the same executable causes a rewrite.
				if (nodeName == svc.ServiceName)
					continue;
				// Built-in Windows services are skipped before the registry/WMI path lookup, which
				// avoids a path query for most of the list.
				if (IsDefaultWindowsService(svc.ServiceName))
					continue;
				string imagePath = GetServiceBinaryPath(svc.ServiceName);
				if (imagePath == null)
					continue;
				// Any quote characters left in the path are removed before it is compared with
				// jadServPath through EqualsI.
				imagePath = imagePath.Replace("\"", "");
				if (!imagePath.EqualsI(jadServPath))
					continue;
				// The first matching service wins; later services are not examined.
				IniStatic.IniWriteValue("JadeServer", "NodeName", svc.ServiceName, iniPath);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns only the executable part of the service command line. It uses the registry
		/// ImagePath cleaned by CleanServiceBinaryPath, or, when that is missing or cleans to
		/// empty, the WMI PathName cleaned the same way. The result is never null; it is empty when
		/// both sources fail.
		/// </summary>
		public static string GetServiceBinaryPath(string serviceName)
		{
			string imagePath = GetServiceRegString(serviceName, "ImagePath");
			var svcPath = imagePath != null ? CleanServiceBinaryPath(imagePath) : null;

#pragma warning disable IDE0075
			if (string.IsNullOrEmpty(svcPath)) return CleanServiceBinaryPath(GetServiceInfo(serviceName, "PathName"));
#pragma warning restore IDE0075

			return svcPath;
		}

		/// <summary>
		/// Uses the same two sources as GetServiceBinaryPath but returns the raw command line with
		/// quotes and arguments, falling back to the WMI PathName when the registry value is null
		/// or empty.
		/// </summary>
		public static string GetServiceImagePath(string serviceName)
		{
			string imagePath = GetServiceRegString(serviceName, "ImagePath");

#pragma warning disable IDE0075
			if (string.IsNullOrEmpty(imagePath)) return GetServiceInfo(serviceName, "PathName");
#pragma warning restore IDE0075

			return imagePath;
		}

		internal static bool GetServiceDelayedAutostart(string serviceName)
		{
			// A DelayedAutostart value of 1 means delayed; a missing value or a failed read gives
			// -1 from GetServiceRegInt and therefore false.
			int delaySetting = GetServiceRegInt(serviceName, "DelayedAutostart");

			if (delaySetting == 1)
				return true;
			return false;
		}

		/// <summary>
		/// Runs a one-property WMI query against Win32_Service for the named service and returns
		/// the first match's value as a string. An unlisted property, no match, a null value or any
		/// exception (including one from a null serviceName) yields string.Empty.
		/// </summary>
		internal static string GetServiceInfo(string serviceName, string property)
		{
			try
			{
				// Validate property against whitelist to prevent injection
				if (string.IsNullOrEmpty(property) || !AllowedWmiProperties.Contains(property))
					return string.Empty;

				// Escape single quotes in serviceName to prevent WMI injection
				string escapedServiceName = serviceName.Replace("'", "''");
				// The property name goes into the SELECT list as plain text, so only whitelisted
				// names get this far; the escaped service name is placed between single quotes.
				using (ManagementObjectSearcher ms = new ManagementObjectSearcher(
					string.Format(CultureInfo.InvariantCulture,
						"SELECT {0} FROM Win32_Service WHERE Name = '{1}'", property, escapedServiceName)))
				{
					using (ManagementObjectCollection moc = ms.Get())
					{
						if (moc.Count == 0)
							return string.Empty;
						foreach (ManagementBaseObject mo in moc)
						{
							// The using disposes the returned object, and returning inside the
							// loop means only the first result is read.
							using (mo)
							{
								return mo.GetPropertyValue(property)?.ToString() ?? string.Empty;
							}
						}
					}
				}
			}
			catch
			{
				// ignored
			}
			return string.Empty;
		}

		public static string GetServiceExePath(string serviceName) =>
			GetServiceBinaryPath(serviceName) ?? GetServiceInfo(serviceName, "PathName");

		/// <summary>
		/// Maps the registry Start value to a short label: 2 gives "Auto", 3 gives "Manual" and 4
		/// gives "Disabled". Values 0 and 1, and -1 from a missing or unreadable value, give null.
		/// </summary>
		internal static string GetServiceStart(string serviceName)
		{
			int start = GetServiceRegInt(serviceName, "Start");
			switch (start)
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
		/// Expands "Auto" into "Automatic" or "Automatic (Delayed Start)" according to
		/// DelayedAutostart; for example, Start=2 with DelayedAutostart=1 gives the delayed label.
		/// "Manual" and "Disabled" pass through unchanged, and null stays null.
		/// </summary>
		public static string GetServiceStartMode(string serviceName)
		{
			string startMode = GetServiceStart(serviceName);
			if (startMode == null)
				return null;
			if (!startMode.Equals("Auto"))
				return startMode;
			if (!GetServiceDelayedAutostart(serviceName))
				return "Automatic";
			return "Automatic (Delayed Start)";
		}

		/// <summary>
		/// Uses the same mapping as GetServiceStart but returns ServiceStartModeX. Every unmapped
		/// value, including -1 from a failed read, becomes Unknown.
		/// </summary>
		public static ServiceStartModeX GetServiceStartX(string serviceName)
		{
			int start = GetServiceRegInt(serviceName, "Start");
			switch (start)
			{
				case 2:
					return GetServiceDelayedAutostart(serviceName)
					 ? ServiceStartModeX.AutomaticDelayed
						: ServiceStartModeX.Automatic;
				case 3:
					return ServiceStartModeX.Manual;
				case 4:
					return ServiceStartModeX.Disabled;
				default:
					return ServiceStartModeX.Unknown;
			}
		}

		/// <summary>
		/// Reads the logon account from the registry ObjectName value and uses the WMI StartName
		/// only when the registry read returns null.
		/// </summary>
		public static string GetServiceStartName(string serviceName) =>
			GetServiceRegString(serviceName, "ObjectName") ?? GetServiceInfo(serviceName, "StartName");

		public static ServiceControllerStatus GetServiceStatus(string serviceName)
		{
			ServiceControllerStatus? status;
			// A missing service and an unreadable status both come back as Stopped, so callers
			// cannot tell a missing service from a stopped one; TryGetServiceStatus keeps the two
			// cases apart.
			return TryGetServiceStatus(serviceName, out status) && status.HasValue
				? status.Value
				: ServiceControllerStatus.Stopped;
		}

		/// <summary>
		/// Tries to get the current service status, returning false if the service doesn't exist or status cannot be read.
		/// </summary>
		/// <param name="serviceName">Name of the service</param>
		/// <param name="status">The service status if readable, otherwise null</param>
		/// <returns>True if service exists and status was read successfully, false otherwise</returns>
		public static bool TryGetServiceStatus(string serviceName, out ServiceControllerStatus? status)
		{
			status = null;
			// The controller from GetService has already passed one Status read; reading it again
			// below gets the current value and can still throw if the service disappears in
			// between.
			ServiceController svc = GetService(serviceName);
			if (svc == null)
				return false;
			try
			{
				status = svc.Status;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// A null status gives an empty string. With serviceStarting set, Running is shown as the
		/// waiting message instead of "Running". Each other enum value maps to a label, and any
		/// value outside the enum falls through to "Unknown".
		/// </summary>
		public static string GetServiceStatusString(ServiceControllerStatus? status, bool serviceStarting = false)
		{
			if (!status.HasValue)
				return "";
			if (serviceStarting && status == ServiceControllerStatus.Running)
				return "Waiting on App Server start.";
			if (status.HasValue)
				switch (status)
				{
					case ServiceControllerStatus.ContinuePending:
						return "Continue Pending";
					case ServiceControllerStatus.Paused:
						return "Paused";
					case ServiceControllerStatus.PausePending:
						return "Pause Pending";
					case ServiceControllerStatus.Running:
						return "Running";
					case ServiceControllerStatus.StartPending:
						return "Starting";
					case ServiceControllerStatus.Stopped:
						return "Stopped";
					case ServiceControllerStatus.StopPending:
						return "Stopping";
				}
			return "Unknown";
		}

		/// <summary>
		/// Appends the delimiter after every name, including the last; for example, ";" with two
		/// services gives "A;B;", and no services gives an empty string.
		/// </summary>
		public static string JoinAllServices(string delimiter)
		{
			ServiceController[] serviceControllers = ServiceController.GetServices();
			var sb = new StringBuilder();
			foreach (ServiceController svc in serviceControllers)
				sb.Append(svc.ServiceName + delimiter);
			return sb.ToString();
		}

		public static string JoinAllServices(string delimiter, out int serviceCount)
		{
			serviceCount = 0;
			var sb = new StringBuilder();
			ServiceController[] serviceControllers = ServiceController.GetServices();
			// serviceCount is the number of controllers GetServices returned, which equals the
			// number of names written into the string.
			serviceCount = serviceControllers.Length;
			foreach (ServiceController svc in serviceControllers)
			{
				sb.Append(svc.ServiceName + delimiter);
			}
			return sb.ToString();
		}

		public static bool ServiceIsInstalled(string serviceName)
		{
			if (Arch.IsRunningOnMono) // Mono has no service list (GetServices): nothing is installed
				return false;
			// A cheap unlocked check comes first; a caller takes the lock only when the snapshot
			// is missing or more than one second old.
			bool cacheExpired = (DateTime.Now - _servicesCachedUpdated).TotalSeconds > 1;
			if ((_servicesCached == null) || cacheExpired)
			{
#pragma warning disable IDE0067
				lock (_cacheLock)
#pragma warning restore IDE0067
				{
					// The condition is checked again under the lock, so threads queued behind the
					// first refresher reuse its fresh list instead of each calling GetServices
					// again.
					if ((_servicesCached == null)
					 || ((DateTime.Now - _servicesCachedUpdated).TotalSeconds > 1))
					{
						_servicesCached = ServiceController.GetServices();
						_servicesCachedUpdated = DateTime.Now;
					}
				}
			}

			try
			{
				// == makes the match ordinal and case-sensitive, so "spooler" does not match
				// "Spooler"; any exception here is swallowed and reported as not installed.
				return _servicesCached.Where(service => service != null).Any(service => service.ServiceName == serviceName);
			}
			catch
			{
				// ignored
			}

			return false;
		}

		/// <summary>
		/// Unlike ServiceIsInstalled, this skips both the cache and the Mono check. It opens a
		/// controller by name and treats a readable Status as proof the service exists, and because
		/// ServiceController also resolves display names, a display name can return true here while
		/// ServiceIsInstalled returns false.
		/// </summary>
		public static bool IsServiceInstalled(string serviceName)
		{
			try
			{
				if (!string.IsNullOrEmpty(serviceName))
				{
					using (var serviceController = new ServiceController(serviceName))
					{
						ServiceControllerStatus rc = serviceController.Status;
						// If valid ServiceController created then return true.
						return true;
					}
				}
			}
			catch
			{
				// If valid ServiceController could not be created then return false.
			}
			return false;
		}

		public static bool IsServiceRunning(string serviceName)
		{
			try
			{
				if (!string.IsNullOrEmpty(serviceName))
				{
					using (var serviceController1 = new ServiceController(serviceName))
					{
						// Only Running counts, so StartPending or Paused give false, as do an
						// empty name, an unknown name or any failure.
						return (serviceController1.Status == ServiceControllerStatus.Running);
					}
				}
			}
			catch
			{
				// Don't do anything, just return false
			}
			return false;
		}

		/// <summary>
		/// Uses the built-in account name with a null password and grants no logon right first.
		/// </summary>
		public static bool SetLogonToLocalSystem(string serviceName, ref string errorMessage) =>
			SetLogonDetails(serviceName, LocalSystemSet, null, ref errorMessage);

		public static bool SetLogonToNetworkService(string serviceName, ref string errorMessage) =>
			SetLogonDetails(serviceName, NetworkServiceSet, null, ref errorMessage);

		/// <summary>
		/// Throws ArgumentException for an empty username or password, then grants
		/// SeServiceLogonRight before changing the account; if granting returns nonzero, the
		/// account change is not attempted. Messages are appended to errorMessage, so any text it
		/// already holds is kept.
		/// </summary>
		public static bool SetLogonToSpecificUser(string serviceName, string username, string password, ref string errorMessage)
		{
			if (string.IsNullOrEmpty(username))
				throw new ArgumentException(@"Missing required logon name.", nameof(username));
			if (string.IsNullOrEmpty(password))
				throw new ArgumentException(@"Missing required password.", nameof(password));

			// First add the privilege for the service logon to the user.
			long rc = SecurityUtility.SetRight(username, SeServiceLogonRight);
			if (rc != 0)
			{
				errorMessage += string.Format("Privilege not added: {0}", rc);
				return false;
			}

			string errorMsg = "";
			if (!SetUserPass(serviceName, username, password, ref errorMsg))
			{
				errorMessage += "Can't change the Logon As User to " + username + ".";
				// The underlying Win32 message, if there is one, is added on a new line after the
				// general message.
				if (errorMsg.IsNullOrEmpty() == false)
					errorMessage += "\r\n" + errorMsg;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Unlike SetLogonToSpecificUser, this grants no right, and SetUserPass may overwrite
		/// errorMessage. The generic text is filled in only when the failure left no message, for
		/// example when the service manager or the service could not be opened.
		/// </summary>
		public static bool SetLogonDetails(string serviceName, string username, string password, ref string errorMessage)
		{
			bool result = SetUserPass(serviceName, username, password, ref errorMessage);
			if (!result && errorMessage.IsNullOrEmpty())
				errorMessage = "Can't change the Logon As User to " + username + ".";
			return result;
		}

		/// <summary>
		/// Opens the service manager and the service and changes only the start type with
		/// ChangeServiceConfig, passing SERVICE_NO_CHANGE for type and error control and null for
		/// the strings so they keep their current values. For SERVICE_AUTO_START it also sets the
		/// delayed-start flag. If either handle cannot be opened, it returns false without setting
		/// a message.
		/// </summary>
		public static bool SetStartMode(string serviceName, uint nStartType, bool serviceAutoStartDelayed, ref string errorMessage)
		{
			IntPtr scHandle = IntPtr.Zero;
			IntPtr svcHandle = IntPtr.Zero;

			try
			{
				scHandle = PInvokeService.OpenSCManager(null, null, PInvokeService.SC_MANAGER_ALL_ACCESS);
				if (scHandle == IntPtr.Zero)
					return false;
				svcHandle = PInvokeService.OpenService(
					scHandle,
					serviceName,
					3u);
				if (svcHandle == IntPtr.Zero)
					return false;

				const string dependencies = null;

				const string password = null;
				bool isSuccess = PInvokeService.ChangeServiceConfig(
					svcHandle,
					PInvokeService.SERVICE_NO_CHANGE,
					nStartType,
					PInvokeService.SERVICE_NO_CHANGE,
					null,
					null,
					IntPtr.Zero,
					dependencies,
					null,
					password,
					null);

				// The last error is read right after the call, before any other API call can
				// overwrite it, but it is used only when the call failed.
				int errorCode = Marshal.GetLastWin32Error();
				if (isSuccess)
				{
					if (nStartType == PInvokeService.SERVICE_AUTO_START)
					{
						// The delayed flag is set through a separate ServiceController handle that
						// the using disposes; for any other start type, serviceAutoStartDelayed is
						// ignored.
						using (var sc = new ServiceController(serviceName))
						{
							ServiceAutoStartInfo.ChangeDelayedAutoStart(sc.ServiceHandle.DangerousGetHandle(), serviceAutoStartDelayed);
							return true;
						}
					}
					return true;
				}

				var win32Exception = new Win32Exception(errorCode);
				errorMessage = win32Exception.Message;
			}
			finally
			{
				// Both handles are closed in reverse order of opening on every path, including the
				// early returns.
				if (svcHandle != IntPtr.Zero)
					PInvokeService.CloseServiceHandle(svcHandle);

				if (scHandle != IntPtr.Zero)
					PInvokeService.CloseServiceHandle(scHandle);
			}
			return false;
		}

		/// <summary>
		/// Follows the same open, change and close pattern as SetStartMode but changes only the
		/// logon account and password. errorMessage is overwritten with the Win32 message only when
		/// ChangeServiceConfig itself fails.
		/// </summary>
		public static bool SetUserPass(string serviceName, string username, string password, ref string errorMessage)
		{
			IntPtr scHandle = IntPtr.Zero;
			IntPtr svcHandle = IntPtr.Zero;

			try
			{
				scHandle = PInvokeService.OpenSCManager(null, null, PInvokeService.SC_MANAGER_ALL_ACCESS);
				if (scHandle == IntPtr.Zero)
					return false;
				svcHandle = PInvokeService.OpenService(
					scHandle,
					serviceName,
					3u);
				if (svcHandle == IntPtr.Zero)
					return false;

				const uint dwServiceType = PInvokeService.SERVICE_NO_CHANGE;
				const uint dwStartType = PInvokeService.SERVICE_NO_CHANGE;
				const uint dwErrorControl = PInvokeService.SERVICE_NO_CHANGE;
				const string dependencies = null;
				const string loadOrderGroup = null;
				bool isSuccess = PInvokeService.ChangeServiceConfig(
					svcHandle,
					dwServiceType,
					dwStartType,
					dwErrorControl,
					null,
					loadOrderGroup,
					IntPtr.Zero,
					dependencies,
					username,
					password,
					null);
				if (isSuccess)
					return true;

				var win32Exception = new Win32Exception(Marshal.GetLastWin32Error());
				errorMessage = win32Exception.Message;
			}
			finally
			{
				if (svcHandle != IntPtr.Zero)
					PInvokeService.CloseServiceHandle(svcHandle);
				if (scHandle != IntPtr.Zero)
					PInvokeService.CloseServiceHandle(scHandle);
			}
			return false;
		}

		/// <summary>
		/// Starts the service only if it is Stopped and returns without waiting; a service that is
		/// already running or pending counts as success. It returns false with an empty message
		/// when the cached list does not contain the name. Only InvalidOperationException is
		/// caught, and its inner exception's message is used when one is present.
		/// </summary>
		public static bool StartService(string serviceName, out string errorMessage)
		{
			errorMessage = "";
			if (!ServiceIsInstalled(serviceName))
				return false;
			try
			{
				using (var serviceController = new ServiceController(serviceName))
				{
					if (serviceController.Status == ServiceControllerStatus.Stopped)
						serviceController.Start();
					return true;
				}
			}
			catch (InvalidOperationException e)
			{
				string msg = e.Message;
				if (e.InnerException != null)
					msg = e.InnerException.Message ?? "";
				errorMessage = "An exception occurred when trying to start " + serviceName +
				               ".\nMessage: " + msg;
				return false;
			}
		}

		/// <summary>
		/// Issues Stop unless the service is already Stopped or StopPending and does not wait for
		/// it to finish stopping; errors are handled as in StartService.
		/// </summary>
		public static bool StopService(string serviceName, out string errorMessage)
		{
			errorMessage = "";
			if (!ServiceIsInstalled(serviceName))
				return false;
			try
			{
				using (var serviceController = new ServiceController(serviceName))
				{
					if ((serviceController.Status != ServiceControllerStatus.Stopped)
					 && (serviceController.Status != ServiceControllerStatus.StopPending))
						serviceController.Stop();
					return true;
				}
			}
			catch (InvalidOperationException e)
			{
				string msg = e.Message;
				if (e.InnerException != null)
					msg = e.InnerException.Message ?? "";
				errorMessage = "An exception occurred when trying to stop " + serviceName +
					".\nThis is probably due to a lack of Administrator permissions.\nMessage: " + msg;
				return false;
			}
		}

		/// <summary>
		/// Opens the named service with DELETE access and asks the service manager to delete it,
		/// returning true only when DeleteService succeeds; the service manager may keep the entry
		/// until running instances stop and open handles close.
		/// </summary>
		public static bool UninstallService(string svcName)
		{
			IntPtr sc_handle = PInvokeService.OpenSCManager(null, null, 0x40000000u);

			if (sc_handle == IntPtr.Zero)
				return false;
			try
			{
				IntPtr svc_handle = PInvokeService.OpenService(sc_handle, svcName, PInvokeService.DELETE);
				if (svc_handle != IntPtr.Zero)
				{
					try
					{
						if (PInvokeService.DeleteService(svc_handle))
							return true;
					}
					finally
					{
						if (svc_handle != IntPtr.Zero)
							PInvokeService.CloseServiceHandle(svc_handle);
					}
				}
			}
			finally
			{
				if (sc_handle != IntPtr.Zero)
					PInvokeService.CloseServiceHandle(sc_handle);
			}
			return false;
		}

		/// <summary>
		/// Extracts the executable from a service command line; for example, "C:\Program
		/// Files\App\svc.exe" -run (with the quotes) gives C:\Program Files\App\svc.exe. Null or
		/// empty input gives an empty string.
		/// </summary>
		internal static string CleanServiceBinaryPath(string servicePath)
		{
			if (string.IsNullOrEmpty(servicePath))
				return string.Empty;
			servicePath = servicePath.Trim();
			if (servicePath.StartsWith("\""))
			{
				int endindex = servicePath.IndexOf('"', 1);
				// An opening quote without a closing quote gives -1 here and falls through to the
				// split, so the leading quote stays in the result.
				if (endindex > 0)
				{
					// assume first quoted string is service exe
					return servicePath.Substring(1, endindex - 1);
				}
			}
			// Unquoted input is cut at the first space: C:\App\svc.exe -k gives C:\App\svc.exe,
			// and an unquoted path containing spaces is cut the same way, so C:\Program
			// Files\a.exe gives C:\Program.
			string[] text = servicePath.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);

			// assume first spaced argument is service path
			if (text.Length >= 1)
				return text[0];

			// Reached when the input was only whitespace, which trims to nothing.
			return string.Empty;
		}

		/// <summary>
		/// Reads a value read-only from the service's registry key and returns -1 for a missing key
		/// or value, empty or non-numeric text, or any exception. A value not stored as a 32-bit
		/// integer makes the cast below throw, which is caught and also gives -1. Callers treat -1
		/// as unknown.
		/// </summary>
		internal static int GetServiceRegInt(string serviceName, string valueName)
		{
			try
			{
				using (
					RegistryKey registryKey =
						Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + serviceName, false))
				{
					if (registryKey == null)
						return -1;
					// Registry value names are case-insensitive, so upper-casing the name does not
					// change which value is found.
					object value = registryKey.GetValue(valueName.ToUpper());
					if ((value == null)
					 || string.IsNullOrEmpty(string.Format("{0}", value))
					 || !string.Format("{0}", value).IsNumber())
						return -1;
					return (Int32) value;
				}
			}
			catch (Exception)
			{
				return -1;
			}
		}

		/// <summary>
		/// Returns null for a missing key or value and for a non-string value, since the cast
		/// throws and is caught. GetValue expands REG_EXPAND_SZ data by default, so a path stored
		/// with %SystemRoot% comes back expanded.
		/// </summary>
		internal static string GetServiceRegString(string serviceName, string valueName)
		{
			try
			{
				using (
					RegistryKey registryKey =
						Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + serviceName, false))
				{
					if (registryKey == null)
						return null;
					object value = registryKey.GetValue(valueName.ToUpper());
					return (string) value;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Demands browse permission and an NT platform, then calls EnumServicesStatus twice: first
		/// with no buffer to learn the required size in bytesNeeded, then with a buffer of that
		/// size to count Win32 services in any state. It throws InvalidOperationException when the
		/// service manager cannot be opened, and the finally block releases the buffer and the
		/// handle.
		/// </summary>
		public static int GetServicesCount()
		{
			new ServiceControllerPermission(ServiceControllerPermissionAccess.Browse, ".", "*").Demand();
			CheckEnvironment();

			IntPtr dataBaseHandle = IntPtr.Zero;
			IntPtr arrPtr = IntPtr.Zero;
			int resumeHandle = 0;

			try
			{
				dataBaseHandle = GetDataBaseHandleWithEnumerateAccess(".");

				int bytesNeeded, servicesReturned;
				PInvokeService.EnumServicesStatus(dataBaseHandle, PInvokeService.SERVICE_WIN32, PInvokeService.SERVICE_STATE_ALL, IntPtr.Zero, 0, out bytesNeeded, out servicesReturned, ref resumeHandle);

				arrPtr = Marshal.AllocHGlobal((IntPtr) bytesNeeded);
				PInvokeService.EnumServicesStatus(dataBaseHandle, PInvokeService.SERVICE_WIN32, PInvokeService.SERVICE_STATE_ALL, arrPtr, bytesNeeded, out bytesNeeded, out servicesReturned, ref resumeHandle);

				return servicesReturned;
			}
			finally
			{
				// FreeHGlobal does nothing for IntPtr.Zero, so this line also runs harmlessly when
				// the allocation was never reached.
				Marshal.FreeHGlobal(arrPtr);
				if (dataBaseHandle != IntPtr.Zero)
					PInvokeService.CloseServiceHandle(dataBaseHandle);
			}
		}

		internal static void CheckEnvironment()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				throw new PlatformNotSupportedException("Services need Win32 NT");
		}

		/// <summary>
		/// Opens the service manager with enumerate rights only, which is the access
		/// EnumServicesStatus needs.
		/// </summary>
		internal static IntPtr GetDataBaseHandleWithEnumerateAccess(string machineName) =>
			GetDataBaseHandleWithAccess(machineName, PInvokeService.SC_MANAGER_ENUMERATE_SERVICE);

		internal static IntPtr GetDataBaseHandleWithAccess(string machineName, uint serviceControlManaqerAccess)
		{
			CheckEnvironment();

			IntPtr databaseHandle = IntPtr.Zero;
			// "." or an empty name opens the local machine's manager by passing null, and any
			// other name is passed as a remote machine name; a null machineName throws here.
			databaseHandle = (machineName.Equals(".") || (machineName.Length == 0))
				? PInvokeService.OpenSCManager(null, null, serviceControlManaqerAccess)
				: PInvokeService.OpenSCManager(machineName, null, serviceControlManaqerAccess);
			if (databaseHandle == IntPtr.Zero)
			{
				// The exception is built immediately after the failed OpenSCManager so that it
				// captures that call's last Win32 error.
				Win32Exception exceptionToThrow = CreateSafeWin32Exception();
				throw new InvalidOperationException("OpenSC " + machineName, exceptionToThrow);
			}
			return databaseHandle;
		}

		/// <summary>
		/// Asserts unrestricted security permission just long enough to construct a Win32Exception,
		/// which reads the last Win32 error, and reverts the assertion in finally even if
		/// construction throws.
		/// </summary>
		internal static Win32Exception CreateSafeWin32Exception()
		{
			new SecurityPermission(PermissionState.Unrestricted).Assert();
			try
			{
				return new Win32Exception();
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}
		}
	}
}
