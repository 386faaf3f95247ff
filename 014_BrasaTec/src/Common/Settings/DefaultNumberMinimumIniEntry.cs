/*
 * Template for a numeric setting holding a minimum and a default; the null path means no existing
 * value is read from a file.
 */
namespace BrasaTec.Common.Settings
{
    public class DefaultNumberMinimumIniEntry : IniEntry
    {
        public readonly long DefaultValue;
        public readonly long MinimumValue;

        public DefaultNumberMinimumIniEntry(int version, string section, string key, long minimumValue, long defaultValue)
            : base(version, section, key, null)
        {
            MinimumValue = minimumValue;
            DefaultValue = defaultValue;
        }
    }
}
