/*
 * Holds the memory and cache size limits from a JADE INI file as size strings, each with a
 * megabyte view, and writes every change straight back to the file. The constructor reads each
 * value with a default and raises it to a floor. For the app-server keys it falls back to the
 * matching interpreter or client value when the key is empty. While a BrasaTec version key is zero
 * or below, paired settings mirror each other through their setters. The totals add the
 * database-server caches, the disk cache and the per-app-server caches scaled by the app-server
 * count.
 */
#region Using Directives

using System;

using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.UI;

#endregion Using Directives

namespace BrasaTec.Common.Settings.JADE
{
    /// <summary>
    /// Shared access goes through Instance, but the public constructors also allow instances bound
    /// to another INI path. Each instance keeps its own path and its own values.
    /// </summary>
    public class Memory : NotifyPropertyChangedBase
    {
        private static readonly Memory _instance;

        /// <summary>
        /// The shared instance is built here, so the INI file is read, and written back through the
        /// setters, the first time the type is touched.
        /// </summary>
        static Memory()
        {
            _instance = new Memory();
        }

        public static Memory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Every read and write in this class goes to this path, which is fixed at construction.
        /// </summary>
        private readonly string _jadeIniPath;

        /// <summary>
        /// Takes its path from JadeServerIO.GetJadeServerIniPath.
        /// </summary>
        public Memory()
            : this(JadeServerIO.GetJadeServerIniPath)
        {
        }

        /// <summary>
        /// The backing strings start empty, so the first non-empty value assigned in the
        /// constructor differs from the stored one and runs the full setter, including its INI
        /// write.
        /// </summary>
        private string _methodCache = "";
        private string _methodCacheAppServer = "";
        private string _stringPool = "";
        private string _stringPoolAppServer = "";
        private string _objectCacheAppServer = "";
        private string _objectCacheDBServer = "";
        private string _objectCacheClient = "";
        private string _transientCacheAppServer = "";
        private string _transientCacheDBServer = "";
        private string _transientCacheClient = "";
        private string _remoteTransientCacheDBServer = "";
        /// <summary>
        /// Zero is both the field default and the INI default. A value of zero or below makes the
        /// matching Linked property true.
        /// </summary>
        private int _brasatecJadeClientVersion;
        private int _brasatecJadeInterpreterVersion;

        public Memory(string jadeIniPath)
        {
            _jadeIniPath = jadeIniPath;

            // Read once into a readonly field. It feeds DiskCacheJADE6M only and takes no part in
            // either total.
            _diskCacheJade6 = IniStatic.IniReadValue(JADEIniNames.SectionPersistentDb, "ObjectCacheSizeLimit", "32M", _jadeIniPath);

            // The versions are read before any cache value so that JadeAppServerJadClientLinked
            // and JadeAppServerProcessLinked already hold when the cache setters below decide
            // whether to mirror.
            BrasaTecJadeClientVersion = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);
            BrasaTecJadeInterpreterVersion = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);

            // This is assigned to the field, not the property, so loading does not run the setter,
            // which would rewrite three disk cache keys.
            _diskCacheSegments = IniStatic.IniReadValue(JADEIniNames.SectionPersistentDb, "DiskCacheMaxSegments", 4, _jadeIniPath);

            // Going through the property writes the value back and, when the process link is on,
            // copies it into MethodCacheAppServer. A parsed size below 4 is replaced by "10M": for
            // example, 2 becomes 10, while 5 is kept as is.
            MethodCache = IniStatic.IniReadValue(JADEIniNames.SectionJadeInterpreter, "MethodCacheLimit", "10M", _jadeIniPath);
            if (MethodCacheM < 4)
                MethodCache = "10M";

            // Same pattern as the method cache, with a floor of 10 and a replacement of "20M".
            StringPool = IniStatic.IniReadValue(JADEIniNames.SectionJadeInterpreter, "StringPoolLimit", "20M", _jadeIniPath);
            if (StringPoolM < 10)
                StringPool = "20M";

            // An empty app-server key inherits the interpreter value just set. Otherwise that key
            // is read with its own default. Either way the result is then raised to at least 10.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", _jadeIniPath))
                MethodCacheAppServer = MethodCache;
            else
                MethodCacheAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", "10M", _jadeIniPath);
            if (MethodCacheAppServerM < 10)
                MethodCacheAppServer = "10M";

            // Same fallback as the method cache, for the string pool, with a floor and replacement
            // of 20.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", _jadeIniPath))
                StringPoolAppServer = StringPool;
            else
                StringPoolAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", "20M", _jadeIniPath);
            if (StringPoolAppServerM < 20)
                StringPoolAppServer = "20M";

