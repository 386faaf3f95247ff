/*
 * Wraps a native DSKANY parameter, or delegates to a typed parameter chosen from a value or Type,
 * behind one object whose Value is read and written by reflection. Constructors do one of three
 * things: allocate their own native block and register it through paramCreateJadeAny, build a
 * typed parameter via CreateJadeParamFromType and keep it in _realDskParam, or attach to an
 * existing native pointer. Every accessor first checks _realDskParam and forwards to it when it is
 * set; only otherwise does it read the native block at NativeParamPtr. Dispose releases whichever
 * of the two the instance holds, once.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Interop {

  internal class JadeParamAny : JadeParam {
    /// <summary>
    /// When non-null, NativeParam, Header, the body pointer and Value all forward here, and this
    /// instance neither creates nor deletes a native DSKANY block.
    /// </summary>
    readonly JadeParam _realDskParam = null;
    private Boolean _disposed;

    public JadeParamAny() {
      createDskParam(Usage.Constant);
    }

    public JadeParamAny(Object any) {
      _realDskParam = JadeParam.CreateJadeParamFromType(any, Usage.Unknown);
    }

    public JadeParamAny(Type type) {
      _realDskParam = JadeParam.CreateJadeParamFromType(type, Usage.Unknown);
    }

    public JadeParamAny(Object any, Usage usage) {
      _realDskParam = JadeParam.CreateJadeParamFromType(any, usage);
    }

    public JadeParamAny(Usage usage) {
      createDskParam(usage);
    }

    /// <summary>
    /// Attaches to an existing native parameter; with no inner parameter, DisposeUnmanaged calls
    /// paramDeleteJadeAny on it only when NoNativeDelete is false.
    /// </summary>
    [SecurityCritical]
    public JadeParamAny(IntPtr dskParam, bool suppressNativeDelete) : base(dskParam, suppressNativeDelete) { }

    internal IntPtr DiskParamBody {
      [SecurityCritical]
      get { return this.dskParamBody; }
    }

    protected override void Dispose(Boolean disposing) {
      if (_disposed) {
        return;
      }
      _disposed = true;
      // Native cleanup runs on either dispose path, while the inner wrapper is disposed only when
      // disposing is true.
      DisposeUnmanaged();
      if (disposing && _realDskParam != null) {
        ((IDisposable)_realDskParam).Dispose();
      }

      base.Dispose(disposing);
    }

    [SecuritySafeCritical]
    private void DisposeUnmanaged() {
      if (_realDskParam == null && !NoNativeDelete) {
        JomutilNativeMethods.paramDeleteJadeAny(NativeParamPtr);
      }
    }

    public override IntPtr NativeParam {
      [SecurityCritical]
      get {
        if (_realDskParam != null) {
          return _realDskParam.NativeParam;
        }
        return NativeParamPtr;
      }
    }

    internal override DskHeader Header {
      get { return ExtractHeader(); }
    }

    [SecuritySafeCritical]
    private DskHeader ExtractHeader() {
      if (_realDskParam != null) {
        return _realDskParam.Header;
      }
      return (DskHeader)Marshal.PtrToStructure(NativeParamPtr, typeof(DskHeader));
    }

    private IntPtr dskParamBody {
      [SecurityCritical]
      get {
        if (_realDskParam != null) {
          return _realDskParam.DiskParamBody;
        }
        return NativeParamPtr + SizeOfDskHeader;
      }
    }

    public Object Value {
      [SecuritySafeCritical]
      get {
        if (_realDskParam != null) {
          // The concrete parameter class is known only at run time, so its Value property is
          // reached by name through reflection.
          var val = _realDskParam.GetType().InvokeMember(
              "Value",
              System.Reflection.BindingFlags.GetProperty,
              null,
              _realDskParam,
              null,
              System.Globalization.CultureInfo.InvariantCulture);
          return val;
        }
        var dskParam = (ShortDskParam)Marshal.PtrToStructure(NativeParamPtr, typeof(ShortDskParam));
        PFormat fromFormat = dskParam.header.format;
        // A block whose header still says DSKANY reads as null; any other format is read through a
        // typed wrapper.
        if (fromFormat == PFormat.DSKANY) {
          return null;
        } else {
          // The temporary wrapper views the same native block, so it is created with
          // suppressNativeDelete true; the using block disposes only that wrapper.
          using (var oTmp = CreateJadeParam(NativeParamPtr, true)) {
            var val = oTmp.GetType().InvokeMember(
                "Value",
                System.Reflection.BindingFlags.GetProperty,
                null,
                oTmp,
                null,
                System.Globalization.CultureInfo.InvariantCulture);
            return val;
          }
        }
      }
      [SecuritySafeCritical]
      set {
        var args = new Object[] { value };
        if (_realDskParam != null) {
          _realDskParam.GetType().InvokeMember(
              "Value",
              System.Reflection.BindingFlags.SetProperty,
              null,
              _realDskParam,
              args,
              System.Globalization.CultureInfo.InvariantCulture);
          return;
        }
        var dskParam = (ShortDskParam)Marshal.PtrToStructure(NativeParamPtr, typeof(ShortDskParam));
        var fromFormat = dskParam.header.format;
        // Setting is refused while the header format is DSKANY; only a block already holding a
        // concrete format can be written, by the same temporary-wrapper route as the getter.
        if (fromFormat == PFormat.DSKANY) {
          throw new NotSupportedException("Can not set a value into a Parameter of type Any");
        } else {
          using (var v = CreateJadeParam(NativeParamPtr, true)) {
            v.GetType().InvokeMember(
                "Value",
                System.Reflection.BindingFlags.SetProperty,
                null,
                v,
                args,
                System.Globalization.CultureInfo.InvariantCulture);
          }
        }
      }
    }

    [SecuritySafeCritical]
    private void createDskParam(Usage usage) {
      ShortDskParam dskParam = new ShortDskParam();
      dskParam.header.format = PFormat.DSKANY;
      dskParam.header.usage = usage;
      // The header is copied into fresh 40-byte memory with fDeleteOld false, as nothing was
      // stored there before; paramCreateJadeAny then sets it up natively with the same usage.
      NativeParamPtr = Marshal.AllocHGlobal(40);
      Marshal.StructureToPtr(dskParam, NativeParamPtr, false);
      JomutilNativeMethods.paramCreateJadeAny(NativeParamPtr, usage);
    }
  }
}
