/*
 * Supplies the jade ini defaults at version 10. Constructing it writes fixed directory and
 * cache-lifetime keys, and the overriding arrays feed the base class's generic checks.
 * GetUpdatedValues returns an entry when ServerNodeSpecifications differs from the value computed
 * from NodeName and the server version. It also writes the two download-version keys directly when
 * either is empty, so NeedsIniUpdate and RequiresUpdates, which call it, can change the file.
 * WriteServerNodeSpecifications writes the node-spec value instead of returning it.
 */
using System;
using System.Collections.Generic;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Util;

namespace BrasaTec.Common.Settings
{
    public class JadeDefaults : JadeDefaultsAbstract
    {
        /// <summary>
        /// Compared with the IniVersion stored in the file. While the file's number is lower, the
        /// base class collects updates, and deletes tagged above the file's number apply.
        /// </summary>
        public const int MyIniVersion = 10;
        public JadeDefaults(string jadeIniPath) : base(jadeIniPath, MyIniVersion)
        {
            // Runs on every construction, so these keys are overwritten even when the caller only
            // wants to inspect the file.
            WriteDefaults();
        }

        /// <summary>
        /// These arrays override the empty ones in the base class, so the base class's
        /// GetUpdatedBaseValues applies them.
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

            new DeleteIniEntry(3, "JadeLog", "LogFile"),
            new DeleteIniEntry(3, "JadeLog", "LogServer"),
            new DeleteIniEntry(3, "JadeLog", "DisplayApplicationMessages"),
            new DeleteIniEntry(3, "JadeLog", "UseLogServer"),
            new DeleteIniEntry(10, "PersistentDb", "SpaceReuseOption"),
        };

        /// <summary>
        /// String defaults are added only when the key is unset; an existing value, whatever it is,
        /// is kept.
        /// </summary>
        internal override DefaultStringIniEntry[] DefaultStringValues { get; } = new[]
{
            new DefaultStringIniEntry(1, "JadeInterpreter", "MethodCache", "Multiple"),
            new DefaultStringIniEntry(8, "JadeAppServer", "SSLMethod", "TLSv1.2"),
        };

        /// <summary>
        /// Written as lowercase "true". A value that is unset or differs by ordinal comparison,
        /// such as "True", is replaced.
        /// </summary>
        internal override DefaultBooleanIniEntry[] DefaultBooleans { get; } = new[]
        {
            new DefaultBooleanIniEntry(1, "PersistentDb", "EnableArchivalRecovery", true),
            new DefaultBooleanIniEntry(1, "PersistentDb", "UseJournalDescriptions", true),
            new DefaultBooleanIniEntry(1, "PersistentDb", "OpenAllFilesOnDbOpen", true),
            new DefaultBooleanIniEntry(1, "PersistentDb", "RetryResourceErrors", true),
            new DefaultBooleanIniEntry(2, "NonGuiClient", "ReadWriteStdio", true),
        };

        /// <summary>
        /// Any KeepAliveTime above 1, or none, becomes "1", because the default equals the maximum.
        /// </summary>
        internal override DefaultNumberMaximumIniEntry[] DefaultMaximums { get; } = new[]
        {
            new DefaultNumberMaximumIniEntry(6, "JadeAppServer", "KeepAliveTime", 1, 1),
        };

        /// <summary>
        /// Each row is minimum, then default. A value that converts below the minimum is replaced
        /// by the default, so a JournalMaxSize of 8M becomes 64M while 32M is kept. Rows with equal
        /// minimum and default only raise low values to that floor.
        /// </summary>
        internal override DefaultMemoryMinimumIniEntry[] DefaultMemoryMinimums { get; } = new[]
        {
            new DefaultMemoryMinimumIniEntry(1, "PersistentDb","JournalMaxSize","16M","64M"),
            new DefaultMemoryMinimumIniEntry(1, "PersistentDb","DefInitialFileSize","1M","10M"),
            new DefaultMemoryMinimumIniEntry(1, "PersistentDb","DefFileGrowthIncrement","1M","10M"),
            new DefaultMemoryMinimumIniEntry(1, "TransientDb","DefFileGrowthIncrement","1M","1M"),
            new DefaultMemoryMinimumIniEntry(1, "TransientDb","DefInitialFileSize","1M","1M"),
            new DefaultMemoryMinimumIniEntry(4, "JadeInterpreter","MethodCacheLimit","4M","10M"),
            new DefaultMemoryMinimumIniEntry(4, "JadeInterpreter","StringPoolLimit","10M","20M"),
            new DefaultMemoryMinimumIniEntry(4, "PersistentDb","BackupBlockSize","512K","512K"),
            new DefaultMemoryMinimumIniEntry(1, "JadeClient","ObjectCacheSizeLimit","80M","80M"),
            new DefaultMemoryMinimumIniEntry(1, "JadeClient","TransientCacheSizeLimit","80M","80M"),
            new DefaultMemoryMinimumIniEntry(1, "JadeServer","ObjectCacheSizeLimit","80M","80M"),
            new DefaultMemoryMinimumIniEntry(1, "JadeServer","TransientCacheSizeLimit","80M","80M"),
            new DefaultMemoryMinimumIniEntry(1, "JadeServer","RemoteTransientCacheSizeLimit","40M","40M"),
            new DefaultMemoryMinimumIniEntry(1, "PersistentDb","DiskCacheBlocksPerSegment","8192","8192"),
            new DefaultMemoryMinimumIniEntry(1, "PersistentDb","DiskCacheMinSegments","1","1"),
            new DefaultMemoryMinimumIniEntry(1, "PersistentDb","DiskCacheMaxSegments","4","4"),
            new DefaultMemoryMinimumIniEntry(1, "SyncDbService","JournalXferBlocksize","32K","128K"),
            new DefaultMemoryMinimumIniEntry(3, "JadeLog","MaxLogFileSize","10M","10M"),
        };

