using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Interop.Annotations;

namespace SelroVel.Joob.Interop
{
	/// <summary>P/Invokes into <c>JADODBC_S.DLL</c></summary>
	internal static class OdbcNativeMethods
	{
		/// <summary>
		/// Loads jadodbc_s.dll from the install folder so the "jadodbc_s" import binds to that
		/// copy.
		/// </summary>
		[UsedImplicitly]
		private static NativeLibraryLocator _jadodbcsDll = new NativeLibraryLocator("jadodbc_s.dll");

		/// <summary>
		/// Submits a request message to the ODBC server and returns its response.
		/// </summary>
		/// <param name="pRequestMsg">Request message buffer</param>
		/// <param name="requestSize">Request message size</param>
		/// <param name="response">Pointer to the response message</param>
		/// <param name="responseSize">Response message size</param>
		/// <returns>Zero (<c>0</c>) on success, non-zero on error.</returns>
		[DllImport("jadodbc_s", EntryPoint = "odbcServerProcessMessage")]
		[SecurityCritical]
		internal static extern int odbcServerProcessMessage(
			byte[] pRequestMsg, 
			uint requestSize, 
			out IntPtr response, 
			out uint responseSize);

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", 
            "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", 
            Justification = "Reviewed. Suppression is OK here.")]
        [SecuritySafeCritical]
        static OdbcNativeMethods()
		{
        }
	}
}
