/*
 * Template for a numeric setting holding a maximum and a default; the null path means no existing
 * value is read from a file.
 */
namespace BrasaTec.Common.Settings
{
    public class DefaultNumberMaximumIniEntry : IniEntry
    {
        public readonly long DefaultValue;
        public readonly long MaximumValue;

        public DefaultNumberMaximumIniEntry(int version, string section, string key, long maximumValue, long defaultValue)
            : base(version, section, key, null)
        {
            MaximumValue = maximumValue;
            DefaultValue = defaultValue;
        }
    }
}
