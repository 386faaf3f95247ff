using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.Processes
{
	/// <summary>
	/// Reads another process's command line: from /proc under Mono, through WMI on Windows.
	/// </summary>
	public static class ProcessCommandLine
	{
		public enum Parameter
		{
			CommandLine
		}

		/// <summary>0 and the value when it could be read; a non-zero code otherwise.</summary>
		public static int Retrieve(Process process, out string value, Parameter parameter)
		{
			value = null;
			try
			{
				if (Arch.IsRunningOnMono && File.Exists("/proc/" + process.Id + "/cmdline"))
				{
					var raw = File.ReadAllBytes("/proc/" + process.Id + "/cmdline");
					value = Encoding.UTF8.GetString(raw).TrimEnd('\0').Replace('\0', ' ');
					return 0;
				}
				using (var searcher = new ManagementObjectSearcher(
					"SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
				using (var results = searcher.Get())
				{
					foreach (ManagementBaseObject result in results)
					{
						using (result)
						{
							value = result["CommandLine"]?.ToString();
							return value == null ? 1 : 0;
						}
					}
				}
			}
			catch (Exception)
			{
				return 2;
			}
			return 1;
		}
	}
}
