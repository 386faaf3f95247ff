/*
 * One ini key and what should happen to it: the value read at construction, a proposed NewValue,
 * or a ToDelete mark. The checks compare that value against a minimum, a maximum or the proposed
 * value, with "<unset>" standing for an absent key. They are driven from JadeDefaultsAbstract.
 */
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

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

        /// <summary>
        /// Without a path, ExistingValue stays null, and IsSetValue and Different both return
        /// false.
        /// </summary>
        public IniEntry(int version, string section, string key, string jadeIniPath = null)
        {
            Version = version;
            Section = section;
            Key = key;
            if (jadeIniPath != null)
            {
                ExistingValue = IniStatic.IniReadValue(Section, Key, "<unset>", jadeIniPath);
            }
        }

        public bool IsSetValue()
        {
            return ExistingValue != null && !ExistingValue.EqualsI("<unset>");
        }

        public bool Different()
        {
            return ExistingValue != null && ExistingValue != NewValue;
        }

        /// <summary>
        /// Keeps readValue unless it converts to a smaller number than minValue. For example, a
        /// read value of 8M against a minimum of 16M yields the default.
        /// </summary>
        private static string GetUpdatedMemoryValueFn(string readValue, string minValue, string defaultValue)
        {
            double readValueNum = ConvertUtil.ConvertMemoryStringToLong(readValue, -1);
            double minValueNum = ConvertUtil.ConvertMemoryStringToLong(minValue, -1);
            return readValueNum < minValueNum ? defaultValue : readValue;
        }
        public string GetUpdatedMemoryValue(string minValue, string defaultValue)
        {
            return GetUpdatedMemoryValueFn(ExistingValue, minValue, defaultValue);
        }

        public bool MemoryValueNeedsUpdated(string minValue, string defaultValue)
        {
            if (!IsSetValue()) return true;

            var readValue = ExistingValue;
            string calcValue = GetUpdatedMemoryValueFn(readValue, minValue, defaultValue);
            return !object.Equals(readValue, calcValue);
        }

        /// <summary>
        /// An unset key counts as out of range here and in AboveMax, so a missing value always gets
        /// a replacement.
        /// </summary>
        public bool BelowMin(long minValue)
        {
            if (!IsSetValue()) return true;

            return ConvertUtil.ConvertMemoryStringToLong(ExistingValue, -1) < minValue;
        }
        public bool AboveMax(long minValue)
        {
            if (!IsSetValue()) return true;

            return ConvertUtil.ConvertMemoryStringToLong(ExistingValue, -1) > minValue;
        }
    }
}
