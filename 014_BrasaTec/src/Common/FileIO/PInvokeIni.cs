/*
 * Declares the two kernel32 profile-string functions with Unicode marshalling, which IniStatic
 * uses for every value read and write.
 */
#region

using System.Runtime.InteropServices;
using System.Text;

#endregion

namespace BrasaTec.Common.FileIO
{
	/// <summary>
	/// Exposes functions from windows API.
	/// </summary>
	public class PInvokeIni
	{
		public const string Kernel32 = "kernel32.dll";

		/// <summary>
		/// A null val removes the key; IniStatic.IniDeleteValue uses this.
		/// </summary>
		[DllImport(Kernel32, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint WritePrivateProfileString(string section, string key, string val, string filePath);

		/// <summary>
		/// size is the buffer length in characters; longer values are cut to fit.
		/// </summary>
		[DllImport(Kernel32, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
	}
}
