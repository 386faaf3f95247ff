/*
 * Stores an Int32 list in a 528-byte native DSKINTEGERLIST block. The body begins with an Int16
 * count, and the entries follow at the offset of firstInteger in DskIntegerList, SizeOfInt32 bytes
 * apart; readFromNative and writeToNative both walk that layout. Creation accepts at most 64
 * entries, and the Value setter at most 128.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Interop {

  internal class JadeParamIntegerList : JadeParam {

    public JadeParamIntegerList(Int32[] list, Usage usage) {
      createDskParam(list, usage);
    }

    public JadeParamIntegerList(Int32[] list) {
      createDskParam(list, Usage.Constant);
    }

    public JadeParamIntegerList(Usage usage) {
      createDskParam(new Int32[0], usage);
    }

    [SecurityCritical]
    public JadeParamIntegerList(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    private static Int32 listOffset =
      (Int32)Marshal.OffsetOf(typeof(DskIntegerList), "firstInteger");

    private IntPtr dskParamBody {
      [SecurityCritical]
      get { return NativeParamPtr + SizeOfDskHeader; }
    }

    public Int32[] Value {
      get {
        return readFromNative();
      }
      set {
        if (value.Length > 128) {
          throw new OverflowException("Array too large");
        }
        writeToNative(value);
      }
    }

    [SecuritySafeCritical]
    private void createDskParam(Int32[] list, Usage usage) {
      if (list.Length > 64) {
        throw new OverflowException("Too many Disk Parameters in list.");
      }
      DskParam dskParam = new DskParam();
      dskParam.header.format = PFormat.DSKINTEGERLIST;
      dskParam.header.usage = usage;
      NativeParamPtr = Marshal.AllocHGlobal(528);
      // The header must be written before writeToNative, which fills in the count and entries
      // that follow it.
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
      writeToNative(list);
    }

    [SecuritySafeCritical]
    private Int32[] readFromNative() {
      IntPtr ptrDskParam = dskParamBody;
      Int16 valLength = Marshal.ReadInt16(ptrDskParam);
      ptrDskParam = ptrDskParam + listOffset;
      Int32[] list = new Int32[valLength];
      // The loop runs for the stored count, so {5, 7} comes back from count 2, with 5 read at the
      // entry offset and 7 one Int32 later.
      for (Int16 idx = 0; idx < valLength; idx++) {
        Int32 scratchVal = Marshal.ReadInt32(ptrDskParam);
        list[idx] = scratchVal;
        ptrDskParam = ptrDskParam + SizeOfInt32;
      }
      return list;
    }

    [SecuritySafeCritical]
    private void writeToNative(Int32[] list) {
      IntPtr ptrDskParam = dskParamBody;
      // Only the count and the new entries are written; entries beyond a shorter new count stay in
      // memory but are never read, because readFromNative stops at the count.
      Marshal.WriteInt16(ptrDskParam, (Int16)list.Length);
      ptrDskParam = ptrDskParam + listOffset;
      foreach (Int32 v in list) {
        Marshal.WriteInt32(ptrDskParam, v);
        ptrDskParam = ptrDskParam + SizeOfInt32;
      }
    }
  }
}
