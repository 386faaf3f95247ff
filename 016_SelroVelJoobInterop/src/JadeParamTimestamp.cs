/*
 * Wraps a DSKTIMESTAMP parameter in a fixed 40-byte block. It converts DateTime to and from
 * DskTimestamp through that struct's explicit conversions when the block is built and on each
 * Value access.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamTimestamp : JadeParam {
        public JadeParamTimestamp() {
            createDskParam(DateTime.Now, Usage.Constant);
        }

        /// <summary>
        /// Unlike JadeParamDate, the usage-only constructor starts from DateTime.Now, which
        /// createDskParam does not convert for Output.
        /// </summary>
        public JadeParamTimestamp(Usage usage) {
            createDskParam(DateTime.Now, usage);
        }

        public JadeParamTimestamp(DateTime v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamTimestamp(DateTime v, Usage usage) {
            createDskParam(v, usage);
        }

        [SecurityCritical]
        public JadeParamTimestamp(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public DateTime Value {
            [SecuritySafeCritical]
            get { return (DateTime)(DskTimestamp)Marshal.PtrToStructure(dskParamBody, typeof(DskTimestamp)); }
            [SecuritySafeCritical]
            set { Marshal.StructureToPtr((DskTimestamp)value, dskParamBody, false); }
        }

        [SecuritySafeCritical]
        void createDskParam(DateTime v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKTIMESTAMP;
            p.header.usage = usage;
            // Only usages other than Output copy the value into the body; Output leaves it
            // zero-initialised.
            if (usage != Usage.Output) p.body.timeStamp = (DskTimestamp)v;

            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
