/*
 * Template for a memory-size setting holding minimum and default size strings; the null path means
 * no existing value is read.
 */
namespace BrasaTec.Common.Settings
{
    public class DefaultMemoryMinimumIniEntry : IniEntry
    {
        public readonly string DefaultValue;
        public readonly string MinimumValue;

        public DefaultMemoryMinimumIniEntry(int version, string section, string key, string minimumValue, string defaultValue)
            : base(version, section, key, null)
        {
            MinimumValue = minimumValue;
            DefaultValue = defaultValue;
        }
    }
}
