/*
 * Creates a 528-byte native block in DSKUNDEF format and exposes its content through Value. Reads
 * and writes inspect the header format: DSKNONE reads as null and refuses writes. Any other format
 * is handled by a temporary typed wrapper from CreateJadeParam over the same pointer, whose Value
 * property is reached by reflection.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {

  internal class JadeParamUnDefined : JadeParam {

    public JadeParamUnDefined() {
      createDskParam(Usage.Constant);
    }

    public JadeParamUnDefined(Usage usage) {
      createDskParam(usage);
    }

    [SecurityCritical]
    public JadeParamUnDefined(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    public Object Value {
      [SecuritySafeCritical]
      get {
        var df = (DskParam)Marshal.PtrToStructure(NativeParamPtr, typeof(DskParam));
        if (df.header.format == PFormat.DSKNONE) {
          return null;
        } else {
          // The wrapper views this instance's native block with suppressNativeDelete true and is
          // disposed when the using block ends.
          using (var dskParam = CreateJadeParam(NativeParamPtr, true)) {
            var val = dskParam.GetType().InvokeMember(
                "Value",
                System.Reflection.BindingFlags.GetProperty,
                null,
                dskParam,
                null,
                System.Globalization.CultureInfo.InvariantCulture);
            return val;
          }
        }
      }
      [SecuritySafeCritical]
      set {
        var df = (DskParam)Marshal.PtrToStructure(NativeParamPtr, typeof(DskParam));
        if (df.header.format == PFormat.DSKNONE) {
          // This exception is raised only for DSKNONE; a block still in DSKUNDEF format is passed
          // to CreateJadeParam instead.
          throw new NotSupportedException("Can not set a value into a Disk UnDefined Parameter");
        } else {
          using (var dskParam = CreateJadeParam(NativeParamPtr, true)) {
            var args = new Object[] { value };
            dskParam.GetType().InvokeMember(
                "Value",
                System.Reflection.BindingFlags.SetProperty,
                null,
                dskParam,
                args,
                System.Globalization.CultureInfo.InvariantCulture);
          }
        }
      }
    }

    [SecuritySafeCritical]
    private void createDskParam(Usage usage) {
      DskParam dskParam = new DskParam();
      dskParam.header.format = PFormat.DSKUNDEF;
      dskParam.header.usage = usage;
      // The header is copied into fresh memory with fDeleteOld false, since nothing was stored
      // there before.
      NativeParamPtr = Marshal.AllocHGlobal(528);
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
    }
  }
}