            // Each database-server limit has a floor equal to its default: 80 for the object
            // cache, 80 for the transient cache and 40 for the remote transient cache.
            ObjectCacheDBServer = IniStatic.IniReadValue(JADEIniNames.SectionJadeServer, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            if (ObjectCacheDBServerM < 80)
                ObjectCacheDBServer = "80M";

            TransientCacheDBServer = IniStatic.IniReadValue(JADEIniNames.SectionJadeServer, "TransientCacheSizeLimit", "80M", _jadeIniPath);
            if (TransientCacheDBServerM < 80)
                TransientCacheDBServer = "80M";

            RemoteTransientCacheDBServer = IniStatic.IniReadValue(JADEIniNames.SectionJadeServer, "RemoteTransientCacheSizeLimit", "40M", _jadeIniPath);
            if (RemoteTransientCacheDBServerM < 40)
                RemoteTransientCacheDBServer = "40M";

            // The client limits are set before the app-server ones below, because an empty
            // app-server key copies these values.
            ObjectCacheClient = IniStatic.IniReadValue(JADEIniNames.SectionJadeClient, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            if (ObjectCacheClientM < 80)
                ObjectCacheClient = "80M";

            TransientCacheClient = IniStatic.IniReadValue(JADEIniNames.SectionJadeClient, "TransientCacheSizeLimit", "80M", _jadeIniPath);
            if (TransientCacheClientM < 80)
                TransientCacheClient = "80M";

            // When the client link is on, assigning ObjectCacheClient above has already mirrored
            // it into ObjectCacheAppServer. This step then assigns again, from the app-server key
            // or the client value, and the floor of 80 applies either way.
            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", _jadeIniPath))
                ObjectCacheAppServer = ObjectCacheClient;
            else
                ObjectCacheAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            if (ObjectCacheAppServerM < 80)
                ObjectCacheAppServer = "80M";

            if (IniStatic.IniIsEmptyValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", _jadeIniPath))
                TransientCacheAppServer = TransientCacheClient;
            else
                TransientCacheAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", "80M", _jadeIniPath);
            if (TransientCacheAppServerM < 80)
                TransientCacheAppServer = "80M";
        }

        /// <summary>
        /// Rereads only the version keys and the app-server keys. It skips the floors and the
        /// empty-key fallbacks the constructor applies, so an absent key yields the plain default
        /// such as "80M". The versions come first so the linked flags are current before the cache
        /// setters run. Those setters write back to the file and may mirror into the interpreter or
        /// client values.
        /// </summary>
        public void LoadBrasaTecSettings()
        {
            BrasaTecJadeClientVersion = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);
            BrasaTecJadeInterpreterVersion = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, JADEIniNames.KeyBrasaTec_Version, 0, _jadeIniPath);

            ObjectCacheAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", "80M", _jadeIniPath);
            TransientCacheAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", "80M", _jadeIniPath);

            MethodCacheAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", "10M", _jadeIniPath);
            StringPoolAppServer = IniStatic.IniReadValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", "20M", _jadeIniPath);
        }

        /// <summary>
        /// Changing the version also raises JadeAppServerJadClientLinked, because that flag is
        /// computed from it.
        /// </summary>
        public int BrasaTecJadeClientVersion
        {
            get
            {
                return _brasatecJadeClientVersion;
            }
            set
            {
                if (!CheckPropertyChanged("BrasaTecJadeClientVersion", ref _brasatecJadeClientVersion, ref value))
                    return;

                RaiseEventPropertyChanged("BrasaTecJadeClientVersion");
                RaiseEventPropertyChanged("JadeAppServerJadClientLinked");
            }
        }

        /// <summary>
        /// True while the version is 0 or negative, which includes the case where the key is
        /// absent. While true, the client and app-server object and transient cache limits are kept
        /// equal by their setters.
        /// </summary>
        public bool JadeAppServerJadClientLinked
        {
            get
            {
                return 0 >= BrasaTecJadeClientVersion;
            }
        }


        public int BrasaTecJadeInterpreterVersion
        {
            get
            {
                return _brasatecJadeInterpreterVersion;
            }
            set
            {
                if (!CheckPropertyChanged("BrasaTecJadeInterpreterVersion", ref _brasatecJadeInterpreterVersion, ref value))
                    return;

                RaiseEventPropertyChanged("BrasaTecJadeInterpreterVersion");
                RaiseEventPropertyChanged("JadeAppServerProcessLinked");
            }
        }

