/*
 * Keeps up to 518 bytes inline in a 528-byte native DSKBINARY block. The body starts with an Int16
 * length, and the bytes follow at the offset of firstByte in DskBinary; readFromNative and
 * writeToNative use this layout directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {

  internal class JadeParamShortBinary : JadeParam {

    public JadeParamShortBinary() {
      createDskParam(null, Usage.Constant);
    }

    public JadeParamShortBinary(Byte[] v) {
      createDskParam(v, Usage.Constant);
    }

    public JadeParamShortBinary(Byte[] v, Usage usage) {
      createDskParam(v, usage);
    }

    public JadeParamShortBinary(Usage usage) {
      createDskParam(null, usage);
    }

    [SecurityCritical]
    public JadeParamShortBinary(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    private IntPtr dskParamBody {
      [SecurityCritical]
      get { return NativeParamPtr + SizeOfDskHeader; }
    }

    public Byte[] Value {
      get {
        return readFromNative();
      }
      set {
        writeToNative(value);
      }
    }

    #region Private

    [SecuritySafeCritical]
    private void createDskParam(Byte[] v, Usage usage) {
      NativeParamPtr = Marshal.AllocHGlobal(528);
      DskParam dskParam = new DskParam();
      dskParam.header.format = PFormat.DSKBINARY;
      dskParam.header.usage = usage;
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
      writeToNative(v);
    }

    [SecuritySafeCritical]
    private Byte[] readFromNative() {
      IntPtr ptrDskParam = dskParamBody;
      Int16 valLength = Marshal.ReadInt16(ptrDskParam);
      IntPtr dataPtr = ptrDskParam + listOffset;
      Byte[] list = new Byte[valLength];
      // The stored length sets the result size, so a length of 0 gives an empty array rather than
      // null.
      Marshal.Copy(dataPtr, list, 0, valLength);
      return list;
    }

    [SecuritySafeCritical]
    private void writeToNative(Byte[] bytes) {
      // Null is ignored: the constructor leaves the length as the header struct wrote it, and the
      // setter keeps the previous bytes.
      if (bytes == null) {
        return;
      }
      if (bytes.Length > 518) {
        throw new OverflowException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Byte array of length {0} exceeds maximum Binary size limit of {1}",
            bytes.Length, DskParamSizes.MaxEmbeddedBinaryLength));
      }
      IntPtr ptrDskParam = dskParamBody;
      // For {0x0A, 0x0B}, the length 2 is written first, then both bytes at the data offset.
      Marshal.WriteInt16(ptrDskParam, (Int16)bytes.Length);
      ptrDskParam = ptrDskParam + listOffset;
      Marshal.Copy(bytes, 0, ptrDskParam, bytes.Length);
    }

    /// <summary>
    /// As a static initializer this runs before any instance constructor, so createDskParam can use
    /// it even though it is declared last.
    /// </summary>
    private static Int32 listOffset =
      (Int32)Marshal.OffsetOf(typeof(DskBinary), "firstByte");
    #endregion
  }
}
