/*
 * Drives one native process through its handle: creating, deleting and finding objects, reading
 * and writing properties, sending methods, packing dictionary keys, locking, transactions and
 * notifications. The constructor prepares the process, caches the execution-instance object ids
 * and passes a null handle to joobSetThreadContext. Close hands the agent back to its pool once
 * the reference count is zero, and Dispose aborts any open transaction and signs off. Most native
 * calls run inside a Synchronizer, a spin lock that lets its owning thread re-enter, and their
 * return codes go to ExceptionHelper.CheckJomResult. Object ids that come back are turned into
 * managed proxies by CreateObject, which maps each class id to a .NET type.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Internals.Utility;
using System.Collections.Generic;
using System.Transactions;

namespace SelroVel.Joob.Internals
{
    /// <summary>
    /// One instance owns one native process, prepared against the schema and application in its
    /// pool's key; the debugger display shows the node and process object ids next to the local
    /// process number.
    /// </summary>
    [DebuggerDisplay("NodeOid={NodeOid}, ProcessOid={ProcessOid}, ProcessId={ProcessId}")]
    internal class JomProcessAgent : IDisposable
    {
        /// <summary>
        /// Lock flag for Synchronizer: 0 while free, 1 while some thread holds it. It is written
        /// only through Interlocked.Exchange, so two threads cannot both see it free and both take
        /// it.
        /// </summary>
        int __activeInJom = 0;
        // To protect instance members when switching between threads
        Thread __thread = null;

        /// <summary>
        /// Resolves the class descriptor for T and asks that class's own object,
        /// descriptor.ObjectId, for its first instance. The result is null when the native call
        /// hands back a null object id, because GetJoobObject maps a null id to null.
        /// </summary>
        internal T FirstInstance<T>() where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));
            return FirstInstance<T>(descriptor, descriptor.ObjectId);
        }

        /// <summary>
        /// Same as the overload above, but the message goes to the object named by objectId,
        /// converted to its native DskObjectId form; T still chooses the descriptor whose cached
        /// feature handle is used.
        /// </summary>
        internal T FirstInstance<T>(ObjectId objectId) where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));
            return FirstInstance<T>(descriptor, (DskObjectId)objectId);
        }

        /// <summary>
        /// Sends "firstInstance" through the native SendMsgObject with the descriptor's cached
        /// feature handle passed by reference, so the native side can fill or change it. The value
        /// is stored back on the descriptor after the result check, and later calls reuse it. The
        /// return code is checked after the Synchronizer is released, so raising an error does not
        /// happen while the lock is held.
        /// </summary>
        protected T FirstInstance<T>(ClassDesc descriptor, DskObjectId oid) where T : class, IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objOut = default;
            IntPtr fHandle = descriptor.FirstInstanceFeatureHandle;
            int rc;
            // The discard assignment only creates the Synchronizer; the using block holds the
            // agent's lock for the native call and releases it on exit, also when the call throws.
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.SendMsgObject(ref handle, ref oid, "firstInstance", ref fHandle, out objOut);
            }
            ExceptionHelper.CheckJomResult(rc, this);

            // Written after the result check, so if CheckJomResult throws, the cached handle on
            // the descriptor stays as it was.
            descriptor.FirstInstanceFeatureHandle = fHandle;
            return GetJoobObject<T>(objOut);
        }

        /// <summary>
        /// Mirror of FirstInstance: resolves T's descriptor and asks the class object for its last
        /// instance, with LastInstanceFeatureHandle as the cached handle.
        /// </summary>
        internal T LastInstance<T>() where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));
            return LastInstance<T>(descriptor, descriptor.ObjectId);
        }

        /// <summary>
        /// Sends to the object named by objectId instead of the class object; T still picks the
        /// descriptor and its cached handle.
        /// </summary>
        internal T LastInstance<T>(ObjectId objectId) where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));
            return LastInstance<T>(descriptor, (DskObjectId)objectId);
        }

        /// <summary>
        /// Sends "lastInstance" with the cached handle passed by reference, checks the code outside
        /// the lock and then writes the handle back; a null object id result comes back as null.
        /// </summary>
        protected T LastInstance<T>(ClassDesc descriptor, DskObjectId oid) where T : class, IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objOut = default;
            IntPtr fHandle = descriptor.LastInstanceFeatureHandle;
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.SendMsgObject(ref handle, ref oid, "lastInstance", ref fHandle, out objOut);
            }
            ExceptionHelper.CheckJomResult(rc, this);

            descriptor.LastInstanceFeatureHandle = fHandle;
            return GetJoobObject<T>(objOut);
        }

        /// <summary>
        /// Sends "addDynamicPropertyCluster" to T's class object with the cluster name as input and
        /// an object-id output parameter, and returns the object id the call wrote into that
        /// output. A type with no class definition throws JoobException before any native call.
        /// </summary>
        internal DskObjectId AddDynamicPropertyCluster<T>(string name) where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));

            DskHandle handle = ProcessAgentHandle;
            DskObjectId oidIn = descriptor.ObjectId;
            // Starts as the null object id and is replaced by whatever the output parameter holds
            // after the call.
            DskObjectId oidOut = new DskObjectId(0, 0);
            int rc;

            IntPtr param = IntPtr.Zero;
            using (JadeParam name_param = new JadeParamString(name, Usage.NonUpdatableFunctionName))
            using (JadeParam objId_param = new JadeParamObjectId(Usage.UpdatableOutputParameter))

            {
                // The output parameter's native pointer is the last argument of joobSendMsg, so
                // the call writes its result straight into objId_param.
                param = objId_param.NativeParam;
                using (_ = new Synchronizer(this))
                {
                    rc = NativeMethods.joobSendMsg(ref handle, ref oidIn, "addDynamicPropertyCluster",
                         name_param.NativeParam, param);
                }

                // The output value is read before the return code is checked; if CheckJomResult
                // throws, that value is dropped together with the call.
                oidOut = (objId_param as JadeParamObjectId).Value;

                ExceptionHelper.CheckJomResult(rc, this);
            }
            return oidOut;
        }

        /// <summary>
        /// Sends "_generateCSharpDynamicProps" with the target path to T's class object. No return
        /// parameter is passed, so a failure shows up here through the return code check.
        /// </summary>
        internal void GeneratePartialClassDefinitionForDynamicProperties<T>(string path) where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));

            DskHandle handle = ProcessAgentHandle;
            DskObjectId oidIn = descriptor.ObjectId;

            int rc;

            using (JadeParam path_param = new JadeParamString(path, Usage.NonUpdatableFunctionName))
            {
                using (_ = new Synchronizer(this))
                {
                    rc = NativeMethods.joobSendMsg(ref handle, ref oidIn, "_generateCSharpDynamicProps",
                         path_param.NativeParam, IntPtr.Zero);
                }

                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// The order matters: the process must be prepared before getExecInstances can read the
        /// execution-instance ids through _procHandle, and _initialized is set last, so Dispose
        /// signs off only a process whose constructor ran to the end. If any step throws, no agent
        /// reaches the caller and _initialized stays false.
        /// </summary>
        internal JomProcessAgent(JomNodeAgent node, ProcessAgentPool pool, string userName, string password, bool useIntegratedSecurity)
        {
            _nodeAgent = node;
            _pool = pool;

            _userName = userName;
            _password = password;
            _useIntegratedSecurity = useIntegratedSecurity;

            // Takes the next process number from the node agent; it is kept in the readonly
            // ProcessId and shown in the debugger display.
            ProcessId = node.NextProcessId;
            ProcessAgentPoolKey key = pool.PoolKey;
            // Schema and application come from the pool's key rather than from parameters, while
            // the credentials come from the caller.
            PrepareProcessAgent(key.Schema, key.Application, userName, password, useIntegratedSecurity);
            getExecInstances();

            // A default-constructed handle is passed to joobSetThreadContext once preparation and
            // the id reads are done; its result is checked like any other native call.
            DskHandle nullHandle = new DskHandle();
            int rc = NativeMethods.joobSetThreadContext(ref nullHandle);
            ExceptionHelper.CheckJomResult(rc, this);

            _initialized = true;
        }

        /// <summary>
        /// Maps a subscriber's class id and instance id to the object that receives its events.
        /// NotificationMapper adds and removes entries, JadeNotificationHandler reads them from the
        /// native callback, and Close clears them. Being a ConcurrentDictionary, it can be read by
        /// the callback without taking the Synchronizer.
        /// </summary>
        readonly ConcurrentDictionary<NotificationKey, INotifiable> _notificationMap = new ConcurrentDictionary<NotificationKey, INotifiable>();

        /// <summary>
        /// Key for _notificationMap. As a struct of two fields it uses the default field-by-field
        /// equality and hash, so two keys built from the same class id and instance id match.
        /// </summary>
        [DebuggerDisplay("ClassId={ClassId}, InstanceId={InstanceId}")]
        struct NotificationKey
        {
            int ClassId;
            long InstanceId;

            /// <summary>
            /// The unsigned ids are cast to signed types; in the default unchecked context the bits
            /// are kept, so class id 0xFFFFFFFF becomes -1 and still matches any other key built
            /// from the same id.
            /// </summary>
            internal NotificationKey(uint classId, ulong instanceId)
            {
                ClassId = (int)classId;
                InstanceId = (long)instanceId;
            }
        }
        /// <summary>
        /// Prepares the native process again with the given schema, application and credentials,
        /// replacing _procHandle and _secHandle. The callback delegates made by the constructor are
        /// reused, and the cached execution-instance ids are not read again.
        /// </summary>
        internal void Rehydrate(string schema, string application, string userName, string password, bool integratedSecurity)
        {
            PrepareProcess(schema, application, userName, password, integratedSecurity);
        }

        /// <summary>
        /// Resolves T's class number and creates the object. Any failure, including a JoobException
        /// from deeper code, is wrapped in a new JoobException whose message names T.
        /// </summary>
        internal T CreateInstance<T>(ClassPersistence lifetime, params JadeParam[] parameters) where T : class, IJoobObject
        {
            Type type = typeof(T);
            try
            {
                ClassDesc descriptor = GetJoobClassInstance(type);
                return CreateObject<T>(descriptor.ClassNumber, lifetime, parameters);
            }
            catch (Exception e)
            {
                throw new JoobException(Resources.Joob_ProcAgentCannotCreateObject.FormatCurrentCulture(type), e);
            }
        }

        /// <summary>
        /// Creates a native object of the given class and returns its object id. The id starts with
        /// instance 0 and is passed by reference, and the native create writes the new instance
        /// into it. No parameters pass a null pointer, one is passed as it is, and two or more are
        /// wrapped in a JadeParamParamList.
        /// </summary>
        internal DskObjectId CreateInstance(uint classNumber, ClassPersistence lifetime, params JadeParam[] parameters)
        {
            JadeParam jp = null;
            bool isParamList = false;
            DskObjectId oid = new DskObjectId(classNumber, 0);
            try
            {
                // A null array is handled like an empty one: no parameter pointer is sent.
                if (parameters != null)
                {
                    switch (parameters.Length)
                    {
                        case 0:
                            break;

                        // A single parameter is used directly; the finally block below disposes jp
                        // in this case as well as in the list case, so a lone parameter passed
                        // here is disposed by this method.
                        case 1:
                            jp = parameters[0];
                            break;

                        default:
                            jp = new JadeParamParamList(parameters);
                            isParamList = true;
                            break;
                    }
                }

                using (_ = new Synchronizer(this))
                {
                    // lifetime selects the persistence requested for the new object; the return
                    // code is checked while the lock is still held.
                    int rc = NativeMethods.joobCreateObject(ref _procHandle, ref oid, lifetime,
                                 (jp == null ? IntPtr.Zero : jp.NativeParam), IntPtr.Zero);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                ((IDisposable)jp)?.Dispose();
            }
            return oid;
        }

        /// <summary>
        /// Creates the native object, then wraps the filled-in object id in a proxy of the type
        /// mapped from its class; failures in the create step propagate before any proxy is built.
        /// </summary>
        internal T CreateObject<T>(uint classNumber, ClassPersistence lifetime, params JadeParam[] parameters) where T : class, IJoobObject
        {
            DskObjectId oid = CreateInstance(classNumber, lifetime, parameters);
            return CreateObject<T>(oid);
        }

        /// <summary>
        /// Non-generic form: the proxy type is whatever the class id maps to, with IJoobObject as
        /// the requested type.
        /// </summary>
        internal IJoobObject CreateObject(DskObjectId oid)
        {
            return CreateObject<IJoobObject>(oid);
        }

        /// <summary>
        /// Builds the managed proxy for an object id: maps the class id to a .NET type, creates it
        /// through JoobObjectActivator, then sets Connection and ObjectId. A JoobException passes
        /// through unchanged; any other exception is wrapped, with a message that also names the
        /// type once it is known.
        /// </summary>
        internal T CreateObject<T>(DskObjectId oid) where T : class, IJoobObject
        {
            Type type = null;
            try
            {
                type = GetTypeFromObjectId(oid, typeof(T));
                // Set on the static for the length of activation, so constructors run during it
                // can read the connection; the finally block resets it to null on every path.
                JomNodeAgent.StaticConstructorDefaultConnectionValue = NodeAgent;
                T joobObject;
                // Taken when the mapped type is an open generic definition equal to T's
                // definition: if the class maps to G<> and T is G<X>, T itself is activated so the
                // type argument X is kept.
                if (type.ContainsGenericParameters
                    && typeof(T).IsGenericType
                    && type == (typeof(T)).GetGenericTypeDefinition())
                {
                    // Activated with ClassPersistence.UOiD, as in the other branch.
                    joobObject = JoobObjectActivator.CreateInstance(typeof(T), ClassPersistence.UOiD) as T;
                }
                else
                {
                    joobObject = JoobObjectActivator.CreateInstance(type, ClassPersistence.UOiD) as T;
                }
                // The cast through "as" gives null when the activated object is not a T; these
                // assignments then throw, and the outer catch wraps that exception.
                joobObject.Connection = NodeAgent;
                joobObject.ObjectId = (ObjectId)oid;
                return joobObject;
            }
            catch (JoobException)
            {
                // Do not downgrade our exceptions
                throw;
            }
            catch (Exception e)
            {
                // type is still null when GetTypeFromObjectId itself threw, so the message then
                // reports only the object id.
                if (type == null)
                {
                    throw new JoobException(Resources.Joob_ProcAgentTypeFromOid.FormatCurrentCulture(oid, e), e);
                }
                throw new JoobException(Resources.Joob_ProcAgentCannotCreateObjectFromOid.FormatCurrentCulture(type, oid, e), e);
            }
            finally
            {
                JomNodeAgent.StaticConstructorDefaultConnectionValue = null;
            }
        }

        /// <summary>
        /// Deletes the native object named by oid; the return code is checked after the lock is
        /// released.
        /// </summary>
        internal void DeleteInstance(DskObjectId oid)
        {
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobDeleteObject(ref _procHandle, ref oid, IntPtr.Zero, IntPtr.Zero);
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }

        /// <summary>
        /// Node agent that created this agent; Dispose sets it to null, after which this returns
        /// null.
        /// </summary>
        internal JomNodeAgent NodeAgent
        {
            get { return _nodeAgent; }
        }

        /// <summary>
        /// The native process handle filled by joobPrepareProcess. Many methods take it into a
        /// local and pass that local by reference to native calls.
        /// </summary>
        internal DskHandle ProcessAgentHandle
        {
            get { return _procHandle; }
        }

        /// <summary>
        /// Plain get and set of _allowProcessAgentSharing.
        /// </summary>
        internal bool ProcessAgentSharing
        {
            get { return _allowProcessAgentSharing; }
            set { _allowProcessAgentSharing = value; }
        }

        /// <summary>
        /// Counts users of the agent under the Synchronizer; Close returns the agent to its pool
        /// only while the count is zero.
        /// </summary>
        internal void IncrementRefCount()
        {
            using (_ = new Synchronizer(this))
            {
                ++_refCount;
            }
        }

        /// <summary>
        /// Decrements without a lower bound; Close compares for exactly zero, so more decrements
        /// than increments leave a negative count and Close then does nothing.
        /// </summary>
        internal void DecrementRefCount()
        {
            using (_ = new Synchronizer(this))
            {
                --_refCount;
            }
        }

        /// <summary>
        /// Returns the agent to its pool when it is not disposed and no references remain: it
        /// hibernates the native process, drops every notification subscription, aborts any managed
        /// transaction still open, and in the finally block calls ReleaseAgent even if one of those
        /// steps throws. With a non-zero reference count it does nothing.
        /// </summary>
        internal void Close()
        {
            using (_ = new Synchronizer(this))
            {
                // Adding zero through Interlocked reads __disposed atomically; once Dispose has
                // set it to 1, Close skips everything, including the pool release.
                if (Interlocked.Add(ref __disposed, 0) == 0)
                {
                    if (_refCount == 0)
                    {
                        try
                        {
                            // need to force a hibernation of the process to ensure that all still good AGSs are freed up.
                            NativeMethods.joobHibernateProcess(ref _procHandle, true, false);
                            // Cleared so that, once the agent is reused, JadeNotificationHandler
                            // finds no earlier subscriber and returns without raising events.
                            _notificationMap.Clear();

                            if (_transactionManager != null)
                            {
                                // The field is cleared before the abort, and
                                // NonSyncedAbortTransaction clears it as well, so
                                // IsTransactionActive reads false even if the abort throws.
                                _transactionManager = null;
                                NonSyncedAbortTransaction();
                            }
                        }
                        finally
                        {
                            // Runs even when hibernation or the abort threw; such an exception
                            // still propagates once the agent is released.
                            _pool.ReleaseAgent(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Native process handle, written by joobPrepareProcess in PrepareProcess and set to a null
        /// handle by Dispose.
        /// </summary>
        private DskHandle _procHandle;
        /// <summary>
        /// Second handle returned by joobPrepareProcess alongside the process handle.
        /// </summary>
        private DskHandle _secHandle;

        /// <summary>
        /// Execution-instance object ids, read once by getExecInstances in the constructor and
        /// exposed through the properties below.
        /// </summary>
        private DskObjectId _globalOid;
        private DskObjectId _appOid;
        private DskObjectId _rootschemaOid;
        DskObjectId _schemaOid;
        private DskObjectId _systemOid;
        private DskObjectId _nodeOid;
        private DskObjectId _processOid;
        private DskObjectId _sessionOid;

        /// <summary>
        /// Class number to .NET type map given by SetClassMap; GetJadeClassNumber iterates it, so
        /// SetClassMap must have been called before that method.
        /// </summary>
        private Dictionary<uint, Type> _classNumberMap;
        /// <summary>
        /// Credentials exactly as passed to the constructor; Rehydrate takes its own and does not
        /// update these fields.
        /// </summary>
        internal string _userName;
        internal string _password;
        internal bool _useIntegratedSecurity;

        /// <summary>
        /// Callbacks handed to joobPrepareProcess; holding them in fields keeps the delegates
        /// reachable for as long as the agent is.
        /// </summary>
        internal JadeExceptionCallbackDelegate ExceptionCallbackDelegate;
        internal JadeNotificationCallbackDelegate NotificationCallbackDelegate;
        internal InvokeGenericCallBackDelegate InvokeGenericCallBackViaSynchronizerDelegate;
        /// <summary>
        /// Overwritten by each JadeExceptionHandler call with the details of the latest native
        /// exception.
        /// </summary>
        internal JomExceptionInfo LastJadeException;


        /// <summary>
        /// This and the ids below are fixed once the constructor has run; Rehydrate does not
        /// re-read them.
        /// </summary>
        public DskObjectId SchemaOid
        {
            get { return _schemaOid; }
        }

        public DskObjectId AppOid
        {
            get { return _appOid; }
        }

        public DskObjectId SessionOid
        {
            get { return _sessionOid; }
        }

        public DskObjectId GlobalOid
        {
            get { return _globalOid; }
        }

        public DskObjectId SystemOid
        {
            get { return _systemOid; }
        }

        public DskObjectId NodeOid
        {
            get { return _nodeOid; }
        }

        public DskObjectId ProcessOid
        {
            get { return _processOid; }
        }

        /// <summary>
        /// Guarded by the Synchronizer in IncrementRefCount, DecrementRefCount and Close.
        /// </summary>
        private int _refCount;

        /// <summary>
        /// Non-null from the first BeginTransaction until the commit, abort, Close or Dispose that
        /// clears it; nested BeginTransaction calls share it.
        /// </summary>
        private JoobTransactionManager _transactionManager;

        /// <summary>
        /// Reads the "instances" property of T's class object as an object id and returns it as a
        /// TCol proxy. CheckJomResult and GetJoobObject run while the lock is held; building the
        /// proxy may take the Synchronizer again for a DynaDictionary, which works because the
        /// owning thread is let back in.
        /// </summary>
        internal TCol AllInstances<TCol, T>()
            where TCol : class, ICollection<T>, IJoobObject
            where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));
            using (JadeParamObjectId objId_param = new JadeParamObjectId(Usage.UpdatableOutputParameter))
            using (JadeParamCString param = new JadeParamCString("instances"))
            {
                DskObjectId oid = descriptor.ObjectId;
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobGetProperty(ref _procHandle, ref oid, ((JadeParam)param).NativeParam, ((JadeParam)objId_param).NativeParam);
                    ExceptionHelper.CheckJomResult(rc, this);
                    return GetJoobObject<TCol>(objId_param.Value);
                }
            }
        }

        /// <summary>
        /// Reads "instances" from the object named by objId instead of the class object. The
        /// descriptor lookup still throws JoobException when T has no class definition, before any
        /// native call is made.
        /// </summary>
        internal TCol AllInstances<TCol, T>(DskObjectId objId)
            where TCol : class, ICollection<T>, IJoobObject
            where T : class, IJoobObject
        {
            ClassDesc descriptor = GetJoobClassInstance(typeof(T));
            using (JadeParam objId_param = new JadeParamObjectId(Usage.UpdatableOutputParameter))
            using (JadeParam param = new JadeParamCString("instances"))
            {
                int rc;
                using (_ = new Synchronizer(this))
                {
                    rc = NativeMethods.joobGetProperty(ref _procHandle, ref objId, param.NativeParam, objId_param.NativeParam);
                }
                ExceptionHelper.CheckJomResult(rc, this);
                return GetJoobObject<TCol>(((JadeParamObjectId)objId_param).Value);
            }
        }

        internal IJoobObject GetJoobObject(DskObjectId oid)
        {
            return GetJoobObject<IJoobObject>(oid);
        }

        /// <summary>
        /// A null object id gives null instead of a proxy; otherwise CreateObject builds one, which
        /// can throw JoobException when the class cannot be mapped.
        /// </summary>
        internal T GetJoobObject<T>(DskObjectId oid) where T : class, IJoobObject
        {
            if (oid.IsNullObjectId())
                return null;
            return CreateObject<T>(oid);
        }

        /// <summary>
        /// Finds the class descriptor for a .NET type: first from the node agent's cache, then
        /// after asking the node to load metadata for the type. For a generic type with exactly one
        /// type argument it then walks the argument's base classes: for G&lt;Derived&gt; where
        /// Derived : Base, it tries G&lt;Base&gt;, then G of Base's base. JoobException is thrown
        /// when nothing matches.
        /// </summary>
        internal ClassDesc GetJoobClassInstance(Type type)
        {
            if (_nodeAgent.TryGetClassDefinition(type, out ClassDesc descriptor))
            {
                return descriptor;
            }
            else
            {
                _nodeAgent.GetMetadata(type);
                if (_nodeAgent.TryGetClassDefinition(type, out descriptor))
                {
                    return descriptor;
                }

                // Handle generic types
                if (type.IsGenericType)
                {
                    Type[] args = type.GetGenericArguments();
                    if (args.Length == 1)
                    {
                        Type definition = type.GetGenericTypeDefinition();
                        // The walk stops at object or at a type without a base type, so G<object>
                        // itself is never tried.
                        for (Type parameter = args[0].BaseType; parameter != null && parameter != typeof(object); parameter = parameter.BaseType)
                        {
                            Type genericType = definition.MakeGenericType(parameter);
                            if (_nodeAgent.TryGetClassDefinition(genericType, out descriptor))
                            {
                                return descriptor;
                            }
                            // type is replaced by each candidate, so when nothing matches the
                            // exception names the last generic tried rather than the original
                            // type.
                            type = genericType;
                        }
                    }
                }
            }
            throw new JoobException(Resources.Joob_ProcAgentClassFromType.FormatCurrentCulture(type));
        }

        /// <summary>
        /// Maps the object's class id to a class number; class 514 goes through the DynaDictionary
        /// path so the member type can be attached, and every other class is mapped by the node
        /// agent with type passed along.
        /// </summary>
        internal Type GetTypeFromObjectId(DskObjectId oid, Type type)
        {
            uint classNo = NativeMethods.joobMapClassIdToClassNo(oid.ClassId, isJadeUserClassOk: true);
            if (classNo == 514) // DynaDictionary class number
            {
                return GetDynaDictionaryTypeFromObjectId(oid, type);
            }
            return NodeAgent.GetTypeFromClassId(oid.ClassId, type, NodeAgent);
        }

        /// <summary>
        /// Maps a bare class id, with IJoobObject as the requested type.
        /// </summary>
        internal Type GetTypeFromClassId(uint classId)
        {
            return NodeAgent.GetTypeFromClassId(classId, typeof(IJoobObject), NodeAgent);
        }

        /// <summary>
        /// Resolves the dictionary's own type, then asks the native side for the member class. When
        /// that succeeds and the resolved type has exactly one generic argument, the definition is
        /// closed over the member's mapped type: D&lt;X&gt; with a member class mapping to Y
        /// becomes D&lt;Y&gt;. A non-zero code is not raised; the first resolved type is returned
        /// unchanged.
        /// </summary>
        internal Type GetDynaDictionaryTypeFromObjectId(DskObjectId oid, Type type)
        {
            Type instanceType = NodeAgent.GetTypeFromClassId(oid.ClassId, type, NodeAgent);
            uint valueClassNumber = 0;
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobGetDynaDictionaryMemberClass(ref _procHandle, ref oid, out valueClassNumber);
            }
            if (rc == 0)
            {
                Type[] typeArguments = instanceType.GetGenericArguments();
                if (typeArguments.Length == 1)
                {
                    Type valueType = NodeAgent.GetTypeFromClassId(valueClassNumber, type, NodeAgent);
                    Type definition = instanceType.GetGenericTypeDefinition();
                    instanceType = definition.MakeGenericType(valueType); ;
                }
            }
            return instanceType;
        }

        /// <summary>
        /// Reads the schema and class names for a class number into two StringBuilders of 25 * 1024
        /// + 256 = 25856 characters each, passing their capacities as limits. Code 1046 returns
        /// false with both names empty; other failures go to CheckJomResult before the names are
        /// read.
        /// </summary>
        internal bool TryGetSchemaAndClassNameFromClassNo(uint classNo, bool isJadeUserClassOk, out string schemaName, out string className, out bool isJadeUserClass)
        {
            schemaName = string.Empty;
            className = string.Empty;
            StringBuilder schemaNameSb = new StringBuilder(25 * 1024 + 256);
            StringBuilder classNameSb = new StringBuilder(25 * 1024 + 256);
            int rc;

            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobGetSchemaAndClassNameFromClassNo(ref _procHandle, classNo, isJadeUserClassOk, schemaNameSb, schemaNameSb.Capacity, classNameSb, classNameSb.Capacity, out isJadeUserClass);
            }

            switch (rc)
            {
                case 1046: // JDL_JOM_INVALID_CLASS_NO
                    return false;
            }

            ExceptionHelper.CheckJomResult(rc, this);
            schemaName = schemaNameSb.ToString();
            className = classNameSb.ToString();
            return true;
        }

        /// <summary>
        /// Asks the native side whether oid names a valid object; a failed call goes to
        /// CheckJomResult rather than returning false.
        /// </summary>
        internal bool IsValidObject(DskObjectId oid)
        {
            int rc;
            bool isValid;

            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobIsValidObject(ref _procHandle, ref oid, out isValid);
            }

            ExceptionHelper.CheckJomResult(rc, this);
            return isValid;
        }

        #region Notifications
        #region Private members

        /// <summary>
        /// The three callback delegates are created before PrepareProcess because it passes them to
        /// joobPrepareProcess; Rehydrate skips this step and reuses them.
        /// </summary>
        private void PrepareProcessAgent(string schema, string application, string userName, string password, bool integratedSecurity)
        {
            ExceptionCallbackDelegate = new JadeExceptionCallbackDelegate(JadeExceptionHandler);
            NotificationCallbackDelegate = new JadeNotificationCallbackDelegate(JadeNotificationHandler);
            InvokeGenericCallBackViaSynchronizerDelegate = new InvokeGenericCallBackDelegate(InvokeGenericCallBackViaSynchronizer);
            
            PrepareProcess(schema, application, userName, password, integratedSecurity);
        }

        /// <summary>
        /// Prepares the native process under the Synchronizer, writing _procHandle and _secHandle.
        /// The details lambda builds a dictionary with the schema and application names only when
        /// the code is not E_SUCCESS, so CheckJomResult gets that context on failure and null on
        /// success.
        /// </summary>
        private void PrepareProcess(string schema, string application, string userName, string password, bool integratedSecurity)
        {
            int rc;

            Func<int, IDictionary> details = (e) => 
            {
                return e != JdlError.E_SUCCESS
                ? new Dictionary<string, object> { { "SchemaName", schema }, { "ApplicationName", application }}
                : null;
            };

            // Guard the class variables when performing the prepare statement and var update.
            using (_ = new Synchronizer(this))
            {
                // The node's handle is passed by reference straight from the node agent's field,
                // so the native call works on that field itself.
                rc = NativeMethods.joobPrepareProcess(ref _nodeAgent.nodeHandle, out _procHandle, out _secHandle,
                             schema, application, userName, password, integratedSecurity,
                             9, 0,
                             ExceptionCallbackDelegate, NotificationCallbackDelegate, InvokeGenericCallBackViaSynchronizerDelegate);
            }
            ExceptionHelper.CheckJomResult(rc, this, details(rc));
        }

        /// <summary>
        /// Signs the native process off without taking the Synchronizer; Dispose calls it while
        /// already holding the lock. Code 1217 is turned into success when the node reports a
        /// broken network connection, so that case is not passed on as a failure.
        /// </summary>
        private void SignOff(bool disposing)
        {
            int rc = NativeMethods.joobSignOff(ref _procHandle, disposing);
            // Ignore network disconnection
            if (rc == 1217 && NodeAgent != null && NodeAgent.IsNetworkConnectionBroken)
            {
                rc = JdlError.E_SUCCESS;
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }

        /// <summary>
        /// Stores the caller's dictionary itself, so later changes made through that reference are
        /// seen by GetJadeClassNumber.
        /// </summary>
        internal void SetClassMap(Dictionary<uint, Type> classMap)
        {
            _classNumberMap = classMap;
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Starts a native transaction of type ReadOnly only when no managed transaction is open,
        /// then returns a new JoobTransaction over the shared manager. A nested call makes no
        /// native call and shares the same manager, whose OutstandingCount TransactionNestingLevel
        /// reports.
        /// </summary>
        internal IDbTransaction BeginTransaction()
        {
            using (_ = new Synchronizer(this))
            {
                if (_transactionManager == null)
                {
                    const JomTransactionType tt = JomTransactionType.ReadOnly;
                    int rc = NativeMethods.joobBeginTransaction(ref _procHandle, tt);
                    ExceptionHelper.CheckJomResult(rc, this);
                    _transactionManager = new JoobTransactionManager(this);
                }
                return new JoobTransaction(_transactionManager);
            }
        }

        /// <summary>
        /// Clears the manager and ends the native transaction under the lock; the manager is
        /// already null if the end call fails.
        /// </summary>
        internal void CommitManagedTransaction()
        {
            using (_ = new Synchronizer(this))
            // Every transaction needs an end transaction, even when transactions are nested.
            {
                _transactionManager = null;
                int rc = NativeMethods.joobEndTransaction(ref _procHandle, JomTransactionType.ReadOnly);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// The caller must already hold the Synchronizer: Close and Dispose call this inside their
        /// own lock, and AbortManagedTransaction takes it first. The manager is cleared before the
        /// abort, so a failing abort still leaves no managed transaction behind.
        /// </summary>
        private void NonSyncedAbortTransaction()
        {
            _transactionManager = null;
            int rc = NativeMethods.joobAbortTransaction(ref _procHandle, JomTransactionType.ReadOnly);
            ExceptionHelper.CheckJomResult(rc, this);
        }

        internal void AbortManagedTransaction()
        {
            using (_ = new Synchronizer(this))
            {
                NonSyncedAbortTransaction();
            }
        }

        /// <summary>
        /// False without a manager or when its status is not Active; otherwise the process object
        /// is asked "isInTransactionState". The field checks run outside the Synchronizer, and only
        /// the message send takes it.
        /// </summary>
        internal bool IsTransactionActive
        {
            get
            {
                // check the transaction manager so that we get accurate results when Abort() has been called.
                if (_transactionManager == null)
                {
                    return false;
                }
                if (_transactionManager.Status != TransactionStatus.Active)
                {
                    return false;
                }

                using (JadeParamBoolean inTransactionState = new JadeParamBoolean(Usage.UpdatableOutputParameter))
                {
                    SendMsgInternal(_processOid, "isInTransactionState", null, inTransactionState);
                    return inTransactionState.Value;
                }
            }
        }

        /// <summary>
        /// With no manager it falls back to the ambient System.Transactions transaction and gives
        /// false when there is none. With a manager, Aborted status gives true, Active asks the
        /// process whether it is still in transaction state and reports aborted when it is not, and
        /// any other status gives false.
        /// </summary>
        internal bool IsTransactionAborted
        {
            get
            {
                // check the transaction manager so that we get accurate results when Abort() has been called.
                if (_transactionManager == null)
                {
                    if (System.Transactions.Transaction.Current == null)
                    {
                        return false;
                    }
                    return System.Transactions.Transaction.Current.TransactionInformation.Status == TransactionStatus.Aborted;
                }
                if (_transactionManager.Status == TransactionStatus.Aborted)
                {
                    return true;
                }

                bool isAborted;
                if (_transactionManager.Status == TransactionStatus.Active)
                {
                    using (JadeParamBoolean inTransactionState = new JadeParamBoolean(Usage.UpdatableOutputParameter))
                    {
                        SendMsgInternal(_processOid, "isInTransactionState", null, inTransactionState);
                        isAborted = !inTransactionState.Value;
                    }
                }
                else
                {
                    return false;
                }
                return isAborted;
            }
        }

        /// <summary>
        /// Zero without a manager, otherwise the manager's OutstandingCount, read under the
        /// Synchronizer.
        /// </summary>
        internal int TransactionNestingLevel
        {
            get
            {
                using (_ = new Synchronizer(this))
                {
                    return _transactionManager == null ? 0 : _transactionManager.OutstandingCount;
                }
            }
        }

        /// <summary>
        /// Sends "getTransactionId64" to the process object and returns the 64-bit output value.
        /// </summary>
        internal Int64 GetTransactionId()
        {
            using (JadeParamInteger64 objId_param = new JadeParamInteger64(Usage.UpdatableOutputParameter))
            {
                SendMsgInternal(_processOid, "getTransactionId64", null, objId_param);
                return objId_param.Value;
            }
        }

        /// <summary>
        /// Paired with EndLoad; each makes one native call on the process handle and checks its own
        /// return code after the lock is released.
        /// </summary>
        internal void BeginLoad()
        {
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobBeginLoad(ref _procHandle);
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }

        internal void EndLoad()
        {
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobEndLoad(ref _procHandle);
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }

        /// <summary>
        /// Fills the caller's variables with the execution-instance ids from the native call.
        /// Although they are ref parameters, they are passed on as out, so their incoming values
        /// are ignored; the cached fields are not touched.
        /// </summary>
        internal void GetExecInstances(ref DskObjectId global, ref DskObjectId app, ref DskObjectId rootschema, ref DskObjectId schema, ref DskObjectId system, ref DskObjectId node, ref DskObjectId process, ref DskObjectId session)
        {
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobGetExecInstances(ref _procHandle, out global, out app, out rootschema, out schema, out system, out node, out process, out session);
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }

        /// <summary>
        /// Called by the constructor to fill the cached execution-instance fields, which the native
        /// call writes directly under the lock.
        /// </summary>
        private void getExecInstances()
        {
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobGetExecInstances(ref _procHandle, out _globalOid, out _appOid, out _rootschemaOid, out _schemaOid, out _systemOid, out _nodeOid, out _processOid, out _sessionOid);
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }

        /// <summary>
        /// Reads six native status flags as unsigned integers, each mapped to true when non-zero,
        /// plus the current method name through a string output parameter; all outputs are assigned
        /// after the return code is checked.
        /// </summary>
        internal void GetSystemStatus(out bool inTransactionState, out bool inTransientTransactionState, out bool inLoadState, out bool inLockState, out bool inExceptionState, out bool unicodeVersion, out string currentmethod)
        {
            uint uInTransactionState, uInTransientTransactionState, uInLoadState, uInLockState, uInExceptionState, uUnicodeVersion;
            using (JadeParamString method = new JadeParamString(String.Empty, Usage.UpdatableOutputParameter))
            {
                int rc;
                using (_ = new Synchronizer(this))
                {
                    rc = NativeMethods.joobGetSystemStatus(ref _procHandle, out uInTransactionState, out uInTransientTransactionState, out uInLoadState, out uInLockState, out uInExceptionState, out uUnicodeVersion, ((JadeParam)method).NativeParam);
                }
                ExceptionHelper.CheckJomResult(rc, this);
                inTransactionState = uInTransactionState != 0;
                inTransientTransactionState = uInTransientTransactionState != 0;
                inLoadState = uInLoadState != 0;
                inLockState = uInLockState != 0;
                inExceptionState = uInExceptionState != 0;
                unicodeVersion = uUnicodeVersion != 0;
                currentmethod = ((JadeParamCString)method).Value;
            }
        }

        #endregion

        #region Locks

        /// <summary>
        /// Locks the object and raises any failure through CheckJomResult; it differs from TryLock
        /// in passing 1 instead of 0 before the duration output and in checking the code.
        /// </summary>
        internal void Lock(DskObjectId oid, LockType type, LockDuration duration, TimeSpan waitTime)
        {
            // Converts the wait to whole milliseconds: above int.MaxValue clamps to int.MaxValue,
            // any negative wait gives -1, otherwise the fraction is cut off. For example 2.7 ms
            // becomes 2, TimeSpan.FromMinutes(-1) becomes -1 and TimeSpan.MaxValue becomes
            // int.MaxValue.
            int milliseconds = (waitTime.TotalMilliseconds > (double)int.MaxValue) ? int.MaxValue : waitTime.TotalMilliseconds < 0 ? -1 : (int)waitTime.TotalMilliseconds;
            uint actualDuration;
            using (_ = new Synchronizer(this))
            {
                int retval = NativeMethods.joobLockObject(ref _procHandle, ref oid, type, duration, milliseconds, 1, out actualDuration);
                ExceptionHelper.CheckJomResult(retval, this);
            }
        }

        /// <summary>
        /// Same clamping as Lock, but the code is not raised: the result is true only when the code
        /// is 0 and the native call reports a duration above zero, so both errors and a zero
        /// duration read as false.
        /// </summary>
        internal bool TryLock(DskObjectId oid, LockType type, LockDuration duration, TimeSpan waitTime)
        {
            int milliseconds = (waitTime.TotalMilliseconds > (double)int.MaxValue) ? int.MaxValue : waitTime.TotalMilliseconds < 0 ? -1 : (int)waitTime.TotalMilliseconds;
            uint actualDuration;
            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobLockObject(ref _procHandle, ref oid, type, duration, milliseconds, 0, out actualDuration);
            }
            return actualDuration > 0 && rc == 0;
        }

        /// <summary>
        /// Releases the lock on oid; the code is checked while the Synchronizer is still held.
        /// </summary>
        internal void Unlock(DskObjectId oid)
        {
            using (_ = new Synchronizer(this))
            {
                int retval = NativeMethods.joobUnlockObject(ref _procHandle, ref oid);
                ExceptionHelper.CheckJomResult(retval, this);
            }
        }

        /// <summary>
        /// lockedBy is built in a local that starts as the null object id and is passed by
        /// reference, then copied out after the code check.
        /// </summary>
        internal void GetLockStatus(DskObjectId oid, out LockType type, out LockDuration duration, out DskObjectId lockedBy)
        {
            DskObjectId lb = new DskObjectId(0, 0);
            using (_ = new Synchronizer(this))
            {
                int retval = NativeMethods.joobGetLockStatus(ref _procHandle, ref oid, out type, out duration, ref lb);
                ExceptionHelper.CheckJomResult(retval, this);
            }
            lockedBy = lb;
        }

        #endregion

        #region Exception Handling

        /// <summary>
        /// Reads the native exception parameter list by position: index 1 is the error code, 4 the
        /// resumable flag, 9 a kind character, and 0, 2, 5, 6, 7, 8, 10 and 11 fill further fields.
        /// For codes 1027 and 1081 with at least 18 entries, indexes 12 to 17 add lock duration,
        /// wait time, lock type and three object ids; otherwise those fields are 0,
        /// TimeSpan.MinValue and null ids. The wrapper is disposed at the end.
        /// </summary>
        private static JomExceptionInfo CreateJomExceptionInfo(IntPtr exceptionInfo, out bool resumable)
        {
            using (JadeParamParamList param = JadeParam.CreateJadeParam(exceptionInfo, true) as JadeParamParamList)
            {
                JomExceptionKind kind;
                // The kind character becomes a one-character string parsed as a JomExceptionKind
                // name or number; if parsing fails the kind is UnknownException.
                if (!Enum.TryParse<JomExceptionKind>(((param[9] as JadeParamCharacter).Value).ToString(), out kind))
                {
                    kind = JomExceptionKind.UnknownException;
                }
                resumable = (param[4] as JadeParamBoolean).Value;
                int errorCode = (param[1] as JadeParamInteger).Value;
                // object locked or record locked
                if (errorCode == 1027 || errorCode == 1081)
                {
                    // Eighteen entries means indexes 0 to 17 exist; a shorter list for these codes
                    // falls through to the general form below.
                    if (param.size() >= 18)
                    {
                        return new JomExceptionInfo((param[0] as JadeParamInteger).Value, errorCode,
                                         (param[2] as JadeParamJadeString).Value, (param[5] as JadeParamInteger).Value,
                                         (param[6] as JadeParamJadeString).Value, (ObjectId)(param[7] as JadeParamObjectId).Value,
                                         (param[8] as JadeParamJadeString).Value, kind,
                                         (param[10] as JadeParamInteger).Value, (param[11] as JadeParamInteger).Value,
                                         (LockDuration)(param[12] as JadeParamInteger).Value,
                                         Helpers.Long2TimeSpan((param[13] as JadeParamInteger).Value),
                                         (LockType)(param[14] as JadeParamInteger).Value,
                                         (ObjectId)(param[15] as JadeParamObjectId).Value,
                                         (ObjectId)(param[16] as JadeParamObjectId).Value,
                                         (ObjectId)(param[17] as JadeParamObjectId).Value,
                                         JoobJomException.GetMessageCause(errorCode),
                                         JoobJomException.GetMessageAction(errorCode),
                                         null);
                    }
                }
                // General form, used for every other code and for a lock code whose list is too
                // short.
                return new JomExceptionInfo((param[0] as JadeParamInteger).Value, errorCode,
                                 (param[2] as JadeParamJadeString).Value, (param[5] as JadeParamInteger).Value,
                                 (param[6] as JadeParamJadeString).Value, (ObjectId)(param[7] as JadeParamObjectId).Value,
                                 (param[8] as JadeParamJadeString).Value, kind,
                                    (param[10] as JadeParamInteger).Value, (param[11] as JadeParamInteger).Value,
                                    0, TimeSpan.MinValue,
                                    0,
                                    ObjectId.NullId, ObjectId.NullId, ObjectId.NullId,
                                    JoobJomException.GetMessageCause(errorCode),
                                    JoobJomException.GetMessageAction(errorCode),
                                    null);
            }
        }

        /// <summary>
        /// Native exception callback: stores the exception in LastJadeException, and for code 1027
        /// offers it to the node's lock-exception handlers in order, returning the integer value of
        /// the first action that is not Unhandled. Without such an action it returns 1 for a
        /// non-resumable exception and 2 for a resumable one.
        /// </summary>
        internal int JadeExceptionHandler(IntPtr exceptionInfo)
        {
            bool resumable;
            LastJadeException = CreateJomExceptionInfo(exceptionInfo, out resumable);
            if (LastJadeException.ErrorCode == 1027)
            {
                // Prepate JoobObjectLockedException to pass in exception handlers, if any
                JoobObjectLockedException ex = JoobJomExceptionFactory.CreateException(LastJadeException.ErrorText, LastJadeException) as JoobObjectLockedException;

                // The handler list is fetched anew for each exception by invoking the node agent's
                // delegate.
                foreach (JoobObjectLockedExceptionHandler handler in _nodeAgent.GetCurrentLockExceptionHandlers.Invoke())
                {
                    JoobObjectLockedExceptionAction action = handler.Invoke(ex);
                    if (action != JoobObjectLockedExceptionAction.Unhandled)
                    {
                        return (int)action;
                    }
                }
            }
            if (!resumable)
            {
                return 1;
            }

            return 2;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Native notification callback: copies the NotificationInfoPassBack structure from the
        /// pointer, finds the subscriber by its class id and instance id, converts the user info by
        /// its format code and raises a system or a user event. An unregistered subscriber is
        /// ignored without error, and a format not listed leaves userInfo null.
        /// </summary>
        internal void JadeNotificationHandler(IntPtr notificationInfo)
        {
            NotificationInfoPassBack pback = (NotificationInfoPassBack)Marshal.PtrToStructure(notificationInfo, typeof(NotificationInfoPassBack));
            bool isSystemNotification = Convert.ToBoolean(pback.isSystemNote);
            int eventNo = pback.eventNo;
            DskObjectId target = pback.target;
            INotifiable notifiable;
            NotificationKey classAndInstanceId = new NotificationKey(pback.subscriber.ClassId, pback.subscriber.InstanceId);
            if (!_notificationMap.TryGetValue(classAndInstanceId, out notifiable))
            {
                return;
            }

            object userInfo = null;
            // Scalar formats travel in the userInfo value itself, numbers and strings through
            // userInfoPtr, objects through userInfoObjId, and binary forms as userInfoLength bytes
            // at userInfoPtr.
            switch ((PFormat)pback.userInfoType)
            {
                case PFormat.P_BOOLEAN:
                    userInfo = Convert.ToBoolean(pback.userInfo);
                    break;
                case PFormat.P_BYTE:
                    userInfo = Convert.ToByte(pback.userInfo);
                    break;
                case PFormat.P_CHARACTER:
                    userInfo = Convert.ToChar(pback.userInfo);
                    break;
                case PFormat.P_DATE:
                    userInfo = Helpers.Long2DateTime(pback.userInfo);
                    break;
                case PFormat.P_INTEGER:
                    userInfo = Convert.ToInt32(pback.userInfo);
                    break;
                case PFormat.P_INT64:
                    userInfo = Convert.ToInt64(pback.userInfo);
                    break;
                case PFormat.P_POINT:
                    userInfo = Helpers.Long2Point(pback.userInfo);
                    break;
                case PFormat.P_TIME:
                    userInfo = Helpers.Long2TimeSpan(pback.userInfo);
                    break;
                case PFormat.P_TIMESTAMP:
                    userInfo = Helpers.Long2DateTime(pback.userInfo);
                    break;
                case PFormat.P_TIMESTAMPINTERVAL:
                    userInfo = Helpers.Long2TimeSpan(pback.userInfo);
                    break;
                case PFormat.P_NUMBER:
                    // The number arrives as text and is parsed with the invariant culture, so
                    // "12.50" becomes 12.50m whatever the thread culture.
                    String s_numb = MarshalEx.PtrToString(pback.userInfoPtr);
                    userInfo = Convert.ToDecimal(s_numb, CultureInfo.InvariantCulture);
                    break;
                case PFormat.P_IUNKNOWN:
                    // Builds a proxy for the object id; this can throw JoobException when its
                    // class cannot be mapped.
                    userInfo = CreateObject(pback.userInfoObjId);
                    break;
                case PFormat.P_STRING:
                case PFormat.P_STRING_UTF8:
                case PFormat.P_CSTRING:
                    userInfo = MarshalEx.PtrToString(pback.userInfoPtr);
                    break;
                case PFormat.P_ANY:
                case PFormat.P_BINARY:
                case PFormat.P_ANY_CSTRING:
                    // Copies exactly userInfoLength bytes from native memory and deserializes them
                    // with SerializationUtil.
                    int userInfoLength = pback.userInfoLength;
                    var buffer = new byte[userInfoLength];
                    Marshal.Copy(pback.userInfoPtr, buffer, 0, userInfoLength);
                    userInfo = SerializationUtil.FromStream(buffer);
                    break;
            }
            // isSystemNote was converted to a bool, so any non-zero value selects the system
            // event.
            if (isSystemNotification)
            {
                notifiable.RaiseSystemNotificationEvent(eventNo, (ObjectId)target, userInfo);
            }
            else
            {
                notifiable.RaiseUserNotificationEvent(eventNo, (ObjectId)target, userInfo);
            }
        }

        /// <summary>
        /// Keeps one map entry per subscriber id: enabling adds only when the id is absent,
        /// disabling removes only when it is present, and the other two combinations do nothing. If
        /// two different objects with the same id enable, the first one stays registered.
        /// </summary>
        internal void NotificationMapper(bool enabled, INotifiable subscriber)
        {
            NotificationKey classAndInstanceId = new NotificationKey(subscriber.ObjectId.ClassId, subscriber.ObjectId.InstanceId);

            if (_notificationMap.TryGetValue(classAndInstanceId, out _))
            {
                if (!enabled)
                {
                    _notificationMap.TryRemove(classAndInstanceId, out _);
                }
            }
            else
            {
                if (enabled)
                {
                    _notificationMap.TryAdd(classAndInstanceId, subscriber);
                }
            }
        }

        /// <summary>
        /// Native generic callback routed through the Synchronizer; if the calling thread already
        /// holds it, the Synchronizer recognises the owner and lets it straight in.
        /// </summary>
        private int InvokeGenericCallBackViaSynchronizer(IntPtr jadeGenericCallBack, ref DskHandle pHandle, IntPtr pVoid)
        {
            using (_ = new Synchronizer(this))
            {
                return JomosNativeMethods.josInvokeGenericCallBack(jadeGenericCallBack, ref pHandle, pVoid);
            }
        }

        /// <summary>
        /// Sends a named message to oid with the same packing as CreateInstance: no parameters give
        /// a null pointer, one is passed directly, more are wrapped in a JadeParamParamList. Only a
        /// list built here is disposed; single parameters and returnParam stay owned by the caller.
        /// </summary>
        private void SendMsgInternal(DskObjectId oid, string msgName, JadeParam[] parameters, JadeParam returnParam)
        {
            JadeParam paramList = null;
            bool isParamList = false;
            try
            {
                if (parameters != null)
                {
                    switch (parameters.Length)
                    {
                        case 0:
                            break;

                        case 1:
                            paramList = parameters[0];
                            break;

                        default:
                            paramList = new JadeParamParamList(parameters);
                            isParamList = true;
                            break;
                    }
                }
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobSendMsg(
                                 ref _procHandle,
                                 ref oid,
                                 msgName,
                                 (paramList == null ? IntPtr.Zero : paramList.NativeParam),
                                 (returnParam == null ? IntPtr.Zero : returnParam.NativeParam));
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                if (isParamList)
                {
                    paramList.Dispose();
                }
            }
        }

        #endregion

        #region SendMsgs

        /// <summary>
        /// Begins a native notification on target for eventNo with the subscriber's object id, then
        /// counts the registration on the subscriber. When the count becomes 1, the first
        /// registration for that subscriber, it is added to the map so callbacks can find it.
        /// </summary>
        internal void RegisterNotificationHandler(INotifiable subscriber, IJoobObject target, int eventNo)
        {
            using (JadeParamObjectId objId_param = new JadeParamObjectId((DskObjectId)subscriber.ObjectId))
            {
                DskObjectId oid = target.DiskObjectId();
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobBeginNotification(ref _procHandle, ((JadeParam)objId_param).NativeParam,
                                 IntPtr.Zero, ref oid, eventNo, NotificationResponseType.CALLCALLBACKSTRAIGHTAWAY,
                                 NotificationSubscriberType.GENERIC, 0);
                    ExceptionHelper.CheckJomResult(rc, this);
                    // Counting happens after the code check, inside the lock, so if CheckJomResult
                    // throws the subscriber's count and map entry are unchanged.
                    if (subscriber.IncrementNotificationCount() == 1)
                    {
                        NotificationMapper(true, subscriber);
                    }
                }
            }
        }

        /// <summary>
        /// Class-wide form: the type must implement IJoobObject, else JoobInteropException is
        /// thrown before any native call. includeTransients selects Transient persistence,
        /// otherwise Persistent; counting and mapping work as in RegisterNotificationHandler.
        /// </summary>
        public void RegisterClassNotificationHandler(INotifiable subscriber, Type type, bool includeTransients, int eventNo)
        {
            if (!typeof(IJoobObject).IsAssignableFrom(type))
            {
                throw new JoobInteropException(Resources.Joob_ObjectNotDerivedFromJoobObject.FormatCurrentCulture(type));
            }
            ClassDesc joobType = GetJoobClassInstance(type);
            uint classNumber = joobType.ClassNumber;

            using (JadeParamObjectId objId_param = new JadeParamObjectId((DskObjectId)subscriber.ObjectId))
            {
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobBeginClassNotification(ref _procHandle, ((JadeParam)objId_param).NativeParam,
                                 IntPtr.Zero, classNumber, includeTransients ? ClassPersistence.Transient : ClassPersistence.Persistent, (uint)eventNo,
                                 NotificationResponseType.CALLCALLBACKSTRAIGHTAWAY, NotificationSubscriberType.GENERIC, 0);
                    ExceptionHelper.CheckJomResult(rc, this);
                    if (subscriber.IncrementNotificationCount() == 1)
                    {
                        NotificationMapper(true, subscriber);
                    }
                }
            }
        }

        /// <summary>
        /// Ends a class notification with the class number, persistence and event number used to
        /// register; the same type check comes first.
        /// </summary>
        public void UnregisterClassNotification(INotifiable subscriber, Type type, bool includeTransients, int eventNo)
        {
            if (!typeof(IJoobObject).IsAssignableFrom(type))
            {
                throw new JoobInteropException(Resources.Joob_ObjectNotDerivedFromJoobObject.FormatCurrentCulture(type));
            }
            ClassDesc joobType = GetJoobClassInstance(type);
            uint classNumber = joobType.ClassNumber;

            using (JadeParamObjectId objId_param = new JadeParamObjectId((DskObjectId)subscriber.ObjectId))
            {
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobEndClassNotification(ref _procHandle, classNumber,
                                 includeTransients ? ClassPersistence.Transient : ClassPersistence.Persistent, (uint)eventNo, ((JadeParam)objId_param).NativeParam, IntPtr.Zero, NotificationSubscriberType.GENERIC);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            // Runs after the native end call and outside the Synchronizer; when the count reaches
            // 0 the map entry is removed, so later callbacks for that subscriber are ignored.
            if (subscriber.DecrementNotificationCount() == 0)
            {
                NotificationMapper(false, subscriber);
            }
        }

        /// <summary>
        /// Ends the notification on target for eventNo; the count and map are handled as in
        /// UnregisterClassNotification.
        /// </summary>
        public void UnregisterNotificationHandler(INotifiable notifier, IJoobObject target, int eventNo)
        {
            DskObjectId oid = target.DiskObjectId();
            using (JadeParamObjectId objId_param = new JadeParamObjectId((DskObjectId)notifier.ObjectId))
            {
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobEndNotification(ref _procHandle, ref oid, eventNo, ((JadeParam)objId_param).NativeParam,
                                 IntPtr.Zero, NotificationSubscriberType.GENERIC);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            if (notifier.DecrementNotificationCount() == 0)
            {
                NotificationMapper(false, notifier);
            }
        }

        /// <summary>
        /// Raises eventNo from publisher; numbers below NotificationEventConstants.UserBase throw
        /// InvalidOperationException before any native call. notifyType selects the local, SDE or
        /// SDS native function, immediate is passed as 1 or 0, and the publisher's id fills both
        /// object positions. An unknown notifyType yields code 1002 for CheckJomResult.
        /// </summary>
        internal void Notify(NotifyType notifyType, IJoobObject publisher, uint eventNo, bool immediate, JadeParam userInfo)
        {
            if (eventNo < NotificationEventConstants.UserBase)
            {
                throw new InvalidOperationException("Minimum Event Number allowed is " + NotificationEventConstants.UserBase.ToString(CultureInfo.CurrentCulture));
            }
            int rc;
            DskObjectId oid = publisher.DiskObjectId();
            ushort immediately = (ushort)(immediate == true ? 1 : 0);
            // A null userInfo sends a null pointer, so the event carries no user value.
            IntPtr param = userInfo == null ? IntPtr.Zero : userInfo.NativeParam;
            using (_ = new Synchronizer(this))
            {
                switch (notifyType)
                {
                    case NotifyType.LocalNotifyType:
                        rc = NativeMethods.joobCauseEvent(
                            ref _procHandle, ref oid, eventNo, immediately, param, ref oid);
                        break;
                    case NotifyType.SdeNotifyType:
                        rc = NativeMethods.joobCauseSdeEvent(
                            ref _procHandle, ref oid, eventNo, immediately, param, ref oid);
                        break;
                    case NotifyType.SdsNotifyType:
                        rc = NativeMethods.joobCauseSdsEvent(
                            ref _procHandle, ref oid, eventNo, immediately, param, ref oid);
                        break;
                    default:
                        rc = 1002;
                        break;
                }
            }
            ExceptionHelper.CheckJomResult(rc, this);
        }
        #endregion
        #endregion

        #region SendMsgs

        #region Messaging Core Functionality

        /// <summary>
        /// Only reorders the arguments so the parameters can be given as a params list after
        /// returnParam.
        /// </summary>
        internal void SendMsg(IJoobObject joobObj, string msgName, JadeParam returnParam, params JadeParam[] parameters)
        {
            SendMsg(joobObj, msgName, parameters, returnParam);
        }

        /// <summary>
        /// Sends msgName to joobObj with the same packing and disposal as SendMsgInternal, then
        /// writes whatever the native call left in the object id back to joobObj.ObjectId.
        /// </summary>
        internal void SendMsg(IJoobObject joobObj, string msgName, JadeParam[] parameters, JadeParam returnParam)
        {
            using (new JadeParamString(msgName, Usage.NonUpdatableFunctionName))
            {
                JadeParam paramList = null;
                bool isParamList = false;
                try
                {
                    if (parameters != null)
                    {
                        switch (parameters.Length)
                        {
                            case 0:
                                break;

                            case 1:
                                paramList = parameters[0];
                                break;
                            default:
                                paramList = new JadeParamParamList(parameters);
                                isParamList = true;
                                break;
                        }
                    }

                    using (_ = new Synchronizer(this))
                    {
                        DskObjectId oid = joobObj.DiskObjectId();
                        int rc = NativeMethods.joobSendMsg(
                             ref _procHandle,
                             ref oid,
                             msgName,
                             (paramList == null ? IntPtr.Zero : paramList.NativeParam),
                             (returnParam == null ? IntPtr.Zero : returnParam.NativeParam));
                        ExceptionHelper.CheckJomResult(rc, this);

                        // Done after the code check, so if CheckJomResult throws, joobObj keeps
                        // its previous id.
                        joobObj.ObjectId = (ObjectId)oid;
                    }
                }
                finally
                {
                    if (isParamList)
                    {
                        paramList.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Reverse lookup in _classNumberMap: returns the key of the first entry whose value is
        /// type, in dictionary order, or 0 when none matches.
        /// </summary>
        internal uint GetJadeClassNumber(Type type)
        {
            uint classNumber = 0;
            foreach (KeyValuePair<uint, Type> pair in _classNumberMap)
            {
                if (pair.Value == type)
                {
                    classNumber = pair.Key;
                    break;
                }
            }
            return classNumber;
        }

        /// <summary>
        /// Reads a property by feature name into propValue, which the caller supplies and disposes;
        /// the name wrapper is disposed here.
        /// </summary>
        internal void GetProperty(string featureName, JadeParam propValue, ref DskObjectId oid)
        {
            using (JadeParam featureName_param = new JadeParamString(featureName, Usage.NonUpdatableFunctionName))
            {
                DskHandle handle = ProcessAgentHandle;
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobGetProperty(ref handle, ref oid, featureName_param.NativeParam, propValue.NativeParam);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
        }

        /// <summary>
        /// Sends "tryGetPropertyValue" to oid with the feature name and a boolean output; the value
        /// lands in propValue and the method returns the boolean the call wrote.
        /// </summary>
        internal bool TryGetProperty(string featureName, JadeParam propValue, ref DskObjectId oid)
        {
            using (JadeParam featureName_param = new JadeParamString(featureName, Usage.NonUpdatableFunctionName))
            using (JadeParam propSet_param = new JadeParamBoolean(Usage.UpdatableOutputParameter))
            {
                SendMsgInternal(oid, "tryGetPropertyValue", new JadeParam[] { featureName_param, propSet_param }, propValue);
                return ((JadeParamBoolean)propSet_param).Value;
            }
        }

        /// <summary>
        /// Writes propValue to the named property of oid; the caller keeps ownership of propValue.
        /// </summary>
        internal void SetProperty(string featureName, JadeParam propValue, ref DskObjectId oid)
        {
            using (JadeParam featureName_param = new JadeParamString(featureName, Usage.NonUpdatableFunctionName))
            {
                DskHandle handle = ProcessAgentHandle;
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.joobSetProperty(ref handle, ref oid, featureName_param.NativeParam, propValue.NativeParam);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
        }

        /// <summary>
        /// Returns the object id written by joobGetDynamicPropertyClustersForClass for the class
        /// number; the starting value with instance 0 is replaced by the out parameter.
        /// </summary>
        internal DskObjectId GetDynamicPropertyClustersForClass(uint classNumber)
        {
            DskObjectId oid = new DskObjectId(classNumber, 0);
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobGetDynamicPropertyClustersForClass(ref _procHandle, classNumber, out oid);
                ExceptionHelper.CheckJomResult(rc, this);
            }

            return oid;
        }

        /// <summary>
        /// Returns the object id that joobGetDynamicPropertyClustersForClass writes for the class
        /// number, after its code passes CheckJomResult.
        /// </summary>
        internal DskObjectId AddDynamicPropertyClusterToClass(uint classNumber)
        {
            DskObjectId oid = new DskObjectId(classNumber, 0);
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobGetDynamicPropertyClustersForClass(ref _procHandle, classNumber, out oid);
                ExceptionHelper.CheckJomResult(rc, this);
            }

            return oid;
        }

        /// <summary>
        /// Looks only in the node agent's cache; unlike GetJoobClassInstance it loads no metadata
        /// and does not throw when nothing is found.
        /// </summary>
        internal bool TryGetClassDefinition(Type type, out ClassDesc classDesc)
        {
            return NodeAgent.TryGetClassDefinition(type, out classDesc);
        }

        /// <summary>
        /// Sends "setObjectCachePriority" to the process object with the object and priority; no
        /// value comes back.
        /// </summary>
        public void SetObjectCachePriority(IJoobObject obj, int priority)
        {
            using (JadeParam objId_param = new JadeParamJadeObject(obj))
            using (JadeParam priority_param = new JadeParamInteger(priority))
            {
                SendMsgInternal(_processOid, "setObjectCachePriority", new JadeParam[] { objId_param, priority_param }, null);
            }
        }

        /// <summary>
        /// Sends "getObjectVolatility" to the process object and returns the integer the call
        /// writes.
        /// </summary>
        public int GetObjectVolatility(IJoobObject obj)
        {
            using (JadeParam objId_param = new JadeParamJadeObject(obj))
            using (JadeParam volatility_param = new JadeParamInteger(Usage.UpdatableOutputParameter))
            {
                SendMsgInternal(_processOid, "getObjectVolatility", new JadeParam[] { objId_param }, volatility_param);
                return ((JadeParamInteger)volatility_param).Value;
            }
        }

        /// <summary>
        /// Sends "changeObjectVolatility" with the object, the new volatility and the conditional
        /// flag.
        /// </summary>
        public void SetObjectVolatility(IJoobObject obj, int volatility, bool conditional)
        {
            using (JadeParam objId_param = new JadeParamJadeObject(obj))
            using (JadeParam volatility_param = new JadeParamInteger(volatility))
            using (JadeParam conditional_param = new JadeParamBoolean(conditional))
            {
                SendMsgInternal(_processOid, "changeObjectVolatility", new JadeParam[] { objId_param, volatility_param, conditional_param }, null);
            }
        }

        /// <summary>
        /// Sends "useUpdateLocks" to the process object with the option as a boolean parameter.
        /// </summary>
        public void UseUpdateLocks(bool option)
        {
            using (JadeParam updateLock_param = new JadeParamBoolean(option))
            {
                SendMsgInternal(_processOid, "useUpdateLocks", new JadeParam[] { updateLock_param }, null);
            }
        }

        /// <summary>
        /// Asks the native side to restart the session named by sessionOid; the returned flag is
        /// passed back after the code check.
        /// </summary>
        public bool RequestSessionRestart(ObjectId sessionOid)
        {
            bool restart;
            DskObjectId oid = (DskObjectId)sessionOid;

            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobRequestSessionRestart(ref _procHandle, ref oid, out restart);
            }

            ExceptionHelper.CheckJomResult(rc, this);
            return restart;
        }

        /// <summary>
        /// Fills nodeOid and nodeOsId for the session and returns the native success flag; all
        /// three come from the one native call.
        /// </summary>
        public bool RequestSessionDetails(ObjectId sessionOid, out ObjectId nodeOid, out int nodeOsId)
        {
            bool success;
            DskObjectId oid = (DskObjectId)sessionOid;

            DskObjectId nodeId;

            int rc;
            using (_ = new Synchronizer(this))
            {
                rc = NativeMethods.joobRequestSessionDetails(ref _procHandle, ref oid, out nodeId, out nodeOsId, out success);
            }

            ExceptionHelper.CheckJomResult(rc, this);
            nodeOid = (ObjectId)nodeId;
            return success;
        }

        /// <summary>
        /// Two agents are equal when both fields of their process handles match; a null argument
        /// gives false.
        /// </summary>
        public bool Equals(JomProcessAgent rhs)
        {
            if (rhs == null)
            {
                return false;
            }
            return this._procHandle.number == rhs._procHandle.number && this._procHandle.pInternals == rhs._procHandle.pInternals;
        }
        #endregion

        #region IDispose

        /// <summary>
        /// Stays 0 until Dispose wins the CompareExchange and sets it to 1; nothing sets it back to
        /// 0.
        /// </summary>
        private int __disposed = 0;

        /// <summary>
        /// Tears down once: the first caller to swap __disposed from 0 to 1 aborts any open managed
        /// transaction, signs off if the constructor finished, then drops the pool and node
        /// references and nulls the handle. Exceptions from the abort and the sign-off are
        /// swallowed, so neither Dispose nor the finalizer throws from those steps.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            using (_ = new Synchronizer(this))
            {
                if (Interlocked.CompareExchange(ref __disposed, 1, 0) == 0)
                {
                    try
                    {
                        if (_transactionManager != null)
                        {
                            try
                            {
                                _transactionManager = null;
                                NonSyncedAbortTransaction();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // An agent whose constructor threw never had _initialized set, so its
                        // finalizer makes no sign-off attempt.
                        if (_initialized)
                        {
                            SignOff(disposing);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Cleared even after a failure; NodeAgent returns null from here on.
                        _pool = null;
                        _nodeAgent = null;
                        _procHandle.SetNullDksHandle();
                    }
                }
            }
        }

        /// <summary>
        /// Disposes with disposing true and stops the finalizer from running the teardown again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, which reaches joobSignOff as its second argument.
        /// </summary>
        ~JomProcessAgent()
        {
            Dispose(false);
        }

        /// <summary>
        /// Taken from the node agent's NextProcessId in the constructor.
        /// </summary>
        public readonly int ProcessId;

        bool _allowProcessAgentSharing;
        JomNodeAgent _nodeAgent;
        ProcessAgentPool _pool;
        /// <summary>
        /// True only once the constructor has run to its end.
        /// </summary>
        readonly bool _initialized;

        #endregion

        #region Core Functionality

        /// <summary>
        /// Sends a method without arguments and with a boolean result. This and the other SendMsg*
        /// helpers pass the descriptor's _jomFeatureHandle by reference, so a handle the native
        /// side fills on one call is reused by the next, and they check the code inside the lock.
        /// </summary>
        internal bool SendMsgBoolean(MethodDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            bool b;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgBoolean(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, out b);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return b;
        }

        /// <summary>
        /// Same with one object-id argument.
        /// </summary>
        internal bool SendMsgBoolean(MethodDesc descriptor, DskObjectId oid, DskObjectId oidParam)
        {
            DskHandle handle = ProcessAgentHandle;
            bool b;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgBoolean(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, ref oidParam, out b);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return b;
        }

        /// <summary>
        /// Same with a 64-bit integer argument followed by an object-id argument.
        /// </summary>
        internal bool SendMsgBoolean(MethodDesc descriptor, DskObjectId oid, long longParam, DskObjectId oidParam)
        {
            DskHandle handle = ProcessAgentHandle;
            bool b;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgBoolean(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, longParam, ref oidParam, out b);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return b;
        }

        /// <summary>
        /// Method without arguments and without a result.
        /// </summary>
        internal void SendMsgVoid(MethodDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgVoid(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// One object-id argument, no result.
        /// </summary>
        internal void SendMsgVoid(MethodDesc descriptor, DskObjectId oid, DskObjectId oidParam)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgVoid(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, ref oidParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Integer and object-id arguments, no result.
        /// </summary>
        internal void SendMsgVoid(MethodDesc descriptor, DskObjectId oid, long longParam, DskObjectId oidParam)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgVoid(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, longParam, ref oidParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Returns the 64-bit result from inside the using block, so the lock is released after
        /// CheckJomResult.
        /// </summary>
        internal Int64 SendMsgLong(MethodDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            Int64 result;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgLong(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, out result);
                ExceptionHelper.CheckJomResult(rc, this);
                return result;
            }
        }

        /// <summary>
        /// One object-id argument; the result is returned after the lock is released.
        /// </summary>
        internal Int64 SendMsgLong(MethodDesc descriptor, DskObjectId oid, DskObjectId oidParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long result;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgLong(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, ref oidParam, out result);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return result;
        }

        /// <summary>
        /// Binary result through an output parameter: longParam is wrapped as a 64-bit integer
        /// parameter and sent through SendMsgInternal, and both parameters are disposed after the
        /// value is read.
        /// </summary>
        internal byte[] SendMsgBinary(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            using (JadeParamJadeBinary objId_param = new JadeParamJadeBinary(Usage.UpdatableOutputParameter))
            using (JadeParamInteger64 longParam_param = new JadeParamInteger64(longParam))
            {
                JadeParam[] args = new JadeParam[] { longParam_param };
                SendMsgInternal(descriptor, oid, objId_param, args);
                return objId_param.Value;
            }
        }

        /// <summary>
        /// Sends longParam and reads the result as an integral value of format P_BOOLEAN; any
        /// non-zero value is true.
        /// </summary>
        internal bool SendMsgBoolean(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long boolParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_BOOLEAN, longParam, out boolParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return boolParam != 0;
        }

        /// <summary>
        /// Keeps the low 8 bits of the integral result: 0x1FF becomes 0xFF.
        /// </summary>
        internal byte SendMsgByte(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long byteParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_BYTE, longParam, out byteParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (byte)(byteParam & 0xFF);
        }

        /// <summary>
        /// Keeps the low 16 bits: 0x10041 becomes 'A', which is 0x41.
        /// </summary>
        internal char SendMsgCharacter(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long charParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_CHARACTER, longParam, out charParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (char)(charParam & 0xFFFF);
        }

        /// <summary>
        /// The low 32 bits are read as an unsigned date value and converted with ToDateTime.
        /// </summary>
        internal DateTime SendMsgDate(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long dateParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_DATE, longParam, out dateParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return ((uint)dateParam).ToDateTime();
        }

        /// <summary>
        /// The decimal comes back as text in a 32-character builder whose capacity is passed as the
        /// limit, and is parsed with the invariant culture, so "123.45" becomes 123.45m regardless
        /// of the thread culture.
        /// </summary>
        internal decimal SendMsgDecimal(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            StringBuilder str = new StringBuilder(32);
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgDecimal(
                             ref handle, ref oid,
                             descriptor.MethodName, ref descriptor._jomFeatureHandle,
                             longParam, str.Capacity, 23, str);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return Convert.ToDecimal(str.ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Cast from the 64-bit result; in the default unchecked context only the low 32 bits
        /// remain, so 0x100000005 gives 5.
        /// </summary>
        internal Int32 SendMsgInteger32(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long int32Param;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_INTEGER, longParam, out int32Param);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (Int32)int32Param;
        }
        internal Int64 SendMsgInteger64(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long int64Param;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_INT64, longParam, out int64Param);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return int64Param;
        }

        /// <summary>
        /// Unpacks the 64-bit result into a Point with Helpers.Long2Point.
        /// </summary>
        internal Point SendMsgPoint(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long pointParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_POINT, longParam, out pointParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return Helpers.Long2Point(pointParam);
        }

        /// <summary>
        /// Real results use their own native entry point, which returns a double directly.
        /// </summary>
        internal double SendMsgReal(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            double dParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgReal(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, longParam, out dParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return dParam;
        }

        /// <summary>
        /// String result through a JadeString output parameter; longParam travels as a 64-bit
        /// integer argument, and both parameters are disposed after the value is read.
        /// </summary>
        internal string SendMsgString(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            using (JadeParamJadeString objId_param = new JadeParamJadeString(Usage.UpdatableOutputParameter))
            using (JadeParamInteger64 intParam_param = new JadeParamInteger64(longParam))
            {
                JadeParam[] args = new JadeParam[] { intParam_param };
                SendMsgInternal(descriptor, oid, objId_param, args);
                return objId_param.Value;
            }
        }

        /// <summary>
        /// UTF-8 variant with a JadeParamStringUtf8 output, built and disposed the same way.
        /// </summary>
        internal string SendMsgStringUtf8(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            using (JadeParamStringUtf8 objId_param = new JadeParamStringUtf8(Usage.UpdatableOutputParameter))
            using (JadeParamInteger64 intParam_param = new JadeParamInteger64(longParam))
            {
                JadeParam[] args = new JadeParam[] { intParam_param };
                SendMsgInternal(descriptor, oid, objId_param, args);
                return objId_param.Value;
            }
        }

        /// <summary>
        /// The result is whole milliseconds, narrowed to int: 3723004 gives 01:02:03.004.
        /// </summary>
        internal TimeSpan SendMsgTime(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long timeParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_TIME, longParam, out timeParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return new TimeSpan(0, 0, 0, 0, (int)timeParam);
        }

        /// <summary>
        /// Timestamp-interval result converted by Helpers.Long2TimeSpan.
        /// </summary>
        internal TimeSpan SendMsgTimeSpan(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long timeParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_TIMESTAMPINTERVAL, longParam, out timeParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return Helpers.Long2TimeSpan(timeParam);
        }

        /// <summary>
        /// Timestamp result converted by Helpers.Long2DateTime.
        /// </summary>
        internal DateTime SendMsgTimestamp(MethodDesc descriptor, DskObjectId oid, long longParam)
        {
            DskHandle handle = ProcessAgentHandle;
            long timestampParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgIntegral(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, PFormat.P_TIMESTAMP, longParam, out timestampParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return Helpers.Long2DateTime(timestampParam);
        }

        /// <summary>
        /// Object result as a proxy of type T, or null for a null object id; the proxy is built
        /// after the lock is released.
        /// </summary>
        internal T SendMsgObject<T>(MethodDesc descriptor, DskObjectId oid) where T : class, IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgObject(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, out objParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return GetJoobObject<T>(objParam);
        }

        /// <summary>
        /// Same, with one object-id argument.
        /// </summary>
        internal T SendMsgObject<T>(MethodDesc descriptor, DskObjectId oid, DskObjectId oidParam) where T : class, IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgObject(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, ref oidParam, out objParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return GetJoobObject<T>(objParam);
        }

        /// <summary>
        /// Same, with a 64-bit integer argument.
        /// </summary>
        internal T SendMsgObject<T>(MethodDesc descriptor, DskObjectId oid, long longParam) where T : class, IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objParam;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.SendMsgObject(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, longParam, out objParam);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return GetJoobObject<T>(objParam);
        }

        /// <summary>
        /// Fetches one batch of short object ids into a 528-byte unmanaged buffer. numberOfOids
        /// goes in as MethodDesc.MaxShortOidListEntries and comes back as the count written; more
        /// is passed in and out as a byte. Each DskShortObjectId is read at successive offsets of
        /// its marshalled size and widened to DskObjectId, and the buffer is freed in finally even
        /// on failure.
        /// </summary>
        internal DskObjectId[] SendMsgShortOidArray(MethodDesc descriptor, DskObjectId oid, IntPtr stateDskParam, ref bool more)
        {
            DskHandle handle = ProcessAgentHandle;
            UInt16 numberOfOids = (UInt16)MethodDesc.MaxShortOidListEntries;
            IntPtr shortObjIdsParam = Marshal.AllocHGlobal(528);
            // true becomes 1 and false 0; after the call any non-zero byte sets more to true.
            byte moreParam = (byte)(more == true ? 1 : 0);
            DskObjectId[] oids;
            try
            {
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgObject(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, stateDskParam, shortObjIdsParam, ref moreParam, ref numberOfOids);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
                more = moreParam != 0;
                // Sized from the count the native call returned, so an empty batch gives an empty
                // array.
                oids = new DskObjectId[numberOfOids];
                IntPtr ptr = shortObjIdsParam;
                for (int i = 0; i < oids.Length; i++)
                {
                    DskShortObjectId oidShort = (DskShortObjectId)Marshal.PtrToStructure(ptr, typeof(DskShortObjectId));
                    oids[i] = (DskObjectId)oidShort;
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(DskShortObjectId)));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(shortObjIdsParam);
            }
            return oids;
        }

        /// <summary>
        /// Looks up a dictionary entry by key: MakeKey packs the key values into an unmanaged
        /// buffer of 512 times MarshalEx's char size, which is 1024 bytes when that size is 2, and
        /// the key count and packed length go to the native call. The buffer is freed in finally,
        /// and the found id becomes a proxy or null.
        /// </summary>
        internal T GetAtKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskObjectId result = default;
            DskHandle handle = ProcessAgentHandle;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgGetAtKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, out result);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return GetJoobObject<T>(result);
        }

        /// <summary>
        /// Positions the given iterator at the key; the iterator's object id is taken before the
        /// buffer is allocated and passed by reference.
        /// </summary>
        internal void StartKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys, IJoobObject iterator) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            DskObjectId iteratorParam = iterator.DiskObjectId();
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgStartKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, ref iteratorParam);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Same positioning call without an iterator argument.
        /// </summary>
        internal void StartKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgStartKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Stores value under the key; value's object id is read before the buffer is allocated.
        /// </summary>
        internal void PutAtKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys, T value) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objValue = value.DiskObjectId();
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgPutAtKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, ref objValue);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Returns whether the dictionary includes the key, as written by SendMsgIncludesKey.
        /// </summary>
        internal bool ContainsKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            bool result = false;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgIncludesKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, out result);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return result;
        }

        /// <summary>
        /// Removes the entry for the key whose value is valueOid.
        /// </summary>
        internal void RemoveKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys, DskObjectId valueOid) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgRemoveKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, ref valueOid);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Like PutAtKey, but also returns the flag the native call writes.
        /// </summary>
        internal bool TryPutAtKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys, T value) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            bool result = false;
            DskObjectId objValue = value.DiskObjectId();
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgTryPutAtKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count,
                                 buffer, packedLength, ref objValue, out result);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return result;
        }

        /// <summary>
        /// Removes the key and value pair and returns the flag the native call writes.
        /// </summary>
        internal bool TryRemoveKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys, DskObjectId valueOid) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            bool result = false;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgTryRemoveKeyEntry(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, ref valueOid, out result);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return result;
        }

        /// <summary>
        /// Removes by key alone and returns the removed object as a proxy, or null for a null id.
        /// </summary>
        internal T TryRemoveKey<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey keys) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskObjectId result;
            DskHandle handle = ProcessAgentHandle;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                int packedLength = MakeKey(buffer, keys);
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgTryRemoveKey(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, keys.Keys.Count, buffer, packedLength, out result);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return GetJoobObject<T>(result);
        }

        /// <summary>
        /// Has the native side write the current keys into the buffer, whose size goes in by
        /// reference with the key count, then UnpackKeys stores each value back into key through
        /// AssignKey in descriptor order.
        /// </summary>
        internal void GetCurrentKeys<T>(MethodDesc descriptor, DskObjectId oid, IJoobDictionaryKey key) where T : class, IJoobObject
        {
            const int keyBufferLength = 512;
            DskHandle handle = ProcessAgentHandle;
            int BufferSize = keyBufferLength * MarshalEx.SizeOf(typeof(char));
            IntPtr buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                using (_ = new Synchronizer(this))
                {
                    int rc = NativeMethods.SendMsgGetCurrentKeys(ref handle, ref oid, descriptor.MethodName, ref descriptor._jomFeatureHandle, key.Keys.Count, buffer, ref BufferSize);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
                int unpackedLength = UnpackKeys(buffer, key);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }


        /// <summary>
        /// Packs each key value back to back in the unmanaged buffer, with a layout chosen by its
        /// descriptor, and returns the total byte count. The pointer moves on by each value's
        /// length, so the native side reads keys in the order of keyType.Keys. A type not matched
        /// by any branch writes nothing and advances by 0.
        /// </summary>
        private static int MakeKey(System.IntPtr buffer, IJoobDictionaryKey keyType)
        {
            int packedLength = 0;
            ReadOnlyCollection<object> keys = keyType.Keys;
            ReadOnlyCollection<IKeyDescriptor> descriptors = keyType.Descriptors;
            for (int idx = 0; idx < keys.Count; idx++)
            {
                object key = keys[idx];
                IKeyDescriptor descriptor = descriptors[idx];
                Type type = descriptor.Type;
                int length = 0;

                // Object keys are stored as short object ids; a null key writes the default short
                // id.
                if (typeof(IJoobObject).IsAssignableFrom(type))
                {
                    DskShortObjectId oid = default;
                    if (key != null)
                    {
                        oid = (DskShortObjectId)(DskObjectId)((IJoobObject)key).ObjectId;
                    }
                    Marshal.StructureToPtr(oid, buffer, false);
                    length = Marshal.SizeOf(typeof(DskShortObjectId));
                }
                else if (type == typeof(DskObjectId))
                {
                    // DskObjectId and ObjectId keys are stored as full object ids, with a null key
                    // written as the default id.
                    DskObjectId oid = default;
                    if (key != null)
                    {
                        oid = (DskObjectId)key;
                    }
                    Marshal.StructureToPtr(oid, buffer, false);
                    length = Marshal.SizeOf(typeof(DskObjectId));
                }
                else if (type == typeof(ObjectId))
                {
                    DskObjectId oid = default;
                    if (key != null)
                    {
                        oid = (DskObjectId)(ObjectId)key;
                    }
                    Marshal.StructureToPtr(oid, buffer, false);
                    length = Marshal.SizeOf(typeof(DskObjectId));
                }
                else if (type == typeof(string))
                {
                    // Trailing white space is removed before the length check, so "ab  " fits a
                    // column of 2; a longer string throws JoobLengthExceededException, and null is
                    // packed as an empty string.
                    int columnLength = descriptor.Length;
                    string str = (key == null) ? string.Empty : key.ToString().TrimEnd();
                    if (str.Length > columnLength)
                    {
                        throw new JoobLengthExceededException(String.Format(CultureInfo.CurrentCulture, "String key length exceeded (Length: {0} Maximum {1})", str.Length, columnLength));
                    }
                    if (descriptor.DBPrimitiveType == (int)PFormat.P_CSTRING_UTF8)
                    {
                        // UTF-8 layout: the character count at offset 0 and the byte count at
                        // offset 4, each 4 bytes, then the encoded bytes, in a block of 8 + 4 *
                        // columnLength bytes whatever the string length. For column 10, "héllo"
                        // writes 5 and 6 and takes 48 bytes.
                        Byte[] localBuffer = new Byte[8 + (columnLength * 4)];
                        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                        int bytesCount = encoding.GetBytes(str, 0, str.Length, localBuffer, 8);
                        BitConverter.GetBytes(str.Length).CopyTo(localBuffer, 0);
                        BitConverter.GetBytes(bytesCount).CopyTo(localBuffer, 4);
                        Marshal.Copy(localBuffer, 0, buffer, localBuffer.Length);
                        length = localBuffer.Length;
                    }
                    else
                    {
                        IntPtr p = IntPtr.Zero;
                        try
                        {
                            // ANSI layout: a fixed slot of columnLength + 1 bytes holding the
                            // string in the system ANSI code page.
                            Byte[] localBuffer = new Byte[columnLength + 1];
                            p = Marshal.StringToHGlobalAnsi(str);
                            // The allocation ends at the string's terminator, so the copy stops
                            // there; a shorter string leaves the rest of localBuffer zero.
                            int ansiLength = 0;
                            while (ansiLength < localBuffer.Length && Marshal.ReadByte(p, ansiLength++) != 0)
                            {
                            }
                            Marshal.Copy(p, localBuffer, 0, ansiLength);
                            // Every byte after the first zero is forced to zero, so nothing past
                            // the terminator reaches the key.
                            bool nullFlag = false;
                            for (var i = 0; i < localBuffer.Length; i++)
                            {
                                if (nullFlag)
                                {
                                    localBuffer[i] = 0;
                                }
                                else
                                {
                                    if (localBuffer[i] == 0)
                                    {
                                        nullFlag = true;
                                    }
                                }
                            }
                            // Exactly columnLength + 1 bytes are written: for column 5, "ab"
                            // becomes a, b and four zero bytes.
                            Marshal.Copy(localBuffer, 0, buffer, columnLength + 1);
                        }
                        finally
                        {
                            if (p != System.IntPtr.Zero)
                                Marshal.FreeHGlobal(p);
                        }
                        // The slot length is counted as columnLength + 1 units of MarshalEx's char
                        // size.
                        length = (columnLength + 1) * MarshalEx.SizeOf(typeof(char));
                    }
                }
                else if (type == typeof(int))
                {
                    // Scalar keys are unboxed with a direct cast, so the boxed value must be
                    // exactly that type; a boxed long under an int descriptor throws
                    // InvalidCastException.
                    Marshal.WriteInt32(buffer, (int)key);
                    length = Marshal.SizeOf(typeof(int));
                }
                else if (type == typeof(long))
                {
                    Marshal.WriteInt64(buffer, (long)key);
                    length = Marshal.SizeOf(typeof(long));
                }
                else if (type == typeof(double))
                {
                    MarshalEx.WriteDouble(buffer, (double)key);
                    length = Marshal.SizeOf(typeof(double));
                }
                else if (type == typeof(bool))
                {
                    MarshalEx.WriteBoolean(buffer, (bool)key);
                    length = MarshalEx.SizeOf(typeof(bool));
                }
                else if (type == typeof(byte))
                {
                    Marshal.WriteByte(buffer, (byte)key);
                    length = Marshal.SizeOf(typeof(byte));
                }

                else if (type == typeof(char))
                {
                    MarshalEx.WriteCharacter(buffer, (char)key);
                    length = MarshalEx.SizeOf(typeof(char));
                }
                else if (type == typeof(DateTime))
                {
                    // The descriptor's primitive type picks the date or timestamp layout; any
                    // other format writes nothing and advances by 0.
                    PFormat format = (PFormat)descriptor.DBPrimitiveType;
                    switch (format)
                    {
                        case PFormat.P_DATE:
                            {
                                DskDate desDate = (DskDate)(DateTime)key;
                                Marshal.StructureToPtr(desDate, buffer, false);
                                length = Marshal.SizeOf(typeof(DskDate));
                                break;
                            }
                        case PFormat.P_TIMESTAMP:
                            {
                                DskTimestamp desTime = (DskTimestamp)(DateTime)key;
                                Marshal.StructureToPtr(desTime, buffer, false);
                                length = Marshal.SizeOf(typeof(DskTimestamp));
                                break;
                            }
                    }
                }
                else if (type == typeof(TimeSpan))
                {
                    // Time keys use the DskTime layout and intervals the 64-bit value from
                    // Helpers.TimeSpan2Long; other formats write nothing.
                    PFormat format = (PFormat)descriptor.DBPrimitiveType;
                    switch (format)
                    {
                        case PFormat.P_TIME:
                            {
                                DskTime desTime = (DskTime)(TimeSpan)key;
                                Marshal.StructureToPtr(desTime, buffer, false);
                                length = Marshal.SizeOf(typeof(DskTime));
                                break;
                            }
                        case PFormat.P_TIMESTAMPINTERVAL:
                            {
                                long val = Helpers.TimeSpan2Long((TimeSpan)key);
                                Marshal.WriteInt64(buffer, val);
                                length = Marshal.SizeOf(typeof(long));
                                break;
                            }
                    }
                }
                else if (type == typeof(DateTimeOffset))
                {
                    DskTimestampOffset desTime = (DskTimestampOffset)(DateTimeOffset)key;
                    Marshal.StructureToPtr(desTime, buffer, false);
                    length = Marshal.SizeOf(typeof(DskTimestampOffset));
                }
                else if (type == typeof(Point))
                {
                    DskPoint desPoint;
                    desPoint = (DskPoint)(Point)key;
                    Marshal.StructureToPtr(desPoint, buffer, false);
                    length = Marshal.SizeOf(typeof(DskPoint));
                }
                else if (type == typeof(decimal))
                {
                    // MarshalEx.WriteDecimal writes with the descriptor's precision and scale and
                    // returns the byte count it used.
                    decimal val = (decimal)key;
                    length = MarshalEx.WriteDecimal(buffer, val, (ushort)descriptor.Precision,
                                 (ushort)descriptor.Scale);
                }
                else if (type == typeof(byte[]))
                {
                    // Binary layout: a 2-byte length in the machine's byte order, then the bytes
                    // padded with zeros to the column length. For column 4, {1, 2} takes 6 bytes:
                    // the length 2, then 1, 2, 0, 0. A longer array throws
                    // JoobLengthExceededException.
                    int columnLength = descriptor.Length;

                    Byte[] val = (Byte[])key;
                    if (val.Length > columnLength)
                    {
                        throw new JoobLengthExceededException(String.Format(CultureInfo.CurrentCulture, "Byte[] key length exceeded (Length: {0} Maximum {1})", val.Length, columnLength));
                    }

                    Byte[] localBuffer = new Byte[2 + columnLength];
                    BitConverter.GetBytes((Int16)val.Length).CopyTo(localBuffer, 0);
                    Array.Copy(val, 0, localBuffer, 2, val.Length);
                    Marshal.Copy(localBuffer, 0, buffer, localBuffer.Length);
                    length = localBuffer.Length;
                }
                // The pointer moves past this value, so the next key starts right after it.
                buffer = new IntPtr(buffer.ToInt64() + length);
                packedLength += length;
            }
            return packedLength;
        }

        /// <summary>
        /// Reverses MakeKey for the keys the native side wrote: reads each value in descriptor
        /// order, stores it through AssignKey and returns the number of bytes read.
        /// </summary>
        private int UnpackKeys(IntPtr buffer, IJoobDictionaryKey keyType)
        {
            int unpackedLength = 0;
            ReadOnlyCollection<object> keys = keyType.Keys;
            ReadOnlyCollection<IKeyDescriptor> descriptors = keyType.Descriptors;
            for (int idx = 0; idx < keys.Count; idx++)
            {
                IKeyDescriptor descriptor = descriptors[idx];
                Type type = descriptor.Type;
                int length = 0;

                if (typeof(IJoobObject).IsAssignableFrom(type))
                {
                    // A null short object id leaves that key unassigned; otherwise a proxy is
                    // built for the id.
                    DskShortObjectId oid = (DskShortObjectId)Marshal.PtrToStructure(buffer, typeof(DskShortObjectId));
                    if (!oid.IsNullObjectId())
                    {
                        keyType.AssignKey(idx, CreateObject((DskObjectId)oid));
                    }
                    length = Marshal.SizeOf(typeof(DskShortObjectId));
                }
                else if (type == typeof(DskObjectId))
                {
                    DskObjectId oid = (DskObjectId)Marshal.PtrToStructure(buffer, typeof(DskObjectId));
                    keyType.AssignKey(idx, (ObjectId)oid);
                    length = Marshal.SizeOf(typeof(DskObjectId));
                }
                else if (type == typeof(ObjectId))
                {
                    DskObjectId oid = (DskObjectId)Marshal.PtrToStructure(buffer, typeof(DskObjectId));
                    keyType.AssignKey(idx, (ObjectId)oid);
                    length = Marshal.SizeOf(typeof(DskObjectId));
                }
                else if (type == typeof(string))
                {
                    if (descriptor.DBPrimitiveType == (int)PFormat.P_CSTRING_UTF8)
                    {
                        // The byte count is read at offset 4 and both 4-byte header words are
                        // skipped before decoding; the step after this covers only the decoded
                        // bytes, so "héllo" moves on by 8 plus 6.
                        int bytesCount = Marshal.ReadInt32(buffer, 4);
                        buffer = new IntPtr(buffer.ToInt64() + 4);
                        unpackedLength += 4;
                        buffer = new IntPtr(buffer.ToInt64() + 4);
                        unpackedLength += 4;
                        Byte[] localBuffer = new Byte[bytesCount];
                        Marshal.Copy(buffer, localBuffer, 0, bytesCount);
                        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                        string retV = encoding.GetString(localBuffer);
                        keyType.AssignKey(idx, retV);
                        length = bytesCount;
                    }
                    else
                    {
                        // ANSI strings are read up to their terminator, and the step is the
                        // string's length plus one, in MarshalEx char units.
                        string value = MarshalEx.PtrToString(buffer);
                        keyType.AssignKey(idx, value);
                        length = (value.Length + 1) * MarshalEx.SizeOf(typeof(char));
                    }
                }
                else if (type == typeof(int))
                {
                    int value = Marshal.ReadInt32(buffer);
                    keyType.AssignKey(idx, value);
                    length = Marshal.SizeOf(typeof(int));
                }
                else if (type == typeof(long))
                {
                    long value = Marshal.ReadInt64(buffer);
                    keyType.AssignKey(idx, value);
                    length = Marshal.SizeOf(typeof(long));
                }
                else if (type == typeof(double))
                {
                    double value = MarshalEx.ReadDouble(buffer);
                    keyType.AssignKey(idx, value);
                    length = Marshal.SizeOf(typeof(double));
                }
                else if (type == typeof(bool))
                {
                    bool value = MarshalEx.ReadBoolean(buffer);
                    keyType.AssignKey(idx, value);
                    length = MarshalEx.SizeOf(typeof(bool));
                }
                else if (type == typeof(byte))
                {
                    byte value = Marshal.ReadByte(buffer);
                    keyType.AssignKey(idx, value);
                    length = Marshal.SizeOf(typeof(byte));
                }
                else if (type == typeof(char))
                {
                    char value = MarshalEx.ReadCharacter(buffer);
                    keyType.AssignKey(idx, value);
                    length = MarshalEx.SizeOf(typeof(char));
                }
                else if (type == typeof(DateTime))
                {
                    // DateTime and TimeSpan keys follow the descriptor format as in MakeKey; an
                    // unlisted format reads nothing and advances by 0.
                    PFormat format = (PFormat)descriptor.DBPrimitiveType;
                    switch (format)
                    {
                        case PFormat.P_DATE:
                            {
                                DskDate value = (DskDate)Marshal.PtrToStructure(buffer, typeof(DskDate));
                                keyType.AssignKey(idx, (DateTime)value);
                                length = Marshal.SizeOf(typeof(DskDate));
                                break;
                            }
                        case PFormat.P_TIMESTAMP:
                            {
                                DskTimestamp value = (DskTimestamp)Marshal.PtrToStructure(buffer, typeof(DskTimestamp));
                                keyType.AssignKey(idx, (DateTime)value);
                                length = Marshal.SizeOf(typeof(DskTimestamp));
                                break;
                            }
                    }
                }
                else if (type == typeof(TimeSpan))
                {
                    PFormat format = (PFormat)descriptor.DBPrimitiveType;
                    switch (format)
                    {
                        case PFormat.P_TIME:
                            {
                                DskTime value = (DskTime)Marshal.PtrToStructure(buffer, typeof(DskTime));
                                keyType.AssignKey(idx, (TimeSpan)value);
                                length = Marshal.SizeOf(typeof(DskTime));
                                break;
                            }
                        case PFormat.P_TIMESTAMPINTERVAL:
                            {
                                long value = Marshal.ReadInt64(buffer);
                                keyType.AssignKey(idx, Helpers.Long2TimeSpan(value));
                                length = Marshal.SizeOf(typeof(long));
                                break;
                            }
                    }
                }
                else if (type == typeof(DateTimeOffset))
                {
                    DskTimestampOffset value = (DskTimestampOffset)Marshal.PtrToStructure(buffer, typeof(DskTimestampOffset));
                    keyType.AssignKey(idx, (DateTimeOffset)value);
                    length = Marshal.SizeOf(typeof(DskTimestampOffset));
                }
                else if (type == typeof(Point))
                {
                    DskPoint value = (DskPoint)Marshal.PtrToStructure(buffer, typeof(DskPoint));
                    keyType.AssignKey(idx, (Point)value);
                    length = Marshal.SizeOf(typeof(DskPoint));
                }
                else if (type == typeof(decimal))
                {
                    UInt16 precision = (UInt16)descriptor.Precision;
                    // ReadDecimal reports through length how many bytes the value took.
                    decimal value = MarshalEx.ReadDecimal(buffer, precision, out length);
                    keyType.AssignKey(idx, value);
                }
                else if (type == typeof(byte[]))
                {
                    // The 2-byte length prefix is read and skipped, then that many bytes are
                    // copied; the prefix is added to the total on its own.
                    Int16 byteLength = Marshal.ReadInt16(buffer);
                    Byte[] value = new Byte[byteLength];
                    buffer = new IntPtr(buffer.ToInt64() + 2);
                    unpackedLength += 2;
                    Marshal.Copy(buffer, value, 0, byteLength);
                    keyType.AssignKey(idx, value);
                    length = byteLength;
                }

                buffer = new IntPtr(buffer.ToInt64() + length);
                unpackedLength += length;
            }
            return unpackedLength;
        }

        /// <summary>
        /// Entry point for messages described by a MethodDesc; it only forwards to SendMsgInternal.
        /// </summary>
        internal void SendMsg(MethodDesc descriptor, DskObjectId oid, JadeParam returnParam, JadeParam[] parameters)
        {
            SendMsgInternal(descriptor, oid, returnParam, parameters);
        }

        /// <summary>
        /// Like the name-based SendMsgInternal, but passes the method name with the descriptor's
        /// cached feature handle by reference and checks the code after the lock is released. Only
        /// a list built here is disposed.
        /// </summary>
        private void SendMsgInternal(MethodDesc descriptor, DskObjectId oid, JadeParam returnParam, JadeParam[] parameters)
        {
            DskHandle handle = ProcessAgentHandle;
            bool isParamList = false;
            JadeParam paramList = null;
            try
            {
                int rc;
                if (parameters != null)
                {
                    switch (parameters.Length)
                    {
                        case 0:
                            break;

                        case 1:
                            paramList = parameters[0];
                            break;

                        default:
                            paramList = new JadeParamParamList(parameters);
                            isParamList = true;
                            break;
                    }
                }
                using (_ = new Synchronizer(this))
                {
                    rc = NativeMethods.joobSendMsg(
                                 ref handle,
                                 ref oid,
                                 descriptor.MethodName, ref descriptor._jomFeatureHandle,
                                 (paramList == null ? IntPtr.Zero : paramList.NativeParam),
                                 (returnParam == null ? IntPtr.Zero : returnParam.NativeParam));
                }
                ExceptionHelper.CheckJomResult(rc, this);
            }
            finally
            {
                if (isParamList)
                {
                    paramList.Dispose();
                }
            }
        }

        /// <summary>
        /// Entry point for sending a method to a type number rather than to an object.
        /// </summary>
        internal void SendTypeMsg(uint typeNumber, MethodDesc descriptor, JadeParam returnParam, JadeParam[] parameters)
        {
            SendTypeMsgInternal(typeNumber, descriptor, returnParam, parameters);
        }

        /// <summary>
        /// Same packing and disposal as SendMsgInternal; the message goes to the type number, and
        /// no feature handle is passed.
        /// </summary>
        private void SendTypeMsgInternal(uint typeNumber, MethodDesc descriptor, JadeParam returnParam, JadeParam[] parameters)
        {
            DskHandle handle = ProcessAgentHandle;
            bool isParamList = false;
            JadeParam paramList = null;
            try
            {
                int rc;
                if (parameters != null)
                {
                    switch (parameters.Length)
                    {
                        case 0:
                            break;

                        case 1:
                            paramList = parameters[0];
                            break;

                        default:
                            paramList = new JadeParamParamList(parameters);
                            isParamList = true;
                            break;
                    }
                }
                using (_ = new Synchronizer(this))
                {
                    rc = NativeMethods.joobSendTypeMsg(
                                 ref handle, typeNumber,
                                 descriptor.MethodName,
                                 (paramList == null ? IntPtr.Zero : paramList.NativeParam),
                                 (returnParam == null ? IntPtr.Zero : returnParam.NativeParam));
                }
                ExceptionHelper.CheckJomResult(rc, this);
            }
            finally
            {
                if (isParamList)
                {
                    paramList.Dispose();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The native call allocates a block and reports its length; the bytes are copied into a
        /// managed array, and the block is handed back through joobGetPropertyBlockFree in finally,
        /// whose code is checked as well. All of it runs under the Synchronizer.
        /// </summary>
        internal byte[] GetPropertyBinary(PropertyDesc descriptor, DskObjectId oid)
        {
            IntPtr buffer = IntPtr.Zero;
            byte[] result;
            using (_ = new Synchronizer(this))
            {
                try
                {
                    DskHandle handle = ProcessAgentHandle;
                    uint length = 0;
                    int rc = NativeMethods.joobGetPropertyBlock(ref handle, ref oid, descriptor.ClassNumber, descriptor.PropertyNumber, PFormat.P_BINARY, ref buffer, ref length);
                    ExceptionHelper.CheckJomResult(rc, this);
                    result = new byte[length];
                    Marshal.Copy(buffer, result, 0, result.Length);
                }
                finally
                {
                    int rc = NativeMethods.joobGetPropertyBlockFree(buffer);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            return result;
        }

        /// <summary>
        /// Integral property reads pass the class, property and level numbers with the descriptor's
        /// cached FeatureHandle by reference; the handle is written back before the code check, and
        /// the 64-bit value is narrowed to the property type. Here any non-zero value is true.
        /// </summary>
        internal bool GetPropertyBoolean(PropertyDesc descriptor, DskObjectId oid)
        {
            long bPropValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_BOOLEAN, out bPropValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return bPropValue != 0;
        }

        /// <summary>
        /// The cast keeps the low 8 bits of the value.
        /// </summary>
        internal byte GetPropertyByte(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_BYTE, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (byte)propValue;
        }

        /// <summary>
        /// The cast keeps the low 16 bits of the value.
        /// </summary>
        internal char GetPropertyCharacter(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_CHARACTER, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (char)propValue;
        }

        /// <summary>
        /// The low 32 bits are taken as the native date value and converted through DskDate.
        /// </summary>
        internal DateTime GetPropertyDate(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_DATE, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (DateTime)new DskDate((uint)propValue);
        }

        /// <summary>
        /// The length argument carries precision in its high 16 bits and scale in its low 16:
        /// precision 12 and scale 2 give (12 &lt;&lt; 16) + 2 = 786434. The returned block is read
        /// as a .NET decimal structure and freed in finally.
        /// </summary>
        internal decimal GetPropertyDecimal(PropertyDesc descriptor, DskObjectId oid)
        {
            IntPtr buffer = IntPtr.Zero;
            decimal val;
            using (_ = new Synchronizer(this))
            {
                try
                {
                    DskHandle handle = ProcessAgentHandle;
                    uint length =
                        ((uint)descriptor.Precision << 16) +
                        (uint)descriptor.Scale;
                    int rc = NativeMethods.joobGetPropertyBlock(ref handle, ref oid,
                                 descriptor.ClassNumber, descriptor.PropertyNumber, PFormat.P_NUMBER, ref buffer, ref length);
                    ExceptionHelper.CheckJomResult(rc, this);
                    val = (decimal)(Marshal.PtrToStructure(buffer, typeof(decimal)));
                }
                finally
                {
                    int rc = NativeMethods.joobGetPropertyBlockFree(buffer);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            return val;
        }

        /// <summary>
        /// In the default unchecked context the cast keeps the low 32 bits.
        /// </summary>
        internal Int32 GetPropertyInteger32(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_INTEGER, out propValue);
                descriptor.FeatureHandle = fHandle;

                if (rc != JdlError.E_SUCCESS)
                {
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            return (Int32)propValue;
        }

        internal Int64 GetPropertyInteger64(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_INT64, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return propValue;
        }

        /// <summary>
        /// Returns the raw object id of a reference property without building a proxy.
        /// </summary>
        internal DskObjectId GetPropertyObjectId(PropertyDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objId;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobGetPropertyObject(ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, out objId);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return objId;
        }

        /// <summary>
        /// Unpacked with Helpers.Long2Point.
        /// </summary>
        internal Point GetPropertyPoint(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_POINT, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return Helpers.Long2Point(propValue);
        }

        /// <summary>
        /// Real properties come through their own native call as a double.
        /// </summary>
        internal double GetPropertyReal(PropertyDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            double propValue;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobGetPropertyReal(
                             ref handle, ref oid, descriptor.ClassNumber, descriptor.PropertyNumber, out propValue);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return propValue;
        }

        /// <summary>
        /// A descriptor Length of 0 reads the string as an allocated block of any size, freed in
        /// finally. Otherwise it is copied into a builder with two extra characters of capacity,
        /// and the limit passed is capacity minus two, so Length 30 gives capacity 32 and limit 30.
        /// </summary>
        internal string GetPropertyString(PropertyDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            if (descriptor.Length == 0)
            {
                IntPtr buffer = IntPtr.Zero;
                string result;
                uint length = 0;
                using (_ = new Synchronizer(this))
                {
                    try
                    {
                        int rc = NativeMethods.joobGetPropertyBlock(ref handle, ref oid,
                                     descriptor.ClassNumber, descriptor.PropertyNumber, PFormat.P_CSTRING,
                                     ref buffer, ref length);
                        ExceptionHelper.CheckJomResult(rc, this);
                        result = MarshalEx.PtrToString(buffer, (int)length);
                    }
                    finally
                    {
                        int rc = NativeMethods.joobGetPropertyBlockFree(buffer);
                        ExceptionHelper.CheckJomResult(rc, this);
                    }
                    return result;
                }
            }
            StringBuilder str = new StringBuilder((int)descriptor.Length + 2);
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobGetPropertyString(ref handle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, str, str.Capacity - 2);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return str.ToString();
        }

        /// <summary>
        /// Reads the property as a UTF-8 block, decodes it without a byte order mark, and frees the
        /// block in finally.
        /// </summary>
        internal string GetPropertyStringUtf8(PropertyDesc descriptor, DskObjectId oid)
        {
            IntPtr buffer = IntPtr.Zero;
            String result = null;
            using (_ = new Synchronizer(this))
            {
                try
                {
                    DskHandle handle = ProcessAgentHandle;
                    uint length = 0;
                    int rc = NativeMethods.joobGetPropertyBlock(ref handle, ref oid, descriptor.ClassNumber,
                                 descriptor.PropertyNumber, PFormat.P_CSTRING_UTF8, ref buffer, ref length);
                    ExceptionHelper.CheckJomResult(rc, this);
                    Byte[] byteArray = new Byte[length];
                    System.Runtime.InteropServices.Marshal.Copy(buffer, byteArray, 0, byteArray.Length);
                    System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
                    result = encoding.GetString(byteArray);
                }
                finally
                {
                    int rc = NativeMethods.joobGetPropertyBlockFree(buffer);
                    ExceptionHelper.CheckJomResult(rc, this);
                }
            }
            return result;
        }

        /// <summary>
        /// The value is whole milliseconds, narrowed to int: 3723004 gives 01:02:03.004.
        /// </summary>
        internal TimeSpan GetPropertyTime(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_TIME, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return new TimeSpan(0, 0, 0, 0, (int)propValue);
        }

        /// <summary>
        /// Converted by Helpers.Long2DateTime.
        /// </summary>
        internal DateTime GetPropertyTimestamp(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_TIMESTAMP, out propValue);
                descriptor.FeatureHandle = fHandle;
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return Helpers.Long2DateTime(propValue);
        }

        /// <summary>
        /// Here the code is checked before the handle is written back, so if CheckJomResult throws
        /// the cached handle is not updated.
        /// </summary>
        internal TimeSpan GetPropertyTimestampInterval(PropertyDesc descriptor, DskObjectId oid)
        {
            long propValue;
            using (_ = new Synchronizer(this))
            {
                IntPtr fHandle = descriptor.FeatureHandle;
                int rc = NativeMethods.joobGetPropertyIntegral(ref _procHandle, ref oid, descriptor.ClassNumber,
                             descriptor.PropertyNumber, (byte)descriptor.LevelNumber, ref fHandle, PFormat.P_TIMESTAMPINTERVAL, out propValue);
                ExceptionHelper.CheckJomResult(rc, this);
                descriptor.FeatureHandle = fHandle;
            }
            return Helpers.Long2TimeSpan(propValue);
        }

        /// <summary>
        /// Offset timestamps come as a DskTimestampOffset structure and are converted with its
        /// explicit cast.
        /// </summary>
        internal DateTimeOffset GetPropertyTimestampOffset(PropertyDesc descriptor, DskObjectId oid)
        {
            DskHandle handle = ProcessAgentHandle;
            DskTimestampOffset propValue;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobGetPropertyTimestampOffset(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             out propValue);
                ExceptionHelper.CheckJomResult(rc, this);
            }
            return (DateTimeOffset)propValue;

        }

        /// <summary>
        /// The array length is passed with the array; a null array throws NullReferenceException on
        /// b.Length, and the using block still releases the lock.
        /// </summary>
        internal void SetPropertyBinary(PropertyDesc descriptor, DskObjectId oid, Byte[] b)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyBinaryBlock(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             b.Length, b);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Sent as 1 for true and 0 for false.
        /// </summary>
        internal void SetPropertyBoolean(PropertyDesc descriptor, DskObjectId oid, bool b)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyBoolean(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             b == true ? 1 : 0);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Widened to UInt32 for the native call.
        /// </summary>
        internal void SetPropertyByte(PropertyDesc descriptor, DskObjectId oid, byte b)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyByte(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             (UInt32)b);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// The char is wrapped in a DskCharacter structure before the lock is taken.
        /// </summary>
        internal void SetPropertyCharacter(PropertyDesc descriptor, DskObjectId oid, Char c)
        {
            DskHandle handle = ProcessAgentHandle;
            DskCharacter val = default(DskCharacter);
            val.character = c;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyCharacter(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, val);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// A collection property is set by storing the collection's object id as the reference.
        /// </summary>
        internal void SetPropertyCollection<TCol, TItem>(PropertyDesc descriptor, DskObjectId oid, TCol r)
            where TCol : ICollection<TItem>, IJoobObject
            where TItem : IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objId = r.DiskObjectId();
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyObject(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             ref objId);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Converted to DskDate before the lock is taken.
        /// </summary>
        internal void SetPropertyDate(PropertyDesc descriptor, DskObjectId oid, DateTime dt)
        {
            DskHandle handle = ProcessAgentHandle;
            DskDate val = (DskDate)dt;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyDate(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             val);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// The decimal is passed by reference to the native call.
        /// </summary>
        internal void SetPropertyDecimal(PropertyDesc descriptor, DskObjectId oid, decimal d)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyDecimal(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, ref d);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        internal void SetPropertyInteger32(PropertyDesc descriptor, DskObjectId oid, Int32 i)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyInteger32(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, i);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        internal void SetPropertyInteger64(PropertyDesc descriptor, DskObjectId oid, Int64 i)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyInteger64(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, i);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// X and Y are sent as separate arguments.
        /// </summary>
        internal void SetPropertyPoint(PropertyDesc descriptor, DskObjectId oid, Point value)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyPoint(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             value.X, value.Y);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        internal void SetPropertyReal(PropertyDesc descriptor, DskObjectId oid, double value)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyReal(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             value);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// A null reference writes the null object id (0, 0), which clears the property.
        /// </summary>
        internal void SetPropertyReference<T>(PropertyDesc descriptor, DskObjectId oid, T r) where T : class, IJoobObject
        {
            DskHandle handle = ProcessAgentHandle;
            DskObjectId objId;
            if (r == null)
            {
                objId = new DskObjectId(0, 0);
            }
            else
            {
                objId = r.DiskObjectId();
            }
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyObject(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             ref objId);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// A null string is written as an empty string.
        /// </summary>
        internal void SetPropertyString(PropertyDesc descriptor, DskObjectId oid, String value)
        {
            DskHandle handle = ProcessAgentHandle;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyString(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, value ?? string.Empty);
                ExceptionHelper.CheckJomResult(rc, this);
            }

        }

        /// <summary>
        /// Null becomes empty; the native call gets the character count and the UTF-8 byte count
        /// with the bytes, without a byte order mark, so "héllo" sends 5, 6 and six bytes.
        /// </summary>
        internal void SetPropertyStringUtf8(PropertyDesc descriptor, DskObjectId oid, String value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            DskHandle handle = ProcessAgentHandle;
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(false);
            int characterWideLength = value.Length;
            byte[] mbBytes = encoding.GetBytes(value);
            int bytelength = mbBytes.Length;

            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyStringUtf8(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, characterWideLength, bytelength, mbBytes);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Converted to DskTime before the lock is taken.
        /// </summary>
        internal void SetPropertyTime(PropertyDesc descriptor, DskObjectId oid, TimeSpan t)
        {
            DskHandle handle = ProcessAgentHandle;
            DskTime val = (DskTime)t;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyTime(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, val);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Converted to DskTimestamp before the lock is taken.
        /// </summary>
        internal void SetPropertyTimestamp(PropertyDesc descriptor, DskObjectId oid, DateTime ts)
        {
            DskHandle handle = ProcessAgentHandle;
            DskTimestamp val = (DskTimestamp)ts;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyTimestamp(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, val);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// The interval structure's milliseconds field is filled from Helpers.TimeSpan2Long.
        /// </summary>
        internal void SetPropertyTimestampInterval(PropertyDesc descriptor, DskObjectId oid, TimeSpan ts)
        {
            DskHandle handle = ProcessAgentHandle;
            DskTimestampInterval val;
            val.milliseconds = Helpers.TimeSpan2Long(ts);
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyTimestampInterval(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber, val);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        /// <summary>
        /// Converted with the explicit DskTimestampOffset cast.
        /// </summary>
        internal void SetPropertyTimestampOffset(PropertyDesc descriptor, DskObjectId oid, DateTimeOffset tso)
        {
            DskHandle handle = ProcessAgentHandle;
            DskTimestampOffset val = (DskTimestampOffset)tso;
            using (_ = new Synchronizer(this))
            {
                int rc = NativeMethods.joobSetPropertyTimestampOffset(
                             ref handle, ref oid,
                             descriptor.ClassNumber, descriptor.PropertyNumber,
                             val);
                ExceptionHelper.CheckJomResult(rc, this);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Re-entrant spin lock around native calls. The first Synchronizer on a thread spins until
        /// it can set __activeInJom to 1 and records that thread in __thread; a nested one on the
        /// same thread sees itself as owner, marks _reentry and does nothing on Dispose, so only
        /// the outermost one releases. For example, AllInstances holds the lock while CreateObject
        /// may reach GetDynaDictionaryTypeFromObjectId, whose inner Synchronizer passes straight
        /// through.
        /// </summary>
        internal class Synchronizer : IDisposable
        {
            // Jom agent to synchronize
            private readonly JomProcessAgent _agent;
            /// <summary>
            /// True for a nested instance on the owning thread; such an instance neither took the
            /// lock nor releases it.
            /// </summary>
            private readonly bool _reentry;

            public Synchronizer(JomProcessAgent agent)
            {
                _reentry = false;
                _agent = agent;

                // Another thread's object never equals the current thread, so only the owning
                // thread skips the spin.
                if (_agent.__thread != null)
                {
                    Thread currentThread = Thread.CurrentThread;
                    if (_agent.__thread == currentThread)
                    {
                        _reentry = true;
                        return;
                    }
                }
                // Exchange returns the previous value, so the loop ends on the first swap that
                // finds 0; SpinWait backs off and starts yielding as the wait grows.
                SpinWait sw = default;
                while (Interlocked.Exchange(ref _agent.__activeInJom, 1) != 0)
                {
                    sw.SpinOnce();
                }

                // The owner is recorded only after the flag is won, so a waiting thread never
                // finds itself recorded as owner.
                _agent.__thread = Thread.CurrentThread;
            }

            /// <summary>
            /// Only a non-nested instance releases the lock.
            /// </summary>
            public void Dispose()
            {
                if (!_reentry)
                {
                    // The owner is cleared before the flag is freed; in the other order another
                    // thread could take the lock and set __thread, and this write would then erase
                    // its ownership.
                    _agent.__thread = null;
                    Interlocked.Exchange(ref _agent.__activeInJom, 0);
                }
                GC.SuppressFinalize(this);
            }
        }
    }
}
