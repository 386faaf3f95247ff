/*
 * Reports available physical memory in whole megabytes. Under Mono, when /proc/meminfo exists, it
 * parses MemAvailable; otherwise it calls GlobalMemoryStatusEx. It yields 0 when no value is
 * found.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace BrasaTec.Common.Machine
{
	/// <summary>
	/// Free physical memory: GlobalMemoryStatusEx on Windows, /proc/meminfo elsewhere.
	/// </summary>
	public static class RAMInfo
	{
		[StructLayout(LayoutKind.Sequential)]
		class MEMORYSTATUSEX
		{
			/// <summary>
			/// The API requires dwLength to hold the structure's size before the call, so setting
			/// it here makes each new instance ready to pass.
			/// </summary>
			public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
			public uint dwMemoryLoad;
			public ulong ullTotalPhys;
			public ulong ullAvailPhys;
			public ulong ullTotalPageFile;
			public ulong ullAvailPageFile;
			public ulong ullTotalVirtual;
			public ulong ullAvailVirtual;
			public ulong ullAvailExtendedVirtual;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX buffer);

		public static ulong GetFreeMemoryInMB
		{
			get
			{
				if (Arch.IsRunningOnMono && File.Exists("/proc/meminfo"))
				{
					var match = Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemAvailable:\s+(\d+)\s+kB");
					// Example: MemAvailable of 8388608 kB / 1024 gives 8192 MB.
					return match.Success ? ulong.Parse(match.Groups[1].Value) / 1024UL : 0UL;
				}
				var status = new MEMORYSTATUSEX();
				return GlobalMemoryStatusEx(status) ? status.ullAvailPhys / (1024UL * 1024UL) : 0UL;
			}
		}
	}
}
