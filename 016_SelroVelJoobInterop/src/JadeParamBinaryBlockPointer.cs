/*
 * Holds a DSKBINARYBLOCKPOINTER parameter: a 40-byte native block whose body is a
 * BinaryBlockPointer naming a separate unmanaged byte buffer and its length. The constructors and
 * the Value setter copy managed bytes into a new HGlobal buffer and record its pointer in the
 * body, and the getter reads the body back and copies the buffer out. That body pointer links
 * every step, and Dispose frees the buffer it names unless native deletion is suppressed.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Interop {

  internal class JadeParamBinaryBlockPointer : JadeParam {
    private Boolean _disposed;

    public JadeParamBinaryBlockPointer(Byte[] b) {
      createDskParam(b, Usage.Constant);
    }

    public JadeParamBinaryBlockPointer(Byte[] b, Usage usage) {
      createDskParam(b, usage);
    }

    [SecurityCritical]
    public JadeParamBinaryBlockPointer(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    public JadeParamBinaryBlockPointer(Usage usage) {
      createDskParam(null, usage);
    }

    private IntPtr dskParamBody {
      [SecurityCritical]
      get { return NativeParamPtr + SizeOfDskHeader; }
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
        var dskBBP = getNativeBinaryBlockPointer();
        // A zero pointer means no buffer is attached, for example after a null constructor
        // argument or a null Value, so there is nothing to free.
        if (dskBBP.bytePtr != IntPtr.Zero) {
          Marshal.FreeHGlobal(dskBBP.bytePtr);
        }
      }
    }

    [SecuritySafeCritical]
    private void createDskParam(Byte[] bin, Usage usage) {
      var dskParam = new ShortDskParam();
      dskParam.header.format = PFormat.DSKBINARYBLOCKPOINTER;
      dskParam.header.usage = usage;
      if (bin != null) {
        IntPtr ptrBins = Marshal.AllocHGlobal(bin.Length);
        Marshal.Copy(bin, 0, ptrBins, bin.Length);
        dskParam.body.binaryBlockPtr.bytePtr = ptrBins;
        dskParam.body.binaryBlockPtr.length = (UInt32)bin.Length;
      }
      NativeParamPtr = Marshal.AllocHGlobal(40);
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
    }

    public Byte[] Value {
      [SecuritySafeCritical]
      get {
        Byte[] bytes = null;
        var dskBBP = getNativeBinaryBlockPointer();
        // A zero pointer yields null rather than an empty array, while a non-zero pointer with
        // length 0 yields an empty array.
        if (dskBBP.bytePtr != IntPtr.Zero) {
          var dataBytes = new Byte[dskBBP.length];
          Marshal.Copy(dskBBP.bytePtr, dataBytes, 0, (Int32)dskBBP.length);
          bytes = dataBytes;
        }
        return bytes;
      }
      [SecuritySafeCritical]
      set {
        var dskBBP = getNativeBinaryBlockPointer();
        // The old buffer is freed first; setting {1, 2, 3} then allocates 3 bytes and records both
        // length and maxLength as 3.
        if (dskBBP.bytePtr != IntPtr.Zero) {
          Marshal.FreeHGlobal(dskBBP.bytePtr);
          dskBBP.bytePtr = IntPtr.Zero;
        }
        if (value != null) {
          var ptrValue = Marshal.AllocHGlobal(value.Length);
          dskBBP.bytePtr = ptrValue;
          dskBBP.length = (UInt32)value.Length;
          dskBBP.maxLength = (UInt32)value.Length;
          Marshal.Copy(value, 0, ptrValue, value.Length);
        } else {
          dskBBP.length = 0;
          dskBBP.maxLength = 0;
        }
        // BinaryBlockPointer is a managed copy of the native struct, so the changes take effect
        // only when it is written back over the body here.
        Marshal.StructureToPtr(dskBBP, dskParamBody, false);
      }
    }

    [SecurityCritical]
    private BinaryBlockPointer getNativeBinaryBlockPointer() {
      var bbp = Marshal.PtrToStructure(dskParamBody, typeof(BinaryBlockPointer));
      return (BinaryBlockPointer)bbp;
    }
  }
}
