using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using SelroVel.Joob.Configuration;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob.Client
{
    /// <summary>
    /// A connection to a JOOB database, described by a <see cref="JoobConnectionStringBuilder"/>.
    /// Opening it starts (or joins) the engine node for its data source, the pool of process agents
    /// for its schema and one process agent that its contexts use. Connections with the same data
    /// source share one node; equality follows <see cref="IJoobConnection"/>.
    /// </summary>
    public sealed class JoobConnection : IJoobConnection, IDisposable
    {
        /// <summary>
        /// Engine nodes already started in this process, one per data source and configuration file
        /// (client nodes and database-service nodes apart).
        /// </summary>
        static readonly ConcurrentDictionary<string, JomNodeAgent> _nodeAgents = new ConcurrentDictionary<string, JomNodeAgent>();

        static readonly object _locker = new object();

        readonly JoobConnectionStringBuilder _connectionString;
        JomNodeAgent _nodeAgent;
        ProcessAgentPool _pool;
        JomProcessAgent _processAgent;

        public JoobConnection(string connectionString)
            : this(new JoobConnectionStringBuilder(connectionString))
        {
        }

        public JoobConnection(JoobConnectionStringBuilder connectionString)
        {
            if (connectionString == null) throw new ArgumentNullException(nameof(connectionString));
            JoobConnectionStringBuilder.DefaultMissingValues(connectionString);
            _connectionString = connectionString;
        }

        public JoobConnectionStringBuilder ConnectionString
        {
            get { return _connectionString; }
        }

        public bool IsOpen
        {
            get { return _processAgent != null; }
        }

        /// <summary>
        /// Signs on: starts the node, the process-agent pool for the schema and takes a process
        /// agent from it. A database that <see cref="JoobDatabaseService"/> disabled refuses new
        /// connections.
        /// </summary>
        [SecuritySafeCritical]
        public void Open()
        {
            if (IsOpen) return;
            if (!JoobDatabaseService.IsEnabled(this))
                throw new InvalidOperationException("The database is disabled; no new connections can be opened.");
            JoobConnectionStringBuilder.VerifyConnectionString(_connectionString);

            int poolSize = GetPoolSize(_connectionString);
            lock (_locker)
            {
                _nodeAgent = GetOrCreateNodeAgent(_connectionString, poolSize, true, null);
                _pool = _nodeAgent.GetOrCreateProcessAgentPool(_connectionString, poolSize);
                _processAgent = _pool.GetAgent(_connectionString);
                if (_processAgent == null)
                {
                    // Every agent of the pool is in use: the pool grows by one.
                    _pool.CreateAgent(_connectionString);
                    _processAgent = _pool.GetAgent(_connectionString);
                }
                // The connection holds the agent as its contexts do; it goes back to the pool when
                // the last holder closes.
                _processAgent.IncrementRefCount();
                if (((IJoobConnection)_nodeAgent).GetJoobConnection() == null)
                    _nodeAgent.SetJoobConnection(this);
            }
        }

        /// <summary>
        /// Signs off: the contexts of this connection are closed and its process agent goes back to
        /// the pool. The node stays up for other connections until <see cref="Shutdown"/>.
        /// </summary>
        [SecuritySafeCritical]
        public void Close()
        {
            JoobContext.CloseContextsOf(c => ReferenceEquals(c.Connection, this));
            var agent = _processAgent;
            _processAgent = null;
            if (agent != null)
            {
                agent.DecrementRefCount();
                agent.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }

        internal JomNodeAgent NodeAgent
        {
            [SecurityCritical]
            get
            {
                if (_nodeAgent == null) throw new InvalidOperationException("The connection is not open.");
                return _nodeAgent;
            }
        }

        internal JomProcessAgent ProcessAgent
        {
            [SecurityCritical]
            get
            {
                if (_processAgent == null) throw new InvalidOperationException("The connection is not open.");
                return _processAgent;
            }
        }

        #region Node management

        static string NodeKey(IJoobConnectionStringBuilder builder, bool asClientNode)
        {
            return (asClientNode ? "client|" : "service|") + builder.DataSource + "|" + builder.ConfigFile;
        }

        static int GetPoolSize(JoobConnectionStringBuilder builder)
        {
            var settings = JoobConfigurationSection.Settings;
            var tuning = settings?.Tuning;
            if (tuning != null && !string.IsNullOrEmpty(builder.Name))
            {
                var element = tuning[builder.Name];
                if (element != null && element.PoolSize > 0)
                    return element.PoolSize;
            }
            return JoobConfigurationSection.GetDefaultPoolSize();
        }

        [SecurityCritical]
        static JomNodeAgent GetOrCreateNodeAgent(JoobConnectionStringBuilder builder, int poolSize, bool asClientNode, string serviceName)
        {
            string key = NodeKey(builder, asClientNode);
            JomNodeAgent node;
            if (!_nodeAgents.TryGetValue(key, out node))
            {
                node = JomNodeAgent.CreateNodeAgent(builder, poolSize, asClientNode, serviceName);
                node.GetCurrentLockExceptionHandlers = JoobContext.CurrentLockExceptionHandlers;
                _nodeAgents[key] = node;
            }
            return node;
        }

        /// <summary>
        /// Starts the database service node for the connection's (file-based) data source in this
        /// process.
        /// </summary>
        [SecuritySafeCritical]
        internal static void Start(JoobConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            lock (_locker)
            {
                var builder = connection._connectionString;
                var node = GetOrCreateNodeAgent(builder, GetPoolSize(builder), false,
                    string.IsNullOrEmpty(builder.Name) ? "Joob" : builder.Name);
                connection._nodeAgent = node;
            }
        }

        /// <summary>
        /// Stops the nodes of the connection's data source: their process agents are disposed and the
        /// engine node is finalized (a database service node is stopped and unloaded). The contexts
        /// still open on those nodes get the grace period (announced to the listeners of
        /// <see cref="ShutdownAdvisor"/> by the caller) to close; the rest are closed then.
        /// </summary>
        [SecuritySafeCritical]
        internal static void Shutdown(JoobConnection connection, TimeSpan gracePeriod)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            var nodes = new[] { true, false }.Select(c => _nodeAgents.TryGetValue(NodeKey(connection._connectionString, c), out var n) ? n : null)
                .Where(n => n != null).ToList();
            var deadline = DateTime.UtcNow + (gracePeriod > TimeSpan.Zero ? gracePeriod : TimeSpan.Zero);
            while (DateTime.UtcNow < deadline && JoobContext.AnyOpen(c => nodes.Contains(c.NodeAgentOrNull)))
                System.Threading.Thread.Sleep(100);
            lock (_locker)
            {
                foreach (bool asClientNode in new[] { true, false })
                {
                    JomNodeAgent node;
                    if (_nodeAgents.TryRemove(NodeKey(connection._connectionString, asClientNode), out node))
                    {
                        JoobContext.CloseContextsOf(c => ReferenceEquals(c.NodeAgentOrNull, node));
                        node.Dispose();
                    }
                }
                connection._processAgent = null;
                connection._pool = null;
                connection._nodeAgent = null;
            }
        }

        /// <summary>
        /// Compares connections as <see cref="IJoobConnection.Equals(IJoobConnection)"/> does, for
        /// dictionaries keyed by connection.
        /// </summary>
        public static IEqualityComparer<IJoobConnection> EqualityComparer()
        {
            return new ConnectionComparer();
        }

        sealed class ConnectionComparer : IEqualityComparer<IJoobConnection>
        {
            public bool Equals(IJoobConnection x, IJoobConnection y)
            {
                return ReferenceEquals(x, y) || (x != null && x.Equals(y));
            }

            public int GetHashCode(IJoobConnection obj)
            {
                // Only the data source takes part: connections that are equal through their server
                // guid or their scheme and server share it too.
                return obj == null ? 0 : (obj.DataSource ?? string.Empty).ToUpperInvariant().GetHashCode();
            }
        }

        #endregion

        #region IJoobConnection

        IJoobConnection Node
        {
            [SecuritySafeCritical]
            get { return _nodeAgent; }
        }

        public string SchemeAndServer
        {
            get { return Node != null ? Node.SchemeAndServer : string.Empty; }
        }

        public string DataSource
        {
            get { return Node != null ? Node.DataSource : _connectionString.DataSource; }
        }

        public Guid ServerGuid
        {
            get { return Node != null ? Node.ServerGuid : Guid.Empty; }
        }

        [Obsolete("Use IJoobConnection.ServerGuid")]
        public string ServerId
        {
            get { return ServerGuid.ToString(); }
        }

        public object GetJoobConnection()
        {
            return this;
        }

        public bool Equals(IJoobConnection obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (ServerGuid != Guid.Empty && ServerGuid == obj.ServerGuid) return true;
            return string.Equals(SchemeAndServer, obj.SchemeAndServer, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(DataSource, obj.DataSource, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IJoobConnection);
        }

        public override int GetHashCode()
        {
            return (DataSource ?? string.Empty).ToUpperInvariant().GetHashCode();
        }

        #endregion
    }
}
