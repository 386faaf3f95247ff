/*
 * Wraps a DSKTIMESTAMPINTERVAL parameter whose body is a signed count of whole milliseconds. A
 * TimeSpan is reduced to that count when written and rebuilt from it, field by field, when read.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamTimestampInterval : JadeParam {
        public JadeParamTimestampInterval() {
            createDskParam(TimeSpan.Zero, Usage.Constant);
        }

        public JadeParamTimestampInterval(Usage usage) {
            createDskParam(TimeSpan.Zero, usage);
        }

        public JadeParamTimestampInterval(TimeSpan v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamTimestampInterval(TimeSpan v, Usage usage) {
            createDskParam(v, usage);
        }

        [SecurityCritical]
        public JadeParamTimestampInterval(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public TimeSpan Value {
            [SecuritySafeCritical]
            get {
                // Splits the count with integer division and remainder. For example, 90061001 ms
                // gives 1 day with 3661001 left, which gives 1 hour with 61001 left, which gives 1
                // minute, 1 second and 1 ms. For a negative count, C# division and remainder
                // truncate toward zero, so every part is zero or negative and the TimeSpan
                // constructor sums them back to the same total.
                var milliseconds = Marshal.ReadInt64(dskParamBody);
                var days = (int)(milliseconds / 86400000);
                var hours = (int)((milliseconds % 86400000) / 3600000);
                var minutes = (int)((milliseconds % 86400000) % 3600000 / 60000);
                var seconds = (int)((milliseconds % 86400000) % 3600000 % 60000 / 1000);
                var ms = (int)((milliseconds % 86400000) % 3600000 % 60000 % 1000);
                return new TimeSpan(days, hours, minutes, seconds, ms);
            }
            // Dividing the ticks by 10000 per millisecond drops any sub-millisecond part,
            // truncating toward zero.
            [SecuritySafeCritical]
            set { Marshal.WriteInt64(dskParamBody, value.Ticks / TimeSpan.TicksPerMillisecond); }
        }

        [SecuritySafeCritical]
        void createDskParam(TimeSpan v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKTIMESTAMPINTERVAL;
            p.header.usage = usage;
            // Rebuilds the total from the components; for the same TimeSpan it equals the setter's
            // tick division, so 1 day, 1 hour, 1 minute and 1.001 s gives 90061001.
            if (usage != Usage.Output) p.body.interval.milliseconds = (((v.Days * 24L + v.Hours) * 60L + v.Minutes) * 60L + v.Seconds) * 1000L + v.Milliseconds;
            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
