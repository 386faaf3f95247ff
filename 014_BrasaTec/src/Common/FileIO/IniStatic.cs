/*
 * Reads and writes INI values through the Windows profile-string API, while section listing,
 * section extraction and spacing cleanup parse the raw file text. The typed read and write
 * overloads round-trip values through invariant strings. Deleting a key passes a null value to the
 * API. Section deletion extracts the section text first, then deletes the key from each line.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Threading;
using BrasaTec.Common.Extension;

#endregion

namespace BrasaTec.Common.FileIO
{
	// ReSharper disable UnusedMember.Global

	public static class IniStatic
	{
		public static string IniReadValue(string section, string key, string defaultValue, string iniPath)
		{
			// A buffer of 10240 characters limits how much of a value is returned; the result is
			// trimmed of surrounding whitespace.
			var retVal = new StringBuilder(10240);
			PInvokeIni.GetPrivateProfileString(section, key, defaultValue, retVal, retVal.Capacity, iniPath);
			return retVal.ToString().Trim();
		}

		public static T IniReadValue<T>(string section, string key, T defaultValue, string iniPath)
		{
			// The default is formatted to text so that a missing key comes back as the default's
			// own string; a failed conversion returns defaultValue itself.
			string s = IniReadValue(section, key, string.Format("{0}", defaultValue), iniPath);

			try
			{
				return s.ConvertFromInvariantString<T>();
			}
			catch
			{
				// ignored
			}

			return defaultValue;
		}

		public static void IniWriteValue(string section, string key, string value, string iniPath)
		{
			PInvokeIni.WritePrivateProfileString(section, key, value, iniPath);
		}

		public static void IniWriteValue<T>(string section, string key, T value, string iniPath)
		{
			PInvokeIni.WritePrivateProfileString(section, key, value.ConvertToInvariantString(), iniPath);
		}

		public static void IniDeleteValue(string section, string key, string iniPath)
		{
			PInvokeIni.WritePrivateProfileString(section, key, null, iniPath);
		}

		public static bool IniIsEmptyValue(string section, string key, string iniPath)
		{
			return string.IsNullOrEmpty(IniReadValue(section, key, string.Empty, iniPath));
		}

		public static bool IniIsDefaultValue(string section, string key, string iniPath)
		{
			return IniReadValue(section, key, "<default>", iniPath).IsDefault();
		}

		public static void IniUpdateMinimumValue(string section, string key, string minimumValue, string iniPath)
		{
			// The read falls back to "<default>" so that a missing key can be told apart and
			// handed to IsDefault.
			string currentString = IniReadValue(section, key, "<default>", iniPath);

			if (currentString.IsDefault())
			{
				IniWriteValue(section, key, minimumValue, iniPath);
				return;
			}

			string newValue = currentString.GetMemoryMinimum(minimumValue);

			// The file is rewritten only when GetMemoryMinimum changes the stored string.
			if (currentString != newValue)
			{
				IniWriteValue(section, key, newValue, iniPath);
			}
		}

		public static void IniUpdateDefaultValue(string section, string key, string defaultValue, string iniPath)
		{
			string currentString = IniReadValue(section, key, "<default>", iniPath);

			// The comparison ignores case, so a stored value that differs only in case is left as
			// it is.
			if (currentString.IsDefault() || !currentString.EqualsI(defaultValue))
			{
				IniWriteValue(section, key, defaultValue, iniPath);
			}
		}

		public static string[] IniGetSections(string iniPath)
		{
			IEnumerable<string> contents = iniPath.FileContentsAsStrings(false);

			var retVal = new List<string>();

			foreach (string line in contents)
			{
				string line2 = line.Trim();
				if (line2.Length <= 0)
				{
					continue;
				}

				if (!line2.StartsWithI("["))
				{
					continue;
				}

				if (!line2.ContainsI("]"))
				{
					continue;
				}

				// The name is the text between the first "[" and the first "]". For example,
				// "[Paths] ;x" gives "Paths", while "[]" or "[ ]" adds nothing.
				int open = line2.IndexOfI("[");
				if (open < 0)
				{
					continue;
				}

				open++;

				int close = line2.IndexOfI("]");
				if (open < 0 || close < 0 || close <= open)
				{
					continue;
				}

				string section = line2.Substring(open, close - open);

				if (section.Trim().Length > 0)
				{
					retVal.Add(section);
				}
			}

			return retVal.ToArray();
		}

		public static string IniGetSection(string section, string iniPath)
		{
			string text = iniPath.FileContentsAsString(false);
			return IniGetSectionInString(section, text);
		}

		public static string IniGetSectionInString(string section, string contents)
		{
			if (contents == null || contents.Length <= 0)
			{
				return String.Empty;
			}

			// The match is case-insensitive, and the returned text includes the header. It ends
			// just before the next "[" character, or at the end of the text, so
			// "[A]\r\nk=1\r\n[B]" gives "[A]\r\nk=1\r\n".
			int start = contents.IndexOf("[" + section + "]", StringComparison.InvariantCultureIgnoreCase);
			if (start < 0)
			{
				return String.Empty;
			}

			int end = contents.IndexOfAny("[".ToCharArray(), start + 1);
			if (end <= start)
			{
				return contents.Substring(start);
			}

			return contents.Substring(start, end - start);
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		public static bool UpdateIniSpacing(string iniFilePath)
		{
			try
			{
				// A missing file, and its folder if needed, is created first so the read below has
				// something to open.
				if (!iniFilePath.CheckExistsFile())
				{
					if (!iniFilePath.GetParentDirectory().CheckExistsDirectory())
					{
						iniFilePath.GetParentDirectory().CreateDirectory();
					}

					iniFilePath.CreateFile();
				}

				string original = File.ReadAllText(iniFilePath);

				string updated = original;
				// These steps give each header preceded by a line break exactly one blank line.
				// First doubles collapse, then singles expand, then any triples left over
				// collapse. For example, "a\r\n\r\n\r\n[b" goes to "a\r\n\r\n[b", then
				// "a\r\n\r\n\r\n[b", then "a\r\n\r\n[b".
				updated = updated.Replace("\r\n\r\n[", "\r\n[");
				updated = updated.Replace("\r\n[", "\r\n\r\n[");
				updated = updated.Replace("\r\n\r\n\r\n[", "\r\n\r\n[");

				// When nothing changed, the method reports success without making a backup or
				// writing.
				if (original.EqualsI(updated))
				{
					return true;
				}

				iniFilePath.CreateBackup();

				const int retries = 5;
				// The write is tried up to five times, 100 ms apart; it returns false once all
				// tries fail or an earlier step throws.
				for (int i = 0; i < retries; i++)
				{
					try
					{
						File.WriteAllText(iniFilePath, updated);
						return true;
					}
					catch (Exception)
					{
						// ignore
					}

					Thread.Sleep(100);
				}
			}
			catch
			{
			}

			return false;
		}

		public static void IniDeleteSectionContents(string section, string path)
		{
			string kvps = IniGetSection(section, path);

			if (kvps.Length <= 0)
			{
				return;
			}

			// Splitting on the CR and LF characters drops empty pieces. The header line has no
			// "=", so only key lines are deleted, each by the text before its first "=".
			string[] lines = kvps.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

			foreach (string line in lines)
			{
				string line2 = line.Trim();

				if (line2.Length <= 0)
				{
					continue;
				}

				if (line2.ContainsI("="))
				{
					string key = line2.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Trim();
					IniDeleteValue(section, key, path);
				}
			}
		}
	}
	// ReSharper restore UnusedMember.Global

}
