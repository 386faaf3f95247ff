/*
 * Edits the start mode and logon account of a named Windows service and applies them through
 * ServiceUtil. LoadSettings reads the service's current state into editable fields and copies it
 * into snapshot fields. Revert, Save and RunAsUserSavedReverted compare those edits against the
 * snapshots. SaveSettings pushes the start mode and then the logon, collects failures in
 * ErrorMessages, and reloads so that the snapshots match the service again. On Vista or later,
 * loading turns a plain automatic start mode into delayed start and saves it at once, with a flag
 * that stops the save from recursing. BrasaTecJADE holds certificate setting key names.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;
using BrasaTec.Common.Extension;
using BrasaTec.Common.Machine;
using BrasaTec.Common.Security;
using BrasaTec.Common.Service;
using BrasaTec.Common.UI;
using BrasaTec.Common.Util;

namespace BrasaTec.Common.Settings.JADE
{
	public class Service : NotifyPropertyChangedBase
	{
		/// <summary>
		/// Together with _startmodecurrent and _runasusercurrent, this holds the state read at the
		/// last LoadSettings, which the edited fields are compared against.
		/// </summary>
		public string LogonNameCurrent { get; internal set; } = string.Empty;
		public string ErrorMessages = string.Empty;

		internal readonly string _defaultlogonname = string.Empty; 
		internal readonly string _servicename = string.Empty;

		internal string _logonname = string.Empty;
		internal string _logonpassword = string.Empty;
		internal string _startmode = string.Empty;
		internal string _startmodecurrent = string.Empty;
		internal RunAsEnum _runasuser;
		internal RunAsEnum _runasusercurrent;
		/// <summary>
		/// Set while LoadSettings triggers SaveSettings, because SaveSettings ends by calling
		/// LoadSettings again.
		/// </summary>
		private bool _startmoderesetting;

		public Service(string servicename)
		{
			_servicename = servicename;
			LoadSettings();
			// Computed after LoadSettings, so the first load runs with this still empty.
			_defaultlogonname = GetDefaultLogonName();
		}

		public string GetErrorMessage
		{
			get { return ErrorMessages; }
		}

		public string LogonName
		{
			// Returns empty unless running as a specific user. Otherwise it returns the typed
			// name, or the domain prefix from GetDefaultLogonName when no name has been typed.
			get 
			{
				if (_runasuser != RunAsEnum.User)
					return string.Empty;

				if (!string.IsNullOrEmpty(_logonname))
					return _logonname;
				
				return _defaultlogonname;
			}
			set
			{
				if (!CheckPropertyChanged("LogonName", ref _logonname, ref value)) return;
				RaiseEventPropertyChanged("LogonName");
			}
		}

		public string LogonPassword
		{ 
			get { return _logonpassword; }
			set
			{
				if (!CheckPropertyChanged("LogonPassword", ref _logonpassword, ref value)) return;
				RaiseEventPropertyChanged("LogonPassword");
			}
		}

		public bool Revert
		{
			get 
			{
				// The logon name only counts when the account is a user. A changed name under
				// LocalSystem therefore does not mark the settings as changed.
				if (_runasuser != _runasusercurrent)
					return true;
				if (_startmode != _startmodecurrent)
					return true;
				if (!RunAsUserBoolean)
					return false;
				if (_logonname != LogonNameCurrent)
					return true;
				return false;
			}
		}

		public bool RunAsLocalSystemBoolean
		{
			get { 
				var logon_name = RunAsUserString;
				return logon_name.IsLocalSystem();
			}
		}

		public bool RunAsNetworkServiceBoolean
		{
			get { 
				var logon_name = this.RunAsUserString;
				return logon_name.IsNetworkService();
			}
		}

		public string RunAsUserString
		{
			get { return _runasuser.ToEnumName() ?? string.Empty; }
			set
			{
				// CheckPropertyChanged updates this local copy, which is then parsed back into the
				// enum; both property names are raised because they share one field.
				var temp = _runasuser.ToEnumName() ?? string.Empty;
				if (!CheckPropertyChanged("RunAsUserString", ref temp, ref value)) return;
				_runasuser = temp.ConvertStringToEnum<RunAsEnum>();
				RaiseEventPropertyChanged("RunAsUser");
				RaiseEventPropertyChanged("RunAsUserString");
			}
		}

		public RunAsEnum RunAsUser
		{
			get { return _runasuser; }
			set 
			{
				if (!CheckPropertyChanged("RunAsUser", ref _runasuser, ref value)) return;
				RaiseEventPropertyChanged("RunAsUser");
				RaiseEventPropertyChanged("RunAsUserString");
			}
		}

		/// <summary>
		/// True unless the enum name is recognized as LocalSystem or NetworkService.
		/// </summary>
		public bool RunAsUserBoolean
		{
			get
			{

				if (RunAsLocalSystemBoolean)
					return false;

				if (RunAsNetworkServiceBoolean)
					return false;
				return true;
			}
		}

		public bool Save
		{ 
			get 
			{
				// A user account whose name is empty or only the domain prefix is reported as not
				// savable, even when other settings differ.
				if (!RunAsUserBoolean)
					return Revert;
				if (!IsDefaultLogon)
					return Revert;
				return false;
			}
		}

		public bool RunAsUserSavedReverted
		{ 
			get 
			{
				// When the logon is not the default, Save equals Revert, so this is true exactly
				// when nothing differs from the snapshot.
				if (IsDefaultLogon || Save)
					return false;
				if (Revert)
					return false;
				return true;
			}
		}

		public string StartMode
		{
			get { return _startmode; }
			set
			{
				if (!CheckPropertyChanged("StartMode", ref _startmode, ref value)) return;
				RaiseEventPropertyChanged("StartMode");
			}
		}

		/// <summary>
		/// The DNS domain wins and gives "@" plus that domain. Otherwise the domain, upper-cased,
		/// is followed by a backslash; with neither, the result is empty.
		/// </summary>
		public static string GetDefaultLogonName()
		{
			var strDomain = Env.GetDomain();
			var strDnsDomain = Env.GetDnsDomain();
			if (!string.IsNullOrEmpty(strDnsDomain))
				return "@" + strDnsDomain;
			return string.IsNullOrEmpty(strDomain) ? string.Empty : strDomain.ToUpperI() + "\\";
		}

		public bool IsDefaultLogon
		{
			get
			{
				// Compares against a freshly computed default rather than the cached
				// _defaultlogonname.
				return string.IsNullOrEmpty(_logonname) || _logonname == GetDefaultLogonName();
			}
		}

		public void LoadSettings()
		{
			// When the status is not installed, every field keeps its previous value.
			if (!JADEServiceStatus.Instance.Installed) return;

			var startModeReset = false;

			StartMode = ServiceUtil.GetServiceStartMode(_servicename) ?? string.Empty;
			if (WindowsVersionUtil.IsVistaPlus && StartMode.StartsWithI("Auto") 
				&& !StartMode.EqualsI("Automatic (Delayed Start)"))
			{
				StartMode = "Automatic (Delayed Start)";
				startModeReset = true;
			}

			var loginName = GetLoginName();
			LogonName = loginName;
			LogonPassword = string.Empty;

			// An empty start name is treated as LocalSystem.
			if (string.IsNullOrEmpty(loginName) || loginName.IsLocalSystem())
				RunAsUser = RunAsEnum.LocalSystem;
			else if (loginName.IsNetworkService())
				RunAsUser = RunAsEnum.NetworkService;
			else
				RunAsUser = RunAsEnum.User;

			// Taken after the reset above, so Revert reads false even though the service still has
			// the old mode until the save below runs.
			_startmodecurrent = StartMode;
			LogonNameCurrent = LogonName;
			_runasusercurrent = RunAsUser;
			
			if (startModeReset && !_startmoderesetting)
			{
				_startmoderesetting = true;
				try
				{
					SaveSettings();
				}
				finally
				{
					_startmoderesetting = false;
				}
			}
		}

		public bool RunAsAUser
		{
			get { return _runasuser == RunAsEnum.User; }
		}

		public bool SaveSettings()
		{
			// Messages from earlier calls are cleared here; LoadSettings never touches them.
			ErrorMessages = string.Empty;
			var failed = false;

			if (!ServiceUtil.ServiceIsInstalled(_servicename))
			{
				ErrorMessages = "The service is not installed.";
				return false;
			}

			// "Automatic (Delayed Start)" and any unmatched text keep the Automatic type; the
			// delayed flag carries the difference.
			var startType = (uint)ServiceUtil.ServiceStartType.Automatic;
			var delayedaut = _startmode == "Automatic (Delayed Start)";

			switch (_startmode)
			{
				case "Automatic":
					startType = (uint)ServiceUtil.ServiceStartType.Automatic;
					break;
				case "Manual":
					startType = (uint)ServiceUtil.ServiceStartType.Manual;
					break;
				case "Disabled":
					startType = (uint)ServiceUtil.ServiceStartType.Disabled;
					break;
			}
			var strError = string.Empty;
			if (!ServiceUtil.SetStartMode(_servicename, startType, delayedaut, ref strError))
			{
				// A failed start-mode change does not stop the logon change from being attempted.
				failed = true;
				ErrorMessages = ErrorMessages + "Can't change the start mode to: " + _startmode;
			}

			// Built-in accounts replace any typed user name, so the comparison below matches the
			// name the service reports.
			if (_runasuser == RunAsEnum.LocalSystem)
				_logonname = "LocalSystem";
			if (_runasuser == RunAsEnum.NetworkService)
				_logonname = "NetworkService";

			// The logon is only set when the name differs from the service's current one. A new
			// password with an unchanged name leads to no call.
			if (!_logonname.EqualsI(GetLoginName()))
			{
				bool result;
				switch (RunAsUser)
				{
					case RunAsEnum.LocalSystem:
						result = ServiceUtil.SetLogonToLocalSystem(_servicename, ref strError);
						break;
					case RunAsEnum.NetworkService:
						result = ServiceUtil.SetLogonToNetworkService(_servicename, ref strError);
						break;
					case RunAsEnum.User:
						result = ServiceUtil.SetLogonToSpecificUser(_servicename, _logonname, _logonpassword, ref strError);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			
				if (!result)
				{
					failed = true;
					ErrorMessages = ErrorMessages + "Can't change the Logon As User to " + _logonname + ".";
				}
			}

			// Reloading resets the snapshots and clears the stored password; ErrorMessages
			// survives this call.
			LoadSettings();
			return !failed;
		}

		internal string GetLocalSystemSidName()
		{
			// Returns whatever NT account name Windows maps this well-known SID to.
			var lsident = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
			var ntAccount = (NTAccount)lsident.Translate(typeof(NTAccount));
			return ntAccount.Value;
		}
		internal string GetNetworkServiceSidName()
		{
			var lsident = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
			var ntAccount = (NTAccount)lsident.Translate(typeof(NTAccount));
			return ntAccount.Value;
		}

		internal string GetLoginName()
		{
			// Reads the service's start name and passes it through GetShortNTName, so the result
			// can be compared with the names used above.
			var shrtAcct = ServiceUtil.GetServiceStartName(_servicename);
			return SecurityUtility.GetShortNTName(shrtAcct);
		}
	}

	/// <summary>
	/// Key names for certificate settings, plus the setting name they belong under.
	/// </summary>
	internal static class BrasaTecJADE
	{
		public static string CertificateCountryCode = "CountryCode";
		public static string CertificateOrg = "Org";
		public static string CertificateCACommonName = "CACommonName";
		public static string CertificateCertCommonName = "CertCommonName";
		public static string CertificateCertSubjectAlt = "CertSubjectAlt";
		public const string Certificate = "BrasaTec.Certificate";
	}
}
