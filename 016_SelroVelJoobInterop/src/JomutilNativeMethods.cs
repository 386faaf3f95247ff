/*
 * Declares P/Invoke bindings into the jomutil native library. They cover ini file reads and
 * writes, create, delete and dereference calls for native string, UTF-8 string, binary and any
 * parameter values addressed by a dp pointer, and message text lookup. A static locator field
 * loads jomutil.dll by full path, and the static constructor makes that happen before the first
 * call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using SelroVel.Joob.Interop.Annotations;

namespace SelroVel.Joob.Interop
{
    /// <summary>P/Invokes into <c>JOMUTIL.DLL</c></summary>
    internal static class JomutilNativeMethods
    {
        private const UnmanagedType JoobStringMarshalType = UnmanagedType.LPStr;

        [UsedImplicitly]
        private static NativeLibraryLocator _jomutilDll = new NativeLibraryLocator("jomutil.dll");

        /// <summary>
        /// value receives the result and size tells the native side how large that buffer is, so
        /// size should not exceed the builder's capacity.
        /// </summary>
        [DllImport("jomutil", EntryPoint = "josIniFileGetString")]
        internal static extern int ReadIniFile([In][MarshalAs(JoobStringMarshalType)] string iniFile,
            [In][MarshalAs(JoobStringMarshalType)] string section,
            [In][MarshalAs(JoobStringMarshalType)] string key,
            [In][MarshalAs(JoobStringMarshalType)] string defaultValue,
            [MarshalAs(JoobStringMarshalType)]StringBuilder value,
            [In]int size);

        [DllImport("jomutil", EntryPoint = "josIniFileSetString")]
        internal static extern int WriteIniFile(
            [In][MarshalAs(JoobStringMarshalType)]string iniFile,
            [In][MarshalAs(JoobStringMarshalType)]string section,
            [In][MarshalAs(JoobStringMarshalType)]string key, 
            [In][MarshalAs(JoobStringMarshalType)]string value);

        /// <summary>
        /// Usage is marshalled as a single byte. Each create entry point here has a delete
        /// counterpart that takes the same dp pointer.
        /// </summary>
        [DllImport("jomutil", EntryPoint = "paramCreateJadeString")]
        internal static extern int paramCreateJadeString(IntPtr dp, IntPtr str, uint length, uint maxLength, [MarshalAs(UnmanagedType.U1)] Usage usage);

        [DllImport("jomutil", EntryPoint = "paramDeleteJadeString")]
        internal static extern int paramDeleteJadeString(IntPtr dp);

        [DllImport("jomutil", EntryPoint = "jadeSetString")]
        internal static extern int jadeSetString(IntPtr dp, IntPtr str, uint length);

        /// <summary>
        /// Only a pointer to native memory comes back; the caller has to copy the text out, for
        /// example with Marshal, while that memory is still valid.
        /// </summary>
        [DllImport("jomutil", EntryPoint = "DerefString")]
        internal static extern int derefString(IntPtr dp, out IntPtr pString);

        [DllImport("jomutil", EntryPoint = "paramCreateJadeStringUtf8")]
        internal static extern int paramCreateStringUtf8(IntPtr dp, IntPtr utf8Info, uint maxLength, [MarshalAs(UnmanagedType.U1)] Usage usage);

        [DllImport("jomutil", EntryPoint = "paramDeleteJadeStringUtf8")]
        internal static extern int paramDeleteStringUtf8(IntPtr dp);

        /// <summary>
        /// Byte and character counts differ for multi-byte text: the single character é is 2 bytes
        /// in UTF-8, giving cntBytes 2 and cntChars 1.
        /// </summary>
        [DllImport("jomutil", EntryPoint = "DerefStringUtf8")]
        internal static extern int derefStringUtf8(IntPtr dp, out IntPtr bytes, out uint cntBytes, out uint cntChars);

        [DllImport("jomutil", EntryPoint = "paramCreateJadeBinary")]
        internal static extern int paramCreateJadeBinary(IntPtr dp, IntPtr bin, uint length, uint maxLength, [MarshalAs(UnmanagedType.U1)] Usage usage);

        [DllImport("jomutil", EntryPoint = "paramDeleteJadeBinary")]
        internal static extern int paramDeleteJadeBinary(IntPtr dp);

        [DllImport("jomutil", EntryPoint = "DerefBinary")]
        internal static extern int derefBinary(IntPtr dp, out IntPtr bytes, out UInt32 byteCnt);

        [DllImport("jomutil", EntryPoint = "paramCreateJadeAny")]
        internal static extern int paramCreateJadeAny(IntPtr dp, [MarshalAs(UnmanagedType.U1)] Usage usage);

        [DllImport("jomutil", EntryPoint = "paramDeleteJadeAny")]
        internal static extern int paramDeleteJadeAny(IntPtr dp);

        /// <summary>
        /// The StringBuilder is the output buffer and msgBufferLength its size; UnmanagedType.LPStr
        /// here is the same value as JoobStringMarshalType elsewhere.
        /// </summary>
        [DllImport("jomutil", EntryPoint = "jomGetMessageText")]
        internal static extern int jomGetMessageText(int msgNumber, [MarshalAs(UnmanagedType.LPStr)]StringBuilder jomGetMessageText, uint msgBufferLength);

        /// <summary>
        /// The explicit static constructor makes the _jomutilDll initializer run before the first
        /// call into this class.
        /// </summary>
        [SecuritySafeCritical]
        static JomutilNativeMethods()
        {
        }
    }
}
