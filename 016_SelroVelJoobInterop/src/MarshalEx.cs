/*
 * Gathers the low-level marshalling helpers the parameter classes use: ANSI string conversion,
 * byte sizes that differ from Marshal.SizeOf defaults, and readers and writers for float, double,
 * character, boolean and decimal values at raw addresses. Floats and doubles go through one-field
 * explicit-layout structs, because Marshal has no direct single or double read and write methods.
 * Decimals are converted by native routines, and a non-zero native result becomes an exception:
 * through CheckResult for writes and as a plain OverflowException for reads.
 */
using System;
using System.Runtime.InteropServices;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Interop {
  [System.Security.SecurityCritical]
  internal static class MarshalEx {
    internal static IntPtr StringToHGlobal(String str) {
      return Marshal.StringToHGlobalAnsi(str);
    }

    internal static String PtrToString(IntPtr ptr) {
      return Marshal.PtrToStringAnsi(ptr);
    }

    internal static String PtrToString(IntPtr ptr, Int32 len) {
      return Marshal.PtrToStringAnsi(ptr, len);
    }

    /// <summary>
    /// Boolean counts as one byte to match ReadBoolean and WriteBoolean, where Marshal.SizeOf would
    /// report four; Char also counts as one byte, and Decimal takes the size of DskDecimal.
    /// </summary>
    internal static Int32 SizeOf(Type type) {
      if (type == typeof(Char)) {
        return 1;
      } else if (type == typeof(Boolean)) {
        return 1;
      } else if (type == typeof(Decimal)) {
        return Marshal.SizeOf(typeof(DskDecimal));
      }
      return Marshal.SizeOf(type);
    }

    /// <summary>
    /// Size 4 and field offset 0 make the struct exactly one R4 value, so PtrToStructure reads the
    /// four bytes at ptr as a float.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    struct SingleStruct {
      [MarshalAs(UnmanagedType.R4), FieldOffset(0)]
      internal readonly float val;

      internal SingleStruct(float v) {
        this.val = v;
      }
    }

    internal static float ReadSingle(IntPtr ptr) {
      object val = Marshal.PtrToStructure(ptr, typeof(SingleStruct));
      return ((SingleStruct)val).val;
    }

    internal static void WriteSingle(IntPtr ptr, float val) {
      Marshal.StructureToPtr(new SingleStruct(val), ptr, false);
    }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    struct DoubleStruct {
      [MarshalAs(UnmanagedType.R8), FieldOffset(0)]
      internal readonly double val;

      internal DoubleStruct(double v) {
        this.val = v;
      }
    }

    internal static double ReadDouble(IntPtr ptr) {
      object val = Marshal.PtrToStructure(ptr, typeof(DoubleStruct));
      return ((DoubleStruct)val).val;
    }

    internal static void WriteDouble(IntPtr ptr, double val) {
      Marshal.StructureToPtr(new DoubleStruct(val), ptr, false);
    }

    internal static char ReadCharacter(IntPtr ptr) {
      object val = Marshal.PtrToStructure(ptr, typeof(DskCharacter));
      return ((DskCharacter)val).character;
    }

    internal static void WriteCharacter(IntPtr ptr, char val) {
      DskCharacter dc = new DskCharacter { character = val };
      Marshal.StructureToPtr(dc, ptr, false);
    }

    internal static bool ReadBoolean(IntPtr ptr) {
      // Any non-zero byte reads as true, while WriteBoolean always writes 1 or 0.
      return 0 != Marshal.ReadByte(ptr);
    }

    internal static void WriteBoolean(IntPtr ptr, Boolean val) {
      byte bVal = (byte)(val == true ? 1 : 0);
      Marshal.WriteByte(ptr, bVal);
    }

    /// <summary>
    /// spaceUsedThisKey is set by the native call; precision is cast to a byte for that call, so
    /// values above 255 wrap.
    /// </summary>
    internal static decimal ReadDecimal(IntPtr ptr, ushort precision, out Int32 spaceUsedThisKey) {
      decimal result;
      spaceUsedThisKey = 0;
      if (NativeMethods.joobDecimalToDecimalFromKey(ptr, (byte)precision, out result, out spaceUsedThisKey) != 0) {
        throw new OverflowException("JOM decimal overflow");
      }
      return result;
    }

    internal static Int32 WriteDecimal(IntPtr ptr, decimal val, ushort precision, ushort scale) {
      int bufferBytesUsedByKey;
      CheckResult(NativeMethods.joobDecimalFromDecimalForKey(ref val, (byte)precision, (byte)scale, ptr, out bufferBytesUsedByKey));
      return bufferBytesUsedByKey;
    }

    private static void CheckResult(int jomResult) {
      if (jomResult != 0) {
        var sCause = JoobJomException.GetMessageCause(jomResult);
        var sAction = JoobJomException.GetMessageAction(jomResult);
        var sEngText = GetMessageText(jomResult);

        // Only the code, message text, cause and action come from the native result; the remaining
        // fields are fixed defaults such as Success, null ids and TimeSpan.MinValue.
        var joomExcInfo = new JomExceptionInfo(
                JadeReturnStatus.Success,
                jomResult,
                sEngText,
                0,
                String.Empty,
                ObjectId.NullId,
                String.Empty,
                JomExceptionKind.Unknown,
                0,
                0,
                LockDuration.None,
                TimeSpan.MinValue,
                LockType.Shared,
                ObjectId.NullId,
                ObjectId.NullId,
                ObjectId.NullId,
                sCause,
                sAction,
                null);

        throw JoobJomException.CreateFormattedException(sEngText, joomExcInfo);
      }
    }

    private static String GetMessageText(int msgNumber) {
      string msg = JoobJomException.GetMessageText(msgNumber);
      // When the managed lookup returns null or empty, the text is fetched natively into a
      // 1024-character buffer.
      if (String.IsNullOrEmpty(msg)) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
        JomutilNativeMethods.jomGetMessageText(msgNumber, sb, (ushort)sb.Capacity);
        msg = sb.ToString();
      }
      return msg;
    }
  }
}
