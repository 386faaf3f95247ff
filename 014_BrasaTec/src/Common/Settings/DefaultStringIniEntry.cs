/*
 * Template for a string setting with a default. The first constructor reads nothing, while the
 * second also loads the key's current value from the given file.
 */
namespace BrasaTec.Common.Settings
{
    public class DefaultStringIniEntry : IniEntry
    {
        public readonly string DefaultValue;

        public DefaultStringIniEntry(int version, string section, string key, string defaultValue)
            : base(version, section, key, null)
        {
            DefaultValue = defaultValue;
        }

        public DefaultStringIniEntry(int version, string section, string key, string defaultValue, string jadeIniPath)
            : base(version, section, key, jadeIniPath)
        {
            DefaultValue = defaultValue;
        }
    }
}
