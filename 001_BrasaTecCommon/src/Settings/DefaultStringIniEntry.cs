/*
 * Typed rule records for jade ini keys, each adding a default and, where relevant, a limit to the
 * base IniEntry. The JadeDefaults tables hold them. JadeDefaultsAbstract.GetUpdatedBaseValues
 * turns each one into a fresh IniEntry read from the file, then decides whether to write, clamp or
 * delete the key.
 */
namespace BrasaTec.Common.Settings
{
    public class DefaultStringIniEntry : IniEntry
    {
        public readonly string DefaultValue;

        public DefaultStringIniEntry(int version, string section, string key, string defaultValue)
            : base(version, section, key)
        {
            DefaultValue = defaultValue;
        }
        /// <summary>
        /// Only this overload reads the key's current value from the file, so the entry can be
        /// compared at once, as JadeDefaults.GetUpdatedValues does.
        /// </summary>
        public DefaultStringIniEntry(int version, string section, string key, string defaultValue, string jadeIniPath)
            : base(version, section, key, jadeIniPath)
        {
            DefaultValue = defaultValue;
        }
    }

    public class DefaultBooleanIniEntry : IniEntry
    {
        public readonly bool DefaultValue;

        public DefaultBooleanIniEntry(int version, string section, string key, bool defaultValue)
            : base(version, section, key)
        {
            DefaultValue = defaultValue;
        }
    }

    public class DefaultNumberMinimumIniEntry : IniEntry
    {
        public readonly long DefaultValue;
        public readonly long MinimumValue;

        public DefaultNumberMinimumIniEntry(int version, string section, string key, long minimumValue, long defaultValue)
            : base(version, section, key)
        {
            MinimumValue = minimumValue;
            DefaultValue = defaultValue;
        }
    }

    public class DefaultNumberMaximumIniEntry : IniEntry
    {
        public readonly long DefaultValue;
        public readonly long MaximumValue;

        public DefaultNumberMaximumIniEntry(int version, string section, string key, long maximumValue, long defaultValue)
            : base(version, section, key)
        {
            MaximumValue = maximumValue;
            DefaultValue = defaultValue;
        }
    }
    /// <summary>
    /// The minimum and default stay in memory-size notation such as 512K or 16M. They are converted
    /// only when compared, inside IniEntry.GetUpdatedMemoryValueFn.
    /// </summary>
    public class DefaultMemoryMinimumIniEntry : IniEntry
    {
        public readonly string DefaultValue;
        public readonly string MinimumValue;

        public DefaultMemoryMinimumIniEntry(int version, string section, string key, string minimumValue, string defaultValue)
            : base(version, section, key)
        {
            MinimumValue = minimumValue;
            DefaultValue = defaultValue;
        }
    }
    /// <summary>
    /// Version -1 marks keys that GetUpdatedBaseValues deletes whatever version the file records.
    /// </summary>
    public class DeleteIniEntry : IniEntry
    {
        public DeleteIniEntry(int version, string section, string key)
            : base(version, section, key)
        {
            ToDelete = true;
        }
    }
}
