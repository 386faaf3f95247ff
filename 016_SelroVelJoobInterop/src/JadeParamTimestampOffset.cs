/*
 * Wraps a DSKTIMESTAMPOFFSET parameter. It converts DateTimeOffset to and from DskTimestampOffset
 * through that struct's explicit conversions when the block is built and on every Value access.
 * The block is a fixed 40 bytes and is freed by the base disposal.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamTimestampOffset : JadeParam {
        public JadeParamTimestampOffset() {
            createDskParam(DateTimeOffset.Now, Usage.Constant);
        }

        public JadeParamTimestampOffset(Usage usage) {
            // The usage-only constructor starts from DateTimeOffset.Now, which is not converted
            // when usage is Output.
            createDskParam(DateTimeOffset.Now, usage);
        }

        public JadeParamTimestampOffset(DateTimeOffset v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamTimestampOffset(DateTimeOffset v, Usage usage) {
            createDskParam(v, usage);
        }
        [SecurityCritical]
        public JadeParamTimestampOffset(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public DateTimeOffset Value {
            [SecuritySafeCritical]
            get { return (DateTimeOffset)(DskTimestampOffset)Marshal.PtrToStructure(dskParamBody, typeof(DskTimestampOffset)); }
            [SecuritySafeCritical]
            set { Marshal.StructureToPtr((DskTimestampOffset)value, dskParamBody, false); }
        }

        [SecuritySafeCritical]
        void createDskParam(DateTimeOffset v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKTIMESTAMPOFFSET;
            p.header.usage = usage;
            // Output leaves the body as a zero-initialised DskTimestampOffset; every other usage
            // stores the converted value.
            if(usage != Usage.Output) p.body.timeStampOffset = (DskTimestampOffset)v;
            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
