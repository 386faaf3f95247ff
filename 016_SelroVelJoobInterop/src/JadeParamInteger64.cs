/*
 * Wraps a DSKINTEGER64 parameter. The constructors copy a ShortDskParam holding the value into a
 * fixed 40-byte block. Value reads or writes eight bytes at the body offset, directly in native
 * memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamInteger64 : JadeParam {
        public JadeParamInteger64() {
            createDskParam(0, Usage.Constant);
        }

        public JadeParamInteger64(long v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamInteger64(Int64 v, Usage usage) {
            createDskParam(v, usage);
        }

        /// <summary>
        /// A slot created with only a usage holds 0 until its body is overwritten through Value or
        /// by native code.
        /// </summary>
        public JadeParamInteger64(Usage usage) {
            createDskParam(0, usage);
        }

        [SecurityCritical]
        public JadeParamInteger64(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public long Value {
            [SecuritySafeCritical]
            get { return Marshal.ReadInt64(dskParamBody); }
            [SecuritySafeCritical]
            set { Marshal.WriteInt64(dskParamBody, value); }
        }

        [SecuritySafeCritical]
        void createDskParam(long v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKINTEGER64;
            p.header.usage = usage;
            p.body.integer64 = v;

            // The fresh block has no prior structure, so StructureToPtr is told not to release old
            // contents.
            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