        /// <summary>
        /// Each row is minimum, then default, and every default here is at least its minimum, so an
        /// unset or too-low value gets the default. For example, a BackupBuffers of 3 is below 5
        /// and below 10, so it becomes "10", while 7 is kept.
        /// </summary>
        internal override DefaultNumberMinimumIniEntry[] DefaultMinimums { get; } = new[]
        {
            new DefaultNumberMinimumIniEntry(1,  "PersistentDb", "JournalSwitchInterval",   0, 240),
            new DefaultNumberMinimumIniEntry(1,  "PersistentDb", "MaxWaitForQuietPoint",    1,  60),
            new DefaultNumberMinimumIniEntry(1,  "PersistentDb", "ResourceErrorRetryDelay", 500, 500),
            new DefaultNumberMinimumIniEntry(1,  "PersistentDb", "ResourceErrorRetryLimit", 30,  30),
            new DefaultNumberMinimumIniEntry(4,  "PersistentDb", "BackupBuffers",           5,  10),
            new DefaultNumberMinimumIniEntry(6,  "JadeAppServer", "ReconnectWaitTime",      30, 30),
        };

        public override List<IniEntry> GetUpdatedValues()
        {
            var results = new List<IniEntry>();

            // NodeName falls back to "JadeService" when absent. This gives
            // "JadeLocal,JadeJadeService" when IsJade7PlusServer is false, or
            // "HPSM,JadeJadeService" otherwise.
            var nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", _iniPath);
            var serverNodeSpecifications = (VersionUtil.IsJade7PlusServer ? "HPSM" : "JadeLocal") + ",Jade" + nodeName;

            var readSpecVal = IniStatic.IniReadValue("JadeClient", "ServerNodeSpecifications", "", _iniPath);
            // An empty or missing value always yields an entry. The entry is built with the path,
            // so its ExistingValue holds the current text.
            if (string.IsNullOrEmpty(readSpecVal) || !readSpecVal.EqualsI(serverNodeSpecifications))
            {
                var update = new DefaultStringIniEntry(1, "JadeClient", "ServerNodeSpecifications", serverNodeSpecifications, _iniPath)
                {
                    NewValue = serverNodeSpecifications
                };
                results.Add(update);
            }

            // If either key is empty, both are rewritten with the same local timestamp. This goes
            // straight to the file and adds nothing to results.
            if (IniStatic.IniIsEmptyValue("JadeAppServer", "DownLoadVersion", _iniPath) ||
                IniStatic.IniIsEmptyValue("JadeAppServer", "PreDownLoadVersion", _iniPath))
            {
                var defaultValue = DateTime.Now.ToString("dd_MM_yyyy__HH_mm_ss");
                IniStatic.IniWriteValue("JadeAppServer", "DownLoadVersion", defaultValue, _iniPath);
                IniStatic.IniWriteValue("JadeAppServer", "PreDownLoadVersion", defaultValue, _iniPath);
            }
            return results;
        }

        /// <summary>
        /// The three directory keys come from JadeServerIO paths, and MethodCacheLifetime is forced
        /// to 0, each unconditionally.
        /// </summary>
        public void WriteDefaults()
        {
            IniStatic.IniWriteValue("JadeEnvironment", "ACLTemplateDirectory", JadeServerIO.GetJadeServerTempPath, _iniPath);
            IniStatic.IniWriteValue("JadeHelp", "HelpDirectory", JadeServerIO.GetJadeServerBasePath, _iniPath);
            IniStatic.IniWriteValue("JadeLog", "LogDirectory", JadeServerIO.GetJadeServerLogsPath, _iniPath);

            IniStatic.IniWriteValue("JadeInterpreter", "MethodCacheLifetime", "0", _iniPath);
        }

        /// <summary>
        /// Same computation as in GetUpdatedValues, but this writes the value when the stored one
        /// is empty or fails EqualsI.
        /// </summary>
        public void WriteServerNodeSpecifications()
        {
            var nodeName = IniStatic.IniReadValue("JadeServer", "NodeName", "JadeService", _iniPath);
            var serverNodeSpecifications = (VersionUtil.IsJade7PlusServer ? "HPSM" : "JadeLocal") + ",Jade" + nodeName;

            var readSpecVal = IniStatic.IniReadValue("JadeClient", "ServerNodeSpecifications", "", _iniPath);
            if (string.IsNullOrEmpty(readSpecVal) || !readSpecVal.EqualsI(serverNodeSpecifications))
            {
                IniStatic.IniWriteValue("JadeClient", "ServerNodeSpecifications", serverNodeSpecifications, _iniPath);
            }
        }
    }
}
