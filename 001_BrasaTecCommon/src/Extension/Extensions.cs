using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Extension
{
	/// <summary>
	/// String, file, enum and exception helpers shared by every BrasaTec part. Comparisons that
	/// end in "I" ignore case (ordinal), as Windows does for paths and ini keys.
	/// </summary>
	public static partial class Extensions
	{
		/// <summary>The marker an ini read returns for a missing key.</summary>
		public const string DefaultMarker = "<default>";

		#region strings

		public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

		public static bool EqualsI(this string value, string other) =>
			string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

		public static bool StartsWithI(this string value, string start) =>
			value != null && start != null && value.StartsWith(start, StringComparison.OrdinalIgnoreCase);

		public static bool EndsWithI(this string value, string end) =>
			value != null && end != null && value.EndsWith(end, StringComparison.OrdinalIgnoreCase);

		public static bool ContainsI(this string value, string part) =>
			value != null && part != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

		public static int IndexOfI(this string value, string part) =>
			value == null || part == null ? -1 : value.IndexOf(part, StringComparison.OrdinalIgnoreCase);

		/// <summary>Replaces every occurrence of oldValue, matched without regard to case.</summary>
		public static string ReplaceI(this string value, string oldValue, string newValue)
		{
			if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(oldValue))
				return value;
			var result = new StringBuilder();
			int start = 0, index;
			while ((index = value.IndexOf(oldValue, start, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				result.Append(value, start, index - start).Append(newValue);
				start = index + oldValue.Length;
			}
			return result.Append(value, start, value.Length - start).ToString();
		}

		public static string ToLowerI(this string value) => value?.ToLowerInvariant();

		public static string ToUpperI(this string value) => value?.ToUpperInvariant();

		public static string ToStringI(this int value) => value.ToString(CultureInfo.InvariantCulture);

		/// <summary>True for the "&lt;default&gt;" marker of a missing ini value.</summary>
		public static bool IsDefault(this string value) => value.EqualsI(DefaultMarker);

		public static int ToInt(this string value, int defaultValue = 0)
		{
			int result;
			return int.TryParse((value ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)
				? result
				: defaultValue;
		}

		public static bool IsNumber(this string value)
		{
			long result;
			return long.TryParse((value ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		}

		public static string UppercaseFirst(this string value) =>
			string.IsNullOrEmpty(value) ? value : char.ToUpperInvariant(value[0]) + value.Substring(1);

		public static string StripToLetterOrDigit(this string value) =>
			value == null ? string.Empty : new string(value.Where(char.IsLetterOrDigit).ToArray());

		/// <summary>Drops trailing path separators (either slash).</summary>
		public static string StripEndSlash(this string value) => value?.TrimEnd('\\', '/');

		public static string[] SplitLines(this string value, StringSplitOptions options = StringSplitOptions.None) =>
			(value ?? string.Empty).Split(new[] { "\r\n", "\n", "\r" }, options);

		public static string[] SplitPipes(this string value, StringSplitOptions options = StringSplitOptions.None) =>
			(value ?? string.Empty).Split(new[] { '|' }, options);

		/// <summary>Lower-case hex SHA-1 of the UTF-8 text.</summary>
		public static string SHA1String(this string value)
		{
			using (var sha1 = SHA1.Create())
			{
				var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
				return string.Concat(hash.Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
			}
		}

		/// <summary>The built-in LocalSystem account, under any of its names.</summary>
		public static bool IsLocalSystem(this string account)
		{
			var name = (account ?? string.Empty).Trim();
			return name.EqualsI("LocalSystem") || name.EqualsI(@".\LocalSystem") || name.EqualsI("SYSTEM") ||
				   name.EqualsI(@"NT AUTHORITY\SYSTEM") || name.EqualsI("NT AUTHORITY/SYSTEM");
		}

		/// <summary>The built-in NetworkService account, under any of its names.</summary>
		public static bool IsNetworkService(this string account)
		{
			var name = (account ?? string.Empty).Trim();
			return name.EqualsI("NetworkService") || name.EqualsI("Network Service") ||
				   name.EqualsI(@"NT AUTHORITY\NetworkService") || name.EqualsI(@"NT AUTHORITY\Network Service");
		}

		/// <summary>
		/// IPv6 addresses that are not globally routable: loopback, unspecified, link-local,
		/// site-local, unique-local (fc00::/7) and multicast.
		/// </summary>
		public static bool IsIPv6Reserved(this string ip)
		{
			IPAddress address;
			if (!IPAddress.TryParse((ip ?? string.Empty).Split('%')[0], out address) ||
				address.AddressFamily != AddressFamily.InterNetworkV6)
				return false;
			var bytes = address.GetAddressBytes();
			return IPAddress.IPv6Loopback.Equals(address) || IPAddress.IPv6Any.Equals(address) ||
				   address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || address.IsIPv6Multicast ||
				   (bytes[0] & 0xFE) == 0xFC;
		}

		#endregion

		#region jade.ini values

		public static int IntMinimum(this int value, int minimum) => ConvertUtil.IntMinimum(value, minimum);

		public static long ConvertMemoryStringToLong(this string value, int defaultValue) =>
			ConvertUtil.ConvertMemoryStringToLong(value ?? string.Empty, defaultValue);

		public static string GetMemoryMinimum(this string value, string minimumValue) =>
			ConvertUtil.MemoryMinimum(value, minimumValue);

		public static int ConvertNetworkStringToPort(this string value, int defaultValue = 0) =>
			ConvertUtil.ConvertNetworkStringToPort(value, defaultValue);

		public static string ConvertNetworkStringExtra(this string value) => ConvertUtil.ConvertNetworkStringExtra(value);

		/// <summary>
		/// A jade.ini size ("512", "64K", "256M", "2G"; binary units) in megabytes; 0 when blank or
		/// not a size.
		/// </summary>
		public static long SizeStringToMLong(string value)
		{
			var text = (value ?? string.Empty).Trim();
			if (text.Length == 0)
				return 0;
			long scale = 1;
			var unit = char.ToUpperInvariant(text[text.Length - 1]);
			if (unit == 'K' || unit == 'M' || unit == 'G')
			{
				scale = unit == 'K' ? 1024L : unit == 'M' ? 1024L * 1024 : 1024L * 1024 * 1024;
				text = text.Substring(0, text.Length - 1);
			}
			long number;
			if (!long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return 0;
			return SizeLongToLong(number * scale, "M");
		}

		/// <summary>Bytes in the given binary unit ("K", "M", "G"; anything else: bytes).</summary>
		public static long SizeLongToLong(long bytes, string unit)
		{
			switch ((unit ?? string.Empty).ToUpperInvariant())
			{
				case "K": return bytes / 1024L;
				case "M": return bytes / (1024L * 1024);
				case "G": return bytes / (1024L * 1024 * 1024);
				default: return bytes;
			}
		}

		/// <summary>A size in megabytes as text: "512M", or "1.5G" from 1024M up.</summary>
		public static string GetHumanSize(long megabytes, int decimals)
		{
			if (megabytes >= 1024)
				return Math.Round(megabytes / 1024.0, decimals).ToString(CultureInfo.InvariantCulture) + "G";
			return megabytes.ToString(CultureInfo.InvariantCulture) + "M";
		}

		#endregion

		#region conversion

		public static T ConvertFromInvariantString<T>(this string value) =>
			(T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);

		public static string ConvertToInvariantString<T>(this T value) =>
			TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);

		/// <summary>The enum value's name; null when the value has no name.</summary>
		public static string ToEnumName(this Enum value) => Enum.GetName(value.GetType(), value);

		/// <summary>The enum member named by value (case ignored); default(T) when none is.</summary>
		public static T ConvertStringToEnum<T>(this string value) where T : struct
		{
			T result;
			return Enum.TryParse(value ?? string.Empty, true, out result) && Enum.IsDefined(typeof(T), result)
				? result
				: default(T);
		}

		/// <summary>Maps an enum value (flags included) to the members of the same names in TTo.</summary>
		public static TTo ConvertEnumToEnum<TFrom, TTo>(this TFrom value) where TFrom : struct where TTo : struct =>
			(TTo)Enum.Parse(typeof(TTo), value.ToString(), true);

		public static bool IsGenericList(this object value) =>
			value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>);

		#endregion

		#region exceptions

		/// <summary>Type, message and stack of the exception and each inner one.</summary>
		public static string GetExceptionDetails(this Exception exception)
		{
			var text = new StringBuilder();
			for (var ex = exception; ex != null; ex = ex.InnerException)
			{
				if (ex != exception)
					text.AppendLine("--- Inner exception ---");
				text.AppendLine(ex.GetType().FullName + ": " + ex.Message);
				if (ex.StackTrace != null)
					text.AppendLine(ex.StackTrace);
			}
			return text.ToString();
		}

		/// <summary>The messages of the exception and its inner ones, one indented line each.</summary>
		public static string ExceptionTree(this Exception exception)
		{
			var text = new StringBuilder();
			int depth = 0;
			for (var ex = exception; ex != null; ex = ex.InnerException, depth++)
				text.AppendLine(new string(' ', depth * 2) + ex.GetType().Name + ": " + ex.Message);
			var aggregate = exception as AggregateException;
			if (aggregate != null)
				foreach (var inner in aggregate.InnerExceptions.Skip(1))
					text.Append(inner.ExceptionTree());
			return text.ToString();
		}

		#endregion

		#region files

		public static bool CheckExistsFile(this string path) => IoUtil.CheckExistsFile(path);

		public static bool CheckExistsDirectory(this string path) => IoUtil.CheckExistsDirectory(path);

		public static bool CreateDirectory(this string path) => IoUtil.CreateDirectory(path);

		public static bool CreateFile(this string path) => IoUtil.CreateFile(path);

		public static string GetParentDirectory(this string path) => IoUtil.GetParentDirectory(path);

		public static string GetFileName(this string path) => path == null ? null : Path.GetFileName(path);

		/// <summary>The extension with its dot, as Path.GetExtension gives it.</summary>
		public static string GetExtension(this string path) => path == null ? null : Path.GetExtension(path);

		public static bool IsDirectory(this string path) => IoUtil.CheckExistsDirectory(path);

		public static string FileContentsAsString(this string path, bool useStreamReader = false) =>
			IoUtil.FileContentsAsString(path, useStreamReader);

		public static string[] FileContentsAsStrings(this string path, bool useStreamReader = false) =>
			IoUtil.FileContentsAsStrings(path, useStreamReader);

		/// <summary>
		/// Copies the file beside itself as "name.ext.bak" (overwriting an older backup); true when
		/// the copy exists.
		/// </summary>
		public static bool CreateBackup(this string path)
		{
			string error;
			return IoUtil.CopyFile(path, path + ".bak", true, out error);
		}

		/// <summary>True when both name the same file (full paths compared without case).</summary>
		public static bool FilePathIsDefault(this string path, string defaultPath)
		{
			if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(defaultPath))
				return false;
			try
			{
				return Path.GetFullPath(path).EqualsI(Path.GetFullPath(defaultPath));
			}
			catch (Exception)
			{
				return path.EqualsI(defaultPath);
			}
		}

		public static string MemoryStreamToString(this MemoryStream stream) =>
			Encoding.UTF8.GetString(stream.ToArray());

		public static string[] MemoryStreamToStringArray(this MemoryStream stream) =>
			stream.MemoryStreamToString().SplitLines();

		public static byte[] DoUnGzip(this byte[] compressed)
		{
			using (var input = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
			using (var output = new MemoryStream())
			{
				input.CopyTo(output);
				return output.ToArray();
			}
		}

		#endregion

		#region dates and versions

		public static bool IsNewerThan(this DateTime value, DateTime other) => value > other;

		public static bool IsOlderThan(this DateTime value, DateTime other) => value < other;

		public static bool IsInRange(this DateTime value, DateTime start, DateTime end) => value >= start && value <= end;

		/// <summary>Compares the file versions (major, minor, build, private).</summary>
		public static bool NewerThan(this FileVersionInfo value, FileVersionInfo other)
		{
			if (value == null)
				return false;
			if (other == null)
				return true;
			return new Version(value.FileMajorPart, value.FileMinorPart, value.FileBuildPart, value.FilePrivatePart) >
				   new Version(other.FileMajorPart, other.FileMinorPart, other.FileBuildPart, other.FilePrivatePart);
		}

		#endregion
	}
}
