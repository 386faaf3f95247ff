/*
 * Binds kernel32 LoadLibraryEx and FreeLibrary, which NativeLibraryLocator uses to load a native
 * library by full path and release it when disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop
{
	[SecurityCritical]
	[SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules",
		 "SA1204:StaticElementsMustAppearBeforeInstanceElements",
		 Justification = "Reviewed. Suppression is OK here.")]
	internal class UnsafeNativeMethods
	{
		/// <summary>
		/// With an absolute path, this flag makes Windows search the loaded DLL's own directory
		/// first for that DLL's dependencies.
		/// </summary>
		internal const uint LoadWithAlteredSearchPath = 0x00000008;

		/// <summary>
		/// Behaves as described here http://msdn.microsoft.com/en-us/library/windows/desktop/ms684175(v=vs.85).aspx. Notably we pass LOAD_WITH_ALTERED_SEARCH_PATH.
		/// </summary>
		/// <param name="dwFlags"><see cref="LoadWithAlteredSearchPath"/></param>
		[DllImport("kernel32", EntryPoint = "LoadLibraryExA", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hHandle, uint dwFlags);

		/// <summary>
		/// SetLastError lets the caller read the failure code through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "FreeLibrary", SetLastError = true)]
		internal static extern int FreeLibrary(IntPtr handle);

		/// <summary>
		/// The private constructor prevents instances, since every member is static.
		/// </summary>
		private UnsafeNativeMethods() { }
	}
}
