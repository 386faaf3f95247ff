using System;
using System.Net;
using Microsoft.Win32;

namespace BrasaTec.Common.DotNet
{
	/// <summary>
	/// Reads SCHANNEL and .NET TLS registry settings and probes which SecurityProtocolType values
	/// the runtime accepts.
	/// </summary>
	public class DotNetTls
	{
		#region 속성

		private static readonly DotNetTls _instance;

		/// <summary>
		/// 레지스트리 SchUseStrongCrypto와 SystemDefaultTlsVersions 값이 모두 설정되어 있지 않을 때 0
		/// </summary>
		public const int SystemDefaultValue = 0;
		/// <summary>
		/// These are the SecurityProtocolType flag values; they can be OR-ed, e.g. Tls11Value |
		/// Tls12Value = 3840.
		/// </summary>
		public const int Ssl3Value = 48;
		public const int Tls10Value = 192;
		public const int Tls11Value = 768;
		/// <summary>
		/// 닷넷 4.5 이상 3072: 서버에서 거부하는 버전. 그러나 Windows 7 SP1 기본값
		/// 닷넷 4.5.2 이상 레지스트리의 SchUseStrongCrypto 값에 따라 TLS1.0, TLS1.1까지 시도
		/// </summary>
		public const int Tls12Value = 3072;
		public const int Tls13Value = 12288;

		public const string SystemDefaultEnum = "SystemDefault";
		public const string Ssl3Enum = "Ssl3";
		public const string Tls10Enum = "Tls";
		public const string Tls11Enum = "Tls11";
		public const string Tls12Enum = "Tls12";
		public const string Tls13Enum = "Tls13";
		/// <summary>
		/// Key names match the SCHANNEL Protocols subkey names and are passed as tlsVersion to the
		/// registry checks.
		/// </summary>
		public const string Tls10Key = "TLS 1.0";
		public const string Tls11Key = "TLS 1.1";
		public const string Tls12Key = "TLS 1.2";
		public const string Tls13Key = "TLS 1.3";

		private const string SystemDefaultTlsVersionsKey = "SystemDefaultTlsVersions";
		private const string SchUseStrongCryptoKey = "SchUseStrongCrypto";
		private const string DisabledByDefaultKey = "DisabledByDefault";
		private const string EnabledKey = "Enabled";

		static DotNetTls()
		{
			_instance = new DotNetTls();
		}

		private DotNetTls()
		{
		}

		public static DotNetTls Instance
		{
			get { return _instance; }
		}

		#endregion

		#region 레지스트리 SCHANNEL, .NETFramework Release별 기본값

		/// <summary>
		/// Windows 7, Windows Server 2008 R2
		/// SECURITY_PROTOCOL_TLS1_0: 1.0 (enabled: command line or SChannel registry key setting only; disabled otherwise)
		/// SECURITY_PROTOCOL_TLS1_1: 1.1 (only available on x64 OS version)
		/// SECURITY_PROTOCOL_TLS1_2: 1.2 (only available on x64 OS version)
		///
		/// Windows 8, Windows Server 2012
		/// SECURITY_PROTOCOL_TLS1_0: 1.0 (disabled)
		/// SECURITY_PROTOCOL_TLS1_1: 1.1
		/// SECURITY_PROTOCOL_TLS1_2: 1.2
		///
		/// Windows 10, Windows Server 2016
		/// SECURITY_PROTOCOL_TLS1_0: 1.0 (disabled)
		/// SECURITY_PROTOCOL_TLS1_1: 1.1
		/// SECURITY_PROTOCOL_TLS1_2: 1.2 (최신 버전 OS는 1.3 까지 지원합니다)
		///
		/// Windows 11
		/// SECURITY_PROTOCOL_TLS1_0: 1.0 (disabled)
		/// SECURITY_PROTOCOL_TLS1_1: 1.1
		/// SECURITY_PROTOCOL_TLS1_2: 1.2 (최신 버전 OS는 1.3 까지 지원합니다)
		/// </summary>
		private bool GetTlsClientKeyIntFromRegistry(string tlsVersion, string key, out int value)
		{
			try
			{
				// HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.0\Client\DisabledByDefault (DWORD) 0
				using (var tlsKey = Registry.LocalMachine.OpenSubKey(
					$"SYSTEM\\CurrentControlSet\\Control\\SecurityProviders\\SCHANNEL\\Protocols\\{tlsVersion}\\Client"))
				{
					if (tlsKey != null)
					{
						// If the subkey exists but the value is absent, Convert gives 0 and the
						// method still returns true, so "absent" reads as 0.
						var releaseKey = Convert.ToInt32(tlsKey.GetValue(key));

						value = releaseKey;
						return true;
					}
				}
			}
			catch (Exception)
			{
				// Ignorable
			}

			value = 0;
			return false;
		}

