using System;
using Microsoft.Win32;

namespace BrasaTec
{

	/// <summary>
	/// Singleton; every check reads the registry again on each call, so results reflect installs
	/// made while running.
	/// </summary>
	public class DotNetVersion
	{
		private static readonly DotNetVersion _instance = new DotNetVersion();

		/// <summary>보안 때문에 Exception이 발생할 수 있음. 문제가 발생하면 이 문자열에 정보를 저장. 핵심적인 용도는 아님</summary>
		public string LastException
		{
			get; private set;
		} = "";

		private DotNetVersion()
		{
		}

		public static DotNetVersion Instance
		{
			get { return _instance; }
		}

		private bool HasVersion2To4FromRegistry(string targetVersion)
		{
			try
			{
				// The installed .NET Framework versions are listed under the following registry key:
				//
				// HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP
				//
				// Under this key each approved version has a sub-key of the form vX.X (e.g. v2.0), as
				// in the following code where we list the installed versions.
				using (var ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
				{
					if (ndpKey != null)
					{
						foreach (string versionKeyName in ndpKey.GetSubKeyNames())
						{
							// The "v" test is redundant for targets that already start with "v".
							// The prefix match means "v4.0" also matches a key named "v4.0.x".
							if (versionKeyName.StartsWith("v") &&
								versionKeyName.StartsWith(targetVersion, StringComparison.InvariantCultureIgnoreCase))
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures such as denied registry access are recorded here and the check reports
				// false, so false can mean either absent or unreadable.
				LastException = ex.Message + "\r\n" + ex.StackTrace;
			}
			return false;
		}

		private bool HasVersion45PlusFromRegistry(int targetVersion, bool checkPlus)
		{
			try
			{
				using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
				{
					if (ndpKey == null)
					{
						return false;
					}

					// A missing Release value converts to 0, which maps to version 0 below and
					// matches no target.
					var current45Key = Convert.ToInt32(ndpKey.GetValue("Release"));
					if (checkPlus)
					{
						return Check45PlusDotVersion(current45Key) >= targetVersion;
					}

					return Check45PlusDotVersion(current45Key) == targetVersion;
				}
			}
			catch (Exception ex)
			{
				LastException = ex.Message + "\r\n" + ex.StackTrace;
			}

			return false;
		}

		/// <summary>
		/// Maps the Release DWORD to a version number with digits run together, e.g. 4.7.2 becomes
		/// 472. Thresholds must stay in descending order because the first one reached wins; a
		/// value of 461814 falls past 528040 and hits 461808, giving 472.
		/// </summary>
		private static int Check45PlusDotVersion(int releaseKey)
		{
			if (releaseKey >= 533320)
			{
				return 481;
			}
			if (releaseKey >= 528040)
			{
				return 480;
			}
			if (releaseKey >= 461808)
			{
				return 472;
			}
			if (releaseKey >= 461308)
			{
				return 471;
			}
			if (releaseKey >= 460798)
			{
				return 470;
			}
			if (releaseKey >= 394802)
			{
				return 462;
			}
			if (releaseKey >= 394254)
			{
				return 461;
			}
			if (releaseKey >= 393295)
			{
				return 460;
			}
			if (releaseKey >= 379893)
			{
				return 452;
			}
			if (releaseKey >= 378675)
			{
				return 451;
			}
			if (releaseKey >= 378389)
			{
				return 450;
			}
			// Below the first 4.5 threshold the result is 0, so both the exact and the "or later"
			// checks fail.
			return 0;
		}

		public int Version45ReleaseKeyFromRegistry()
		{
			try
			{
				using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
				{
					if (ndpKey != null)
					{
						return Convert.ToInt32(ndpKey.GetValue("Release"));
					}
				}
			}
			catch (Exception ex)
			{
				LastException = ex.Message + "\r\n" + ex.StackTrace;
			}

			// -1 means the key could not be opened or read; 0 means the key exists without a
			// Release value.
			return -1;
		}

		#region Has

		public bool Has200
		{
			get
			{
				return this.HasVersion2To4FromRegistry("v2.0");
			}
		}

		public bool Has200Plus
		{
			get
			{
				// Each Plus property chains to the next higher one, so 2.0 Plus is true when any
				// of 2.0, 3.0 or 3.5 is registered. The chain stops at 3.5 and does not include
				// 4.x.
				return Has200 || Has300Plus;
			}
		}

		public bool Has300
		{
			get
			{
				return this.HasVersion2To4FromRegistry("v3.0");
			}
		}

		public bool Has300Plus
		{
			get
			{
				return Has300 || Has350Plus;
			}
		}

		public bool Has350
		{
			get
			{
				return this.HasVersion2To4FromRegistry("v3.5");
			}
		}

		public bool Has350Plus
		{
			get
			{
				return Has350;
			}
		}

		public bool Has400
		{
			get
			{
				return HasVersion2To4FromRegistry("v4.0");
			}
		}

		public bool Has400Plus
		{
			get
			{
				// 4.0 counts as present if the v4.0 key exists or if a 4.5-or-later Release value
				// is found.
				return Has400 || Has450Plus;
			}
		}

		public bool Has450
		{
			get
			{
				// The exact checks compare equality with the mapped version, so on a machine with
				// 4.8 Has450 is false while Has450Plus is true.
				return HasVersion45PlusFromRegistry(450, false);
			}
		}

		public bool Has451
		{
			get
			{
				return HasVersion45PlusFromRegistry(451, false);
			}
		}

		public bool Has452
		{
			get
			{
				return HasVersion45PlusFromRegistry(452, false);
			}
		}

		public bool Has460
		{
			get
			{
				return HasVersion45PlusFromRegistry(460, false);
			}
		}

		public bool Has461
		{
			get
			{
				return HasVersion45PlusFromRegistry(461, false);
			}
		}

		public bool Has462
		{
			get
			{
				return HasVersion45PlusFromRegistry(462, false);
			}
		}

		public bool Has470
		{
			get
			{
				return HasVersion45PlusFromRegistry(470, false);
			}
		}

		public bool Has471
		{
			get
			{
				return HasVersion45PlusFromRegistry(471, false);
			}
		}

		public bool Has472
		{
			get
			{
				return HasVersion45PlusFromRegistry(472, false);
			}
		}

		public bool Has480
		{
			get
			{
				return HasVersion45PlusFromRegistry(480, false);
			}
		}

		public bool Has481
		{
			get
			{
				return HasVersion45PlusFromRegistry(481, false);
			}
		}

		public bool Has450Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(450, true);
			}
		}

		public bool Has451Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(451, true);
			}
		}

