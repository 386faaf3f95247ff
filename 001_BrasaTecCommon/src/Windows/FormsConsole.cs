using System;
using System.IO;
using System.Runtime.InteropServices;
using BrasaTec.Common.Machine;

namespace BrasaTec.Common.Windows
{
	/// <summary>
	/// Lets a WinForms program started with arguments write to the console it was started from.
	/// </summary>
	public static class FormsConsole
	{
		const int ATTACH_PARENT_PROCESS = -1;

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool AttachConsole(int dwProcessId);

		/// <summary>
		/// Attaches to the parent's console and reopens the standard streams on it (Windows; under
		/// Mono the program already writes to its terminal).
		/// </summary>
		public static void InitConsoleHandles()
		{
			if (Arch.IsRunningOnMono)
				return;
			if (!AttachConsole(ATTACH_PARENT_PROCESS))
				return;
			var output = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
			Console.SetOut(output);
			var error = new StreamWriter(Console.OpenStandardError()) { AutoFlush = true };
			Console.SetError(error);
		}
	}
}
