/*
 * Wraps one native Joob node. CreateNodeAgent checks the parameters and the ini file, then starts
 * the node in one of two ways: as a client, through joobInitialize plus two native callbacks, or
 * as a server, by loading and starting a database service. Both start-up paths then read the
 * environment and server GUIDs. Once running, the agent caches class descriptors, schema
 * descriptors and one ProcessAgentPool per schema name. It maps native class ids back to .NET
 * types, loading metadata lazily when the cache misses. Dispose runs once per instance, disposing
 * the pools, tearing down the native node and closing the message log.
 */
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SelroVel.Joob.Internals
{
    /// <summary>
    /// Besides being a connection, an instance also implements
    /// IEqualityComparer&lt;IJoobConnection&gt;, so it can compare other connections using the same
    /// identity rules.
    /// </summary>
    [SecurityCritical]
    internal class JomNodeAgent : IJoobConnection, IEquatable<IJoobConnection>, IEqualityComparer<IJoobConnection>, IDisposable
    {
        /// <summary>
        /// The unchecked cast is needed because 0x80000000 does not fit in int; the result is
        /// int.MinValue, and the sign-off number lies 301 above it.
        /// </summary>
        private const int System_Base_Event_Number = unchecked((int)0x80000000);
        private const int SignOffProcessRequestEvent_Number = System_Base_Event_Number + 301;

        /// <summary>
        /// Keyed by schema name. Entries are added under the static _locker, but reads and
        /// enumeration are not locked.
        /// </summary>
        private readonly Dictionary<string, ProcessAgentPool> _agentPools = new Dictionary<string, ProcessAgentPool>();
        private int _nextProcessId = 1;
        /// <summary>
        /// Static, so one lock is shared by every agent. It serialises node id allocation, native
        /// initialisation, pool creation and message log creation across all instances.
        /// </summary>
        private static readonly object _locker = new object();
        private readonly ClassDescMatcher _matcher = new ClassDescMatcher();
        /// <summary>
        /// Keyed by schema name and filled on first request by GetSchemaDefinition, without
        /// locking.
        /// </summary>
        private readonly Dictionary<string, SchemaDesc> _openedSchemas = new Dictionary<string, SchemaDesc>();

        /// <summary>
        /// Counts agents across the whole process. Pre-increment under the lock means the first
        /// agent gets id 1.
        /// </summary>
        static private ushort _nodesCreated = 0;
        /// <summary>
        /// Set only on the server path; they stay IntPtr.Zero for a client node.
        /// </summary>
        private IntPtr _hLibrary = IntPtr.Zero, _hService = IntPtr.Zero;
        /// <summary>
        /// Filled by Helpers.TryVerifyDataSource. The scheme/server value may instead come from the
        /// config file later.
        /// </summary>
        private string _dataSource = String.Empty;
        private string _schemeAndServer = String.Empty;
        /// <summary>
        /// Both stay Guid.Empty until ObtainEnvironmentGuids succeeds, and they go back to Empty if
        /// the native text does not parse.
        /// </summary>
        private Guid _environmentGuid = Guid.Empty;
        private Guid _serverGuid = Guid.Empty;

        /// <summary>
        /// Last-chance resolver used by GetTypeFromClassId. When it reports isJadeUserClass, the
        /// returned type may be recorded as a soft match for the class number.
        /// </summary>
        internal delegate Type JoobObjectResolverFunc(IJoobConnection connection, uint classId, Type classType, out bool isJadeUserClass);

        /// <summary>
        /// ThreadStatic, so each thread has its own copy, starting at null.
        /// </summary>
        [ThreadStatic]
        [SecurityCritical]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static IJoobConnection StaticConstructorDefaultConnectionValue = default(IJoobConnection);

        internal delegate JoobObjectLockedExceptionHandler[] GetLockExceptionHandlers();
        /// <summary>
        /// The node id is taken under the static lock so that agents built concurrently never share
        /// an id.
        /// </summary>
        internal JomNodeAgent()
        {
            IsNetworkConnectionBroken = false;
            lock (_locker)
                _nodeId = ++_nodesCreated;
        }
        /// <summary>
        /// Rejects a null userParams or an empty Schema before any native work is done.
        /// </summary>
        internal static JomNodeAgent CreateNodeAgent(IJoobConnectionStringBuilder userParams, int processPoolsize, bool asClientNode, string serviceName)
        {
            if (userParams == null) throw new ArgumentNullException(nameof(userParams));
            if (string.IsNullOrEmpty(userParams.Schema)) throw new ArgumentException("Schema is required.", nameof(userParams));
            var iniFilename = userParams.ConfigFile;

            JomosNativeMethods.InitializationFileState initializationFileState = default(JomosNativeMethods.InitializationFileState);
            // With no ConfigFile given, the native layer supplies the default ini file name into a
            // 1500-character buffer.
            if (string.IsNullOrEmpty(iniFilename))
            {
                var sb = new StringBuilder(1500);
                JomosNativeMethods.GetIniFileName(sb, sb.Capacity, out initializationFileState);
                iniFilename = sb.ToString();
            }

            // A missing ini file is reported through the same CheckJomResult path as native
            // errors, using result code 125 with the file name as context.
            var iniFile = new FileInfo(iniFilename);
            if (!iniFile.Exists)
                ExceptionHelper.CheckJomResult(125, new Dictionary<string, object> { { "IniFileName", iniFilename } });

            // The agent gets its node id before initialisation. If initialisation throws, the
            // caller never receives the instance.
            var ret = new JomNodeAgent();

            if (asClientNode)
                ret.JomClientInitialize(userParams);
            else
                ret.JomServerInitialize(userParams, serviceName);
            return ret;
        }

        /// <summary>
        /// Does nothing on a client node, or once JomFinalize has cleared the service handle.
        /// Otherwise it forwards the command to the loaded service and checks the result.
        /// </summary>
        internal void DoServiceCommand(int command)
        {
            if (_hService != IntPtr.Zero)
            {
                var iResult = NativeMethods.joobDbServiceOnCommand(_hService, command);
                ExceptionHelper.CheckJomResult(iResult);
            }
        }

        /// <summary>
        /// Registers the descriptor under both its class number and the .NET type. For each key the
        /// first registration wins.
        /// </summary>
        internal void AddClassDefinition(Type classType, ClassDesc desc)
        {
            _matcher.AddMatch(classType, desc);
        }

        /// <summary>
        /// Unlike TryGetClassDefinition, a type with no registered descriptor raises a
        /// JoobException naming the type.
        /// </summary>
        internal ClassDesc GetClassDefinition(Type classType)
        {
            ClassDesc result;
            if (!_matcher.TryMatchByClassType(classType, out result))
                throw new JoobException(StringExtensions.FormatCurrentCulture(Resources.Joob_ClassDescUnknownDotNetClass,
                    classType.Name));
            return result;
        }

        internal bool TryGetClassDefinition(Type classType, out ClassDesc clsDesc)
        {
            return _matcher.TryMatchByClassType(classType, out clsDesc);
        }

        internal bool TryGetSchemaDefinition(string schemaName, out SchemaDesc schema)
        {
            return _openedSchemas.TryGetValue(schemaName, out schema);
        }

        /// <summary>
        /// Creates and caches a descriptor on first request. Only an ordinal match on "RootSchema"
        /// produces a RootSchemaDesc, which is what lets GetRootSchemaDesc cast safely.
        /// jomSchemaHierarchyName matters only for that first creation; later calls return the
        /// cached object whatever hierarchy name they pass.
        /// </summary>
        internal SchemaDesc GetSchemaDefinition(string schemaName, string jomSchemaHierarchyName)
        {
            SchemaDesc result;
            if (!TryGetSchemaDefinition(schemaName, out result))
            {
                result = String.Compare(schemaName, "RootSchema", StringComparison.Ordinal) == 0 ? new RootSchemaDesc(this, schemaName, jomSchemaHierarchyName) : new SchemaDesc(this, schemaName, jomSchemaHierarchyName);
                _openedSchemas.Add(schemaName, result);
            }
            return result;
        }

        internal RootSchemaDesc GetRootSchemaDesc()
        {
            return (RootSchemaDesc)GetSchemaDefinition("RootSchema", "RootSchema");
        }

        /// <summary>
        /// Double-checked creation. The memory barrier makes sure the log is fully constructed
        /// before its reference is published, so callers that pass the unlocked check at the top
        /// never see a half-built object.
        /// </summary>
        private void EnsureJomMsgLog()
        {
            if (_jommsgLog != null) return;
            lock (_locker)
            {
                if (_jommsgLog != null) return;
                JomMsglog temp = new JomMsglog();
                Thread.MemoryBarrier();
                _jommsgLog = temp;
            }
        }

        /// <summary>
        /// Creates the message log lazily on first use; InfoMessage below does the same.
        /// </summary>
        public void LogMessage(LoggingLevel loggingLevel, string format, params object[] args)
        {
            EnsureJomMsgLog();
            _jommsgLog.Log(loggingLevel, format, args);
        }

        public void InfoMessage(LoggingLevel loggingLevel, string format, params object[] args)
        {
            EnsureJomMsgLog();
            _jommsgLog.Info(loggingLevel, format, args);
        }


        // this prevents a premature collect of the managed object use by Jom.dll
        private JoobTerminateProcessOnDisconnectDelegate _terminateProcessOnDisconnect;
        /// <summary>
        /// Kept alive as a field for the same reason as the field above. JomFinalize sets it to
        /// null before unregistering the callback.
        /// </summary>
        private JoobRequestProcessSignOffCallbackDelegate _requestProcessSignOff;
        private JomMsglog _jommsgLog;
        private readonly ushort _nodeId;
        private string _databaseServiceName;
        /// <summary>
        /// Selects the teardown path that JomFinalize takes.
        /// </summary>
        private bool _isServerNode = false;

        internal ushort NodeId
        {
            get { return _nodeId; }
        }

        internal int NextProcessId
        {
            // Returns the current value and then advances it, so successive reads give 1, 2, 3 and
            // so on. There is no lock.
            get { return _nextProcessId++; }
        }

        internal Guid ServerGuid
        {
            get { return _serverGuid; }
        }

        internal Guid EnvironmentGuid
        {
            get { return _environmentGuid; }
        }

        internal string SchemeHostPort
        {
            get { return _schemeAndServer; }
        }

        /// <summary>
        /// Set to true by the disconnect callback; nothing in this class sets it back to false.
        /// </summary>
        internal bool IsNetworkConnectionBroken { get; private set; }

        internal JoobObjectResolverFunc JoobObjectResolver { get; set; }

        internal GetLockExceptionHandlers GetCurrentLockExceptionHandlers { get; set; }

        internal static DskHandle DatabaseServerNodeHandle { get; set; }

        /// <summary>
        /// Filled by joobInitialize on a client or joobDbServiceOnStart on a server, then passed by
        /// ref to later native calls.
        /// </summary>
        internal DskHandle nodeHandle;
        /// <summary>
        /// Guards JomFinalize, so teardown runs only after a successful start-up.
        /// </summary>
        bool _initialized = false;

        /// <summary>
        /// Client start-up. The data source is checked in non-server mode, which yields the server
        /// mode string, the data source and possibly the scheme/server. The pred lambda builds
        /// error context only for a non-zero result: 0 gives null, anything else gives the ini
        /// name, directory and URI.
        /// </summary>
        private void JomClientInitialize(IJoobConnectionStringBuilder userParams)
        {
            string serverMode;
            _isServerNode = false;
            bool valid = Helpers.TryVerifyDataSource(userParams.DataSource, userParams.ConfigFile, userParams.SingleUser, _isServerNode, out serverMode, out _dataSource, out _schemeAndServer);
            if (!valid) throw new ArgumentException("DataSource format incorrect.", nameof(userParams));

            Func<int, IDictionary> pred = (n) => n == 0 ? null : new Dictionary<string, object> { { "IniFileName", userParams.ConfigFile }, { "InvalidDirectory", _dataSource }, { "URI", serverMode } };
            // Native initialisation and both callback registrations run under the static lock, so
            // two agents never initialise the native layer at the same time.
            lock (_locker)
            {
                int hr = NativeMethods.joobInitialize(out nodeHandle, _dataSource, serverMode, userParams.ConfigFile);
                ExceptionHelper.CheckJomResult(hr, pred(hr));
                _initialized = true;
                // When the data source did not supply a scheme/server, it is read from the config
                // file instead.
                if (_schemeAndServer == String.Empty)
                {
                    _schemeAndServer = Helpers.GetSchemeAndServerViaConfigFile(userParams.ConfigFile);
                }

                // Each delegate is stored in its field before being handed to native code, so the
                // managed target stays referenced for as long as the node may call it.
                _terminateProcessOnDisconnect = JomTerminateProcessOnDisconnect;
                hr = NativeMethods.joobRegisterCallbackTerminateProcessOnDisconnect(ref nodeHandle, _terminateProcessOnDisconnect, JoobManagedCallbackId.TerminateProcessOnDisconnectCallBackId);
                ExceptionHelper.CheckJomResult(hr);

                _requestProcessSignOff = RequestProcessSignOff;
                hr = NativeMethods.joobRegisterCallBackRequestProcessSignOff(ref nodeHandle, _requestProcessSignOff, JoobManagedCallbackId.RequestProcessSignOffCallBackId);
                ExceptionHelper.CheckJomResult(hr);
                _initialized = true;
            }

            // Runs outside the lock, but needs the nodeHandle filled above.
            ObtainEnvironmentGuids();
        }

        /// <summary>
        /// Server start-up. The data source must pass verification in server mode, and the service
        /// named serviceName is loaded and started in place of joobInitialize.
        /// </summary>
        internal void JomServerInitialize(IJoobConnectionStringBuilder userParams, string serviceName)
        {
            _isServerNode = true;
            _databaseServiceName = serviceName;
            string handleString;
            bool valid = Helpers.TryVerifyDataSource(userParams.DataSource, userParams.ConfigFile, userParams.SingleUser, _isServerNode, out handleString, out _dataSource, out _schemeAndServer);
            if (!valid) throw new ArgumentException("DataSource is required to be file based.", nameof(userParams));

            Func<int, IDictionary> pred = (n) => n == 0 ? null : new Dictionary<string, object> { { "IniFileName", userParams.ConfigFile }, { "InvalidDirectory", _dataSource } };
            lock (_locker)
            {
                // Both handles are kept in fields because DoServiceCommand and JomFinalize need
                // them later.
                int hr = NativeMethods.joobDbServiceLoad(out IntPtr hService, out IntPtr hLibrary, _databaseServiceName, userParams.ConfigFile, _dataSource);
                ExceptionHelper.CheckJomResult(hr, pred(hr));
                _hLibrary = hLibrary;
                _hService = hService;

                hr = NativeMethods.joobDbServiceOnStart(_hService, out nodeHandle);
                ExceptionHelper.CheckJomResult(hr, pred(hr));

                _initialized = true;
            }
            ObtainEnvironmentGuids();
        }

        /// <summary>
        /// On a server, the handles are copied and the fields zeroed before the native stop and
        /// unload, so DoServiceCommand becomes a no-op from then on. Unload is called even when the
        /// service handle was already zero. The finally block clears _initialized even if a native
        /// call throws, so a second call returns at once.
        /// </summary>
        private void JomFinalize(bool disposing)
        {
            if (!_initialized) return;
            try
            {
                if (_isServerNode)
                {
                    IntPtr hService = _hService,
                            hLibrary = _hLibrary;
                    _hService = IntPtr.Zero;
                    _hLibrary = IntPtr.Zero;
                    int hr;
                    if (hService != IntPtr.Zero)
                    {
                        hr = NativeMethods.joobDbServiceOnStop(hService);
                        ExceptionHelper.CheckJomResult(hr);
                    }

                    hr = NativeMethods.joobDbServiceUnload(hService, hLibrary);
                    ExceptionHelper.CheckJomResult(hr);
                }
                else
                {
                    // Unregister Callbacks
                    _requestProcessSignOff = null;
                    // Passing the now-null field re-registers the callback slot with no delegate,
                    // detaching managed code before the node is finalised.
                    int hr = NativeMethods.joobRegisterCallBackRequestProcessSignOff(ref nodeHandle, _requestProcessSignOff, JoobManagedCallbackId.RequestProcessSignOffCallBackId);
                    ExceptionHelper.CheckJomResult(hr);

                    _terminateProcessOnDisconnect = null;
                    hr = NativeMethods.joobRegisterCallbackTerminateProcessOnDisconnect(ref nodeHandle, _terminateProcessOnDisconnect, JoobManagedCallbackId.TerminateProcessOnDisconnectCallBackId);
                    ExceptionHelper.CheckJomResult(hr);

                    // Called last, after both callbacks are detached. The disposing flag is passed
                    // through to the native layer.
                    hr = NativeMethods.joobFinalize(ref nodeHandle, disposing);
                    ExceptionHelper.CheckJomResult(hr);
                }
            }
            finally
            {
                _initialized = false;
            }
        }

        /// <summary>
        /// Invoked by native code when the connection drops. It raises the disconnect notification
        /// first, then marks the connection as broken, and returns 0 to the caller.
        /// </summary>
        protected int JomTerminateProcessOnDisconnect(int connectionStatus, bool goAway)
        {
            ShutdownAdvisor.RaiseConnectionDisconnect(this, connectionStatus, goAway);

            IsNetworkConnectionBroken = true;
            return 0;
        }

        /// <summary>
        /// Returns 0 to native code immediately and does the pool work on a task, so the native
        /// caller is not held up while agents are replaced.
        /// </summary>
        protected int RequestProcessSignOff(string processOidList)
        {
            Task.Factory.StartNew(() => RequestProcessSignOffTask(processOidList));
            return 0;
        }

        /// <summary>
        /// Double-checked creation per schema, under the static lock. defaultPoolsize is used only
        /// when the pool is first created; later calls for the same schema get the existing pool
        /// whatever size they pass.
        /// </summary>
        internal ProcessAgentPool GetOrCreateProcessAgentPool(IJoobConnectionStringBuilder userParams, int defaultPoolsize)
        {
            if (userParams == null) throw new ArgumentNullException(nameof(userParams));
            if (string.IsNullOrEmpty(userParams.Schema)) throw new ArgumentException("Schema is required.", nameof(userParams));

            if (!_agentPools.ContainsKey(userParams.Schema))
            {
                lock (_locker)
                    if (!_agentPools.ContainsKey(userParams.Schema))
                    {
                        _agentPools[userParams.Schema] = new ProcessAgentPool(this, userParams, defaultPoolsize);
                    }

            }
            return _agentPools[userParams.Schema];
        }

        /// <summary>
        /// Validates the arguments in the same way as GetOrCreateProcessAgentPool, but never
        /// creates a pool. On a miss, pool is null.
        /// </summary>
        internal bool TryGetProcessAgentPool(IJoobConnectionStringBuilder userParams, out ProcessAgentPool pool)
        {
            pool = null;
            if (userParams == null) throw new ArgumentNullException(nameof(userParams));
            if (string.IsNullOrEmpty(userParams.Schema)) throw new ArgumentException("Schema is required.", nameof(userParams));

            return _agentPools.TryGetValue(userParams.Schema, out pool);
        }

        /// <summary>
        /// Keeps three maps: .NET type to descriptor, class number to descriptor, and soft class
        /// number to descriptor. A soft number is one that GetTypeFromClassId links to a descriptor
        /// whose own ClassNumber differs. Writes use this instance's own lock; lookups do not lock.
        /// </summary>
        private class ClassDescMatcher
        {
            private readonly Dictionary<Type, ClassDesc> _openedClasses = new Dictionary<Type, ClassDesc>();
            private readonly Dictionary<uint, ClassDesc> _classNoDict = new Dictionary<uint, ClassDesc>();
            private readonly Dictionary<uint, ClassDesc> _userClassNoDict = new Dictionary<uint, ClassDesc>();
            private readonly object _locker = new object();

            /// <summary>
            /// Each map is updated independently with first-wins semantics, so a later descriptor
            /// with an already-known class number or type does not replace the earlier one.
            /// </summary>
            public void AddMatch(Type classType, ClassDesc clsDesc)
            {
                if (!_classNoDict.ContainsKey(clsDesc.ClassNumber))
                    lock (_locker)
                        if (!_classNoDict.ContainsKey(clsDesc.ClassNumber))
                            _classNoDict.Add(clsDesc.ClassNumber, clsDesc);

                if (!_openedClasses.ContainsKey(classType))
                    lock (_locker)
                        if (!_openedClasses.ContainsKey(classType))
                            _openedClasses.Add(classType, clsDesc);
            }

            public void AddSoftMatch(uint classNumber, ClassDesc clsDesc)
            {
                if (!_userClassNoDict.ContainsKey(classNumber))
                    lock (_locker)
                        if (!_userClassNoDict.ContainsKey(classNumber))
                            _userClassNoDict.Add(classNumber, clsDesc);
            }

            /// <summary>
            /// Each Try method checks ContainsKey and then indexes. On a miss the out value is null
            /// and the method returns false.
            /// </summary>
            public bool TryMatchByClassId(uint classNo, out ClassDesc clsDesc)
            {
                if (!_classNoDict.ContainsKey(classNo))
                {
                    clsDesc = null;
                    return false;
                }

                clsDesc = _classNoDict[classNo];
                return true;
            }

            public bool TryMatchBySoftClassId(uint classNo, out ClassDesc clsDesc)
            {
                if (!_userClassNoDict.ContainsKey(classNo))
                {
                    clsDesc = null;
                    return false;
                }
                clsDesc = _userClassNoDict[classNo];
                return true;
            }

            public bool TryMatchByClassType(Type classType, out ClassDesc clsDesc)
            {
                if (!_openedClasses.ContainsKey(classType))
                {
                    clsDesc = null;
                    return false;
                }

                clsDesc = _openedClasses[classType];
                return true;
            }
        }

        /// <summary>
        /// Reads a property by name whatever its visibility. It returns false when the property is
        /// missing or its value is null, and the cast to T throws if the value has another type.
        /// </summary>
        private static bool GetDataContractPropertyValue<T>(object obj, string propertyName, out T propertyValue)
        {
            PropertyInfo prop = obj.GetType().GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (prop != null)
            {
                propertyValue = (T)prop.GetValue(obj);
                return propertyValue != null;
            }

            propertyValue = default(T);
            return false;
        }

        private void ObtainEnvironmentGuids()
        {
            // A capacity of 37 fits a 36-character hyphenated GUID plus the terminator.
            StringBuilder envStringBuilder = new StringBuilder(37);
            StringBuilder svrStringBuilder = new StringBuilder(37);
            int hr = NativeMethods.joobEnvironmentUUIDs(ref nodeHandle, envStringBuilder, envStringBuilder.Capacity, svrStringBuilder, svrStringBuilder.Capacity);
            ExceptionHelper.CheckJomResult(hr);

            // An unparseable value leaves Guid.Empty, which makes the explicit
            // IJoobConnection.Equals fall back to comparing scheme/server and data source.
            if (!Guid.TryParse(envStringBuilder.ToString(), out _environmentGuid))
                _environmentGuid = Guid.Empty;

            if (!Guid.TryParse(svrStringBuilder.ToString(), out _serverGuid))
                _serverGuid = Guid.Empty;
        }

        /// <summary>
        /// Reads non-public serializer members by name along the chain RootContract,
        /// KnownDataContracts, each entry's Value, then OriginalUnderlyingType. The method is a
        /// lazy iterator: when any link is missing or null, that branch yields nothing and no
        /// exception is thrown.
        /// </summary>
        private static IEnumerable<Type> GetKnownTypes(DataContractSerializer ser)
        {
            object root;
            if (GetDataContractPropertyValue(ser, "RootContract", out root))
            {
                IEnumerable dataContracts;
                GetDataContractPropertyValue(root, "KnownDataContracts", out dataContracts);
                if (dataContracts != null)
                {
                    foreach (var dc in dataContracts)
                    {
                        object val;
                        GetDataContractPropertyValue(dc, "Value", out val);
                        if (val != null)
                        {
                            Type rt;
                            GetDataContractPropertyValue(val, "OriginalUnderlyingType", out rt);
                            if (rt != null)
                            {
                                yield return rt;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a serializer for rootType purely so its known data contracts can be read back as
        /// .NET types.
        /// </summary>
        private static IEnumerable<Type> GetKnownTypes(Type rootType)
        {
            DataContractSerializer ser = new DataContractSerializer(rootType);
            return GetKnownTypes(ser);
        }

        /// <summary>
        /// Renames the thread only when it has no name yet. The list is split on commas and entries
        /// that do not parse as ObjectId are skipped. For each parsed id, pools are tried in key
        /// order until one ReplaceAgent call returns true. For example, "a,b" handles a and b
        /// separately, each stopping at the first pool that accepts it.
        /// </summary>
        private void RequestProcessSignOffTask(string processOidList)
        {
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "RequestProcessSignOff";
            var objId = default(ObjectId);
            string[] processOids = processOidList.Split(',');

            foreach (var po in processOids)
            {
                if (ObjectId.TryParse(po, out objId))
                {
                    foreach (var poolKey in _agentPools.Keys)
                    {
                        ProcessAgentPool pool;
                        if (_agentPools.TryGetValue(poolKey, out pool))
                        {
                            if (pool.ReplaceAgent(objId))
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps this assembly's simple name for "SelroVel.Joob" and keeps the rest of the display
        /// name. "SelroVel.Joob.Internals, Version=…, PublicKeyToken=…" becomes "SelroVel.Joob,
        /// Version=…, PublicKeyToken=…".
        /// </summary>
        static readonly string _joobAssemblyFullName = "SelroVel.Joob" + Assembly.GetExecutingAssembly().FullName.Substring("SelroVel.Joob.Internals".Length);

        /// <summary>
        /// Finds the type named by a MetadataTypeAttribute on rootType. When that attribute type is
        /// security critical, it instead matches attribute data by the simple name and takes the
        /// first constructor argument as the type. If a type is found, the method calls the static
        /// MetadataCache&lt;T&gt;.GetData(connection) in the SelroVel.Joob assembly through
        /// reflection; with no attribute it does nothing.
        /// </summary>
        [SecurityCritical]
        private static void LoadMetadataUsingMetadataType(IJoobConnection connection, Type rootType)
        {
            Type metadataAuthoritativeType = null;
            if (!typeof(MetadataTypeAttribute).IsSecurityCritical)
            {
                var metadataTypeAttributes = rootType.GetCustomAttributes(typeof(MetadataTypeAttribute), false);
                if (metadataTypeAttributes.Length > 0)
                    metadataAuthoritativeType = ((MetadataTypeAttribute)metadataTypeAttributes[0]).MetadataClassType;
            }
            else
            { // work around for the metadata type being security critical
                var attributesData = rootType.GetCustomAttributesData();
                var metadataTypeAttribute = attributesData.Where((n) => n.Constructor.DeclaringType.Name == "MetadataTypeAttribute").FirstOrDefault();
                if (metadataTypeAttribute != null)
                {
                    var metadataType = metadataTypeAttribute.ConstructorArguments[0].Value as Type;
                    if (metadataType != null)
                       metadataAuthoritativeType = metadataType;
                }
            }

            if (metadataAuthoritativeType != null)
            {
                // The assembly-qualified name reuses this assembly's version and key with the
                // SelroVel.Joob simple name.
                var authoritativeType = Type.GetType("SelroVel.Joob.MetadataCache`1, " + _joobAssemblyFullName);
                var constructedType = authoritativeType.MakeGenericType(metadataAuthoritativeType);
                var method = constructedType.GetMethod("GetData", BindingFlags.Static | BindingFlags.Public);
                method.Invoke(null, new object[] { connection });
            }
        }

        internal void GetMetadata(Type type)
        {
            GetMetadata(this, type);
        }

        /// <summary>
        /// Loads metadata only when the type has no descriptor yet, so repeated calls for a known
        /// type cost one dictionary lookup.
        /// </summary>
        internal void GetMetadata(IJoobConnection connection, Type type)
        {
            ClassDesc clsDesc;
            if (!TryGetClassDefinition(type, out clsDesc))
                LoadMetadataUsingMetadataType(connection, type);
        }

        /// <summary>
        /// Applies the same descriptor check as GetMetadata to every known data contract type of
        /// the given type.
        /// </summary>
        internal void LoadKnownTypesMetadata(IJoobConnection connection, Type type)
        {
            var knownTypes = GetKnownTypes(type);
            foreach (var knownType in knownTypes)
            {
                ClassDesc clsDesc;
                if (!TryGetClassDefinition(knownType, out clsDesc))
                    LoadMetadataUsingMetadataType(connection, knownType);
            }
        }

        internal Type GetTypeFromClassId(uint classId, Type classType, IJoobConnection connection)
        {
            // ObjectId contains the full soft link class id (e.g. 0xc0000015)
            // We need the underlying class number (e.g. 0x00000015) - the soft link bit is not guaranteed to be the same
            // in the server as in the client or on both client and server in 32 and 64 bit Jade.
            uint classNo = NativeMethods.joobMapClassIdToClassNo(classId, true);

            // first, lets try matching the result to our cached ClassDesc objects
            ClassDesc clsDesc;
            // At each stage a hard class-number match is tried before a soft one. Metadata loading
            // happens only on a miss, so a cached class costs just two lookups.
            if (!_matcher.TryMatchByClassId(classNo, out clsDesc) && !_matcher.TryMatchBySoftClassId(classNo, out clsDesc))
            {
                // if we still dont have a match, lets try fetch the metadata object for the type
                GetMetadata(connection, classType);

                if (!_matcher.TryMatchByClassId(classNo, out clsDesc) && !_matcher.TryMatchBySoftClassId(classNo, out clsDesc))
                {
                    // and check the known types in the metadata type
                    LoadKnownTypesMetadata(connection, classType);

                    // finally, lets try matching again...
                    if (!_matcher.TryMatchByClassId(classNo, out clsDesc))
                        _matcher.TryMatchBySoftClassId(classNo, out clsDesc);
                }
            }

            // this asking processes what type is our .NET counterpart for it
            Type type = clsDesc != null ? clsDesc.JoobClassType(classType) : null;
            if (type != null) // we found it!
                return type;

            // The resolver is consulted only when no descriptor gave a type. Its result is
            // returned even when it is null.
            if (JoobObjectResolver != null)
            {
                var resolved = JoobObjectResolver(connection, classNo, classType, out bool isJadeUserClass);
                // For example: classNo 21 has no hard match, and the resolver returns a type whose
                // descriptor has ClassNumber 40. Number 21 is then recorded as a soft match for
                // that descriptor, so the next lookup for 21 succeeds at the first step.
                if (isJadeUserClass && !_matcher.TryMatchByClassId(classNo, out clsDesc)
                    && _matcher.TryMatchByClassType(resolved, out clsDesc) && clsDesc.ClassNumber != classNo)
                {
                    _matcher.AddSoftMatch(classNo, clsDesc);
                }

                return resolved;
            }

            // The message carries the original classId, not the mapped class number.
            throw new JoobException(StringExtensions.FormatCurrentCulture(Resources.Joob_NodeAgentUnknownTypeClassId, classId, classType.FullName));
        }


        /// <summary>
        /// Returns whatever SetJoobConnection last stored, which is null until it is called.
        /// </summary>
        object IJoobConnection.GetJoobConnection()
        {
            return _joobConnection;
        }

        IJoobConnection _joobConnection;
        internal void SetJoobConnection(IJoobConnection joobConnection)
        {
            _joobConnection = joobConnection;
        }

        string IJoobConnection.SchemeAndServer
        {
            get { return _schemeAndServer; }
        }

        string IJoobConnection.DataSource
        {
            get { return _dataSource; }
        }

        Guid IJoobConnection.ServerGuid
        {
            get { return _serverGuid; }
        }

        [Obsolete("Use IJoobConnection.ServerGuid")]
        string IJoobConnection.ServerId
        {
            get { return _serverGuid.ToString(); }
        }

        /// <summary>
        /// Equal when both server GUIDs match and are non-empty. Otherwise, equal when
        /// scheme/server and data source both match as exact strings. For example, two nodes whose
        /// GUIDs are both Empty but which share a data source and scheme/server compare equal.
        /// </summary>
        bool IJoobConnection.Equals(IJoobConnection obj)
        {
            if (obj == null) return false;
            if (_serverGuid == obj.ServerGuid && _serverGuid != Guid.Empty) return true;
            if (_schemeAndServer == obj.SchemeAndServer && _dataSource == obj.DataSource) return true;
            return false;
        }

        int IJoobConnection.GetHashCode()
        {
            return _serverGuid.GetHashCode() ^ _schemeAndServer.GetHashCode() ^ _dataSource.GetHashCode();
        }

        /// <summary>
        /// A null x yields false, even when y is also null.
        /// </summary>
        bool IEqualityComparer<IJoobConnection>.Equals(IJoobConnection x, IJoobConnection y)
        {
            return (x != null && x.Equals(y));
        }

        int IEqualityComparer<IJoobConnection>.GetHashCode(IJoobConnection obj)
        {
            return obj.GetHashCode();
        }

        /// <summary>
        /// Unlike the explicit IJoobConnection version, this compares server GUIDs only, with no
        /// fallback to data source or scheme/server.
        /// </summary>
        public virtual bool Equals(IJoobConnection obj)
        {
            if (obj == null) return false;
            return ServerGuid.Equals(obj.ServerGuid);
        }

        /// <summary>
        /// 0 while live, 1 once disposal has started; it is switched atomically so teardown runs at
        /// most once.
        /// </summary>
        int _disposed;
        /// <summary>
        /// Pools are disposed only on the explicit path, because a finalizer run cannot rely on
        /// other managed objects. Exceptions during teardown are caught and dropped, and the
        /// finally block still empties the pool map and drops the log.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (Interlocked.CompareExchange(ref _disposed, 1, 0) == 0)
            {
                try
                {
                    if (disposing)
                    {
                        foreach (var pool in _agentPools.Values)
                            pool.Dispose();
                    }

                    JomFinalize(disposing);
                    if (_jommsgLog != null)
                        _jommsgLog.Dispose();
                }
                catch (Exception)
                {
                }
                finally
                {
                    _agentPools.Clear();
                    _jommsgLog = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer path: the native node is finalised with disposing false and the pools are left
        /// untouched.
        /// </summary>
        ~JomNodeAgent()
        {
            Dispose(false);
        }
    }
}