        /// <summary>
        /// True for a version of 0 or below. While true, the method cache and string pool setters
        /// copy each value between the interpreter and app-server entries.
        /// </summary>
        public bool JadeAppServerProcessLinked
        {
            get
            {
                return 0 >= BrasaTecJadeInterpreterVersion;
            }
        }

        /// <summary>
        /// Computes the same sum as AppServerTotalMemory, plus the app-server method cache and
        /// string pool charged once per process. For example, a database total of 486, two app
        /// servers at 160 each, 30 per process and 5 processes give 486 + 320 + 150 = 956.
        /// </summary>
        public long GetAppServer25Memory(int processes)
        {
            long appServers = 1;
            // Without a NetworkServer instance, the sum counts a single app server.
            if (null != NetworkServer.Instance)
                appServers = NetworkServer.Instance.AppServers;

            // The interpreter method cache and string pool count once on the database side, while
            // the app-server pair is charged per process.
            long memoryDbLocals = MethodCacheM + StringPoolM;
            long memoryAppLocals = MethodCacheAppServerM + StringPoolAppServerM;

            long memoryDbTotal = ObjectCacheDBServerM + TransientCacheDBServerM + RemoteTransientCacheDBServerM + DiskCacheTotalMemoryM + memoryDbLocals;
            long memoryApp = ObjectCacheAppServerM + TransientCacheAppServerM;
            // Each app server carries its own object cache and transient cache, so that pair is
            // multiplied by the server count.
            long memoryAppTotal = appServers * memoryApp;
            long memoryServerJs = memoryDbTotal + memoryAppTotal + (memoryAppLocals * processes);
            return memoryServerJs;
        }

        /// <summary>
        /// Builds two lines of display text. For example, with every size at its floor default, 4
        /// disk segments counted as 256 and 2 app servers: DB Server = 80+80+40+256+30 = 486M, App
        /// Servers = 2 × 160 = 320M, Server Total 806M and Per Process 30M. Unlike
        /// GetAppServer25Memory, the per-process figure is shown on its own and not added into the
        /// total.
        /// </summary>
        public string AppServerTotalMemory
        {
            get
            {
                long appServers = 1;
                if (null != NetworkServer.Instance)
                    appServers = NetworkServer.Instance.AppServers;

                long memoryDbLocals = MethodCacheM + StringPoolM;
                long memoryAppLocals = MethodCacheAppServerM + StringPoolAppServerM;

                long memoryDbTotal = ObjectCacheDBServerM + TransientCacheDBServerM + RemoteTransientCacheDBServerM + DiskCacheTotalMemoryM + memoryDbLocals;
                long memoryApp = ObjectCacheAppServerM + TransientCacheAppServerM;
                long memoryAppTotal = appServers * memoryApp;
                long memoryServerTotalJs = memoryDbTotal + memoryAppTotal;

                return string.Format("DB Server = {0}M, App Servers = {1}M", memoryDbTotal, memoryAppTotal) + "\r\n"
                    + string.Format("Server Total: {0}M and Per Process: {1}M", memoryServerTotalJs, memoryAppLocals);
            }
        }

        /// <summary>
        /// The cache setters raise this name themselves, but DiskCacheSegments and the external
        /// app-server count do not. Callers use this method to make bindings reread the total.
        /// </summary>
        public void UpdateAppServerTotalMemory()
        {
            RaiseEventPropertyChanged("AppServerTotalMemory");
        }

        private readonly string _diskCacheJade6;

        private string DiskCacheJADE6
        {
            get { return _diskCacheJade6; }
        }

        /// <summary>
        /// Megabyte view of the disk cache size read at construction; the string itself stays
        /// private.
        /// </summary>
        public long DiskCacheJADE6M
        {
            get
            {
                return DiskCacheJADE6.SizeStringToMLong();
            }
        }

        private int _diskCacheSegments;

