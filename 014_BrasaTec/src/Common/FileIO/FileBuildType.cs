using System;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using BrasaTec.Common.Extension;

namespace BrasaTec.Common.FileIO {
  /// <summary>
  /// Uses a PE library to produce the build type of a PE image usually an executable or library
  /// </summary>
  public static class FileBuildType {
    public static string GetJadeBuildType(string binpath) {
      string fullPath = Path.Combine(binpath, "jade.exe");
      if (!File.Exists(fullPath)) {
        return String.Empty;
      }
      // The words "release" and "build" are removed anywhere in the value, and the match is
      // case-sensitive. For example, "debug build" becomes "debug".
      return GetBuildType(fullPath).Replace("release", string.Empty).Replace("build", string.Empty).Trim();
    }

    /// <summary>
    /// Converts a 4-byte integer into an 8 character hex string.
    /// </summary>
    /// <param name="value"></param>
    private static string ConvertTo8DigitHex(int value) {
      // Negative values print as eight hex digits in two's complement, so padding is only needed
      // for small positives.
      string text = Convert.ToString(value, 16);
      text = text.ToUpper(CultureInfo.InvariantCulture);
      if (text.Length == 8) {
        return text;
      }

      var stringBuilder = new StringBuilder(8);
      for (int i = text.Length; i < 8; i++) {
        stringBuilder.Append('0');
      }
      stringBuilder.Append(text);
      return stringBuilder.ToString();
    }

    ///<summary>
    /// Reads language and code page from the first translation table entry.
    ///</summary>
    private static int GetVarEntry(IntPtr memPtr) {
      IntPtr buffer = IntPtr.Zero;
      if (!PInvokePE.VerQueryValue(new HandleRef(null, memPtr), "\\VarFileInfo\\Translation", ref buffer, out uint length)) {
        // This fallback is the language and code page pair used when the translation table is
        // missing.
        return 67699940;
      }
      // The language goes in the high word and the code page in the low word, to form the
      // StringFileInfo key. ReadInt16 is signed, so a code page at or above 0x8000 would corrupt
      // the sum.
      return (Marshal.ReadInt16(buffer) << 16) + Marshal.ReadInt16(buffer + 2);
    }

    /// <summary>
    /// Reads a string file value.
    /// </summary>
    private static string GetFileVersionString(IntPtr memPtr, string name) {
      string text = string.Empty;
      IntPtr buffer = IntPtr.Zero;
      if (PInvokePE.VerQueryValue(new HandleRef(null, memPtr), name, ref buffer, out uint length) && buffer != IntPtr.Zero) {
        text = Marshal.PtrToStringAuto(buffer);
      }
      return text;
    }

    public static unsafe string GetBuildType(string path) {
      try {
        int handle;
        // A size of 0 means the file has no version resource or could not be read.
        int size = (int)PInvokePE.GetFileVersionInfoSize(path, out handle);
        if (size == 0) {
          return string.Empty;
        }

        byte[] array = new byte[size];

        // Get file info.
        fixed (byte* ptr = &array[0]) {
          IntPtr mem = new IntPtr(ptr);
          if (!PInvokePE.GetFileVersionInfo(path, 0, size, new HandleRef(null, mem))) {
            return string.Empty;
          }
          int translation = GetVarEntry(mem);
          string name = "\\StringFileInfo\\" + ConvertTo8DigitHex(translation) + "\\Build Type";
          string fileVersionString = GetFileVersionString(mem, name);
          return fileVersionString ?? "";
        }
      } catch {
        // Any failure, including a missing file, gives an empty string and not an exception.
        return "";
      }
    }
  }
}
