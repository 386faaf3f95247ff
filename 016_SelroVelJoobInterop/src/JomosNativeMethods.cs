/*
 * Declares P/Invoke bindings into the jomos native library for a startup build check, the global
 * ini file name, a service flag, date conversions, heap statistics logging and invoking a native
 * callback. JosDotNetInitializer asks the native side for three build flags and throws a
 * BadImageFormatException that lists each mismatch, checking only once per process. The static
 * locator loads jomos.dll before first use and is exposed through the NativeLibraryLocator
 * property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace SelroVel.Joob.Interop
{
	/// <summary>P/Invokes into <c>JOMOS.DLL</c></summary>
	internal static class JomosNativeMethods
	{
		/// <summary>
		/// Marshalled as I4, so the declaration order fixes the numbers the native side sees,
		/// Undefined 0 through AppConfig 4; reordering members changes them.
		/// </summary>
		internal enum InitializationFileState
		{
			Undefined,
			Defaulted,
			CommandLine,
			Explicit,
			AppConfig,
		}

		private const UnmanagedType JoobStringMarshalType = UnmanagedType.LPStr;

		private static readonly NativeLibraryLocator _jomosDll = new NativeLibraryLocator("jomos.dll");
		private static bool _isChecked;

		public static NativeLibraryLocator NativeLibraryLocator
		{
			get { return _jomosDll; }
		}

		/// <summary>
		/// U1 makes each out bool a one-byte value rather than the default four-byte Win32 BOOL.
		/// </summary>
		[DllImport("jomos", EntryPoint = "josDotNetInitializer")]
		[SecurityCritical]
		internal static extern int josDotNetInitializer([MarshalAs(UnmanagedType.U1)] out bool isJoob,
												[MarshalAs(UnmanagedType.U1)] out bool isUnicode,
												[MarshalAs(UnmanagedType.U1)] out bool is64Bit);

        /// <summary>
        /// The caller passes the builder as the output buffer together with its capacity; the state
        /// comes back as a four-byte integer read as InitializationFileState.
        /// </summary>
        [DllImport("jomos", EntryPoint = "joobGetGlbIniFileName")]
        [SecurityCritical]
        internal static extern int GetIniFileName([MarshalAs(JoobStringMarshalType)]StringBuilder initializationFileName, int initializationFileNameCapacity, [MarshalAs(UnmanagedType.I4)]out InitializationFileState initialState);

        [DllImport("jomos", EntryPoint = "joobSetGlbIniFileName")]
        [SecurityCritical]
        internal static extern int SetIniFileName([In][MarshalAs(JoobStringMarshalType)]string initializationFileName, [In][MarshalAs(UnmanagedType.I4)]InitializationFileState initialState, bool silent);

		[DllImport("jomos", EntryPoint = "startedAsService")]
		[SecurityCritical]
		internal static extern int joobStartedAsService([In][MarshalAs(UnmanagedType.U1)]bool isService);

		[DllImport("jomos", EntryPoint = "julianDay")]
		internal static extern uint julianDay(int day, int month, int year);

		[DllImport("jomos", EntryPoint = "julianToGregorian")]
		internal static extern uint julianToGregorian(int dskDate, out int day, out int month, out int year);

		[DllImport("jomos", EntryPoint = "josDateTimeToGregorian")]
		internal static extern bool josDateTimeToGregorian(IntPtr dskParam,
															   out int day,
															   out int month,
															   out int year,
															   out int dayOfWeek,
															   out int hour,
															   out int minute,
															   out int second,
															   out int millisecond);

		[DllImport("jomos", EntryPoint = "josLogHeapStatistics")]
		[SecurityCritical]
		internal static extern void LogHeapStatistics([In][MarshalAs(JoobStringMarshalType)]string statsFilePrefix);

		[DllImport("jomos", EntryPoint = "josInvokeGenericCallBack", SetLastError = true,
			CallingConvention = CallingConvention.StdCall)]
		[SecurityCritical]
		internal static extern int josInvokeGenericCallBack([In]IntPtr jadeGenericCallBack,
			[In]ref DskHandle pHandle,
			[In]IntPtr pVoid); 
        
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", 
            "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", 
            Justification = "Reviewed. Suppression is OK here.")]
        [SecuritySafeCritical]
        static JomosNativeMethods()
		{
		}

        [SecuritySafeCritical]
        internal static void JosDotNetInitializer(NativeLibraryLocator locator)
		{
			if (_isChecked)
				return;
			bool isJoob;
			bool isUnicode;
			bool is64Bit;
			josDotNetInitializer(out isJoob, out isUnicode, out is64Bit);

			// With no locator, the message names the running process's main module file; otherwise
			// it uses the located DLL path and the two file names.
			var lib = locator == null ? System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName : locator.LocatedDll;
			string libShortDescription = locator == null ? string.Format(".Net EXE '{0}' is incompatible with native DLL", lib) : string.Format(".Net DLL '{0}' is incompatible with native DLL '{1}'", locator.LocatorFilename, locator.LocatedShortName);
			var badImageFormatException = new BadImageFormatException(libShortDescription, lib);

			// Each flag can add one Data entry: isJoob true, isUnicode true or is64Bit false. For
			// example, flags false, false, false add only "Pointer Size", so Data.Count is 1 and
			// the exception is thrown.
			if (isJoob)
				badImageFormatException.Data.Add("Product", "SelroVel.Joob.Interop.dll is JADE, jomos.dll is JOOB");

			if (isUnicode)
				badImageFormatException.Data.Add("Build Type", "SelroVel.Joob.Interop.dll is ANSI, jomos.dll is UNICODE");

			if (!is64Bit)
				badImageFormatException.Data.Add("Pointer Size", "SelroVel.Joob.Interop.dll is 64-bit, jomos.dll is 32-bit");

			// Set before the throw, so only the first call can throw; a later call returns at once
			// even after a mismatch.
			_isChecked = true;

			// The exception is built on every first call but thrown only when at least one entry
			// was added.
			if (badImageFormatException.Data.Count > 0)
				throw badImageFormatException;
		}
    }
}
