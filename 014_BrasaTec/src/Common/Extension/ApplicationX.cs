/*
 * Finds the paths of the process's entry executable and of the executing assembly. When there is
 * no managed entry assembly it falls back to the Win32 module file name, and it demands
 * path-discovery permission before handing out a local path. ConvertUtil parses comma-separated
 * network strings and memory sizes with K, M or G suffixes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;

namespace BrasaTec.Common.Extension
{
	public class ApplicationX
	{
		public static string ExecutablePath
		{
			get
			{
				string execPath = "";
				Assembly assemblyResource = Assembly.GetEntryAssembly();
				if (assemblyResource == null)
				{
					// GetEntryAssembly is null when the process was not started from a managed
					// executable. A null module handle makes GetModuleFileName report the
					// process's own executable.
					execPath = UnsafeGetFullPath(GetModuleFileNameLongPath(ApplicationX.NullHandleRef).ToString());
				}
				else
				{
					Uri  codeBase = new Uri(assemblyResource.CodeBase);
					// LocalPath stops at a '#', so the unescaped fragment is appended to keep
					// folder or file names that contain one.
					execPath = codeBase.IsFile ? (codeBase.LocalPath + Uri.UnescapeDataString(codeBase.Fragment)) : codeBase.ToString();
				}
				if (new Uri(execPath).Scheme == "file")
				{
					new FileIOPermission(FileIOPermissionAccess.PathDiscovery, execPath).Demand();
				}
				return execPath;
			}
		}

		public static string ExecutingAssemblyPath
		{
			get
			{
				string execPath = "";
				Uri  codeBase = new Uri(Assembly.GetExecutingAssembly().CodeBase);
				execPath = codeBase.IsFile ? (codeBase.LocalPath + Uri.UnescapeDataString(codeBase.Fragment)) : codeBase.ToString();

				if (new Uri(execPath).Scheme == "file")
				{
					new FileIOPermission(FileIOPermissionAccess.PathDiscovery, execPath).Demand();
				}

				return execPath;
			}
		}

		internal static string UnsafeGetFullPath(string fileName)
		{
			FileIOPermission permission = new FileIOPermission(PermissionState.None) { AllFiles = (FileIOPermissionAccess.PathDiscovery) };
			// The assert lets GetFullPath run even if callers lack path discovery. RevertAssert in
			// the finally block removes it on every exit.
			permission.Assert();
			try
			{
				return Path.GetFullPath(fileName);
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}
		}

		/// <summary>
		/// EXE 경로가 길 경우 MAX_PATH(260) 버퍼로는 부족하므로,
		/// 버퍼를 늘려 가며 최대 32767 문자까지 다시 할당합니다.
		/// </summary>
		/// <param name="hModule"></param>
		/// <returns></returns>
		public static StringBuilder GetModuleFileNameLongPath(HandleRef hModule)
		{
            var fileNameBuilder = new StringBuilder(ApplicationX.MAX_PATH);
            var bufferSize = 1;
            int charsReturned;
            // Retries only while the call filled the whole buffer and reported
            // ERROR_INSUFFICIENT_BUFFER. The requested capacity grows from 260 to 780, 1300, 1820
            // and so on, capped at 32767.
            while (
                (charsReturned = GetModuleFileName(hModule, fileNameBuilder,
                                                   fileNameBuilder.Capacity)) ==
                fileNameBuilder.Capacity
                &&
                Marshal.GetLastWin32Error() == ERROR_INSUFFICIENT_BUFFER &&
                fileNameBuilder.Capacity < MAX_UNICODE_PATH)
            {
                bufferSize += 2;
                int currentBuff = bufferSize*ApplicationX.MAX_PATH;
                int newBufferSize = currentBuff < MAX_UNICODE_PATH ? currentBuff : MAX_UNICODE_PATH;
                fileNameBuilder.EnsureCapacity(newBufferSize);
            }
            // Cutting the length to charsReturned drops the unused buffer space.
            fileNameBuilder.Length = charsReturned;
            return fileNameBuilder;
		}

        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int GetModuleFileName (HandleRef hModule, StringBuilder buffer, int length);

		internal static HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        
        /// <summary>
        ///   The maximum path length
        /// </summary>
        private const int MAX_PATH = 260;
        private const int MAX_UNICODE_PATH = 32767;

    }

	public static class ConvertUtil
	{
		/// <summary>
		/// value를 value.Split(',') 배열로 나누어, 세 번째(index가 2) 문자열의 정수 변환값을 반환
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static int ConvertNetworkStringToPort(string value, int defaultValue)
		{
			var port = defaultValue;

			var values = value.Split(new[] { ',' });

			// "host,1,8080" gives 8080. With fewer than three fields defaultValue is returned. A
			// third field that ToInt cannot convert gives 0, not defaultValue.
			if (values.Length >= 3)
			{
				return values[2].ToInt(0);
			}

			return port;
		}

		public static string ConvertNetworkStringExtra(string value)
		{
			var values = value.Split(new[] { "," }, StringSplitOptions.None);

			// Fields after the fourth are ignored, so "a,b,c,d,e" gives "d".
			if (values.Length < 4)
			{
				return "";
			}

			return values[3];
		}

		/// <summary>
		/// Returns the larger of the two values.
		/// </summary>
		public static int IntMinimum(int value, int defaultValue)
		{
			if (value >= defaultValue)
			{
				return value;
			}

			return defaultValue;
		}

		public static string MemoryMinimum(string value, string minimumValue)
		{
			var number = ConvertMemoryStringToLong(value, -1);
			var minimumNumber = ConvertMemoryStringToLong(minimumValue, -1);

			// "512M" against "1G" compares 512000000 with 1000000000 and returns "1G". A value
			// that does not parse becomes -1 and also falls back to minimumValue.
			if (number < minimumNumber)
			{
				return minimumValue;
			}

			// A size of zero or below gives minimumValue, and so does the case where both strings
			// fail to parse.
			return number <= 0 ? minimumValue : value;
		}

		public static long ConvertMemoryStringToLong(string value, int defaultValue)
		{
			var scale = 1L;
			var valueTrim = value.Trim();

			if (String.IsNullOrEmpty(valueTrim))
			{
				return defaultValue;
			}

			if (valueTrim.EndsWith("G", StringComparison.InvariantCultureIgnoreCase))
			{
				scale = 1000000000L;
			}

			if (valueTrim.EndsWith("M", StringComparison.InvariantCultureIgnoreCase))
			{
				scale = 1000000L;
			}

			if (valueTrim.EndsWith("K", StringComparison.InvariantCultureIgnoreCase))
			{
				scale = 1000L;
			}

			var numberString = valueTrim;

			// Only the last character is checked, so at most one scale applies and only one suffix
			// letter is removed.
			if (valueTrim.EndsWith("G", StringComparison.InvariantCultureIgnoreCase) ||
				valueTrim.EndsWith("M", StringComparison.InvariantCultureIgnoreCase) ||
				valueTrim.EndsWith("K", StringComparison.InvariantCultureIgnoreCase))
			{
				numberString = valueTrim.Substring(0, valueTrim.Length - 1);
			}

			var number = numberString.ToInt(-1);

			// -1 is the failure value, so the literal "-1" also yields defaultValue.
			if (number == -1)
			{
				return defaultValue;
			}

			// number is widened to long before the multiply, so "2G" gives 2000000000 without int
			// overflow.
			return number * scale;
		}
	}
}
