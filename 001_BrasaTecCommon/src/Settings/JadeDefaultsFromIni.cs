/*
 * Brings a jade ini file up to the settings this program expects. JadeDefaultsAbstract reads
 * BrasaTec/IniVersion at construction. In GetUpdatedBaseValues it turns the subclass's rule tables
 * into IniEntry updates, but only when the file's version is older than the subclass's; the list
 * is returned, not written. JadeDefaults supplies the tables and version 10, while JADESslDefaults
 * has version 1 and no tables. Both subclass constructors write some keys immediately, so creating
 * one already changes the file, and JadeDefaults.GetUpdatedValues also writes while it checks.
 */
using System;
using System.Linq;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Extension;
using System.Collections.Generic;
using BrasaTec.Common.FileIO.JadeServer;

namespace BrasaTec.Common.Settings
{
    public class JadeDefaults : JadeDefaultsAbstract
    {
        public const int MyIniVersion = 10;

        public JadeDefaults(string jadeIniPath)
            : base(jadeIniPath, MyIniVersion)
        {
            WriteDefaults();
        }
        #region BrasaTec.ini FIX

        #endregion

        #region Jade defaults
        /// <summary>
        /// Entry versions are consulted only for DeleteKeys. Every entry in the other tables is
        /// checked whatever its version, once the file as a whole is older than MyIniVersion.
        /// </summary>
        internal override DefaultBooleanIniEntry[] DefaultBooleans { get; } = new[]
                {
                    new DefaultBooleanIniEntry(1, "PersistentDb", "EnableArchivalRecovery", true),
                    new DefaultBooleanIniEntry(1, "PersistentDb", "UseJournalDescriptions", true),
                    new DefaultBooleanIniEntry(1, "PersistentDb", "OpenAllFilesOnDbOpen", true),
                    new DefaultBooleanIniEntry(1, "PersistentDb", "RetryResourceErrors", true),
                    new DefaultBooleanIniEntry(2, "NonGuiClient", "ReadWriteStdio", true)

                };
        /// <summary>
        /// Caps KeepAliveTime at 1: a larger or unset value becomes 1.
        /// </summary>
        internal override DefaultNumberMaximumIniEntry[] DefaultMaximums { get; } = new[]
                {
                    new DefaultNumberMaximumIniEntry(6, "JadeAppServer", "KeepAliveTime", 1, 1)
                };
        /// <summary>
        /// Each entry gives the minimum, then the default. A value below the minimum is replaced by
        /// the default rather than raised to the minimum, so a JournalMaxSize of 8M becomes 64M.
        /// The DiskCache entries use plain numbers without a suffix.
        /// </summary>
        internal override DefaultMemoryMinimumIniEntry[] DefaultMemoryMinimums { get; } = new[]
                {
                    new DefaultMemoryMinimumIniEntry(1, "PersistentDb", "JournalMaxSize", "16M", "64M"),
                    new DefaultMemoryMinimumIniEntry(1, "PersistentDb", "DefInitialFileSize", "1M", "10M"),
                    new DefaultMemoryMinimumIniEntry(1, "PersistentDb", "DefFileGrowthIncrement", "1M", "10M"),
                    new DefaultMemoryMinimumIniEntry(1, "TransientDb", "DefFileGrowthIncrement", "1M", "1M"),
                    new DefaultMemoryMinimumIniEntry(1, "TransientDb", "DefInitialFileSize", "1M", "1M"),
                    new DefaultMemoryMinimumIniEntry(4, "JadeInterpreter", "MethodCacheLimit", "4M", "10M"),
                    new DefaultMemoryMinimumIniEntry(4, "JadeInterpreter", "StringPoolLimit", "10M", "20M"),
                    new DefaultMemoryMinimumIniEntry(4, "PersistentDb", "BackupBlockSize", "512K", "512K"),
                    new DefaultMemoryMinimumIniEntry(1, "JadeClient", "ObjectCacheSizeLimit", "80M", "80M"),
                    new DefaultMemoryMinimumIniEntry(1, "JadeClient", "TransientCacheSizeLimit", "80M", "80M"),
                    new DefaultMemoryMinimumIniEntry(1, "JadeServer", "ObjectCacheSizeLimit", "80M", "80M"),
                    new DefaultMemoryMinimumIniEntry(1, "JadeServer", "TransientCacheSizeLimit", "80M", "80M"),
                    new DefaultMemoryMinimumIniEntry(1, "JadeServer", "RemoteTransientCacheSizeLimit", "40M", "40M"),

                    new DefaultMemoryMinimumIniEntry(1, "PersistentDb", "DiskCacheBlocksPerSegment", "8192", "8192"),
                    new DefaultMemoryMinimumIniEntry(1, "PersistentDb", "DiskCacheMinSegments", "1", "1"),
                    new DefaultMemoryMinimumIniEntry(1, "PersistentDb", "DiskCacheMaxSegments", "4", "4"),

                    new DefaultMemoryMinimumIniEntry(1, "SyncDbService", "JournalXferBlocksize", "32K", "128K"),



                    new DefaultMemoryMinimumIniEntry(3, "JadeLog", "MaxLogFileSize", "10M", "10M"),
                };
        /// <summary>
        /// Each entry gives the minimum, then the default. A set value at or above the minimum is
        /// kept, and anything else becomes the default, since every default here is at least its
        /// minimum. JournalSwitchInterval defaults to 4*60, that is 240.
        /// </summary>
        internal override DefaultNumberMinimumIniEntry[] DefaultMinimums { get; } = new[]
                {
                    new DefaultNumberMinimumIniEntry(1, "PersistentDb", "JournalSwitchInterval", 0, 4*60),
                    new DefaultNumberMinimumIniEntry(1, "PersistentDb", "MaxWaitForQuietPoint", 1, 60),
                    new DefaultNumberMinimumIniEntry(1, "PersistentDb", "ResourceErrorRetryDelay", 500, 500),
                    new DefaultNumberMinimumIniEntry(1, "PersistentDb", "ResourceErrorRetryLimit", 30, 30),
                    new DefaultNumberMinimumIniEntry(4, "PersistentDb", "BackupBuffers", 5, 10),
                    new DefaultNumberMinimumIniEntry(6, "JadeAppServer", "ReconnectWaitTime", 30, 30),
                };
        /// <summary>
        /// String defaults are written only where the key is absent; an existing value is left
        /// alone even when it differs.
        /// </summary>
        internal override DefaultStringIniEntry[] DefaultStringValues { get; } = new[]
                {
                    new DefaultStringIniEntry(1, "JadeInterpreter", "MethodCache", "Multiple"),
                    new DefaultStringIniEntry(8, "JadeAppServer", "SSLMethod", "TLSv1.2"),
                };
        /// <summary>
        /// Version -1 entries are removed from any file being updated. The others are removed only
        /// when the file's recorded version is lower than the entry's, so SpaceReuseOption goes
        /// only from files below version 10. Keys that are already absent produce no entry.
        /// </summary>
        internal override DeleteIniEntry[] DeleteKeys { get; } = new[]
                {
                    new DeleteIniEntry(-1, "JadeLog", "LogDirectory"),

                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication1"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication2"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication3"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication4"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication5"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication6"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication7"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication8"),
                    new DeleteIniEntry(-1, "JadeAppServer", "ServerApplication9"),
                    new DeleteIniEntry(3, "JadeLog",  "LogFile"),
                    new DeleteIniEntry(3, "JadeLog",  "LogServer"),
                    new DeleteIniEntry(3, "JadeLog",  "DisplayApplicationMessages"),
                    new DeleteIniEntry(3, "JadeLog",  "UseLogServer"),

