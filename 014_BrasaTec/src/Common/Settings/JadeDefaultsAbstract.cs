/*
 * Base for ini-default sets. It holds the file path, its own version and the version read from the
 * file, and offers empty default and delete lists for subclasses to override. GetUpdatedBaseValues
 * turns those lists, plus the subclass's GetUpdatedValues, into IniEntry objects carrying NewValue
 * or ToDelete. It only collects them and writes nothing itself. The work is skipped once the
 * file's version reaches IniVersion.
 */
using System.Collections.Generic;
using System.Linq;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings
{
    public abstract class JadeDefaultsAbstract
    {
        public readonly int FileIniVersion;
        public readonly int IniVersion;
        internal readonly string _iniPath;

        protected JadeDefaultsAbstract(string jadeIniPath, int iniVersion)
        {
            _iniPath = jadeIniPath;
            IniVersion = iniVersion;
            // 0 is passed as the fallback, so a file without the key reads as version 0, older
            // than any positive IniVersion.
            FileIniVersion = IniStatic.IniReadValue("BrasaTec", "IniVersion", 0, _iniPath);
        }
        /// <summary>
        /// Looks only at the subclass rules, not at the version or the base lists.
        /// </summary>
        public bool NeedsIniUpdate => GetUpdatedValues().Count > 0;

        #region IniUpdate 2.0

        /// <summary>
        /// Empty by default, so a subclass that overrides none of these gets only its own
        /// GetUpdatedValues entries.
        /// </summary>
        internal virtual DefaultBooleanIniEntry[] DefaultBooleans { get; } =
        {
        };

        internal virtual DefaultNumberMaximumIniEntry[] DefaultMaximums { get; } =
        {
        };

        internal virtual DefaultMemoryMinimumIniEntry[] DefaultMemoryMinimums { get; } =
        {
        };

        internal virtual DefaultNumberMinimumIniEntry[] DefaultMinimums { get; } =
        {
        };

        internal virtual DefaultStringIniEntry[] DefaultStringValues { get; } =
        {
        };

        internal virtual DeleteIniEntry[] DeleteKeys { get; } =
        {
        };

        public abstract List<IniEntry> GetUpdatedValues();
        public List<IniEntry> GetUpdatedBaseValues() {
            var results = new List<IniEntry>();
            if (FileIniVersion >= IniVersion) {
                return results;
            }

            results.AddRange(GetUpdatedValues());
            // Only delete rows filter by Version. A row applies when tagged -1 (always) or above
            // the file's version, so a file at version 2 picks the -1, 3 and 10 rows. Keys already
            // "<unset>" are dropped.
            results.AddRange(DeleteKeys.Where(entry => entry.Version > FileIniVersion || entry.Version == -1)
                .Select(entry => new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath) { ToDelete = true })
                .Where(line => !line.ExistingValue.EqualsI("<unset>")));

            results.AddRange(DefaultStringValues.Select(entry => new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath) {
                NewValue = entry.DefaultValue
            }).Where(update => !update.IsSetValue()));

            results.AddRange(DefaultBooleans.Select(entry => new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath) {
                NewValue = entry.DefaultValue.ToString().ToLowerInvariant()
            }).Where(update => !update.IsSetValue() || update.Different() == true));

            // An unset or too-low value becomes the default if it is also below the default,
            // otherwise the minimum itself.
            foreach (var entry in DefaultMinimums) {
                var update = new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath);
                var minVal = entry.MinimumValue;
                var defaultValue = entry.DefaultValue;
                if (!update.IsSetValue() || update.BelowMin(minVal)) {
                    var lowestAcceptableVal = update.BelowMin(defaultValue) ? defaultValue : minVal;
                    update.NewValue = string.Format("{0}", lowestAcceptableVal);
                    results.Add(update);
                }
            }
            // Mirrors the minimum rule: an unset or too-high value gets the default when it
            // exceeds that too, otherwise the maximum.
            foreach (var entry in DefaultMaximums) {
                var update = new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath);
                var maxVal = entry.MaximumValue;
                var defaultValue = entry.DefaultValue;
                if (!update.IsSetValue() || update.AboveMax(maxVal)) {
                    var belowMaximum = update.AboveMax(defaultValue) ? defaultValue : maxVal;
                    update.NewValue = string.Format("{0}", belowMaximum);
                    results.Add(update);
                }
            }

            // Size strings are compared after conversion, and GetUpdatedMemoryValue keeps the
            // current value unless it is below the minimum.
            foreach (var entry in DefaultMemoryMinimums) {
                var update = new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath);
                var minVal = entry.MinimumValue;
                var defaultValue = entry.DefaultValue;
                if (!update.IsSetValue() || update.MemoryValueNeedsUpdated(minVal, defaultValue)) {
                    update.NewValue = update.GetUpdatedMemoryValue(minVal, defaultValue);
                    results.Add(update);
                }
            }
            return results;
        }
        /// <summary>
        /// Unlike GetUpdatedBaseValues, an outdated file version alone is enough to report true.
        /// </summary>
        public bool RequiresUpdates()
        {
            if (FileIniVersion < IniVersion) {
                return true;
            }

            return GetUpdatedValues().Count > 0;
        }

        #endregion
    }
}
