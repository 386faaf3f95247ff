using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Transactions;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Client
{
    /// <summary>
    /// The unit of work over an open <see cref="JoobConnection"/>: it finds, creates and deletes
    /// objects through the connection's process agent, runs transactions and delivers
    /// notifications. Creating a context makes it the thread's <see cref="CurrentContext"/>;
    /// disposing it restores the context that was current before.
    /// </summary>
    public sealed class JoobContext : IDisposable, INotifiable
    {
        // Flows with the logical call context, so work started from the thread (parallel
        // enumeration, tasks) sees the same current context.
        static readonly System.Threading.AsyncLocal<JoobContext> _current = new System.Threading.AsyncLocal<JoobContext>();
        static JoobContext _currentContext { get { return _current.Value; } set { _current.Value = value; } }

        static readonly List<JoobContext> _openContexts = new List<JoobContext>();

        readonly JoobConnection _connection;
        readonly JoobContext _previousContext;
        JomProcessAgent _processAgent;
        int _notificationCount;
        readonly Dictionary<NotificationKey, EventHandler<NotificationEventArgs>> _notificationHandlers =
            new Dictionary<NotificationKey, EventHandler<NotificationEventArgs>>();
        readonly List<JoobObjectLockedExceptionHandler> _lockExceptionHandlers = new List<JoobObjectLockedExceptionHandler>();

        /// <summary>
        /// Opens a context over the connection, opening the connection first when it is not open.
        /// </summary>
        [SecuritySafeCritical]
        public JoobContext(JoobConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (!connection.IsOpen) connection.Open();
            _connection = connection;
            _processAgent = connection.ProcessAgent;
            _processAgent.IncrementRefCount();
            lock (_openContexts) _openContexts.Add(this);
            _previousContext = _currentContext;
            _currentContext = this;
        }

        /// <summary>The context made current on this thread most recently, or null.</summary>
        public static JoobContext CurrentContext
        {
            get { return _currentContext; }
        }

        /// <summary>
        /// The open context for a connection, or for the engine node behind it: the thread's current
        /// context when it matches, otherwise the first match; null when there is none.
        /// </summary>
        public static JoobContext ContextForConnection(IJoobConnection connection)
        {
            if (connection == null) return null;
            var current = _currentContext;
            if (current != null && current.Serves(connection)) return current;
            lock (_openContexts)
                return _openContexts.FirstOrDefault(c => c.Serves(connection));
        }

        [SecuritySafeCritical]
        bool Serves(IJoobConnection connection)
        {
            if (_processAgent == null) return false;
            return ReferenceEquals(connection, _connection) || ReferenceEquals(connection, _processAgent.NodeAgent)
                   || _connection.Equals(connection);
        }

        public JoobConnection Connection
        {
            get { return _connection; }
        }

        /// <summary>
        /// The connection's process agent. Inside an ambient System.Transactions transaction the agent
        /// is enlisted in it once, so the transaction commits or aborts the database transaction.
        /// </summary>
        internal JomProcessAgent ProcessAgent
        {
            [SecurityCritical]
            get
            {
                if (_processAgent == null) throw new ObjectDisposedException(nameof(JoobContext));
                if (Transaction.Current != null && !TransactionHelper.TryGetAgentForSystemTransaction(out _))
                {
                    TransactionHelper.EnlistInSystemTransaction(_processAgent);
                    TransactionHelper.AssignAgentForSystemTransaction(_processAgent);
                }
                return _processAgent;
            }
        }

        internal JomNodeAgent NodeAgent
        {
            [SecurityCritical]
            get { return ProcessAgent.NodeAgent; }
        }

        internal DskHandle ProcessAgentHandle
        {
            [SecurityCritical]
            get { return ProcessAgent.ProcessAgentHandle; }
        }

        #region Objects

        /// <summary>
        /// The object with the given id as an instance of its class's .NET type, or null for the null
        /// id. The id is resolved through this context, not looked up again on the server.
        /// </summary>
        [SecuritySafeCritical]
        public T FindInstance<T>(ObjectId oid) where T : JoobObject
        {
            return FindInstance<T>((DskObjectId)oid);
        }

        [SecuritySafeCritical]
        internal T FindInstance<T>(DskObjectId oid) where T : JoobObject
        {
            return ProcessAgent.GetJoobObject<T>(oid);
        }

        [SecuritySafeCritical]
        public JoobObject FindInstance(ObjectId oid)
        {
            return FindInstance<JoobObject>(oid);
        }

        [SecuritySafeCritical]
        internal JoobObject FindInstance(DskObjectId oid)
        {
            return FindInstance<JoobObject>(oid);
        }

        /// <summary>
        /// FindInstance under the name its other callers use: the object with the given id, or null
        /// for the null id; the id is not looked up on the server (an object that is gone fails on
        /// first use).
        /// </summary>
        [SecuritySafeCritical]
        public T GetObject<T>(ObjectId oid) where T : JoobObject => FindInstance<T>(oid);

        [SecuritySafeCritical]
        internal T GetObject<T>(DskObjectId oid) where T : JoobObject => FindInstance<T>(oid);

        [SecuritySafeCritical]
        public JoobObject GetObject(ObjectId oid) => FindInstance(oid);

        [SecuritySafeCritical]
        internal JoobObject GetObject(DskObjectId oid) => FindInstance(oid);

        /// <summary>The first instance of the class of T, or null when it has none.</summary>
        [SecuritySafeCritical]
        public T FirstInstance<T>() where T : JoobObject
        {
            return ProcessAgent.FirstInstance<T>();
        }

        [SecuritySafeCritical]
        public void DeleteObject(JoobObject obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            ProcessAgent.DeleteInstance(obj.DiskObjectId);
        }

        [SecuritySafeCritical]
        public JoobObjectVolatility GetObjectVolatility(JoobObject obj)
        {
            return JoobObjectVolatilityHelper.ToJoobObjectVolatility(ProcessAgent.GetObjectVolatility(obj));
        }

        [SecuritySafeCritical]
        public void SetObjectVolatility(JoobObject obj, JoobObjectVolatility volatility, bool conditional)
        {
            ProcessAgent.SetObjectVolatility(obj, volatility.FromJoobObjectVolatility(), conditional);
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Begins a database transaction, or a nested one inside an open transaction; commit or roll
        /// back the returned transaction.
        /// </summary>
        [SecuritySafeCritical]
        public IDbTransaction BeginTransaction()
        {
            return ProcessAgent.BeginTransaction();
        }

        #endregion

        #region Locks

        /// <summary>
        /// Handlers asked, in order, what to do when an object this thread's context needs is locked;
        /// the first answer other than Unhandled is given to the engine.
        /// </summary>
        public IList<JoobObjectLockedExceptionHandler> LockExceptionHandlers
        {
            get { return _lockExceptionHandlers; }
        }

        internal static JoobObjectLockedExceptionHandler[] CurrentLockExceptionHandlers()
        {
            var context = _currentContext;
            return context == null ? new JoobObjectLockedExceptionHandler[0] : context._lockExceptionHandlers.ToArray();
        }

        #endregion

        #region Notifications

        struct NotificationKey
        {
            internal uint ClassId;
            internal ulong InstanceId;
            internal int EventNo;

            internal NotificationKey(ObjectId target, int eventNo)
            {
                ClassId = target.ClassId;
                InstanceId = target.InstanceId;
                EventNo = eventNo;
            }
        }

        /// <summary>Raised for every user notification that reaches this context.</summary>
        public event EventHandler<NotificationEventArgs> UserNotification;

        /// <summary>Raised for every system notification (create, update, delete) that reaches this context.</summary>
        public event EventHandler<NotificationEventArgs> SystemNotification;

        /// <summary>
        /// Subscribes to the event numbered eventNo of the target; the handler is called with the
        /// event number, the target's id and the user information.
        /// </summary>
        [SecuritySafeCritical]
        public void RegisterNotificationHandler(JoobObject target, int eventNo, EventHandler<NotificationEventArgs> handler)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var key = new NotificationKey(target.ObjectId, eventNo);
            lock (_notificationHandlers)
            {
                _notificationHandlers.TryGetValue(key, out var existing);
                _notificationHandlers[key] = existing + handler;
            }
            ProcessAgent.RegisterNotificationHandler(this, target, eventNo);
        }

        [SecuritySafeCritical]
        public void UnregisterNotificationHandler(JoobObject target, int eventNo, EventHandler<NotificationEventArgs> handler)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var key = new NotificationKey(target.ObjectId, eventNo);
            lock (_notificationHandlers)
            {
                if (_notificationHandlers.TryGetValue(key, out var existing))
                {
                    existing -= handler;
                    if (existing == null) _notificationHandlers.Remove(key);
                    else _notificationHandlers[key] = existing;
                }
            }
            ProcessAgent.UnregisterNotificationHandler(this, target, eventNo);
        }

        void Raise(EventHandler<NotificationEventArgs> contextEvent, int eventNo, ObjectId target, object userInfo)
        {
            var args = new NotificationEventArgs(eventNo, target, userInfo);
            EventHandler<NotificationEventArgs> handler;
            lock (_notificationHandlers)
                _notificationHandlers.TryGetValue(new NotificationKey(target, eventNo), out handler);
            handler?.Invoke(this, args);
            contextEvent?.Invoke(this, args);
        }

        /// <summary>The subscriber the engine knows this context by: its process.</summary>
        ObjectId INotifiable.ObjectId
        {
            [SecurityCritical]
            get { return (ObjectId)_processAgent.ProcessOid; }
        }

        [SecurityCritical]
        void INotifiable.RaiseUserNotificationEvent(int eventNo, ObjectId target, object userInfo)
        {
            Raise(UserNotification, eventNo, target, userInfo);
        }

        [SecurityCritical]
        void INotifiable.RaiseSystemNotificationEvent(int eventNo, ObjectId target, object userInfo)
        {
            Raise(SystemNotification, eventNo, target, userInfo);
        }

        [SecurityCritical]
        int INotifiable.IncrementNotificationCount()
        {
            return System.Threading.Interlocked.Increment(ref _notificationCount);
        }

        [SecurityCritical]
        int INotifiable.DecrementNotificationCount()
        {
            return System.Threading.Interlocked.Decrement(ref _notificationCount);
        }

        #endregion

        #region Closing

        /// <summary>
        /// Closes the context: it stops being current (the previous context is current again) and it
        /// releases its hold on the process agent.
        /// </summary>
        [SecuritySafeCritical]
        public void Dispose()
        {
            var agent = _processAgent;
            if (agent == null) return;
            _processAgent = null;
            lock (_openContexts) _openContexts.Remove(this);
            if (ReferenceEquals(_currentContext, this)) _currentContext = _previousContext;
            agent.DecrementRefCount();
            agent.Close();
        }

        internal JomNodeAgent NodeAgentOrNull
        {
            [SecurityCritical]
            get { return _processAgent?.NodeAgent; }
        }

        internal static bool AnyOpen(Func<JoobContext, bool> match)
        {
            lock (_openContexts)
                return _openContexts.Any(match);
        }

        /// <summary>Closes the open contexts that match, such as those of a connection or a node.</summary>
        internal static void CloseContextsOf(Func<JoobContext, bool> match)
        {
            List<JoobContext> contexts;
            lock (_openContexts)
                contexts = _openContexts.Where(match).ToList();
            foreach (var context in contexts)
                context.Dispose();
        }

        #endregion
    }
}