                    new DeleteIniEntry(10, "PersistentDb",  "SpaceReuseOption"),
                };
        #endregion
        /// <summary>
        /// Besides the table-driven updates, keeps JadeClient/ServerNodeSpecifications pointing at
        /// the local server. With NodeName missing, the name falls back to JadeService. That gives
        /// HPSM,JadeJadeService when IsJade7PlusServer is true, or JadeLocal,JadeJadeService
        /// otherwise.
        /// </summary>
        public override List<IniEntry> GetUpdatedValues()
        {
            var updates = new List<IniEntry>();

            var serverName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", _iniPath);
            var jadeServerType = JadeVersionUtil.IsJade7PlusServer ? "HPSM" : "JadeLocal";
            var serverNodeSpecification = jadeServerType + ",Jade" + serverName;
            var nodeSpecIni = IniStatic.IniReadValue("JadeClient", "ServerNodeSpecifications", string.Empty, _iniPath);
            if (string.IsNullOrEmpty(nodeSpecIni) || !nodeSpecIni.EqualsI(serverNodeSpecification))
            {
                // Built with the ini path, so the entry carries the current value alongside the
                // new one.
                var write = new DefaultStringIniEntry(1, "JadeClient", "ServerNodeSpecifications", serverNodeSpecification, _iniPath) { NewValue = serverNodeSpecification };
                updates.Add(write);
            }
            // This change is not reported as an update. When either download version is empty,
            // both are written at once with the same local timestamp, so NeedsIniUpdate and
            // RequiresUpdates can also write to the file.
            if (IniStatic.IniIsEmptyValue("JadeAppServer", "DownLoadVersion", _iniPath) || IniStatic.IniIsEmptyValue("JadeAppServer", "PreDownLoadVersion", _iniPath))
            {
                var now = DateTime.Now.ToString("dd_MM_yyyy__HH_mm_ss");
                IniStatic.IniWriteValue("JadeAppServer", "DownLoadVersion", now, _iniPath);
                IniStatic.IniWriteValue("JadeAppServer", "PreDownLoadVersion", now, _iniPath);
            }
            return updates;
        }
        /// <summary>
        /// Written unconditionally on every construction, pointing ACL templates, help and logs at
        /// the jade server folders and setting MethodCacheLifetime to 0.
        /// </summary>
        public void WriteDefaults()
        {
            IniStatic.IniWriteValue("JadeEnvironment", "ACLTemplateDirectory", JadeServerIO.GetJadeServerTempPath, _iniPath);
            IniStatic.IniWriteValue("JadeHelp", "HelpDirectory", JadeServerIO.GetJadeServerBasePath, _iniPath);
            IniStatic.IniWriteValue("JadeLog", "LogDirectory", JadeServerIO.GetJadeServerLogsPath, _iniPath);
            IniStatic.IniWriteValue("JadeInterpreter", "MethodCacheLifetime", "0", _iniPath);
        }

