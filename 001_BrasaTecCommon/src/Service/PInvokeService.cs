/*
 * Declares the advapi32 service control manager calls with their access and filter constants, and
 * a helper that sets a service's delayed automatic start through ChangeServiceConfig2W. A caller
 * opens the manager with OpenSCManager and a service with OpenService, changes, deletes or
 * enumerates services with those handles, and closes each handle with CloseServiceHandle.
 */
using System;
using System.Runtime.InteropServices;

namespace BrasaTec.Common.Service
{
	/// <summary>
	/// advapi32 service control manager calls used by ServiceUtil (Windows host).
	/// </summary>
	public static class PInvokeService
	{
		/// <summary>
		/// Full access to the manager; listing services alone needs only
		/// SC_MANAGER_ENUMERATE_SERVICE.
		/// </summary>
		public const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
		public const uint SC_MANAGER_ENUMERATE_SERVICE = 0x0004;
		/// <summary>
		/// Given to ChangeServiceConfig for a type, mode or error-control argument, it keeps that
		/// setting as it is.
		/// </summary>
		public const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;
		public const uint SERVICE_AUTO_START = 0x00000002;
		/// <summary>
		/// Own-process and shared-process services together, as the type filter of
		/// EnumServicesStatus.
		/// </summary>
		public const uint SERVICE_WIN32 = 0x00000030;
		/// <summary>
		/// Active and inactive services alike.
		/// </summary>
		public const uint SERVICE_STATE_ALL = 0x00000003;
		/// <summary>
		/// The access right that DeleteService needs on the service handle.
		/// </summary>
		public const uint DELETE = 0x00010000;

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr OpenSCManager(string machineName, string databaseName, uint dwAccess);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ChangeServiceConfig(IntPtr hService, uint nServiceType, uint nStartType,
			uint nErrorControl, string lpBinaryPathName, string lpLoadOrderGroup, IntPtr lpdwTagId,
			string lpDependencies, string lpServiceStartName, string lpPassword, string lpDisplayName);

		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteService(IntPtr hService);

		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CloseServiceHandle(IntPtr hSCObject);

		/// <summary>
		/// With too small a buffer it fails and reports the size needed in pcbBytesNeeded;
		/// lpResumeHandle, zero at first, lets a later call carry on the list.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumServicesStatus(IntPtr hSCManager, uint dwServiceType, uint dwServiceState,
			IntPtr lpServices, int cbBufSize, out int pcbBytesNeeded, out int lpServicesReturned, ref int lpResumeHandle);
	}

	/// <summary>
	/// Sets the delayed flag of an automatic-start service (SERVICE_CONFIG_DELAYED_AUTO_START_INFO).
	/// </summary>
	public static class ServiceAutoStartInfo
	{
		const uint SERVICE_CONFIG_DELAYED_AUTO_START_INFO = 3;

		[StructLayout(LayoutKind.Sequential)]
		struct SERVICE_DELAYED_AUTO_START_INFO
		{
			/// <summary>
			/// A bool field in a sequential struct marshals as a four-byte Win32 BOOL, which
			/// matches the native struct.
			/// </summary>
			public bool fDelayedAutostart;
		}

		[DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2W", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool ChangeServiceConfig2(IntPtr hService, uint dwInfoLevel, ref SERVICE_DELAYED_AUTO_START_INFO lpInfo);

		public static bool ChangeDelayedAutoStart(IntPtr hService, bool delayed)
		{
			var info = new SERVICE_DELAYED_AUTO_START_INFO { fDelayedAutostart = delayed };
			// The handle needs change-config access; on false the Win32 error is kept for
			// Marshal.GetLastWin32Error.
			return ChangeServiceConfig2(hService, SERVICE_CONFIG_DELAYED_AUTO_START_INFO, ref info);
		}
	}
}