        /// <summary>
        /// A set writes three keys at once: a fixed 8192 blocks per segment, and the same count as
        /// both the minimum and the maximum. Min and max therefore always match after a set, while
        /// the constructor reads only DiskCacheMaxSegments.
        /// </summary>
        public int DiskCacheSegments
        {
            get
            {
                return _diskCacheSegments;
            }
            set
            {
                if (!CheckPropertyChanged("DiskCacheSegments", ref _diskCacheSegments, ref value))
                    return;
                RaiseEventPropertyChanged("DiskCacheSegments");
                RaiseEventPropertyChanged("DiskCacheTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionPersistentDb, "DiskCacheBlocksPerSegment", 8192, _jadeIniPath);
                IniStatic.IniWriteValue(JADEIniNames.SectionPersistentDb, "DiskCacheMinSegments", DiskCacheSegments, _jadeIniPath);
                IniStatic.IniWriteValue(JADEIniNames.SectionPersistentDb, "DiskCacheMaxSegments", DiskCacheSegments, _jadeIniPath);
            }
        }

        /// <summary>
        /// Human-readable form of DiskCacheTotalMemoryM. Returns empty text when GetHumanSize
        /// returns null.
        /// </summary>
        public string DiskCacheTotalMemory
        {
            get
            {
                return DiskCacheTotalMemoryM.GetHumanSize() ?? "";
            }
        }

        /// <summary>
        /// Each segment counts as 64 × 1024 × 1024 bytes before SizeLongToLong converts the product
        /// to the M unit. For example, 4 segments give 268,435,456 bytes.
        /// </summary>
        public long DiskCacheTotalMemoryM
        {
            get
            {
                return (64L * 1024 * 1024 * DiskCacheSegments).SizeLongToLong("M");
            }
        }

        /// <summary>
        /// Writes to the interpreter section. When the process link is on, it also copies into
        /// MethodCacheAppServer, whose setter copies back, so the round trip ends only if
        /// CheckPropertyChanged reports no change for the equal value.
        /// </summary>
        public string MethodCache
        {
            get { return _methodCache; }
            set
            {
                if (!CheckPropertyChanged("MethodCache", ref _methodCache, ref value))
                    return;
                RaiseEventPropertyChanged("MethodCache");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeInterpreter, "MethodCacheLimit", MethodCache, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                {
                    MethodCacheAppServer = MethodCache;
                }
            }
        }

        /// <summary>
        /// Each M property parses its stored size string with SizeStringToMLong. The constructor
        /// floors and both totals work on these numbers, not on the strings.
        /// </summary>
        public long MethodCacheM
        {
            get
            {
                return MethodCache.SizeStringToMLong();
            }
        }

        /// <summary>
        /// Counterpart of MethodCache under the BrasaTec app-server interpreter section; while
        /// linked, setting either one updates both.
        /// </summary>
        public string MethodCacheAppServer
        {
            get { return _methodCacheAppServer; }
            set
            {
                if (!CheckPropertyChanged("MethodCacheAppServer", ref _methodCacheAppServer, ref value))
                    return;
                RaiseEventPropertyChanged("MethodCacheAppServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "MethodCacheLimit", MethodCacheAppServer, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                {
                    MethodCache = MethodCacheAppServer;
                }
            }
        }

        public long MethodCacheAppServerM
        {
            get
            {
                return MethodCacheAppServer.SizeStringToMLong();
            }
        }

        /// <summary>
        /// Linked to StringPoolAppServer in the same way MethodCache is linked to
        /// MethodCacheAppServer, and with the same INI write on every change.
        /// </summary>
        public string StringPool
        {
            get { return _stringPool; }
            set
            {
                if (!CheckPropertyChanged("StringPool", ref _stringPool, ref value))
                    return;
                RaiseEventPropertyChanged("StringPool");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeInterpreter, "StringPoolLimit", StringPool, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                {
                    StringPoolAppServer = StringPool;
                }
            }
        }

        public long StringPoolM
        {
            get
            {
                return StringPool.SizeStringToMLong();
            }
        }

        public string StringPoolAppServer
        {
            get { return _stringPoolAppServer; }
            set
            {
                if (!CheckPropertyChanged("StringPoolAppServer", ref _stringPoolAppServer, ref value))
                    return;
                RaiseEventPropertyChanged("StringPoolAppServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeInterpreter, "StringPoolLimit", StringPoolAppServer, _jadeIniPath);

                if (JadeAppServerProcessLinked)
                {
                    StringPool = StringPoolAppServer;
                }
            }
        }

        public long StringPoolAppServerM
        {
            get
            {
                return StringPoolAppServer.SizeStringToMLong();
            }
        }

        /// <summary>
        /// Linked to ObjectCacheClient through JadeAppServerJadClientLinked rather than the
        /// interpreter flag.
        /// </summary>
        public string ObjectCacheAppServer
        {
            get { return _objectCacheAppServer; }
            set
            {
                if (!CheckPropertyChanged("ObjectCacheAppServer", ref _objectCacheAppServer, ref value))
                    return;
                RaiseEventPropertyChanged("ObjectCacheAppServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "ObjectCacheSizeLimit", ObjectCacheAppServer, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                {
                    ObjectCacheClient = ObjectCacheAppServer;
                }
            }
        }

        public long ObjectCacheAppServerM
        {
            get
            {
                return ObjectCacheAppServer.SizeStringToMLong();
            }
        }

        /// <summary>
        /// The database-server limits have no linked partner; they only write their own key and
        /// refresh the total.
        /// </summary>
        public string ObjectCacheDBServer
        {
            get { return _objectCacheDBServer; }
            set
            {
                if (!CheckPropertyChanged("ObjectCacheDBServer", ref _objectCacheDBServer, ref value))
                    return;
                RaiseEventPropertyChanged("ObjectCacheDBServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeServer, "ObjectCacheSizeLimit", ObjectCacheDBServer, _jadeIniPath);
            }
        }

        public long ObjectCacheDBServerM
        {
            get
            {
                return ObjectCacheDBServer.SizeStringToMLong();
            }
        }

        /// <summary>
        /// The client values enter neither total directly; they reach it only by mirroring into the
        /// app-server values while linked.
        /// </summary>
        public string ObjectCacheClient
        {
            get { return _objectCacheClient; }
            set
            {
                if (!CheckPropertyChanged("ObjectCacheClient", ref _objectCacheClient, ref value))
                    return;
                RaiseEventPropertyChanged("ObjectCacheClient");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeClient, "ObjectCacheSizeLimit", ObjectCacheClient, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                {
                    ObjectCacheAppServer = ObjectCacheClient;
                }
            }
        }

        public long ObjectCacheClientM
        {
            get
            {
                return ObjectCacheClient.SizeStringToMLong();
            }
        }

        /// <summary>
        /// Linked to TransientCacheClient in the same way ObjectCacheAppServer is linked to
        /// ObjectCacheClient.
        /// </summary>
        public string TransientCacheAppServer
        {
            get { return _transientCacheAppServer; }
            set
            {
                if (!CheckPropertyChanged("TransientCacheAppServer", ref _transientCacheAppServer, ref value))
                    return;
                RaiseEventPropertyChanged("TransientCacheAppServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionBrasaTec_AppServer_JadeClient, "TransientCacheSizeLimit", TransientCacheAppServer, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                {
                    TransientCacheClient = TransientCacheAppServer;
                }
            }
        }

        public long TransientCacheAppServerM
        {
            get
            {
                return TransientCacheAppServer.SizeStringToMLong();
            }
        }

        public string TransientCacheDBServer
        {
            get { return _transientCacheDBServer; }
            set
            {
                if (!CheckPropertyChanged("TransientCacheDBServer", ref _transientCacheDBServer, ref value))
                    return;
                RaiseEventPropertyChanged("TransientCacheDBServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeServer, "TransientCacheSizeLimit", TransientCacheDBServer, _jadeIniPath);
            }
        }

        public long TransientCacheDBServerM
        {
            get
            {
                return TransientCacheDBServer.SizeStringToMLong();
            }
        }

        public string TransientCacheClient
        {
            get { return _transientCacheClient; }
            set
            {
                if (!CheckPropertyChanged("TransientCacheClient", ref _transientCacheClient, ref value))
                    return;
                RaiseEventPropertyChanged("TransientCacheClient");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeClient, "TransientCacheSizeLimit", TransientCacheClient, _jadeIniPath);

                if (JadeAppServerJadClientLinked)
                {
                    TransientCacheAppServer = TransientCacheClient;
                }
            }
        }

        public long TransientCacheClientM
        {
            get
            {
                return TransientCacheClient.SizeStringToMLong();
            }
        }

        /// <summary>
        /// Counted in the database-server total alongside the object and transient caches.
        /// </summary>
        public string RemoteTransientCacheDBServer
        {
            get { return _remoteTransientCacheDBServer; }
            set
            {
                if (!CheckPropertyChanged("RemoteTransientCacheDBServer", ref _remoteTransientCacheDBServer, ref value))
                    return;
                RaiseEventPropertyChanged("RemoteTransientCacheDBServer");
                RaiseEventPropertyChanged("AppServerTotalMemory");

                IniStatic.IniWriteValue(JADEIniNames.SectionJadeServer, "RemoteTransientCacheSizeLimit", RemoteTransientCacheDBServer, _jadeIniPath);
            }
        }

        public long RemoteTransientCacheDBServerM
        {
            get
            {
                return RemoteTransientCacheDBServer.SizeStringToMLong();
            }
        }
    }
}