        /// <summary>
        /// Makes the same check as the start of GetUpdatedValues, but writes the specification
        /// directly instead of returning an update.
        /// </summary>
        public void WriteServerNodeSpecifications()
        {
            var serverName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", _iniPath);
            var jadeServerType = JadeVersionUtil.IsJade7PlusServer ? "HPSM" : "JadeLocal";
            var serverNodeSpecification = jadeServerType + ",Jade" + serverName;
            var nodeSpecIni = IniStatic.IniReadValue("JadeClient", "ServerNodeSpecifications", string.Empty, _iniPath);
            if (string.IsNullOrEmpty(nodeSpecIni) || !nodeSpecIni.EqualsI(serverNodeSpecification)) IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", serverNodeSpecification, _iniPath);
        }
    }

    /// <summary>
    /// Compares the file's BrasaTec/IniVersion, which is 0 when missing, with the version the
    /// subclass supplies.
    /// </summary>
    public abstract class JadeDefaultsAbstract
    {
        #region Jade defaults
        /// <summary>
        /// Empty by default, so a subclass that overrides none of these contributes only what its
        /// GetUpdatedValues returns.
        /// </summary>
        internal virtual DefaultBooleanIniEntry[] DefaultBooleans { get; } = new DefaultBooleanIniEntry[]
                {
                };
        internal virtual DefaultNumberMaximumIniEntry[] DefaultMaximums { get; } = new DefaultNumberMaximumIniEntry[]
                {
                };
        internal virtual DefaultMemoryMinimumIniEntry[] DefaultMemoryMinimums { get; } = new DefaultMemoryMinimumIniEntry[]
                {
                };
        internal virtual DefaultNumberMinimumIniEntry[] DefaultMinimums { get; } = new DefaultNumberMinimumIniEntry[]
                {
                };
        internal virtual DefaultStringIniEntry[] DefaultStringValues { get; } = new DefaultStringIniEntry[]
                {
                };
        internal virtual DeleteIniEntry[] DeleteKeys { get; } = new DeleteIniEntry[]
                {
                };
        #endregion
        /// <summary>
        /// Read once at construction; later writes of IniVersion are not seen by this instance.
        /// </summary>
        public readonly int FileIniVersion;
        public readonly int IniVersion;
        internal readonly string _iniPath;

        public abstract List<IniEntry> GetUpdatedValues();

        protected JadeDefaultsAbstract(string jadeIniPath, int iniVersion)
        {
            _iniPath = jadeIniPath;
            IniVersion = iniVersion;
            FileIniVersion = IniStatic.IniReadValue("BrasaTec", "IniVersion", 0, _iniPath);
        }

        /// <summary>
        /// Looks only at the subclass's own checks, not at the version gap; RequiresUpdates also
        /// counts an older file version.
        /// </summary>
        public bool NeedsIniUpdate => GetUpdatedValues().Count > 0;

        /// <summary>
        /// Returns an empty list once the file's version reaches IniVersion, skipping
        /// GetUpdatedValues too. Otherwise it gathers, in order, the subclass updates, deletions,
        /// missing strings, booleans, numeric minimums and maximums, and memory minimums. Nothing
        /// is written here, and BrasaTec/IniVersion is not advanced.
        /// </summary>
        public List<IniEntry> GetUpdatedBaseValues()
        {
            var updates = new List<IniEntry>();

            if (FileIniVersion >= IniVersion) return updates;
            updates.AddRange(GetUpdatedValues());

            // Each delete entry is rebuilt as a plain IniEntry read from the file and kept only if
            // the key exists.
            updates.AddRange(DeleteKeys.Where(entry => entry.Version > FileIniVersion || entry.Version == -1).Select(entry => new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath) { ToDelete = true }).Where(line => !line.ExistingValue.EqualsI("<unset>")));

            updates.AddRange(DefaultStringValues.Select(entry => new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath) { NewValue = entry.DefaultValue }).Where(update => !update.IsSetValue()));

            // Booleans are written as lowercase true or false. They replace a present value
            // whenever the text differs exactly, so True is rewritten as true.
            updates.AddRange(DefaultBooleans.Select(entry => new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath) { NewValue = entry.DefaultValue.ToString().ToLowerInvariant() }).Where(update => !update.IsSetValue() || update.Different()));

            foreach (var entry in DefaultMinimums)
            {
                var update = new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath);
                var minValue = entry.MinimumValue;
                var defaultValue = entry.DefaultValue;
                // A set value at or above the minimum is kept. Otherwise the default wins when the
                // value is below it, which covers unset and unparsable values, so BackupBuffers at
                // 3 with minimum 5 and default 10 becomes 10. The minimum is chosen only when the
                // value lies between a default and a higher minimum.
                if (update.IsSetValue() && !update.BelowMin(minValue)) continue;
                var newValue = update.BelowMin(defaultValue) ? defaultValue : minValue;
                update.NewValue = string.Format("{0}", newValue);
                updates.Add(update);
            }
            foreach (var entry in DefaultMaximums)
            {
                var update = new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath);
                var maxValue = entry.MaximumValue;
                var defaultValue = entry.DefaultValue;
                // Mirrors the minimum case, so KeepAliveTime at 5 with maximum 1 and default 1
                // becomes 1. An unset key takes the default, while an unparsable one parses as -1
                // and is kept.
                if (update.IsSetValue() && !update.AboveMax(maxValue)) continue;
                var newValue = update.AboveMax(defaultValue) ? defaultValue : maxValue;
                update.NewValue = string.Format("{0}", newValue);
                updates.Add(update);
            }

            foreach (var entry in DefaultMemoryMinimums)
            {
                var update = new IniEntry(entry.Version, entry.Section, entry.Key, _iniPath);
                var minValue = entry.MinimumValue;
                var defaultValue = entry.DefaultValue;
                // Both calls use GetUpdatedMemoryValueFn, so an entry is added when the key is
                // unset or when the computed value differs from the stored text.
                if (update.IsSetValue() && !update.MemoryValueNeedsUpdated(minValue, defaultValue)) continue;
                update.NewValue = update.GetUpdatedMemoryValue(minValue, defaultValue);
                updates.Add(update);
            }
            return updates;
        }
        /// <summary>
        /// True whenever the file's version is older, even if no rule would change a value.
        /// GetUpdatedValues, with its writes, runs only when the file is not older.
        /// </summary>
        public bool RequiresUpdates()
        {
            if (FileIniVersion < IniVersion) return true;
            return GetUpdatedValues().Count > 0;
        }
    }

    /// <summary>
    /// Version 1 with no tables and no extra checks, so its effect comes from WriteDefaults.
    /// RequiresUpdates is true only for files whose IniVersion is below 1, including files without
    /// the key.
    /// </summary>
    public class JADESslDefaults : JadeDefaultsAbstract
    {
        public const int MyIniVersion = 1;

        public JADESslDefaults(string jadeIniPath)
            : base(jadeIniPath, MyIniVersion)
        {
            WriteDefaults();
        }
        #region Jade defaults
        #endregion
        public override List<IniEntry> GetUpdatedValues()
        {
            return new List<IniEntry>();
        }
        /// <summary>
        /// Runs on every construction. It turns off encryption and client authentication for
        /// NoSslConfiguration and removes any certificate name and thumbprint keys there.
        /// </summary>
        public void WriteDefaults()
        {
            IniStatic.IniWriteValue("NoSslConfiguration", "UseEncryption", false, _iniPath);
            IniStatic.IniWriteValue("NoSslConfiguration", "RequireClientAuthentication", false, _iniPath);

            IniStatic.IniDeleteValue("NoSslConfiguration", "ServerCertificateToSendName", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "AcceptableClientCertificateToReceiveNames", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "ClientCertificateToSendName", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "BrasaTec.ServerCertificateThumbprint", _iniPath);
            IniStatic.IniDeleteValue("NoSslConfiguration", "BrasaTec.ClientCertificateThumbprint", _iniPath);
        }
    }
}
