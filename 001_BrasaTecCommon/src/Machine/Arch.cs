using System;
using System.IO;

namespace BrasaTec.Common.Machine
{
	/// <summary>
	/// The machine's and this process's architecture, and whether Mono runs the program.
	/// </summary>
	public static class Arch
	{
		public static bool IsRunningOnMono { get; } = Type.GetType("Mono.Runtime") != null;

		public static bool Is64BitOperatingSystem => Environment.Is64BitOperatingSystem;

		public static bool Is64BitProcess => Environment.Is64BitProcess;

		/// <summary>
		/// True when binPath\jade.exe is a 64-bit (x64 or ARM64) PE image; false when it is 32-bit,
		/// missing or unreadable.
		/// </summary>
		public static bool JadeArchIs64Bit(string binPath)
		{
			try
			{
				using (var stream = File.OpenRead(Path.Combine(binPath ?? string.Empty, "jade.exe")))
				using (var reader = new BinaryReader(stream))
				{
					stream.Seek(0x3C, SeekOrigin.Begin);
					int peOffset = reader.ReadInt32();
					stream.Seek(peOffset + 4, SeekOrigin.Begin);
					ushort machine = reader.ReadUInt16();
					return machine == 0x8664 || machine == 0xAA64;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
