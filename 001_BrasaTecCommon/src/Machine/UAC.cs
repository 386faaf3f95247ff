using System;
using System.Security.Principal;

namespace BrasaTec.Common.Machine
{
	/// <summary>
	/// Whether the process runs elevated (administrator on Windows, root elsewhere).
	/// </summary>
	public static class UAC
	{
		public static bool IsAdmin
		{
			get
			{
				try
				{
					if (Arch.IsRunningOnMono && Environment.OSVersion.Platform == PlatformID.Unix)
						return Environment.UserName == "root";
					using (var identity = WindowsIdentity.GetCurrent())
						return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
				}
				catch (Exception)
				{
					return false;
				}
			}
		}
	}
}
