/*
 * Manages a DSKJADEBINARY parameter whose bytes are handled by native routines rather than by a
 * layout in this class. A 40-byte header block is allocated, then paramCreateJadeBinary is handed
 * a temporary HGlobal copy of the bytes, which is freed once the call returns. Reads go through
 * derefBinary, writes delete the native binary and create it again, and Dispose calls
 * paramDeleteJadeBinary unless native deletion is suppressed.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Interop {

  internal class JadeParamJadeBinary : JadeParam {
    private Boolean _disposed;

    public JadeParamJadeBinary() {
      createDskParam(null, Usage.Constant);
    }

    public JadeParamJadeBinary(Byte[] v) {
      createDskParam(v, Usage.Constant);
    }

    public JadeParamJadeBinary(Byte[] v, Usage usage) {
      createDskParam(v, usage);
    }

    public JadeParamJadeBinary(Usage usage) {
      createDskParam(null, usage);
    }

    [SecurityCritical]
    public JadeParamJadeBinary(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    public Byte[] Value {
      [SecuritySafeCritical]
      get {
        IntPtr nativeBytes = IntPtr.Zero;
        UInt32 size = 0;
        JomutilNativeMethods.derefBinary(NativeParamPtr, out nativeBytes, out size);

        // Both a zero pointer and a zero size read as null, so an empty binary and a missing one
        // look the same to callers.
        if (nativeBytes == IntPtr.Zero || size == 0) {
          return null;
        } else {
          Byte[] res = new Byte[size];
          Marshal.Copy(nativeBytes, res, 0, (Int32)size);
          return res;
        }
      }
      [SecuritySafeCritical]
      set {
        // The existing binary is deleted first; if value is null nothing is recreated, and the
        // parameter stays deleted.
        JomutilNativeMethods.paramDeleteJadeBinary(NativeParamPtr);

        if (value != null) {
          IntPtr source = Marshal.AllocHGlobal(value.Length);

          Marshal.Copy(value, 0, source, value.Length);

          // Usage is read back from the header already in native memory, so the recreated binary
          // keeps the usage it was built with.
          ShortDskParam dockParm =
              (ShortDskParam)Marshal.PtrToStructure(NativeParamPtr, typeof(ShortDskParam));

          JomutilNativeMethods.paramCreateJadeBinary(
              NativeParamPtr,
              source,
              (UInt32)value.Length,
              UInt32.MaxValue,
              dockParm.header.usage);

          Marshal.FreeHGlobal(source);
        }
      }
    }

    [SecuritySafeCritical]
    private void createDskParam(Byte[] bytes, Usage usage) {
      ShortDskParam dskParam = new ShortDskParam();

      dskParam.header.format = PFormat.DSKJADEBINARY;
      dskParam.header.usage = usage;

      NativeParamPtr = Marshal.AllocHGlobal(40);
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);

      if (bytes == null) {
        // A null array still creates the native binary, with a zero source pointer and a length of
        // 0.
        JomutilNativeMethods.paramCreateJadeBinary(NativeParamPtr, IntPtr.Zero, 0, UInt32.MaxValue, usage);
      } else {
        IntPtr source = Marshal.AllocHGlobal(bytes.Length);
        Marshal.Copy(bytes, 0, source, bytes.Length);

        JomutilNativeMethods.paramCreateJadeBinary(
            NativeParamPtr,
            source,
            (UInt32)bytes.Length,
            UInt32.MaxValue,
            usage);

        Marshal.FreeHGlobal(source);
      }
    }

    protected override void Dispose(Boolean disposing) {
      if (_disposed) {
        return;
      }
      _disposed = true;
      DisposeUnmanaged();

      base.Dispose(disposing);
    }

    [SecuritySafeCritical]
    private void DisposeUnmanaged() {
      if (!NoNativeDelete) {
        JomutilNativeMethods.paramDeleteJadeBinary(NativeParamPtr);
      }
    }
  }
}
