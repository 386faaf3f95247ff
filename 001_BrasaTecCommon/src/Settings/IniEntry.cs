/*
 * Holds one ini key and the state used when updating a jade ini file: the current value, read once
 * at construction when a path is given, and the new value or deletion to apply. The comparison
 * helpers treat an absent key, read back as the <unset> sentinel, as needing an update. They parse
 * numbers with ConvertMemoryStringToLong, passing -1 as the fallback.
 */
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings
{
    public class IniEntry
    {
        public readonly int Version;
        public readonly string Section;
        public readonly string Key;
        public readonly string ExistingValue;
        public bool ToDelete;
        public string NewValue;

        public IniEntry(int version, string section, string key, string jadeIniPath = null)
        {
            Version = version;
            Section = section;
            Key = key;
            if (jadeIniPath != null)
                ExistingValue = IniStatic.IniReadValue(Section, Key, "<unset>", jadeIniPath);
        }

        /// <summary>
        /// False both when no file was read, leaving ExistingValue null, and when the key was
        /// absent.
        /// </summary>
        public bool IsSetValue() => ExistingValue == null ? false : !ExistingValue.EqualsI("<unset>");

        /// <summary>
        /// Exact, case-sensitive comparison, so a stored True differs from a new true.
        /// </summary>
        public bool Different() => ExistingValue == null ? false : !ExistingValue.Equals(NewValue);


        /// <summary>
        /// Keeps readValue unless it parses below minValue. For example, read 8M with min 16M and
        /// default 64M gives 64M. A value that takes the -1 fallback is replaced whenever the
        /// minimum parses.
        /// </summary>
        internal static string GetUpdatedMemoryValueFn(string readValue, string minValue, string defaultValue)
        {
            var readAmount = readValue.ConvertMemoryStringToLong(-1);
            var minAmount = minValue.ConvertMemoryStringToLong(-1);
            if (readAmount < minAmount) return defaultValue;
            return readValue;
        }

        public string GetUpdatedMemoryValue(string minValue, string defaultValue)
        {
            return GetUpdatedMemoryValueFn(ExistingValue ?? string.Empty, minValue, defaultValue);
        }

        public bool MemoryValueNeedsUpdated(string minValue, string defaultValue)
        {
            if (!IsSetValue()) return true;
            var newValue = GetUpdatedMemoryValueFn(ExistingValue ?? string.Empty, minValue, defaultValue);
            return !object.Equals(ExistingValue, newValue);
        }
        public bool BelowMin(long minValue)
        {
            if (!IsSetValue()) return true;
            var readAmount = (ExistingValue ?? string.Empty).ConvertMemoryStringToLong(-1);
            return readAmount < minValue;
        }
        /// <summary>
        /// The argument is the upper limit. An unset key counts as above it, while a set value that
        /// parses to -1 does not.
        /// </summary>
        public bool AboveMax(long minValue)
        {
            if (!IsSetValue()) return true;
            var readAmount = (ExistingValue ?? string.Empty).ConvertMemoryStringToLong(-1);
            return readAmount > minValue;
        }
    }
}
