/*
 * Wraps a DSKDATE parameter in a fixed 40-byte block. It converts between DateTime and DskDate
 * through that struct's explicit conversions when the block is built and on every Value access.
 * Value works directly on native memory, so a date written there by native code is read back
 * afterwards.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamDate : JadeParam {
        public JadeParamDate() {
            // The parameterless form stores the current local date and time as a constant.
            createDskParam(DateTime.Now, Usage.Constant);
        }

        /// <summary>
        /// Starts from DateTime.MinValue, but createDskParam skips the conversion for Output, so in
        /// that case the body stays a zero-initialised DskDate.
        /// </summary>
        public JadeParamDate(Usage usage) {
            createDskParam(DateTime.MinValue, usage);
        }

        public JadeParamDate(DateTime v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamDate(DateTime v, Usage usage) {
            createDskParam(v, usage);
        }

        [SecurityCritical]
        public JadeParamDate(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public DateTime Value {
            [SecuritySafeCritical]
            get { return (DateTime)(DskDate)Marshal.PtrToStructure(dskParamBody, typeof(DskDate)); }
            [SecuritySafeCritical]
            set { Marshal.StructureToPtr((DskDate)value, dskParamBody, false); }
        }

        [SecuritySafeCritical]
        void createDskParam(DateTime v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKDATE;
            p.header.usage = usage;
            if (usage != Usage.Output) p.body.date = (DskDate)v;

            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
