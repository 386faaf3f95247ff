using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace BrasaTec.Common.Security
{
	/// <summary>
	/// Account rights through the Local Security Authority (advapi32, Windows host) and account
	/// name forms.
	/// </summary>
	public static class SecurityUtility
	{
		[StructLayout(LayoutKind.Sequential)]
		struct LSA_UNICODE_STRING
		{
			public ushort Length;
			public ushort MaximumLength;
			public IntPtr Buffer;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct LSA_OBJECT_ATTRIBUTES
		{
			public int Length;
			public IntPtr RootDirectory;
			public IntPtr ObjectName;
			public int Attributes;
			public IntPtr SecurityDescriptor;
			public IntPtr SecurityQualityOfService;
		}

		const int POLICY_ALL_ACCESS = 0x00F0FFF;

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES objectAttributes, int access, out IntPtr policyHandle);

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern uint LsaAddAccountRights(IntPtr policyHandle, byte[] accountSid, LSA_UNICODE_STRING[] userRights, int countOfRights);

		[DllImport("advapi32.dll")]
		static extern uint LsaClose(IntPtr policyHandle);

		[DllImport("advapi32.dll")]
		static extern int LsaNtStatusToWinError(uint status);

		/// <summary>
		/// Grants the right (e.g. SeServiceLogonRight) to the account; 0 on success, else the
		/// Windows error code (or -1 when the account is unknown).
		/// </summary>
		public static long SetRight(string accountName, string privilegeName)
		{
			byte[] sid;
			try
			{
				var identifier = (SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
				sid = new byte[identifier.BinaryLength];
				identifier.GetBinaryForm(sid, 0);
			}
			catch (Exception)
			{
				return -1;
			}

			var attributes = new LSA_OBJECT_ATTRIBUTES();
			IntPtr policy;
			uint status = LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_ALL_ACCESS, out policy);
			if (status != 0)
				return LsaNtStatusToWinError(status);
			var right = new LSA_UNICODE_STRING
			{
				Buffer = Marshal.StringToHGlobalUni(privilegeName),
				Length = (ushort)(privilegeName.Length * UnicodeEncodingSize),
				MaximumLength = (ushort)((privilegeName.Length + 1) * UnicodeEncodingSize)
			};
			try
			{
				status = LsaAddAccountRights(policy, sid, new[] { right }, 1);
				return status == 0 ? 0 : LsaNtStatusToWinError(status);
			}
			finally
			{
				Marshal.FreeHGlobal(right.Buffer);
				LsaClose(policy);
			}
		}

		const int UnicodeEncodingSize = 2;

		/// <summary>
		/// The account without a local-machine prefix: ".\user" and "MACHINE\user" become "user";
		/// domain accounts and built-in names stay as they are.
		/// </summary>
		public static string GetShortNTName(string accountName)
		{
			if (string.IsNullOrEmpty(accountName))
				return string.Empty;
			var slash = accountName.IndexOf('\\');
			if (slash < 0)
				return accountName;
			var prefix = accountName.Substring(0, slash);
			return prefix == "." || prefix.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
				? accountName.Substring(slash + 1)
				: accountName;
		}
	}
}
