/*
 * Wraps a DSKTIME parameter in a fixed 40-byte block. It converts between TimeSpan and DskTime
 * through that struct's explicit conversions when the block is built and on every Value access.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop
{
    internal class JadeParamTime : JadeParam {
        public JadeParamTime() {
            // The parameterless form takes the current local time of day.
            createDskParam(DateTime.Now.TimeOfDay, Usage.Constant);
        }

        public JadeParamTime(Usage usage) {
            // TimeSpan.MinValue is converted only when usage is not Output.
            createDskParam(TimeSpan.MinValue, usage);
        }

        public JadeParamTime(TimeSpan v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamTime(TimeSpan v, Usage usage) {
            createDskParam(v, usage);
        }

        [SecurityCritical]
        public JadeParamTime(IntPtr dskParam, bool suppressNativeDelete)
            : base(dskParam, suppressNativeDelete) {
        }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public TimeSpan Value {
            [SecuritySafeCritical]
            get { return (TimeSpan)(DskTime)Marshal.PtrToStructure(dskParamBody, typeof(DskTime)); }
            [SecuritySafeCritical]
            set { Marshal.StructureToPtr((DskTime)value, dskParamBody, false); }
        }

        [SecuritySafeCritical]
        void createDskParam(TimeSpan v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKTIME;
            p.header.usage = usage;
            // For Output the body is left as the zero-initialised DskTime from new
            // ShortDskParam().
            if (usage != Usage.Output) p.body.time = (DskTime)v;

            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
