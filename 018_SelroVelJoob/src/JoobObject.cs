/*
 * Wraps an object that lives in a backing store reached through a process agent. Each instance
 * holds the object's DskObjectId and connection and forwards property reads, property writes and
 * named method calls to the agent resolved through Context. Constructors create a backing instance
 * unless the lifetime is Existing, and a Persistent instance needs an active transaction. Typed
 * SendMsg and Notify overloads wrap arguments and results in JadeParam objects that are disposed
 * after each call. Serialization callbacks move _serializationStatus through its states; the
 * reference getters and setters read it to decide which references to follow, guided by
 * _includePaths, and which writes to skip or defer.
 */
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Internals.Utility;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Serialization;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Transactions;

namespace SelroVel.Joob
{

    [JomlType(JomlTypeKind.Class, "Object", typeof(object))]
    [JoobClass("Object", "RootSchema")]
    [DataContract(IsReference = true)]
    [MetadataType(typeof(JoobObjectMetadata))]
    public abstract partial class JoobObject : IDisposable, IJoobObject, IEquatable<JoobObject>, IDynamicMetaObjectProvider
    {
        /// <summary>
        /// Upper-cased, dot-separated property paths that decide which references
        /// GetPropertyReference follows while this object is serializing. When null, none are
        /// followed; otherwise a reference is followed when some path contains its name or starts
        /// with ALLMEMBERS. IncludedReferences and AddIncludeReferences add entries, and children
        /// receive the remainder after their own name through GetChildIncludePath.
        /// </summary>
        [ThreadStatic]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Collection<string> _includePaths;

        /// <summary>
        /// Phase of the serializer callbacks for this instance. Serializing goes from Inactive to
        /// Serializing and back to Inactive; deserializing goes to Deserializing and then to
        /// Deserialized, where it stays.
        /// </summary>
        internal enum SerializationStatus
        {
            Inactive,
            Serializing,
            Deserializing,
            Deserialized
        }

        /// <summary>
        /// Read by the reference getters and setters. GetPropertyReference also sets a child's
        /// status to Deserialized when this object is deserializing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SerializationStatus _serializationStatus = SerializationStatus.Inactive;

        /// <summary>
        /// Metadata for this root class, filled once by the static constructor. DeletePropertyValue
        /// takes its message from here.
        /// </summary>
        private static JoobObjectMetadata _metaModel;

        /// <summary>
        /// Holds checks that SetPropertyReference registers on a value that is still deserializing.
        /// OnDeserialized runs them once and then removes every handler.
        /// </summary>
        private event EventHandler<EventArgs> OnDeserializeCompleted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static ISerializationManager SerializationManager
        {
            get;
            set;
        }

        static JoobObject()
        {
	        // _metaModel populated in static constructor to avoid circular dependency.
            _metaModel = MetadataCache<JoobObjectMetadata>.GetData(null);
        }