		public bool RegistryKeyTlsClientDisabledByDefault(string tlsVersion)
		{
			// Only an exact 1 counts; absence, 0 or any other number gives false.
			return GetTlsClientKeyIntFromRegistry(tlsVersion, DisabledByDefaultKey, out int value) && value == 1;
		}

		public bool RegistryKeyTlsClientEnabled(string tlsVersion)
		{
			return GetTlsClientKeyIntFromRegistry(tlsVersion, EnabledKey, out int value) && value == 1;
		}

		/// <summary>
		/// NetFramework 4.5.2 이상 중 x64
		/// SystemDefaultTlsVersions: 0, SchUseStrongCrypto: 0, SecurityProtocolType.SystemDefault: TLS 1.0, TLS 1.1, TLS 1.2
		/// SystemDefaultTlsVersions: 1, SchUseStrongCrypto: 1, SecurityProtocolType.SystemDefault: TLS 1.2, TLS 1.1, and then TLS 1.0.
		/// </summary>
		private bool GetCryptoKeyIntFromRegistry(string key, out int value, bool wow64 = false)
		{
			try
			{
				using (var netframeworkKey = Registry.LocalMachine.OpenSubKey(
					$"SOFTWARE{(wow64 ? @"\WOW6432Node" : "")}\\Microsoft\\.NETFramework\\v4.0.30319"))
				{
					if (netframeworkKey != null)
					{
						var releaseKey = Convert.ToInt32(netframeworkKey.GetValue(key));

						value = releaseKey;
						return true;
					}
				}
			}
			catch (Exception)
			{
				// Ignorable
			}

			value = 0;
			return false;
		}

		public bool RegistrySystemDefaultTlsVersions(bool wow64)
		{
			return GetCryptoKeyIntFromRegistry(SystemDefaultTlsVersionsKey, out int value, wow64) && value == 1;
		}

		public bool RegistrySchUseStrongCrypto(bool wow64)
		{
			return GetCryptoKeyIntFromRegistry(SchUseStrongCryptoKey, out int value, wow64) && value == 1;
		}

		#endregion

		#region 닷넷과 Windows OS 버전에 따라 달라짐

		/// <summary>
		/// Windows 7은 TLS 1.2까지(가능성? 문서에 명기된 바는 없음), Windows 8에 지원. 4.0 이상
		/// </summary>
		/// <param name="enumName"></param>
		/// <returns></returns>
		public bool SecurityProtocolTypeHas(string enumName)
		{
			// Tells whether the running framework defines the name, e.g. "Tls13"; the test ignores
			// case.
			return Extensions.EnumContainsName<SecurityProtocolType>(enumName);
		}

		#endregion

		#region 실행하고 확인

		public bool CanSetSecurityProtocol(int value)
		{
			// Setting the global protocol affects every connection in the process, so the old
			// value is restored in finally even when the set succeeds.
			var oldProtocol = ServicePointManager.SecurityProtocol;

			try
			{
				// Unsupported values throw here and are reported as false. The value is only
				// applied briefly, so another thread may see it meanwhile.
				ServicePointManager.SecurityProtocol = (SecurityProtocolType)value;
				return true;
			}
			catch
			{
				// Ignore
			}
			finally
			{
				ServicePointManager.SecurityProtocol = oldProtocol;
			}

			return false;
		}

		#endregion
	}
}
