/*
 * Wraps a DSKINTEGER parameter. The value is placed in the ShortDskParam body before the struct is
 * copied into a fixed 40-byte block. Value then reads or writes the 32-bit integer directly at the
 * body offset.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamInteger : JadeParam {
        public JadeParamInteger() {
            createDskParam(0, Usage.Constant);
        }

        public JadeParamInteger(int v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamInteger(Int32 v, Usage usage) {
            createDskParam(v, usage);
        }

        public JadeParamInteger(Usage usage) {
            createDskParam(0, usage);
        }

        [SecurityCritical]
        public JadeParamInteger(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        /// <summary>
        /// Each read goes to native memory, so a result stored there by a native call is seen
        /// without re-wrapping.
        /// </summary>
        public int Value {
            [SecuritySafeCritical]
            get { return Marshal.ReadInt32(dskParamBody); }
            [SecuritySafeCritical]
            set { Marshal.WriteInt32(dskParamBody, value); }
        }

        [SecuritySafeCritical]
        void createDskParam(int v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKINTEGER;
            p.header.usage = usage;
            p.body.integer = v;

            // The wrapper owns this block, since NoNativeDelete stays false, so the base disposal
            // frees it.
            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
