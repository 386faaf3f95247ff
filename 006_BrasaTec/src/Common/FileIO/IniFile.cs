namespace BrasaTec.Common.FileIO
{
    /// <summary>
    /// Binds an INI file path to instance methods. Every call passes that path to IniStatic, which
    /// does the work.
    /// </summary>
    public class IniFile
    {
        public readonly string IniFilePath;

        /// <summary>
        /// Create a new <see cref="IniFile"/> object
        /// </summary>
        /// <param name="path">path and name of the ini file</param>
        public IniFile(string path)
        {
            this.IniFilePath = path;
        }

        /// <summary>
        /// Delete all the lines in a section in an ini file
        /// </summary>
        /// <param name="section">The name of the section</param>
        public void IniDeleteSectionContents(string section)
        {
            Serilog.Log.ForContext<IniFile>()
                .Debug("Deleting INI section {SectionName} from {FilePath}", section, this.IniFilePath);
            IniStatic.IniDeleteSectionContents(section, this.IniFilePath);
        }

        /// <summary>
        /// Delete a value line from an ini file section
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key to remove</param>
        public void IniDeleteValue(string section, string key)
        {
            IniStatic.IniDeleteValue(section, key, this.IniFilePath);
        }

        /// <summary>
        /// Is the value of the key in the ini file empty or <see cref="IniStatic.JadeDefaultString"/>
        /// </summary>
        /// <param name="section">The section to look for the key</param>
        /// <param name="key">The key to check the value of</param>
        public bool IniIsDefaultOrEmptyValue(string section, string key)
        {
            // The empty check runs first, so a missing key is reported as true before the
            // default-value check runs.
            return IniIsEmptyValue(section, key) || IniIsDefaultValue(section, key);
        }

        /// <summary>
        /// Is the value of an ini key <see cref="IniStatic.JadeDefaultString"/>
        /// </summary>
        /// <param name="section">The section of the ini file </param>
        /// <param name="key">The key of the line to check</param>
        /// <returns>
        /// true, key does not exist throw exception <see cref="System.Configuration.ConfigurationException"/>
        /// true, key exists and the value is <see cref="IniStatic.JadeDefaultString"/>
        /// false, key exists and the value is not <see cref="IniStatic.JadeDefaultString"/>
        /// </returns>
        public bool IniIsDefaultValue(string section, string key)
        {
            return IniStatic.IniIsDefaultValue(section, key, this.IniFilePath);
        }

        /// <summary>
        /// Is the value of an ini key empty
        /// </summary>
        /// <param name="section">The section of the ini file</param>
        /// <param name="key">The key of the line to check</param>
        /// <returns>
        /// true, key does not exist or there is no value assigned to the key
        /// false, there is a value assigned to the key
        /// </returns>
        public bool IniIsEmptyValue(string section, string key)
        {
            return IniStatic.IniIsEmptyValue(section, key, this.IniFilePath);
        }

        /// <summary>
        /// Read a value from an ini file. It will return the default value if no
        /// value is found or the key does not exist
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key line that contains the value to return</param>
        /// <param name="defaultValue">The default value if no value is found</param>
        public string IniReadValue(string section, string key, string defaultValue = "")
        {
            return IniStatic.IniReadValue(section, key, defaultValue, this.IniFilePath);
        }

        /// <summary>
        /// Read a value from an ini file. It will return the default value if no
        /// value is found or the key does not exist
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key line that contains the value to return</param>
        /// <param name="defaultValue">The default value if no value is found</param>
        public bool IniReadValue(string section, string key, bool defaultValue)
        {
            return IniStatic.IniReadValue(section, key, defaultValue, this.IniFilePath);
        }

        /// <summary>
        /// Read a value from an ini file. It will return the default value if no
        /// value is found or the key does not exist
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key line that contains the value to return</param>
        /// <param name="defaultValue">The default value if no value is found</param>
        public int IniReadValue(string section, string key, int defaultValue)
        {
            return IniStatic.IniReadValue(section, key, defaultValue, this.IniFilePath);
        }

        /// <summary>
        /// Write a value to an ini file
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key line to set the value of</param>
        /// <param name="value">The value to set in the file</param>
        public void IniWriteValue(string section, string key, string value)
        {
            IniStatic.IniWriteValue(section, key, value, this.IniFilePath);
        }

        /// <summary>
        /// Write a value to an ini file
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key line to set the value of</param>
        /// <param name="value">The value to set in the file</param>
        public void IniWriteValue(string section, string key, bool value)
        {
            IniStatic.IniWriteValue(section, key, value, this.IniFilePath);
        }

        /// <summary>
        /// Write a value to an ini file
        /// </summary>
        /// <param name="section">The section including the key</param>
        /// <param name="key">The key line to set the value of</param>
        /// <param name="value">The value to set in the file</param>
        public void IniWriteValue(string section, string key, int value)
        {
            IniStatic.IniWriteValue(section, key, value, this.IniFilePath);
        }
    }
}
