/*
 * Per Win32 usage the three calls run in order: size the version resource, fill a buffer of that
 * size, then query sub-blocks within that buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace BrasaTec.Common.FileIO
{
	/// <summary>
	/// version.dll calls that read a file's version resource (Windows host).
	/// </summary>
	internal static class PInvokePE
	{
		[DllImport("version.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint GetFileVersionInfoSize(string lptstrFilename, out int lpdwHandle);

		[DllImport("version.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetFileVersionInfo(string lptstrFilename, int dwHandle, int dwLen, HandleRef lpData);

		/// <summary>
		/// The returned pointer points into the lpData block, so that memory must stay allocated
		/// while the value is read.
		/// </summary>
		[DllImport("version.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool VerQueryValue(HandleRef pBlock, string lpSubBlock, ref IntPtr lplpBuffer, out uint puLen);
	}
}
