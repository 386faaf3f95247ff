/*
 * Stores an array of object ids in their short form in a 528-byte native DSKSHORTOIDLIST block.
 * The body holds an Int16 count, then DskShortObjectId structures from the offset of firstOid in
 * DskShortOidList, each SizeOfDskShortObjectId bytes long. Writing converts each DskObjectId to
 * DskShortObjectId and reading converts back, so callers only see DskObjectId.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Interop {

  internal class JadeParamShortOidList : JadeParam {
    private static readonly Int32 _listOffset =
      (Int32)Marshal.OffsetOf(typeof(DskShortOidList), "firstOid");

    /// <summary>
    /// Integer division caps the entry count at what fits in 512 bytes; a 12-byte entry, for
    /// example, would allow 42.
    /// </summary>
    private static readonly UInt16 _maxEntries =
      (UInt16)(512 / SizeOfDskShortObjectId);

    public JadeParamShortOidList(DskObjectId[] list, Usage usage) {
      createDskParam(list, usage);
    }

    public JadeParamShortOidList(DskObjectId[] list) {
      createDskParam(list, Usage.Constant);
    }

    public JadeParamShortOidList(Usage usage) {
      createDskParam(new DskObjectId[0], usage);
    }

    [SecurityCritical]
    public JadeParamShortOidList(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    private IntPtr dskParamBody {
      [SecurityCritical]
      get { return NativeParamPtr + SizeOfDskHeader; }
    }

    public DskObjectId[] Value {
      get {
        return readFromNative();
      }
      set {
        // Both this setter and createDskParam reject more than _maxEntries ids with
        // OverflowException.
        if (value.Length > _maxEntries) {
          throw new OverflowException("Array too large");
        }
        writeToNative(value);
      }
    }

    [SecuritySafeCritical]
    private void createDskParam(DskObjectId[] list, Usage usage) {
      if (list.Length > _maxEntries) {
        throw new OverflowException("Too many Disk Parameters in list.");
      }
      DskParam dskParam = new DskParam();
      dskParam.header.format = PFormat.DSKSHORTOIDLIST;
      dskParam.header.usage = usage;
      NativeParamPtr = Marshal.AllocHGlobal(528);
      // Same order as the integer list: the DskParam structure is copied over the buffer before
      // the list is written.
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
      writeToNative(list);
    }

    [SecuritySafeCritical]
    private DskObjectId[] readFromNative() {
      IntPtr ptrDskParam = dskParamBody;
      Int16 valLength = Marshal.ReadInt16(ptrDskParam);
      ptrDskParam = ptrDskParam + _listOffset;
      DskObjectId[] list = new DskObjectId[valLength];
      for (Int16 idx = 0; idx < valLength; idx++) {
        var scratchObj = (DskShortObjectId)Marshal.PtrToStructure(ptrDskParam, typeof(DskShortObjectId));
        list[idx] = (DskObjectId)scratchObj;
        ptrDskParam = ptrDskParam + SizeOfDskShortObjectId;
      }
      return list;
    }

    [SecuritySafeCritical]
    private void writeToNative(DskObjectId[] list) {
      IntPtr ptrDskParam = dskParamBody;
      // Entries past a shorter new count stay in memory but are not read back, since
      // readFromNative stops at the count.
      Marshal.WriteInt16(ptrDskParam, (Int16)list.Length);
      ptrDskParam = ptrDskParam + _listOffset;
      foreach (DskObjectId v in list) {
        // StructureToPtr with fDeleteOld false writes the converted struct straight into the slot
        // without releasing whatever was there.
        Marshal.StructureToPtr((DskShortObjectId)v, ptrDskParam, false);
        ptrDskParam = ptrDskParam + SizeOfDskShortObjectId;
      }
    }
  }
}