        /// <summary>
        /// Runs before any data member is set. The status is set first so the property setters
        /// reached during deserialization see Deserializing and skip null writes. A new transient
        /// backing instance of the runtime class is created so those setters have an object to
        /// write into.
        /// </summary>
        [OnDeserializing]
        [SecuritySafeCritical]
        private void OnDeserializing(StreamingContext context)
        {
            _serializationStatus = SerializationStatus.Deserializing;
            _connection = Context.Connection;
            _dskobjectId = CreateDeserializedBackingStore(GetType());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Deferred checks run only after this object is fully populated. Every handler is then
            // unsubscribed, so the same checks do not run a second time.
            _serializationStatus = SerializationStatus.Deserialized;
            if (OnDeserializeCompleted != null)
            {
                OnDeserializeCompleted(this, EventArgs.Empty);
                // The invocation list is a snapshot array, so removing handlers inside the loop
                // does not disturb the iteration.
                foreach (EventHandler<EventArgs> handler in OnDeserializeCompleted.GetInvocationList().OfType<EventHandler<EventArgs>>())
                {
                    OnDeserializeCompleted -= handler;
                }
            }

            // Only objects whose serialized Identity was non-empty are interned. Transient objects
            // serialize an empty Identity and are skipped.
            if (!string.IsNullOrEmpty(_identity))
            {
                if (SerializationManager != null)
                {
                    SerializationManager.Intern(this);
                }
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // The object is registered with the manager before its members are written.
            _serializationStatus = SerializationStatus.Serializing;
            if (SerializationManager != null)
            {
                SerializationManager.Intern(this);
            }
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Once back to Inactive, later reference reads follow references without consulting
            // _includePaths.
            _serializationStatus = SerializationStatus.Inactive;
        }

        /// <summary>
        /// Serialized as a data member. The getter prefers the stored value, which only the private
        /// setter writes, and returns empty for transient objects. Otherwise it builds "{server
        /// guid}_objectid-edition" fresh on each read; for example, server guid G, an ObjectId
        /// printing as X and edition 3 give "{G}_X-3". Because Edition is fetched by message, each
        /// read of a persistent object's identity calls the agent.
        /// </summary>
        [DataMember]
        public string Identity
        {
            get
            {
                if (!string.IsNullOrEmpty(_identity))
                {
                    return _identity;
                }

                if (_dskobjectId.IsTransient)
                {
                    return string.Empty;
                }

                return "{" + _connection.ServerGuid.ToString() + "}_" + ObjectId.ToString() + "-" + this.Edition.ToString();
            }
            private set
            {
                _identity = value;
            }
        }

        [SecuritySafeCritical]
        internal JoobObject CloneSelf(ClassPersistence lifetime)
        {
            // Asks the backing object to clone itself and wraps the returned id. The Boolean
            // argument is true for every lifetime except Persistent. The result is null if
            // ProcessAgent.CreateObject returns something that is not a JoobObject.
            using (JadeParam hResult = new JadeParamObjectId(Usage.ResultValue))
            using (JadeParam keepOpenParam = new JadeParamBoolean(lifetime != ClassPersistence.Persistent))
            {
                SendMsg("cloneSelf", new JadeParam[] { keepOpenParam }, hResult);
                DskObjectId newOid = ((JadeParamObjectId)hResult).Value;
                return ProcessAgent.CreateObject(newOid) as JoobObject;
            }
        }

        /// <summary>
        /// Adds one include path, upper-cased so matching ignores case, and ignores null, empty or
        /// already present paths. It returns this so calls can be chained;
        /// IncludedReferences("Orders").IncludedReferences("orders") leaves one entry, ORDERS.
        /// </summary>
        internal JoobObject IncludedReferences(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                string pathText = path.ToUpperInvariant();
                if (_includePaths == null)
                {
                    _includePaths = new Collection<string>();
                    _includePaths.Add(pathText);
                }
                else
                {
                    if (!_includePaths.Contains(pathText))
                    {
                        _includePaths.Add(pathText);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Merges a set of paths into _includePaths with the same upper-casing and duplicate check.
        /// A null or empty collection leaves the field untouched, even when the field is null.
        /// </summary>
        internal JoobObject AddIncludeReferences(Collection<string> paths)
        {
            if (paths != null && paths.Count > 0)
            {
                if (_includePaths == null)
                {
                    _includePaths = new Collection<string>();
                }
                foreach (string path in paths)
                {
                    string pathText = path.ToUpperInvariant();
                    if (!_includePaths.Contains(pathText))
                    {
                        _includePaths.Add(pathText);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Leaves the id and the connection at their defaults; deserialization or the IJoobObject
        /// setters supply them.
        /// </summary>
        protected JoobObject()
        {
        }

        /// <summary>
        /// Creates a transient backing instance of the runtime type's class, with no constructor
        /// parameters, through the current context's agent.
        /// </summary>
        [SecurityCritical]
        private DskObjectId CreateDeserializedBackingStore(Type type)
        {
            var agent = Context.ProcessAgent;

            ClassDesc classDesc = agent.GetJoobClassInstance(type);
            return agent.CreateInstance(classDesc.ClassNumber, ClassPersistence.TransientPersistence, null);
        }

        /// <summary>
        /// Binds this wrapper to a newly created backing instance. For the Existing lifetime no
        /// instance is created, and the id and connection stay at their defaults.
        /// </summary>
        [SecuritySafeCritical]
        protected JoobObject(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        {
            if (lifetime != ClassPersistence.Existing)
            {
                var agent = this.ProcessAgent;
                // Persistent instances can only be created inside an active transaction. An
                // aborted transaction gives TransactionAbortedException, and any other inactive
                // state gives TransactionException; transient lifetimes skip this check.
                if (lifetime == ClassPersistence.Persistent && !agent.IsTransactionActive)
                {
                    if (agent.IsTransactionAborted)
                    {
                        throw new TransactionAbortedException();
                    }
                    throw new TransactionException("Attempted updated outside a transaction.");
                }

                uint classNo;
                // _connection is still unset here, so Context resolves through the lifetime
                // context, if one was set, or the remaining fallbacks of its getter.
                JoobConnection connection = this.Context.Connection;
                // The class number comes from the metadata when given; otherwise it comes from the
                // agent's lookup for the CLR type.
                if (metaClass != null)
                {
                    classNo = metaClass.GetClassNumber(connection);
                }
                else
                {
                    ClassDesc classDesc = agent.GetJoobClassInstance(type);
                    classNo = classDesc.ClassNumber;
                }

                _connection = connection;
                // The connection is stored before the instance is created.
                _dskobjectId = agent.CreateInstance(classNo, lifetime, null);
            }
        }

        /// <summary>
        /// Same as the three-argument constructor, but passes constructor parameters to
        /// CreateInstance. Each element must be a JadeParam, or the cast throws
        /// InvalidCastException. This conversion runs before the lifetime check, so it applies even
        /// for Existing; with no parameters, null is passed instead of an empty array.
        /// </summary>
        [SecuritySafeCritical]
        protected JoobObject(ClassPersistence lifetime, Type type, ClassMetadata metaClass, params object[] parameters)
        {
            JadeParam[] jadeParams = null;
            if (parameters.Length > 0)
            {
                jadeParams = new JadeParam[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    jadeParams[i] = (JadeParam)parameters[i];
                }
            }

            if (lifetime != ClassPersistence.Existing)
            {
                var agent = this.ProcessAgent;
                if (lifetime == ClassPersistence.Persistent && !agent.IsTransactionActive)
                {
                    if (agent.IsTransactionAborted)
                    {
                        throw new TransactionAbortedException();
                    }
                    throw new TransactionException("Attempted update outside a transaction.");
                }

                uint classNo;
                JoobConnection connection = this.Context.Connection;
                if (metaClass != null)
                {
                    classNo = metaClass.GetClassNumber(connection);
                }
                else
                {
                    ClassDesc classDesc = agent.GetJoobClassInstance(type);
                    classNo = classDesc.ClassNumber;
                }

                _connection = connection;
                _dskobjectId = agent.CreateInstance(classNo, lifetime, jadeParams);
            }
        }

        /// <summary>
        /// The public id is an explicit conversion of the stored DskObjectId, so it reflects Delete
        /// and Dispose nulling that id.
        /// </summary>
        public ObjectId ObjectId
        {
            get
            {
                return (ObjectId)_dskobjectId;
            }
        }

        /// <summary>
        /// Volatility is held by the context, not by the wrapper; the getter and SetVolatility both
        /// forward to it.
        /// </summary>
        public JoobObjectVolatility Volatility
        {
            get
            {
                return Context.GetObjectVolatility(this);
            }
        }

        public void SetVolatility(JoobObjectVolatility volatility, bool conditional)
        {
            Context.SetObjectVolatility(this, volatility, conditional);
        }

        /// <summary>
        /// Raw identifier used by every property and message call. Setting it rebinds the wrapper
        /// to another backing object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DskObjectId DiskObjectId
        {
            get
            {
                return _dskobjectId;
            }
            set
            {
                _dskobjectId = value;
            }
        }

        /// <summary>
        /// Explicit interface access to the id, converting between ObjectId and DskObjectId in both
        /// directions.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ObjectId IJoobObject.ObjectId
        {
            [SecurityCritical]
            get
            {
                return (ObjectId)_dskobjectId;
            }
            [SecurityCritical]
            set
            {
                _dskobjectId = (DskObjectId)value;
            }
        }

        /// <summary>
        /// Connection the object was created or loaded on. Equality and Identity both read it, and
        /// Context uses it to find a context when no lifetime context is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IJoobConnection _connection;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IJoobConnection IJoobObject.Connection
        {
            [SecurityCritical]
            get
            {
                return _connection;
            }
            [SecurityCritical]
            set
            {
                _connection = value;
            }
        }

        /// <summary>
        /// Identifier of the backing object. Delete and Dispose set it to the null id.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DskObjectId _dskobjectId;

        /// <summary>
        /// Identity as received during deserialization; when null or empty, Identity is computed
        /// instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _identity;

        /// <summary>
        /// Context that owns this wrapper's lifetime. It wins over every other lookup in Context,
        /// and Dispose deletes a transient backing object only when it is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SecurityCritical]
        private JoobContext _lifetimeContext;

        [SecurityCritical]
        internal void SetContext(JoobContext value)
        {
            _lifetimeContext = value;
        }

        /// <summary>
        /// Resolved on every access, in order: the lifetime context, the context registered for
        /// _connection, then the current context. If all are null, InvalidOperationException is
        /// thrown; every property and message helper passes through here.
        /// </summary>
        internal JoobContext Context
        {
            [SecuritySafeCritical]
            get
            {
                JoobContext context =
                    _lifetimeContext ??
                    JoobContext.ContextForConnection(_connection) ??
                    JoobContext.CurrentContext;

                if (context == null)
                {
                    throw new InvalidOperationException(Exceptions.Resources.Joob_ContextMissingContext);
                }

                return context;
            }
        }

        /// <summary>
        /// Agent of whichever context Context resolves, looked up again on each access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private JomProcessAgent ProcessAgent
        {
            [SecurityCritical]
            get
            {
                return Context.ProcessAgent;
            }
        }

        /// <summary>
        /// Maps the class id inside the object id to a class number through a native call on every
        /// read.
        /// </summary>
        internal uint ClassNumber
        {
            [SecuritySafeCritical]
            get
            {
                return NativeMethods.joobMapClassIdToClassNo(_dskobjectId.ClassId, true);
            }
        }

        /// <summary>
        /// Deletes through the context and then nulls the id, so a later Dispose finds the null id
        /// and skips its own delete.
        /// </summary>
        public void Delete()
        {
            this.Context.DeleteObject(this);
            _dskobjectId.SetNullObjectId();
        }

        /// <summary>
        /// Explicit disposal runs the shared logic with disposing true and then suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;
        /// <summary>
        /// The flag is set before any work, so a second call returns immediately even if the first
        /// one threw. A throw from DeleteObject also skips nulling the id.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                // If this method is invoked explicitly by the client then the instance should never be used
                // again so avoid double dispose by just returning early if _disposed is already true.  If this
                // method is inoked internally by the garbage collector then the Joob object may be disposed
                // prior to the c# object being collected.  The Joob object will be disposed again for a
                // second time by GC prior to the object being collectable which is fine.
                return;
            }

            _disposed = true;
            if (!_dskobjectId.IsNullObjectId())
            {
                // Only transient objects bound to a lifetime context are deleted here. Persistent
                // objects and unbound wrappers only lose their id, and their backing object is
                // left in place.
                if (_dskobjectId.IsTransient && this._lifetimeContext != null)
                {
                    // AMO-88 call DeleteObject method to handle transaction scenarios.
                    try
                    {
                        // If connection is not available do not try to delete the object.
                        if (this._lifetimeContext.Connection != null)
                        {
                            this._lifetimeContext.DeleteObject(this);
                        }
                    }
                    catch
                    {
                        // Only re-throw exceptions if this is an explicit call to dispose.
                        if (disposing)
                        {
                            throw;
                        }
                    }
                }

                // With the null id, ObjectId returns the null id from now on, and Delete or a
                // repeated cleanup finds nothing left to delete.
                _dskobjectId.SetNullObjectId();
            }

            if (disposing)
            {
                // Only an explicit dispose drops the connection reference; the path with disposing
                // false keeps it.
                _connection = null;
            }
        }

        /// <summary>
        /// Takes the result first and the parameters as params, then reorders them for the core
        /// SendMsg.
        /// </summary>
        internal void SendMsg(string msgName, JadeParam returnParam, params JadeParam[] parameters)
        {
            SendMsg(msgName, parameters, returnParam);
        }

        /// <summary>
        /// Each typed helper follows the same shape: create a result parameter of the matching
        /// JadeParam type, send the message, read Value, and dispose the parameter as the using
        /// block ends.
        /// </summary>
        internal byte[] SendMsgBinary(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamJadeBinary retVal = new JadeParamJadeBinary(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal byte[] SendMsgBinary(string methodName)
        {
            // The null literal binds to the params array itself, so the message goes out with a
            // null parameter array, not an array holding one null.
            return SendMsgBinary(methodName, null);
        }

        internal bool SendMsgBoolean(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamBoolean retVal = new JadeParamBoolean(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal bool SendMsgBoolean(string methodName)
        {
            return SendMsgBoolean(methodName, null);
        }

        internal byte SendMsgByte(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamByte retVal = new JadeParamByte(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal byte SendMsgByte(string methodName)
        {
            return SendMsgByte(methodName, null);
        }

        internal char SendMsgCharacter(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamCharacter retVal = new JadeParamCharacter(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal char SendMsgCharacter(string methodName)
        {
            return SendMsgCharacter(methodName, null);
        }

        /// <summary>
        /// The date, time, timestamp and interval helpers differ only in the JadeParam type that
        /// reads the result. Date and Timestamp both return DateTime; Time and TimestampInterval
        /// both return TimeSpan.
        /// </summary>
        internal DateTime SendMsgDate(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamDate retVal = new JadeParamDate(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal DateTime SendMsgDate(string methodName)
        {
            return SendMsgDate(methodName, null);
        }

        internal TimeSpan SendMsgTime(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamTime retVal = new JadeParamTime(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal TimeSpan SendMsgTime(string methodName)
        {
            return SendMsgTime(methodName, null);
        }

        internal DateTime SendMsgTimestamp(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamTimestamp retVal = new JadeParamTimestamp(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal DateTime SendMsgTimestamp(string methodName)
        {
            return SendMsgTimestamp(methodName, null);
        }

        internal TimeSpan SendMsgTimestampInterval(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamTimestampInterval retVal = new JadeParamTimestampInterval(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal TimeSpan SendMsgTimestampInterval(string methodName)
        {
            return SendMsgTimestampInterval(methodName, null);
        }

        internal decimal SendMsgDecimal(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamDecimal retVal = new JadeParamDecimal(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal decimal SendMsgDecimal(string methodName)
        {
            return SendMsgDecimal(methodName, null);
        }

        internal double SendMsgReal(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamReal retVal = new JadeParamReal(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal double SendMsgReal(string methodName)
        {
            return SendMsgReal(methodName, null);
        }

        /// <summary>
        /// Unlike most helpers, failures are sorted here. A JoobJomException passes through
        /// unchanged; any other exception becomes a JoobInteropException whose message names the
        /// method and which keeps the original as inner exception.
        /// </summary>
        internal int SendMsgInteger(string methodName, params JadeParam[] parameters)
        {
            try
            {
                using (JadeParamInteger retVal = new JadeParamInteger(Usage.ResultValue))
                {
                    SendMsg(methodName, parameters, retVal);
                    return retVal.Value;
                }
            }
            catch (JoobJomException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new JoobInteropException(StringExtensions.FormatCurrentCulture(Resources.Joob_JOMMethodCallFailed, methodName, ex.Message), ex);
            }
        }

        internal int SendMsgInteger(string methodName)
        {
            return SendMsgInteger(methodName, null);
        }

        internal long SendMsgInteger64(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamInteger64 retVal = new JadeParamInteger64(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal long SendMsgInteger64(string methodName)
        {
            return SendMsgInteger64(methodName, null);
        }

        /// <summary>
        /// Result of whatever type JadeParamAny reports, returned boxed as object.
        /// </summary>
        internal object SendMsgAny(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamAny retVal = new JadeParamAny(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal object SendMsgAny(string methodName)
        {
            return SendMsgAny(methodName, null);
        }

        internal byte[] SendMsgJadeBinary(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamJadeBinary retVal = new JadeParamJadeBinary(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal byte[] SendMsgJadeBinary(string methodName)
        {
            return SendMsgJadeBinary(methodName, null);
        }

        /// <summary>
        /// The two string helpers differ only in the result parameter: JadeParamJadeString here,
        /// JadeParamStringUtf8 below.
        /// </summary>
        internal string SendMsgString(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamJadeString retVal = new JadeParamJadeString(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal string SendMsgString(string methodName)
        {
            return SendMsgString(methodName, null);
        }

        internal string SendMsgStringUtf8(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamStringUtf8 retVal = new JadeParamStringUtf8(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal string SendMsgStringUtf8(string methodName)
        {
            return SendMsgStringUtf8(methodName, null);
        }

        /// <summary>
        /// Returns the raw identifier; SendMsgJadeObject and SendMsgObject wrap it instead.
        /// </summary>
        internal DskObjectId SendMsgObjectId(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamObjectId retVal = new JadeParamObjectId(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal DskObjectId SendMsgObjectId(string methodName)
        {
            return SendMsgObjectId(methodName, null);
        }

        /// <summary>
        /// A null object id in the result gives null; otherwise the context maps the id to a
        /// wrapper.
        /// </summary>
        internal JoobObject SendMsgJadeObject(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamObjectId retVal = new JadeParamObjectId(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);

                if (retVal.IsNullObjectId)
                {
                    return null;
                }
                else
                {
                    return Context.GetObject(retVal.Value);
                }
            }
        }

        /// <summary>
        /// Typed variant; the context's GetObject&lt;T&gt; does the typed lookup.
        /// </summary>
        internal T SendMsgObject<T>(string methodName, params JadeParam[] parameters) where T : JoobObject
        {
            using (JadeParamObjectId retVal = new JadeParamObjectId(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);

                if (retVal.IsNullObjectId)
                {
                    return null;
                }
                else
                {
                    return Context.GetObject<T>(retVal.Value);
                }
            }
        }

        /// <summary>
        /// The cast picks the params overload with a null array, matching the other parameterless
        /// helpers.
        /// </summary>
        internal JoobObject SendMsgJadeObject(string methodName)
        {
            return SendMsgJadeObject(methodName, (JadeParam[])null);
        }

        /// <summary>
        /// No result parameter is passed. Failures are sorted as in SendMsgInteger:
        /// JoobJomException passes through, and anything else becomes a JoobInteropException with
        /// the method name and the original message text.
        /// </summary>
        internal void SendMsgVoid(string methodName, params JadeParam[] parameters)
        {
            try
            {
                SendMsg(methodName, parameters, null);
            }
            catch (JoobJomException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new JoobInteropException(StringExtensions.FormatCurrentCulture(Resources.Joob_JOMMethodCallFailed, methodName, ex.Message));
            }
        }

        internal void SendMsgVoid(string methodName)
        {
            SendMsgVoid(methodName, (JadeParam[])null);
        }

        internal Point SendMsgPoint(string methodName, params JadeParam[] parameters)
        {
            using (JadeParamPoint retVal = new JadeParamPoint(Usage.ResultValue))
            {
                SendMsg(methodName, parameters, retVal);
                return retVal.Value;
            }
        }

        internal Point SendMsgPoint(string methodName)
        {
            return SendMsgPoint(methodName, null);
        }

        /// <summary>
        /// Every Notify overload ends here. The notification type is cast to the agent's enum and
        /// eventNo to uint, so in the default unchecked context an eventNo of -1 arrives as
        /// 4294967295. userInfo may be null.
        /// </summary>
        [SecuritySafeCritical]
        private void DoNotify(NotificationType notificationType, int eventNo, bool immediate, JadeParam userInfo)
        {
            this.Context.ProcessAgent.Notify((NotifyType)notificationType, this, (uint)eventNo, immediate, userInfo);
        }

        /// <summary>
        /// Overloads without a NotificationType send LocalNotifyType and otherwise defer to the
        /// matching typed overload.
        /// </summary>
        public void Notify(int eventNo, bool immediate, int userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, bool userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        [SecuritySafeCritical]
        public void Notify<T>(int eventNo, bool immediate, T userInfo) where T : class, new()
        {
            Notify<T>(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, string userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, char userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, DateTime userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, TimeSpan userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        internal void Notify(int eventNo, bool immediate, Point userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, JoobObject userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        public void Notify(int eventNo, bool immediate, decimal userInfo)
        {
            Notify(NotificationType.LocalNotifyType, eventNo, immediate, userInfo);
        }

        /// <summary>
        /// Each typed overload wraps userInfo in an Input parameter of the matching JadeParam type
        /// and disposes it after the notification is sent.
        /// </summary>
        public void Notify(NotificationType notificationType, int eventNo, bool immediate, int userInfo)
        {
            using (JadeParamInteger param = new JadeParamInteger(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        public void Notify(NotificationType notificationType, int eventNo, bool immediate, bool userInfo)
        {
            using (JadeParamBoolean param = new JadeParamBoolean(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        /// <summary>
        /// A JoobObject value is sent by its id. Any other class instance is serialized by
        /// SerializationUtil.ToStream and sent as binary.
        /// </summary>
        [SecuritySafeCritical]
        public void Notify<T>(NotificationType notificationType, int eventNo, bool immediate, T userInfo) where T : class, new()
        {
            if (typeof(JoobObject).IsInstanceOfType(userInfo))
            {
                // The as cast selects the JoobObject overload at compile time, so the object
                // travels as an object id.
                Notify(notificationType, eventNo, immediate, userInfo as JoobObject);
            }
            else
            {
                var stream = SerializationUtil.ToStream(userInfo);

                    using (JadeParamJadeBinary param = new JadeParamJadeBinary(stream, Usage.Input))
                    {
                        DoNotify(notificationType, eventNo, immediate, param);
                    }
            }
        }

        /// <summary>
        /// A null string sends no user info at all, rather than an empty string parameter.
        /// </summary>
        public void Notify(NotificationType notificationType, int eventNo, bool immediate, string userInfo)
        {
            if (userInfo != null)
            {
                using (JadeParamJadeString param = new JadeParamJadeString(userInfo, Usage.Input))
                {
                    DoNotify(notificationType, eventNo, immediate, param);
                }
            }
            else
            {
                DoNotify(notificationType, eventNo, immediate, null);
            }
        }

        public void Notify(NotificationType notificationType, int eventNo, bool immediate, char userInfo)
        {
            using (JadeParamCharacter param = new JadeParamCharacter(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        /// <summary>
        /// A DateTime is sent as a timestamp, not as a date.
        /// </summary>
        public void Notify(NotificationType notificationType, int eventNo, bool immediate, DateTime userInfo)
        {
            using (JadeParamTimestamp param = new JadeParamTimestamp(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        /// <summary>
        /// A TimeSpan is sent as a time value, not as a timestamp interval.
        /// </summary>
        public void Notify(NotificationType notificationType, int eventNo, bool immediate, TimeSpan userInfo)
        {
            using (JadeParamTime param = new JadeParamTime(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        internal void Notify(NotificationType notificationType, int eventNo, bool immediate, Point userInfo)
        {
            using (JadeParamPoint param = new JadeParamPoint(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        /// <summary>
        /// Sent by DiskObjectId; a null object sends no user info.
        /// </summary>
        public void Notify(NotificationType notificationType, int eventNo, bool immediate, JoobObject userInfo)
        {
            if (userInfo != null)
            {
                using (JadeParamObjectId param = new JadeParamObjectId(userInfo.DiskObjectId, Usage.Input))
                {
                    DoNotify(notificationType, eventNo, immediate, param);
                }
            }
            else
            {
                DoNotify(notificationType, eventNo, immediate, null);
            }
        }

        public void Notify(NotificationType notificationType, int eventNo, bool immediate, decimal userInfo)
        {
            using (JadeParamDecimal param = new JadeParamDecimal(userInfo, Usage.Input))
            {
                DoNotify(notificationType, eventNo, immediate, param);
            }
        }

        /// <summary>
        /// Untyped property read by name. The first character is lowered, so "Name" and "name" both
        /// read property "name", and a null or empty name throws ArgumentNullException. The value
        /// arrives in a JadeParamAny; a DskObjectId becomes a JoobObject wrapper through the
        /// context, and any other value is returned as is.
        /// </summary>
        [SecuritySafeCritical]
        public object GetPropertyValue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string convertedName = char.ToLowerInvariant(name[0]) + name.Substring(1);

            using (JadeParamAny param = new JadeParamAny(Usage.ResultValue))
            {
              // The agent takes the id by reference. Passing a local copy keeps any change it
              // makes away from _dskobjectId.
              var argOid = this.DiskObjectId;
                Context.ProcessAgent.GetProperty(convertedName, param, ref argOid);
                object value = param.Value;
                if (value is DskObjectId)
                {
                    return Context.GetObject<JoobObject>((DskObjectId)value);
                }

                return value;
            }
        }

        /// <summary>
        /// Typed read. A reference is wrapped only when T derives from JoobObject, and since T has
        /// no JoobObject constraint, GenericCaster is bound to T through reflection instead of
        /// calling Context.GetObject&lt;T&gt; directly. Other values are cast to T, and a boxed
        /// value unboxes only to its exact type. With T set to object, a reference comes back as
        /// the raw DskObjectId, unlike the untyped overload.
        /// </summary>
        [SecuritySafeCritical]
        public T GetPropertyValue<T>(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string convertedName = char.ToLowerInvariant(name[0]) + name.Substring(1);

            using (JadeParamAny param = new JadeParamAny(Usage.ResultValue))
            {
              var argOid = this.DiskObjectId;
                Context.ProcessAgent.GetProperty(convertedName, param, ref argOid);
                // Both conditions are needed; a reference read as a T that is not a JoobObject
                // falls through to the plain cast.
                if (param.Value is DskObjectId && typeof(JoobObject).IsAssignableFrom(typeof(T)))
                {
                    MethodInfo mi = GetType().GetMethod("GenericCaster", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(T));
                    return (T)mi.Invoke(this, new object[] { (DskObjectId)param.Value });
                }

                return (T)param.Value;
            }
        }

        /// <summary>
        /// Like GetPropertyValue, but a false from the agent gives null and false instead of a
        /// value. An empty name still throws.
        /// </summary>
        [SecuritySafeCritical]
        public bool TryGetPropertyValue(string name, out object value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string convertedName = char.ToLowerInvariant(name[0]) + name.Substring(1);
            bool ret;
            using (JadeParamAny param = new JadeParamAny(Usage.ResultValue))
            {

              var argOid = this.DiskObjectId;
              ret = Context.ProcessAgent.TryGetProperty(convertedName, param, ref argOid);

                if (!ret)
                {
                    value = null;
                }
                else if (param.Value is DskObjectId)
                {
                    value = Context.GetObject<JoobObject>((DskObjectId)param.Value);
                }
                else
                {
                    value = param.Value;
                }
            }

            return ret;
        }

        /// <summary>
        /// Typed form: a false from the agent gives default(T), and references are wrapped through
        /// GenericCaster only when T derives from JoobObject.
        /// </summary>
        [SecuritySafeCritical]
        public bool TryGetPropertyValue<T>(string name, out T value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string convertedName = char.ToLowerInvariant(name[0]) + name.Substring(1);
            bool ret;
            using (JadeParamAny param = new JadeParamAny(Usage.ResultValue))
            {
              var argOid = this.DiskObjectId;
              ret = Context.ProcessAgent.TryGetProperty(convertedName, param, ref argOid);

                if (!ret)
                {
                    value = default(T);
                }
                else if (param.Value is DskObjectId && typeof(JoobObject).IsAssignableFrom(typeof(T)))
                {
                    // Invoke wraps any exception thrown inside GenericCaster in a
                    // TargetInvocationException.
                    MethodInfo mi = GetType().GetMethod("GenericCaster", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(T));
                    value = (T)mi.Invoke(this, new object[] { (DskObjectId)param.Value });
                }
                else
                {
                    value = (T)param.Value;
                }
            }

            return ret;
        }

        /// <summary>
        /// Called through reflection by the typed readers. The parameter is object so the boxed id
        /// can travel in the Invoke argument array.
        /// </summary>
        protected T GenericCaster<T>(object oid) where T : JoobObject
        {
            return Context.GetObject<T>((DskObjectId)oid);
        }

        /// <summary>
        /// Writes a property by name with the same first-character lowering. The value is wrapped
        /// in an Input JadeParamAny, which decides how it is converted.
        /// </summary>
        [SecuritySafeCritical]
        public void SetPropertyValue(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string convertedName = char.ToLowerInvariant(name[0]) + name.Substring(1);

            using (JadeParamAny param = new JadeParamAny(value, Usage.Input))
            {
              var argOid = this.DiskObjectId;
                Context.ProcessAgent.SetProperty(convertedName, param, ref argOid);
            }
        }

        /// <summary>
        /// Asks the backing object to delete a dynamic property. The message is the
        /// deletePropertyValue method from _metaModel, sent with no result and with the converted
        /// name as its only argument.
        /// </summary>
        public void DeletePropertyValue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string convertedName = char.ToLowerInvariant(name[0]) + name.Substring(1);

            using (JadeParam param = new JadeParamString(convertedName))
            {
                SendMsg(_metaModel.deletePropertyValueMeta, null, param);
            }
        }

        /// <summary>
        /// Every string-named typed helper above ends here; the agent receives this wrapper
        /// together with the message name.
        /// </summary>
        [SecuritySafeCritical]
        internal void SendMsg(string msgName, JadeParam[] parameters, JadeParam returnParam)
        {
            ProcessAgent.SendMsg(this, msgName, parameters, returnParam);
        }

        /// <summary>
        /// The obsolete readers and writers take a PropertyMetadata and use its PropertyDesc
        /// directly. The overloads further down take a ClassMetadata and resolve the PropertyDesc
        /// against the current agent on every call.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected byte[] GetPropertyBinary(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyBinary(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected bool GetPropertyBoolean(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyBoolean(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected byte GetPropertyByte(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyByte(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected char GetPropertyCharacter(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyCharacter(metadata.PropertyDesc, DiskObjectId);
        }

        /// <summary>
        /// Reads the referenced collection's id, then asks the agent for a wrapper of the requested
        /// collection type.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected TCol GetPropertyCollection<TCol, TItem>(PropertyMetadata metadata) where TCol : JoobCollection<TItem> where TItem : JoobObject
        {
            DskObjectId oid = ProcessAgent.GetPropertyObjectId(metadata.PropertyDesc, DiskObjectId);
            return ProcessAgent.GetJoobObject<TCol>(oid);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected DateTime GetPropertyDate(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyDate(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected decimal GetPropertyDecimal(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyDecimal(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected int GetPropertyInt32(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyInteger32(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected long GetPropertyInt64(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyInteger64(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected Point GetPropertyPoint(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyPoint(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected double GetPropertyReal(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyReal(metadata.PropertyDesc, DiskObjectId);
        }

        /// <summary>
        /// Follows a single reference. While this object is serializing, the reference is followed
        /// only when some include path contains the property name or starts with ALLMEMBERS;
        /// otherwise null is returned without a read. A child found during serialization receives
        /// the rest of the include paths, and a child read during deserialization is marked
        /// Deserialized.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected T GetPropertyReference<T>(PropertyMetadata metadata) where T : JoobObject
        {
            T joobObject = default(T);
            bool getChildReferences = true;

            if (this._serializationStatus == SerializationStatus.Serializing)
            {
                string pathMatch = metadata.PropertyDesc.PropertyName.ToUpperInvariant();
                // The test is a substring match on the upper-cased name. With the include path
                // CUSTOMER.ORDERS, properties named Customer and Orders both match, since each
                // name occurs in the path.
                if (this._includePaths == null ||
                    (!this._includePaths.Any(n => n.Contains(pathMatch)) &&
                    !this._includePaths.Any(n => n.StartsWith("ALLMEMBERS", StringComparison.OrdinalIgnoreCase))))
                {
                    getChildReferences = false;
                }
            }

            if (getChildReferences)
            {
                DskObjectId childOid = ProcessAgent.GetPropertyObjectId(metadata.PropertyDesc, DiskObjectId);
                JoobObject cachedObject;
                // The serialization manager is tried first, keyed by the child id's text.
                if (SerializationManager != null && SerializationManager.TryGetValue(childOid.ToString(), out cachedObject))
                {
                    joobObject = cachedObject as T;
                }

                // The agent is asked when there is no manager, no cached entry, or a cached entry
                // that is not a T and so became null through the as cast.
                if (joobObject == null)
                {
                    joobObject = ProcessAgent.GetJoobObject<T>(childOid);
                }

                if (joobObject != null)
                {
                    if (this._serializationStatus == SerializationStatus.Serializing)
                    {
                        // Passing on the remaining paths lets the child decide about its own
                        // references when it is serialized.
                        joobObject.AddIncludeReferences(this.GetChildIncludePath(metadata.PropertyDesc.PropertyName));
                    }

                    if (this._serializationStatus == SerializationStatus.Deserializing)
                    {
                        // Once marked Deserialized, the child's own setters no longer take their
                        // Deserializing branches.
                        joobObject._serializationStatus = JoobObject.SerializationStatus.Deserialized;
                    }
                }
            }

            return joobObject;
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected string GetPropertyString(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyString(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected string GetPropertyStringUtf8(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyStringUtf8(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected TimeSpan GetPropertyTime(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyTime(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected DateTime GetPropertyTimestamp(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyTimestamp(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected TimeSpan GetPropertyTimestampInterval(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyTimestampInterval(metadata.PropertyDesc, DiskObjectId);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected DateTimeOffset GetPropertyTimestampOffset(PropertyMetadata metadata)
        {
            return ProcessAgent.GetPropertyTimestampOffset(metadata.PropertyDesc, DiskObjectId);
        }

        /// <summary>
        /// The obsolete writers pass the value straight to the agent for the metadata's
        /// PropertyDesc.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyBinary(PropertyMetadata metadata, byte[] value)
        {
            ProcessAgent.SetPropertyBinary(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyBoolean(PropertyMetadata metadata, bool value)
        {
            ProcessAgent.SetPropertyBoolean(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyByte(PropertyMetadata metadata, byte value)
        {
            ProcessAgent.SetPropertyByte(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyCharacter(PropertyMetadata metadata, char value)
        {
            ProcessAgent.SetPropertyCharacter(metadata.PropertyDesc, DiskObjectId, value);
        }

        /// <summary>
        /// Collection writes go through the agent's own collection setter, typed by both the
        /// collection and the item type.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyCollection<TCol, TItem>(PropertyMetadata metadata, TCol value) where TCol : JoobCollection<TItem> where TItem : JoobObject
        {
            ProcessAgent.SetPropertyCollection<TCol, TItem>(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyDate(PropertyMetadata metadata, DateTime value)
        {
            ProcessAgent.SetPropertyDate(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyDecimal(PropertyMetadata metadata, decimal value)
        {
            ProcessAgent.SetPropertyDecimal(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyInt32(PropertyMetadata metadata, int value)
        {
            ProcessAgent.SetPropertyInteger32(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyInt64(PropertyMetadata metadata, long value)
        {
            ProcessAgent.SetPropertyInteger64(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyPoint(PropertyMetadata metadata, Point value)
        {
            ProcessAgent.SetPropertyPoint(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyReal(PropertyMetadata metadata, double value)
        {
            ProcessAgent.SetPropertyReal(metadata.PropertyDesc, DiskObjectId, value);
        }

        /// <summary>
        /// Sets a single reference. A null is written unless this object is deserializing, in which
        /// case it is ignored, and a non-automatic reference is written directly. An automatic
        /// reference cannot be set: an equal value is accepted silently and a different one throws
        /// ReadOnlyException, except that the check is deferred to the value's OnDeserialized while
        /// the value itself is still deserializing.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyReference<T>(PropertyMetadata metadata, T value, bool isAutomatic) where T : JoobObject
        {
            if (value == null)
            {
                if (this._serializationStatus != SerializationStatus.Deserializing)
                {
                    ProcessAgent.SetPropertyReference<T>(metadata.PropertyDesc, DiskObjectId, value);
                }
            }
            else
            {
                if (isAutomatic)
                {
                    // The != here is the JoobObject operator, so two wrappers with the same id on
                    // equal connections count as the same value.
                    T existingValue = GetPropertyReference<T>(metadata);
                    if (existingValue != value)
                    {
                        if (value._serializationStatus == SerializationStatus.Deserializing)
                        {
                            string propertyName = metadata.PropertyDesc.PropertyName;
                            // Once the value finishes deserializing, the handler reads this
                            // reference again and throws if it does not point to that value. The
                            // property name is captured beforehand for the message.
                            value.OnDeserializeCompleted += (sender, args) =>
                            {
                                if (this.GetPropertyReference<T>(metadata) != sender)
                                {
                                    throw CreateReadOnlyPropertyException(propertyName, this._serializationStatus, true);
                                }
                            };
                        }
                        else
                        {
                            // Outside the deferred case the mismatch is reported at once; the
                            // extra hint appears only when this object is deserializing.
                            throw CreateReadOnlyPropertyException(metadata.PropertyDesc.PropertyName, this._serializationStatus, true);
                        }
                    }
                }
                else
                {
                    ProcessAgent.SetPropertyReference<T>(metadata.PropertyDesc, DiskObjectId, value);
                }
            }
        }

        /// <summary>
        /// Sets a primitive array reference. A null is written unless this object is deserializing.
        /// An exclusive array's new contents are copied into the existing array held by this
        /// object, while a shared array is written as a new reference.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void AssignPrimitiveArrayReference<T>(PropertyMetadata metadata, T value, bool isExclusive) where T : JoobObject, IPrimitiveArray
        {
            if (value == null)
            {
                if (this._serializationStatus != SerializationStatus.Deserializing)
                {
                    ProcessAgent.SetPropertyReference<T>(metadata.PropertyDesc, DiskObjectId, value);
                }
            }
            else if (isExclusive)
            {
                // The existing array comes from GetPropertyReference, so it is the one held by the
                // backing object, and it receives the values through CopyTo.
                T existingValue = GetPropertyReference<T>(metadata);
                value.CopyTo(existingValue);
            }
            else
            {
                ProcessAgent.SetPropertyReference<T>(metadata.PropertyDesc, DiskObjectId, value);
            }
        }

        /// <summary>
        /// Sets a collection reference. A null is written unless this object is deserializing, and
        /// any non-null value for an automatic collection throws ReadOnlyException. For an
        /// exclusive collection the item counts decide, as traced below; a non-exclusive collection
        /// is written as a reference.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void AssignCollectionReference<TCol>(PropertyMetadata metadata, TCol value, bool isExclusive, bool isAutomatic) where TCol : JoobObject, IJoobCollection
        {
            if (value == null)
            {
                if (this._serializationStatus != SerializationStatus.Deserializing)
                {
                    ProcessAgent.SetPropertyReference<TCol>(metadata.PropertyDesc, DiskObjectId, value);
                }
            }
            else
            {
                if (isAutomatic)
                {
                    throw CreateReadOnlyPropertyException(metadata.PropertyDesc.PropertyName, this._serializationStatus, false);
                }

                if (isExclusive)
                {
                    TCol existingValue = GetPropertyReference<TCol>(metadata);
                    // Worked cases: existing 0 and new 3 copies the three items in; existing 3 and
                    // new 3 leaves everything as it is; existing 2 and new 3 throws
                    // NotSupportedException.
                    if (existingValue.LongCount != value.LongCount)
                    {
                        if (existingValue.LongCount == 0)
                        {
                            value.CopyTo(existingValue);
                        }
                        else
                        {
                            throw new NotSupportedException("Providing an unmatched inverse relationship is not supported.  This error occurs when the items in the collection are not the same as the individual items supplied separately.  To correct this error either supply a matched set, or only the values for one side of the relationship.");
                        }
                    }
                }
                else
                {
                    ProcessAgent.SetPropertyReference<TCol>(metadata.PropertyDesc, DiskObjectId, value);
                }
            }
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyString(PropertyMetadata metadata, string value)
        {
            ProcessAgent.SetPropertyString(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyStringUtf8(PropertyMetadata metadata, string value)
        {
            ProcessAgent.SetPropertyStringUtf8(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTime(PropertyMetadata metadata, TimeSpan value)
        {
            ProcessAgent.SetPropertyTime(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTimestamp(PropertyMetadata metadata, DateTime value)
        {
            ProcessAgent.SetPropertyTimestamp(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTimestampInterval(PropertyMetadata metadata, TimeSpan value)
        {
            ProcessAgent.SetPropertyTimestampInterval(metadata.PropertyDesc, DiskObjectId, value);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTimestampOffset(PropertyMetadata metadata, DateTimeOffset value)
        {
            ProcessAgent.SetPropertyTimestampOffset(metadata.PropertyDesc, DiskObjectId, value);
        }

        /// <summary>
        /// These overloads resolve the PropertyDesc from the class metadata against the current
        /// agent on every call, then read through the agent the same way the obsolete forms do.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected byte[] GetPropertyBinary(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyBinary(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected bool GetPropertyBoolean(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyBoolean(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected byte GetPropertyByte(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyByte(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected char GetPropertyCharacter(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyCharacter(propDesc, DiskObjectId);
        }

        /// <summary>
        /// Reads the collection's id, then wraps it as the requested collection type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected TCol GetPropertyCollection<TCol, TItem>(ClassMetadata classMetadata, PropertyMetadata propertyMetadata) where TCol : JoobCollection<TItem> where TItem : JoobObject
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            DskObjectId oid = ProcessAgent.GetPropertyObjectId(propDesc, DiskObjectId);
            return ProcessAgent.GetJoobObject<TCol>(oid);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected DateTime GetPropertyDate(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyDate(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected decimal GetPropertyDecimal(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyDecimal(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected int GetPropertyInt32(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyInteger32(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected long GetPropertyInt64(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyInteger64(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected Point GetPropertyPoint(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyPoint(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected double GetPropertyReal(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyReal(propDesc, DiskObjectId);
        }

        /// <summary>
        /// Collects the include paths that start with the child's name plus a dot, and removes that
        /// prefix. With the paths CUSTOMER.ORDERS, CUSTOMER.ADDRESS.CITY and SUPPLIER, the child
        /// Customer gets ORDERS and ADDRESS.CITY. An entry equal to the bare name adds nothing, and
        /// the result is an empty collection, not null, when nothing matches.
        /// </summary>
        private Collection<string> GetChildIncludePath(string childPath)
        {
            Collection<string> includePaths = new Collection<string>();
            childPath = childPath.ToUpperInvariant();
            if (this._includePaths != null)
            {
                foreach (string item in this._includePaths)
                {
                    if (item.StartsWith(childPath + ".", StringComparison.OrdinalIgnoreCase))
                    {
                        string path = item.Substring(childPath.Length + 1);
                        includePaths.Add(path);
                    }
                }
            }

            return includePaths;
        }

        /// <summary>
        /// Applies the same rules as the obsolete reference getter, but the PropertyDesc comes from
        /// the class metadata.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected T GetPropertyReference<T>(ClassMetadata classMetadata, PropertyMetadata propertyMetadata) where T : JoobObject
        {
            T joobObject = default(T);
            bool getChildReferences = true;
            // The descriptor is resolved before the serialization checks, because the include-path
            // test needs its property name.
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);

            if (this._serializationStatus == SerializationStatus.Serializing)
            {
                string pathMatch = propDesc.PropertyName.ToUpperInvariant();
                if (this._includePaths == null ||
                    (!this._includePaths.Any(n => n.Contains(pathMatch)) &&
                    !this._includePaths.Any(n => n.StartsWith("ALLMEMBERS", StringComparison.OrdinalIgnoreCase))))
                {
                    getChildReferences = false;
                }
            }

            if (getChildReferences)
            {
                DskObjectId childOid = ProcessAgent.GetPropertyObjectId(propDesc, DiskObjectId);
                if (SerializationManager != null)
                {
                    JoobObject cachedObject;
                    // The cache key here is "{server guid}_" followed by the child id's text,
                    // built from _connection.
                    if (SerializationManager.TryGetValue(
                        "{" + this._connection.ServerGuid.ToString() + "}_" + childOid.ToString(),
                        out cachedObject))
                    {
                        joobObject = cachedObject as T;
                    }
                }

                if (joobObject == null)
                {
                    joobObject = ProcessAgent.GetJoobObject<T>(childOid);
                }

                if (joobObject != null)
                {
                    if (this._serializationStatus == SerializationStatus.Serializing)
                    {
                        joobObject.AddIncludeReferences(this.GetChildIncludePath(propDesc.PropertyName));
                    }

                    if (this._serializationStatus == SerializationStatus.Deserializing)
                    {
                        joobObject._serializationStatus = JoobObject.SerializationStatus.Deserialized;
                    }
                }
            }

            return joobObject;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected string GetPropertyString(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyString(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected string GetPropertyStringUtf8(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyStringUtf8(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected TimeSpan GetPropertyTime(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyTime(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected DateTime GetPropertyTimestamp(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyTimestamp(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected TimeSpan GetPropertyTimestampInterval(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyTimestampInterval(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected DateTimeOffset GetPropertyTimestampOffset(ClassMetadata classMetadata, PropertyMetadata propertyMetadata)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            return ProcessAgent.GetPropertyTimestampOffset(propDesc, DiskObjectId);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyBinary(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, byte[] value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyBinary(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyBoolean(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, bool value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyBoolean(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyByte(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, byte value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyByte(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyCharacter(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, char value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyCharacter(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyCollection<TCol, TItem>(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, TCol value) where TCol : JoobCollection<TItem> where TItem : JoobObject
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyCollection<TCol, TItem>(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyDate(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, DateTime value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyDate(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyDecimal(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, decimal value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyDecimal(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyInt32(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, int value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyInteger32(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyInt64(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, long value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyInteger64(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyPoint(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, Point value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyPoint(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyReal(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, double value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyReal(propDesc, DiskObjectId, value);
        }

        /// <summary>
        /// Builds the ReadOnlyException for an automatically maintained property. The hint is
        /// appended only when the status passed in is Deserializing, and allowMatchedInverse
        /// decides whether the hint also allows the value from the inverse relationship.
        /// </summary>
        private static ReadOnlyException CreateReadOnlyPropertyException(string propertyName, SerializationStatus serializationStatus, bool allowMatchedInverse)
        {
            const string error_format = "The contents of the {0} are maintained automatically and cannot be set directly.";
            var error = String.Format(error_format, propertyName);
            if (serializationStatus == SerializationStatus.Deserializing)
            {
                if (allowMatchedInverse)
                {
                    error += "  Ensure that this property is set to a null value or is the same value specified on the inverse relationship.";
                }
                else
                {
                    error += "  Ensure that this property is set to a null value.";
                }
            }

            return new ReadOnlyException(error);
        }

        /// <summary>
        /// ClassMetadata form of the reference setter with the same rules. A null is ignored while
        /// deserializing, a non-automatic value is written, and an automatic value is accepted only
        /// when equal, with the check deferred while the value is still deserializing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyReference<T>(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, T value, bool isAutomatic) where T : JoobObject
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            if (value == null)
            {
                if (this._serializationStatus != SerializationStatus.Deserializing)
                {
                    ProcessAgent.SetPropertyReference<T>(propDesc, DiskObjectId, value);
                }
            }
            else
            {
                if (isAutomatic)
                {
                    T existingValue = GetPropertyReference<T>(classMetadata, propertyMetadata);
                    if (existingValue != value)
                    {
                        if (value._serializationStatus == SerializationStatus.Deserializing)
                        {
                            string propertyName = propDesc.PropertyName;
                            value.OnDeserializeCompleted += (sender, args) =>
                            {
                                if (this.GetPropertyReference<T>(classMetadata, propertyMetadata) != sender)
                                {
                                    throw CreateReadOnlyPropertyException(propertyName, this._serializationStatus, true);
                                }
                            };
                        }
                        else
                        {
                            throw CreateReadOnlyPropertyException(propDesc.PropertyName, this._serializationStatus, true);
                        }
                    }
                }
                else
                {
                    ProcessAgent.SetPropertyReference<T>(propDesc, DiskObjectId, value);
                }
            }
        }

        /// <summary>
        /// ClassMetadata form of AssignPrimitiveArrayReference: exclusive arrays receive a copy,
        /// and shared ones a new reference.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void AssignPrimitiveArrayReference<T>(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, T value, bool isExclusive) where T : JoobObject, IPrimitiveArray
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            if (value == null)
            {
                if (this._serializationStatus != SerializationStatus.Deserializing)
                {
                    ProcessAgent.SetPropertyReference<T>(propDesc, DiskObjectId, value);
                }
            }
            else
            {
                if (isExclusive)
                {
                    T existingValue = GetPropertyReference<T>(classMetadata, propertyMetadata);
                    value.CopyTo(existingValue);
                }
                else
                {
                    ProcessAgent.SetPropertyReference<T>(propDesc, DiskObjectId, value);
                }
            }
        }

        /// <summary>
        /// ClassMetadata form of AssignCollectionReference, with the same checks in the same order:
        /// null, automatic, exclusive count match, then a plain reference write.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void AssignCollectionReference<TCol>(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, TCol value, bool isExclusive, bool isAutomatic) where TCol : JoobObject, IJoobCollection
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            if (value == null)
            {
                if (this._serializationStatus != SerializationStatus.Deserializing)
                {
                    ProcessAgent.SetPropertyReference<TCol>(propDesc, DiskObjectId, value);
                }
            }
            else if (isAutomatic)
            {
                throw CreateReadOnlyPropertyException(propDesc.PropertyName, this._serializationStatus, allowMatchedInverse: false);
            }
            else if (isExclusive)
            {
                TCol existingValue = GetPropertyReference<TCol>(classMetadata, propertyMetadata);
                if (existingValue.LongCount != value.LongCount)
                {
                    if (existingValue.LongCount == 0)
                    {
                        value.CopyTo(existingValue);
                    }
                    else
                    {
                        throw new NotSupportedException("Providing an unmatched inverse relationship is not supported.  This error occurs when the items in the collection are not the same as the individual items supplied separately.  To correct this error either supply a matched set, or only the values for one side of the relationship.");
                    }
                }
            }
            else
            {
                ProcessAgent.SetPropertyReference<TCol>(propDesc, DiskObjectId, value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyString(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, string value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyString(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyStringUtf8(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, string value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyStringUtf8(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTime(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, TimeSpan value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyTime(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTimestamp(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, DateTime value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyTimestamp(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTimestampInterval(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, TimeSpan value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyTimestampInterval(propDesc, DiskObjectId, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecuritySafeCritical]
        protected void SetPropertyTimestampOffset(ClassMetadata classMetadata, PropertyMetadata propertyMetadata, DateTimeOffset value)
        {
            PropertyDesc propDesc = classMetadata.GetPropertyDesc(ProcessAgent, propertyMetadata);
            ProcessAgent.SetPropertyTimestampOffset(propDesc, DiskObjectId, value);
        }

        /// <summary>
        /// The MethodMetadata overloads resolve a MethodDesc through the method's class metadata on
        /// each call. They then call a typed agent method directly with a fixed argument shape,
        /// without JadeParam wrappers.
        /// </summary>
        [SecuritySafeCritical]
        internal bool SendMsgBoolean(MethodMetadata methodMeta)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgBoolean(methodDesc, DiskObjectId);
        }

        [SecuritySafeCritical]
        internal bool SendMsgBoolean(MethodMetadata methodMeta, DskObjectId oidParam)
        {
            // The oid is passed as the only argument of the message.
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgBoolean(methodDesc, DiskObjectId, oidParam);
        }

        [SecuritySafeCritical]
        internal bool SendMsgBoolean(MethodMetadata methodMeta, long longParam, DskObjectId oidParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgBoolean(methodDesc, DiskObjectId, longParam, oidParam);
        }

        [SecuritySafeCritical]
        internal void SendMsgVoid(MethodMetadata methodMeta)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            ProcessAgent.SendMsgVoid(methodDesc, DiskObjectId);
        }

        [SecuritySafeCritical]
        internal void SendMsgVoid(MethodMetadata methodMeta, DskObjectId oidParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            ProcessAgent.SendMsgVoid(methodDesc, DiskObjectId, oidParam);
        }

        [SecuritySafeCritical]
        internal void SendMsgVoid(MethodMetadata methodMeta, long longParam, DskObjectId oidParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            ProcessAgent.SendMsgVoid(methodDesc, DiskObjectId, longParam, oidParam);
        }

        [SecuritySafeCritical]
        internal long SendMsgLong(MethodMetadata methodMeta)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgLong(methodDesc, DiskObjectId);
        }

        [SecuritySafeCritical]
        internal long SendMsgLong(MethodMetadata methodMeta, DskObjectId oidParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgLong(methodDesc, DiskObjectId, oidParam);
        }

        /// <summary>
        /// Binary result of a message that takes one long argument.
        /// </summary>
        [SecuritySafeCritical]
        internal byte[] SendMsgBinary(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgBinary(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal bool SendMsgBoolean(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgBoolean(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal byte SendMsgByte(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgByte(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal char SendMsgCharacter(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgCharacter(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal DateTime SendMsgDate(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgDate(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal decimal SendMsgDecimal(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgDecimal(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal int SendMsgInteger32(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgInteger32(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal long SendMsgInteger64(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgInteger64(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal Point SendMsgPoint(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgPoint(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal double SendMsgReal(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgReal(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal string SendMsgString(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgString(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal string SendMsgStringUtf8(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgStringUtf8(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal TimeSpan SendMsgTime(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgTime(methodDesc, DiskObjectId, longParam);
        }

        /// <summary>
        /// SendMsgTime and SendMsgTimeSpan both return TimeSpan but call different agent methods.
        /// </summary>
        [SecuritySafeCritical]
        internal TimeSpan SendMsgTimeSpan(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgTimeSpan(methodDesc, DiskObjectId, longParam);
        }

        [SecuritySafeCritical]
        internal DateTime SendMsgTimestamp(MethodMetadata methodMeta, long longParam)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgTimestamp(methodDesc, DiskObjectId, longParam);
        }

        /// <summary>
        /// General MethodMetadata form: the result and parameters are JadeParam objects owned by
        /// the caller.
        /// </summary>
        [SecuritySafeCritical]
        internal void SendMsg(MethodMetadata methodMeta, JadeParam returnParam = null, params JadeParam[] jadeParams)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            ProcessAgent.SendMsg(methodDesc, DiskObjectId, returnParam, jadeParams);
        }

        /// <summary>
        /// Static form for messages sent to a type rather than an instance. With no instance to
        /// resolve a context from, it uses JoobContext.CurrentContext.
        /// </summary>
        [SecuritySafeCritical]
        internal static void SendTypeMsg(uint typeNumber, MethodMetadata methodMeta, JadeParam returnParam, params JadeParam[] jadeParams)
        {
            JomProcessAgent agent = JoobContext.CurrentContext.ProcessAgent;
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(agent, methodMeta);
            agent.SendTypeMsg(typeNumber, methodDesc, returnParam, jadeParams);
        }

        /// <summary>
        /// Typed object results are wrapped by the agent, not by the context lookup used in the
        /// string-named helpers.
        /// </summary>
        [SecuritySafeCritical]
        internal T SendMsgObject<T>(MethodMetadata methodMeta) where T : JoobObject
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgObject<T>(methodDesc, DiskObjectId);
        }

        [SecuritySafeCritical]
        internal T SendMsgObject<T>(MethodMetadata methodMeta, DskObjectId oidParam) where T : JoobObject
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgObject<T>(methodDesc, DiskObjectId, oidParam);
        }

        [SecuritySafeCritical]
        internal T SendMsgObject<T>(MethodMetadata methodMeta, long longParam) where T : JoobObject
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgObject<T>(methodDesc, DiskObjectId, longParam);
        }

        /// <summary>
        /// Returns one array of object ids. more is passed by reference, so the agent can update it
        /// for the caller, and stateDskParam is passed through unchanged.
        /// </summary>
        [SecurityCritical]
        internal DskObjectId[] SendMsgShortOidArray(MethodMetadata methodMeta, IntPtr stateDskParam, ref bool more)
        {
            MethodDesc methodDesc = methodMeta.ClassMetadata.GetMethodDesc(ProcessAgent, methodMeta);
            return ProcessAgent.SendMsgShortOidArray(methodDesc, DiskObjectId, stateDskParam, ref more);
        }
    }
}
