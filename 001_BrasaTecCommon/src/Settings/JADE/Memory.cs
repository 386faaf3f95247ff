/*
 * Manages the server's memory cache limits as size strings such as "80M", each paired with a
 * read-only figure in megabytes produced by SizeStringToMLong. The constructor reads every limit
 * from the server INI file and replaces any value under its floor with a fixed default, letting
 * empty app-server keys inherit the matching Jade value. Assigning a cache limit raises its own
 * event and AppServerTotalMemory's, then writes the value to its INI section. For the Jade and
 * app-server pairs, while the matching version number is zero or less, the setter also copies the
 * value to its counterpart; that counterpart's setter tries to copy back, and the equality check
 * in CheckPropertyChanged ends the loop. GetAppServer25Memory and AppServerTotalMemory combine
 * these figures into memory estimates.
 */
using System;
using System.Diagnostics;
using BrasaTec.Common.Comm;
using BrasaTec.Common.Extension;
using static BrasaTec.Common.Extension.Extensions;
using static BrasaTec.Common.FileIO.IniStatic;
using static BrasaTec.Common.FileIO.JadeServerIO;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>
    /// Memory cache limits from the server INI file. The Jade section values and the BrasaTec
    /// app-server values can be linked, so that writing one side copies the value to the other.
    /// </summary>
    public class Memory : NotifyPropertyChangedBase
    {
        internal readonly string _jadeIniPath;

        /// <summary>
        /// Read from the app-server sections' version keys with 0 as the fallback. A value of 0 or
        /// less links the Jade and app-server values, so a file without these keys starts out
        /// linked.
        /// </summary>
        internal int _brasatecJadeClientVersion = 0;
        internal int _brasatecJadeInterpreterVersion = 0;

        /// <summary>
        /// Read once in the constructor and never written back here; exposed as DiskCacheJADE6 and,
        /// in megabytes, as DiskCacheJADE6M.
        /// </summary>
        internal readonly string _diskCacheJade6;
        /// <summary>
        /// The constructor fills this field directly rather than through DiskCacheSegments, so
        /// loading does not rewrite the three DiskCache keys that the setter writes.
        /// </summary>
        internal int _diskCacheSegments;

        internal string _methodCache = "";
        internal string _methodCacheAppServer = "";
        internal string _stringPool = "";
        internal string _stringPoolAppServer = "";

        internal string _objectCacheAppServer = "";
        internal string _objectCacheDBServer = "";
        internal string _objectCacheClient = "";

        internal string _transientCacheAppServer = "";
        internal string _transientCacheDBServer = "";
        internal string _transientCacheClient = "";
        internal string _remoteTransientCacheDBServer = "";

        /// <summary>
        /// Built once by the static constructor, so the first use of Memory reads, clamps and
        /// writes back the limits in the server file.
        /// </summary>
        internal static readonly Memory _instance;
        static Memory()
        {
            _instance = new Memory();
        }

        public static Memory Instance => _instance;

        public Memory()
            : this(GetJadeServerIniPath)
        {

        }

        /// <summary>
        /// Every limit is assigned through its setter, so loading also writes each value back and
        /// can change the file. The versions are read first, so the linked checks inside those
        /// setters already reflect the file. For example, a MethodCacheLimit of "2M" gives a
        /// MethodCacheM of 2, which is under the floor of 4, so "10M" is assigned and written.
        /// </summary>
        public Memory(string jadeIniPath)
        {
            _jadeIniPath = jadeIniPath;

            _diskCacheJade6 = IniReadValue(JADEIniNames.SectionPersistentDb, "ObjectCacheSizeLimit", "32M", _jadeIniPath);

            BrasaTecJadeClientVersion = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);
            BrasaTecJadeInterpreterVersion = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);

            _diskCacheSegments = IniReadValue(JADEIniNames.SectionPersistentDb, "DiskCacheMaxSegments", 4, _jadeIniPath);

            MethodCache = IniReadValue(JADEIniNames.SectionJadeInterpreter, "MethodCacheLimit", "10M", _jadeIniPath);
            // The replacement is the default, not the floor: "3M" becomes "10M", while "4M" is
            // kept. Each check below applies the same rule with its own floor and default.
            if (MethodCacheM < 4)
                MethodCache = "10M";

            StringPool = IniReadValue(JADEIniNames.SectionJadeInterpreter, "StringPoolLimit", "20M", _jadeIniPath);
            if (StringPoolM < 10)
                StringPool = "20M";

            // When the BrasaTec app-server key is empty, the value is inherited from the Jade
            // interpreter value that was just loaded. It is then clamped separately, at a higher
            // floor of 10M.
            if (IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", _jadeIniPath))
                MethodCacheAppServer = MethodCache;
            else
                MethodCacheAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", "10M", _jadeIniPath);

            // When the interpreter values are linked, the MethodCache assignment above has already
            // copied its value here through the setters. Clamping then pushes back: a MethodCache
            // of "6M" passes its own floor of 4, becomes "10M" here, and this setter copies "10M"
            // into MethodCache and writes both keys.
            if (MethodCacheAppServerM < 10)
                MethodCacheAppServer = "10M";

            if (IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", _jadeIniPath))
                StringPoolAppServer = StringPool;
            else
                StringPoolAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", "20M", _jadeIniPath);

            // The same inherit-then-clamp step applies to the string pool, with a floor and
            // default of 20M. When linked, this can likewise raise StringPool, for example from
            // "15M" to "20M".
            if (StringPoolAppServerM < 20)
                StringPoolAppServer = "20M";

            // The three DB server limits have no app-server counterpart, so their setters write
            // only the JadeServer section.
            ObjectCacheDBServer = IniReadValue(JADEIniNames.SectionJadeServer, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            if (ObjectCacheDBServerM < 80)
                ObjectCacheDBServer = "80M";

            TransientCacheDBServer = IniReadValue(JADEIniNames.SectionJadeServer, "TransientCacheSizeLimit", "80M", _jadeIniPath);
            if (TransientCacheDBServerM < 80)
                TransientCacheDBServer = "80M";

            RemoteTransientCacheDBServer = IniReadValue(JADEIniNames.SectionJadeServer, "RemoteTransientCacheSizeLimit", "40M", _jadeIniPath);
            if (RemoteTransientCacheDBServerM < 40)
                RemoteTransientCacheDBServer = "40M";

            // The client limits are loaded before the app-server ones because an empty app-server
            // key inherits the client value just read.
            ObjectCacheClient = IniReadValue(JADEIniNames.SectionJadeClient, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            if (ObjectCacheClientM < 80)
                ObjectCacheClient = "80M";

            TransientCacheClient = IniReadValue(JADEIniNames.SectionJadeClient, "TransientCacheSizeLimit", "80M", _jadeIniPath);
            if (TransientCacheClientM < 80)
                TransientCacheClient = "80M";

            if (IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", _jadeIniPath))
                ObjectCacheAppServer = ObjectCacheClient;
            else
                ObjectCacheAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", "80M", _jadeIniPath);

            // Unlike the interpreter pair, the client and app-server object caches share the same
            // 80M floor, and their link follows the client version through
            // JadeAppServerJadClientLinked.
            if (ObjectCacheAppServerM < 80)
                ObjectCacheAppServer = "80M";

            if (IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", _jadeIniPath))
                TransientCacheAppServer = TransientCacheClient;
            else
                TransientCacheAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", "80M", _jadeIniPath);

            if (TransientCacheAppServerM < 80)
                TransientCacheAppServer = "80M";
        }

        /// <summary>
        /// Re-reads the two versions and the four app-server limits, without the empty-key
        /// inheritance or the floors used by the constructor. The versions come first so the links
        /// are current. While linked, each assignment also overwrites the Jade counterpart and
        /// writes it to the file.
        /// </summary>
        public void LoadBrasaTecSettings()
        {
            BrasaTecJadeClientVersion = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);
            BrasaTecJadeInterpreterVersion = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);

            ObjectCacheAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            TransientCacheAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", "80M", _jadeIniPath);

            MethodCacheAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", "10M", _jadeIniPath);
            StringPoolAppServer = IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", "20M", _jadeIniPath);
        }
        public int BrasaTecJadeClientVersion
        {
            get => _brasatecJadeClientVersion;
            set
            {
                if (!CheckPropertyChanged("BrasaTecJadeClientVersion", ref _brasatecJadeClientVersion, ref value)) return;

                RaiseEventPropertyChanged();
                // The linked flag is computed from this version, so its listeners are notified
                // here as well; otherwise a bound view would keep showing the old link state.
                RaiseEventPropertyChanged("JadeAppServerJadClientLinked");
            }
        }

        /// <summary>
        /// Any version of 0 or less, including the 0 fallback for a missing key, links the client
        /// object and transient caches with their app-server copies.
        /// </summary>
        public bool JadeAppServerJadClientLinked => BrasaTecJadeClientVersion <= 0;

        public int BrasaTecJadeInterpreterVersion
        {
            get => _brasatecJadeInterpreterVersion;
            set
            {
                if (!CheckPropertyChanged("BrasaTecJadeInterpreterVersion", ref _brasatecJadeInterpreterVersion, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("JadeAppServerProcessLinked");
            }
        }

        /// <summary>
        /// The same rule applies to the interpreter method cache and string pool pair, using the
        /// interpreter version.
        /// </summary>
        public bool JadeAppServerProcessLinked => BrasaTecJadeInterpreterVersion <= 0;

        /// <summary>
        /// Estimates total megabytes for a given number of processes. It adds the DB server part,
        /// the app server count times each server's object and transient caches, and the number of
        /// processes times the app-server method cache plus string pool. With the constructor's
        /// defaults, a disk cache of D megabytes, one app server and processes = 3, the sum is 80 +
        /// 80 + 40 + D + (10 + 20) = 230 + D, plus 1 × (80 + 80) = 160, plus 3 × (10 + 20) = 90,
        /// giving 480 + D.
        /// </summary>
        public long GetAppServer25Memory(int processes)
        {
            long curServerProcs = 1;

            // Without a NetworkServer instance, the estimate counts one app server.
            if (NetworkServer.Instance != null)
                curServerProcs = NetworkServer.Instance.AppServers;

            long methStringPoolSizeMemory = MethodCacheM + StringPoolM;
            long appServerMethStringPoolSizeMemory = MethodCacheAppServerM + StringPoolAppServerM;

            long dbServerObjectCacheMemory = ObjectCacheDBServerM + TransientCacheDBServerM + RemoteTransientCacheDBServerM + DiskCacheTotalMemoryM + methStringPoolSizeMemory;

            long appServerProcObjCacheMemory = ObjectCacheAppServerM + TransientCacheAppServerM;

            long appServerPerProcTotalMemory = curServerProcs * appServerProcObjCacheMemory;

            return dbServerObjectCacheMemory + appServerPerProcTotalMemory + (appServerMethStringPoolSizeMemory * processes);
        }

        /// <summary>
        /// Recomputed on every read from the same parts as GetAppServer25Memory. The per-process
        /// method cache and string pool figure is reported on its own line instead of being
        /// multiplied into the total.
        /// </summary>
        public string AppServerTotalMemory
        {
            get
            {
                long curServerProcs = 1;

                if (NetworkServer.Instance != null)
                    curServerProcs = NetworkServer.Instance.AppServers;

                long methStringPoolSizeMemory = MethodCacheM + StringPoolM;
                long appServerMethStringPoolSizeMemory = MethodCacheAppServerM + StringPoolAppServerM;

                long dbServerObjectCacheMemory = ObjectCacheDBServerM + TransientCacheDBServerM + RemoteTransientCacheDBServerM + DiskCacheTotalMemoryM + methStringPoolSizeMemory;

                long appServerProcObjCacheMemory = ObjectCacheAppServerM + TransientCacheAppServerM;

                long appServerPerProcTotalMemory = curServerProcs * appServerProcObjCacheMemory;

                long totalAppServerMemoryRequired = dbServerObjectCacheMemory + appServerPerProcTotalMemory;

                var memUsage = $"DB Server = { dbServerObjectCacheMemory }M, App Servers = { appServerPerProcTotalMemory }M" + "\r\n" + $"Server Total: { totalAppServerMemoryRequired }M and Per Process: { appServerMethStringPoolSizeMemory }M";

                return memUsage;
            }
        }

        /// <summary>
        /// Raises only the notification, for inputs that no setter here watches, such as the app
        /// server count read from NetworkServer.Instance.
        /// </summary>
        public void UpdateAppServerTotalMemory()
        {
            RaiseEventPropertyChanged("AppServerTotalMemory");
        }

        internal string DiskCacheJADE6 => _diskCacheJade6;

        public long DiskCacheJADE6M => SizeStringToMLong(DiskCacheJADE6);

        public int DiskCacheSegments
        {
            get => _diskCacheSegments;
            set
            {
                if (!CheckPropertyChanged("DiskCacheSegments", ref _diskCacheSegments, ref value)) return;

                RaiseEventPropertyChanged("DiskCacheSegments");
                RaiseEventPropertyChanged("DiskCacheTotalMemory");
                // Blocks per segment is written as a fixed 8192, and the minimum and maximum
                // segment keys both receive the new count.
                IniWriteValue(JADEIniNames.SectionPersistentDb, "DiskCacheBlocksPerSegment", 8192, _jadeIniPath);
                IniWriteValue(JADEIniNames.SectionPersistentDb, "DiskCacheMinSegments", DiskCacheSegments, _jadeIniPath);
                IniWriteValue(JADEIniNames.SectionPersistentDb, "DiskCacheMaxSegments", DiskCacheSegments, _jadeIniPath);
            }
        }

        /// <summary>
        /// GetHumanSize formats the megabyte figure, with 2 as its second argument; a null result
        /// is shown as an empty string.
        /// </summary>
        public string DiskCacheTotalMemory => GetHumanSize(DiskCacheTotalMemoryM, 2) ?? "";

        /// <summary>
        /// The byte count is 8192 × 8192 × segments, converted by SizeLongToLong with "M"; for
        /// example, 4 segments give 268,435,456 bytes before conversion.
        /// </summary>
        public long DiskCacheTotalMemoryM => SizeLongToLong(8192L * 8192L * DiskCacheSegments, "M");

        public string MethodCache
        {
            get => _methodCache;
            set
            {
                if (!CheckPropertyChanged("MethodCache", ref _methodCache, ref value)) return;

                RaiseEventPropertyChanged("MethodCache");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionJadeInterpreter, "MethodCacheLimit", MethodCache, _jadeIniPath);

                // The link works both ways without looping. Setting MethodCache to "12M" writes
                // the Jade key and sets MethodCacheAppServer to "12M", which writes its own key.
                // That setter then assigns "12M" back here, finds it unchanged and returns.
                if (JadeAppServerProcessLinked)
                    MethodCacheAppServer = MethodCache;
            }
        }

        /// <summary>
        /// The megabyte figure parsed from the size string; the constructor's floors and the memory
        /// totals use these M properties.
        /// </summary>
        public long MethodCacheM => SizeStringToMLong(MethodCache);

        public string MethodCacheAppServer
        {
            get => _methodCacheAppServer;
            set
            {
                if (!CheckPropertyChanged("MethodCacheAppServer", ref _methodCacheAppServer, ref value)) return;

                RaiseEventPropertyChanged("MethodCacheAppServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", MethodCacheAppServer, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                    MethodCache = MethodCacheAppServer;
            }
        }

        public long MethodCacheAppServerM => SizeStringToMLong(MethodCacheAppServer);

        public string StringPool
        {
            get => _stringPool;
            set
            {
                if (!CheckPropertyChanged("StringPool", ref _stringPool, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionJadeInterpreter, "StringPoolLimit", StringPool, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                    StringPoolAppServer = StringPool;
            }
        }

        public long StringPoolM => SizeStringToMLong(StringPool);

        public string StringPoolAppServer
        {
            get => _stringPoolAppServer;
            set
            {
                if (!CheckPropertyChanged("StringPoolAppServer", ref _stringPoolAppServer, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", StringPoolAppServer, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                    StringPool = StringPoolAppServer;
            }
        }

        public long StringPoolAppServerM => SizeStringToMLong(StringPoolAppServer);

        public string ObjectCacheAppServer
        {
            get => _objectCacheAppServer;
            set
            {
                if (!CheckPropertyChanged("ObjectCacheAppServer", ref _objectCacheAppServer, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", ObjectCacheAppServer, _jadeIniPath);

                // The object and transient cache pairs link through the client version rather than
                // the interpreter version.
                if (JadeAppServerJadClientLinked)
                    ObjectCacheClient = ObjectCacheAppServer;
            }
        }

        public long ObjectCacheAppServerM => SizeStringToMLong(ObjectCacheAppServer);

        public string ObjectCacheDBServer
        {
            get => _objectCacheDBServer;
            set
            {
                if (!CheckPropertyChanged("ObjectCacheDBServer", ref _objectCacheDBServer, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                // There is no link step here: the DB server limits are written only to the
                // JadeServer section.
                IniWriteValue(JADEIniNames.SectionJadeServer, "ObjectCacheSizeLimit", ObjectCacheDBServer, _jadeIniPath);
            }
        }

        public long ObjectCacheDBServerM => SizeStringToMLong(ObjectCacheDBServer);

        public string ObjectCacheClient
        {
            get => _objectCacheClient;
            set
            {
                if (!CheckPropertyChanged("ObjectCacheClient", ref _objectCacheClient, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionJadeClient, "ObjectCacheSizeLimit", ObjectCacheClient, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                    ObjectCacheAppServer = ObjectCacheClient;
            }
        }

        public long ObjectCacheClientM => SizeStringToMLong(ObjectCacheClient);

        public string TransientCacheAppServer
        {
            get => _transientCacheAppServer;
            set
            {
                if (!CheckPropertyChanged("TransientCacheAppServer", ref _transientCacheAppServer, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", TransientCacheAppServer, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                    TransientCacheClient = TransientCacheAppServer;
            }
        }

        public long TransientCacheAppServerM => SizeStringToMLong(TransientCacheAppServer);

        public string TransientCacheDBServer
        {
            get => _transientCacheDBServer;
            set
            {
                if (!CheckPropertyChanged("TransientCacheDBServer", ref _transientCacheDBServer, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionJadeServer, "TransientCacheSizeLimit", TransientCacheDBServer, _jadeIniPath);
            }
        }

        public long TransientCacheDBServerM => SizeStringToMLong(TransientCacheDBServer);

        public string TransientCacheClient
        {
            get => _transientCacheClient;
            set
            {
                if (!CheckPropertyChanged("TransientCacheClient", ref _transientCacheClient, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionJadeClient, "TransientCacheSizeLimit", TransientCacheClient, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                    TransientCacheAppServer = TransientCacheClient;
            }
        }

        public long TransientCacheClientM => SizeStringToMLong(TransientCacheClient);

        public string RemoteTransientCacheDBServer
        {
            get => _remoteTransientCacheDBServer;
            set
            {
                if (!CheckPropertyChanged("RemoteTransientCacheDBServer", ref _remoteTransientCacheDBServer, ref value)) return;

                RaiseEventPropertyChanged();
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniWriteValue(JADEIniNames.SectionJadeServer, "RemoteTransientCacheSizeLimit", RemoteTransientCacheDBServer, _jadeIniPath);
            }
        }

        public long RemoteTransientCacheDBServerM => SizeStringToMLong(RemoteTransientCacheDBServer);
    }
}
