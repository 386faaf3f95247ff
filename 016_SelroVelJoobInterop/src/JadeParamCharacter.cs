/*
 * Wraps a DSKCHARACTER parameter. Every constructor except the pointer one allocates a fixed
 * 40-byte block and fills in the header and the character, and the base disposal later frees it.
 * Value reads and writes the character in place through MarshalEx at the body offset.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {
    internal class JadeParamCharacter : JadeParam {
        /// <summary>
        /// Without a value, the body holds the digit character '0', not a NUL.
        /// </summary>
        public JadeParamCharacter() {
            createDskParam('0', Usage.Constant);
        }

        public JadeParamCharacter(char v) {
            createDskParam(v, Usage.Constant);
        }

        public JadeParamCharacter(char v, Usage usage) {
            createDskParam(v, usage);
        }

        public JadeParamCharacter(Usage usage) {
            createDskParam('0', usage);
        }

        [SecurityCritical]
        public JadeParamCharacter(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

        IntPtr dskParamBody { [SecurityCritical] get { return NativeParamPtr + SizeOfDskHeader; } }

        public char Value {
            [SecuritySafeCritical]
            get { return MarshalEx.ReadCharacter(dskParamBody); }
            [SecuritySafeCritical]
            set { MarshalEx.WriteCharacter(dskParamBody, value); }
        }

        [SecuritySafeCritical]
        void createDskParam(char v, Usage usage) {
            var p = new ShortDskParam();
            p.header.format = PFormat.DSKCHARACTER;
            p.header.usage = usage;
            p.body.character.character = v;

            // The new block holds no earlier structure, so StructureToPtr is told not to release
            // old contents.
            NativeParamPtr = Marshal.AllocHGlobal(40);
            Marshal.StructureToPtr(p, NativeParamPtr, false);
        }
    }
}
