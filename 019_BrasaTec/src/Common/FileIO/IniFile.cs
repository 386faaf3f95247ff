/*
 * Ties one INI file path to instance methods, each of which forwards its section, key and value to
 * the matching IniStatic method along with that stored path. Reads and writes come in string, bool
 * and int overloads, and each read takes a default of the same type. Only deleting a section
 * writes a debug log entry first.
 */
namespace BrasaTec.Common.FileIO
{
    using Serilog;

    public class IniFile
    {
        /// <summary>
        /// Stored exactly as passed to the constructor, with no check that the file exists.
        /// </summary>
        public readonly string IniFilePath;

        public IniFile(string path)
        {
            this.IniFilePath = path;
        }

        public void IniDeleteSectionContents(string section)
        {
            Log.ForContext<IniFile>().Debug("Deleting INI section {SectionName} from {FilePath}", section, this.IniFilePath);
            IniStatic.IniDeleteSectionContents(section, this.IniFilePath);
        }

        public void IniDeleteValue(string section, string key)
        {
            IniStatic.IniDeleteValue(section, key, this.IniFilePath);
        }

        public bool IniIsDefaultOrEmptyValue(string section, string key)
        {
            // The empty check runs first and short-circuits, so the default check is only made
            // when the value is not empty.
            return this.IniIsEmptyValue(section, key) || this.IniIsDefaultValue(section, key);
        }

        public bool IniIsDefaultValue(string section, string key)
        {
            return IniStatic.IniIsDefaultValue(section, key, this.IniFilePath);
        }

        public bool IniIsEmptyValue(string section, string key)
        {
            return IniStatic.IniIsEmptyValue(section, key, this.IniFilePath);
        }

        public string IniReadValue(string section, string key, string defaultValue)
        {
            return IniStatic.IniReadValue(section, key, defaultValue, this.IniFilePath);
        }

        /// <summary>
        /// The overload is chosen by the type of defaultValue, which also sets the return type.
        /// </summary>
        public bool IniReadValue(string section, string key, bool defaultValue)
        {
            return IniStatic.IniReadValue(section, key, defaultValue, this.IniFilePath);
        }

        public int IniReadValue(string section, string key, int defaultValue)
        {
            return IniStatic.IniReadValue(section, key, defaultValue, this.IniFilePath);
        }

        public void IniWriteValue(string section, string key, string value)
        {
            IniStatic.IniWriteValue(section, key, value, this.IniFilePath);
        }

        public void IniWriteValue(string section, string key, bool value)
        {
            IniStatic.IniWriteValue(section, key, value, this.IniFilePath);
        }

        public void IniWriteValue(string section, string key, int value)
        {
            IniStatic.IniWriteValue(section, key, value, this.IniFilePath);
        }
    }
}