		public bool Has452Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(452, true);
			}
		}

		public bool Has460Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(460, true);
			}
		}

		public bool Has461Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(461, true);
			}
		}

		public bool Has462Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(462, true);
			}
		}

		public bool Has470Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(470, true);
			}
		}

		public bool Has471Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(471, true);
			}
		}

		public bool Has472Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(472, true);
			}
		}

		public bool Has480Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(480, true);
			}
		}

		public bool Has481Plus
		{
			get
			{
				return HasVersion45PlusFromRegistry(481, true);
			}
		}

		#endregion

	}
}

/*
Version information for .NET Framework versions not listed below can be found at
.NET Framework Versions and Dependencies.

For Net Framework 4.5 and 4.5.1 installed with Windows 8.1:
    If the registry DWORD value Release has the value 378675, it corresponds with .NET Framework 4.5.1 installed with Windows 8.1.
If the registry DWORD value Release has the value 378758, it corresponds with .NET Framework 4.5.1 installed on Windows 8, Windows 7 SP1, or Windows Vista SP2.
If the registry DWORD value Release has the value 379893, it corresponds with the .NET Framework 4.5.2.
If the registry DWORD value Release has the value 393297, it corresponds with .NET Framework 4.6 installed with Windows 10.
If the registry DWORD value Release has the value 393295, it corresponds with .NET Framework 4.6 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 394254, it corresponds with .NET Framework 4.6.1 installed with Windows 10.
If the registry DWORD value Release has the value 394254, it corresponds with .NET Framework 4.6.1 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 394802, it corresponds with .NET Framework 4.6.2 installed with Windows 10 Anniversary Update.
If the registry DWORD value Release has the value 394806, it corresponds with .NET Framework 4.6.2 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 460798, it corresponds with .NET Framework 4.7 installed with Windows 10 Creators Update.
If the registry DWORD value Release has the value 460805, it corresponds with .NET Framework 4.7 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 461308, it corresponds with .NET Framework 4.7.1 installed with Windows 10 Fall Creators Update.
If the registry DWORD value Release has the value 461310, it corresponds with .NET Framework 4.7.1 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 461808, it corresponds with .NET Framework 4.7.2 installed with Windows 10 April 2018 Update.
If the registry DWORD value Release has the value 461814, it corresponds with .NET Framework 4.7.2 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 528040, it corresponds with .NET Framework 4.8 installed with Windows 10 May 2019 Update.
If the registry DWORD value Release has the value 528049, it corresponds with .NET Framework 4.8 installed on all other Windows OS versions.
If the registry DWORD value Release has the value 528372, it corresponds with .NET Framework 4.8 installed on Windows 10 May 2020 Update, Windows 10 October 2020 Update, Windows 10 November 2021 Update and Windows 10 2022 Update.
If the registry DWORD value Release has the value 528449, it corresponds with .NET Framework 4.8 installed on Windows 11 and Windows Server 2022, as well as on Windows 10 May 2020 Update, Windows 10 October 2020 Update, Windows 10 November 2021 Update and Windows 10 2022 Update when .NET Framework update specific to those OS versions has been applied.
 */
