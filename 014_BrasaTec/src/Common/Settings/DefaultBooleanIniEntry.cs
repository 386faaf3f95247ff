/*
 * Template pairing an ini section and key with a default boolean; the null path leaves
 * ExistingValue unread.
 */
namespace BrasaTec.Common.Settings
{
    public class DefaultBooleanIniEntry : IniEntry
    {
        public readonly bool DefaultValue;

        public DefaultBooleanIniEntry(int version, string section, string key, bool defaultValue)
            : base(version, section, key, null)
        {
            DefaultValue = defaultValue;
        }
    }
}
