/*
 * Wraps a DSKDECIMAL parameter whose body is written and parsed by the native
 * joobDecimalFromDecimal and joobDecimalToDecimal routines rather than by managed marshalling.
 * Value converts on every get and set. Either direction throws JoobOverflowException when the
 * native routine returns a non-zero status.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob.Interop {
    internal class JadeParamDecimal : JadeParam {
        public JadeParamDecimal() {
            createDskParam(Decimal.Zero, Usage.Constant);
        }

        public JadeParamDecimal(Decimal v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamDecimal(Decimal v, Usage usage) {
            createDskParam(v, usage);
        }

        public JadeParamDecimal(Usage usage) {
            createDskParam(Decimal.Zero, usage);
        }

        [SecurityCritical]
        public JadeParamDecimal(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        /// <summary>
        /// Nothing is cached: each read calls the native conversion again.
        /// </summary>
        public decimal Value { get { return readFromNative(); } set { writeToNative(value); } }

        [SecuritySafeCritical]
        void createDskParam(Decimal v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKDECIMAL;
            p.header.usage = usage;

            // The header must already be in the block before writeToNative runs, because the
            // conversion fills only the body that follows it.
            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
            writeToNative(v);
        }

        [SecuritySafeCritical]
        void writeToNative(decimal dec) {
            // Any non-zero status is reported as overflow; during construction the exception
            // propagates out of the constructor.
            if (NativeMethods.joobDecimalFromDecimal(ref dec, dskParamBody) != 0) {
                throw new JoobOverflowException("JOM decimal overflow");
            }
        }

        [SecuritySafeCritical]
        decimal readFromNative() {
            decimal dec;
            if (NativeMethods.joobDecimalToDecimal(dskParamBody, out dec) != 0) {
                throw new JoobOverflowException("JOM decimal overflow");
            }
            return dec;
        }
    }
}
