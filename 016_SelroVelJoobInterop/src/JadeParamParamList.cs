/*
 * Represents a DSKPARAMLIST parameter: a native block whose body holds an Int16 count followed by
 * native pointers to other parameters, starting at the offset of ParamList in DskParamList and
 * spaced SizeOfIntPtr bytes apart. Building from managed parameters writes each child's
 * NativeParam into that array and keeps the child objects in _paramList. Attaching to an existing
 * pointer reads the array back and wraps each child with CreateJadeParam. Value, the indexer and
 * size all answer from _paramList and never from native memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Interop {
  internal class JadeParamParamList : JadeParam {
    private static Int32 _listOffset =
      (Int32)Marshal.OffsetOf(typeof(DskParamList), "ParamList");

    public JadeParamParamList(JadeParam p1, JadeParam p2) {
      var paramlist = new JadeParam[] { p1, p2 };
      createDskParam(paramlist, Usage.Constant);
    }

    public JadeParamParamList(JadeParam p1, JadeParam p2, JadeParam p3) {
      var paramlist = new JadeParam[] { p1, p2, p3 };
      createDskParam(paramlist, Usage.Constant);
    }

    public JadeParamParamList(JadeParam p1, JadeParam p2, Usage usage) {
      var paramlist = new JadeParam[] { p1, p2 };
      createDskParam(paramlist, usage);
    }

    public JadeParamParamList(JadeParam p1, JadeParam p2, JadeParam p3, Usage usage) {
      var paramlist = new JadeParam[] { p1, p2, p3 };
      createDskParam(paramlist, usage);
    }

    public JadeParamParamList(params JadeParam[] list) {
      createDskParam(list, Usage.Constant);
    }

    public JadeParamParamList(JadeParam[] list, Usage usage) {
      createDskParam(list, usage);
    }

    [SecurityCritical]
    public JadeParamParamList(IntPtr dskParam, Boolean suppressNativeDelete) : base(dskParam, suppressNativeDelete) {
      IntPtr ptrDskParam = dskParamBody;
      Int16 valLength = Marshal.ReadInt16(ptrDskParam);
      ptrDskParam = ptrDskParam + _listOffset;
      _paramList = new JadeParam[valLength];
      // Starting at -1 with a pre-increment walks indices 0 to valLength-1; for a count of 2,
      // pointers are read at the list offset and SizeOfIntPtr past it.
      Int16 currentIdx = -1;
      while (++currentIdx < valLength) {
        var pDskParam = Marshal.ReadIntPtr(ptrDskParam);
        // Each child gets the same suppressNativeDelete flag as the list itself.
        JadeParam param = CreateJadeParam(pDskParam, suppressNativeDelete);
        _paramList[currentIdx] = param;
        ptrDskParam += SizeOfIntPtr;
      }
    }

    /// <summary>
    /// For lists built from managed parameters this is the caller's array itself, not a copy.
    /// </summary>
    private JadeParam[] _paramList = null;

    private IntPtr dskParamBody {
      [SecurityCritical]
      get { return NativeParamPtr + SizeOfDskHeader; }
    }

    public JadeParam[] Value {
      get {

        return _paramList;
      }
    }

    public JadeParam this[Int32 idx] {
      get {
        return _paramList[idx];
      }
      // Assigning here changes only the managed array; the native pointer slot written at creation
      // keeps its old value.
      set {
        _paramList[idx] = value;
      }
    }

    public Int32 size() {
      return _paramList.Length;
    }

    [SecuritySafeCritical]
    private void createDskParam(JadeParam[] list, Usage usage) {
      if (list.Length > 64) {
        throw new OverflowException("Too many Disk Parameters in list.");
      }
      // Up to three children fit the 40-byte ShortDskParam block; four to 64 use the 528-byte
      // DskParam block.
      if (list.Length <= 3) {
        ShortDskParam dskParam = new ShortDskParam();
        dskParam.header.format = PFormat.DSKPARAMLIST;
        dskParam.header.usage = usage;
        NativeParamPtr = Marshal.AllocHGlobal(40);
        Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
        writeToNative(list);
      } else {
        DskParam dskParam = new DskParam();
        dskParam.header.format = PFormat.DSKPARAMLIST;
        dskParam.header.usage = usage;
        NativeParamPtr = Marshal.AllocHGlobal(528);
        Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
        writeToNative(list);
      }
      _paramList = list;
    }

    [SecuritySafeCritical]
    private void writeToNative(JadeParam[] list) {
      IntPtr ptrDskParam = dskParamBody;
      Marshal.WriteInt16(ptrDskParam, (Int16)list.Length);
      ptrDskParam = ptrDskParam + _listOffset;
      foreach (JadeParam param in list) {
        // A null entry leaves its pointer slot unwritten but still advances the position, so later
        // children stay at their own index.
        if (param != null) {
          IntPtr ptrParam = param.NativeParam;
          Marshal.WriteIntPtr(ptrDskParam, ptrParam);
        }
        ptrDskParam = ptrDskParam + SizeOfIntPtr;
      }
    }
  }
}
