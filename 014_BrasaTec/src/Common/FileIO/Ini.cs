/*
 * Binds INI access to one file path chosen at construction, forwarding every call to IniStatic
 * with that path as the final argument. It holds no cached contents, so each call reads or writes
 * the file again.
 */
#region


#endregion

namespace BrasaTec.Common.FileIO
{
	public class Ini
	{
		public readonly string IniFilePath;

		public Ini(string path)
		{
			IniFilePath = path;
		}

		public void IniDeleteSectionContents(string section)
		{
			IniStatic.IniDeleteSectionContents(section, IniFilePath);
		}

		public void IniDeleteValue(string section, string key)
		{
			IniStatic.IniDeleteValue(section, key, IniFilePath);
		}

		public bool IniIsDefaultOrEmptyValue(string section, string key)
		{
			// The empty check runs first and short-circuits, so the file is read once for an empty
			// value and twice otherwise.
			return IniIsEmptyValue(section, key) || IniIsDefaultValue(section, key);
		}

		public bool IniIsDefaultValue(string section, string key)
		{
			return IniStatic.IniIsDefaultValue(section, key, IniFilePath);
		}

		public bool IniIsEmptyValue(string section, string key)
		{
			return IniStatic.IniIsEmptyValue(section, key, IniFilePath);
		}

		public string IniReadValue(string section, string key, string defaultValue)
		{
			return IniStatic.IniReadValue(section, key, defaultValue, IniFilePath);
		}

		/// <summary>
		/// A bool or int default cannot bind to the string overload, so these calls go to
		/// IniStatic's generic overloads, which convert through invariant strings.
		/// </summary>
		public bool IniReadValue(string section, string key, bool defaultValue)
		{
			return IniStatic.IniReadValue(section, key, defaultValue, IniFilePath);
		}

		public int IniReadValue(string section, string key, int defaultValue)
		{
			return IniStatic.IniReadValue(section, key, defaultValue, IniFilePath);
		}

		public void IniWriteValue(string section, string key, string value)
		{
			IniStatic.IniWriteValue(section, key, value, IniFilePath);
		}

		public void IniWriteValue(string section, string key, bool value)
		{
			IniStatic.IniWriteValue(section, key, value, IniFilePath);
		}

		public void IniWriteValue(string section, string key, int value)
		{
			IniStatic.IniWriteValue(section, key, value, IniFilePath);
		}
	}
}
