/*
 * Keeps a process-wide set of connections marked disabled, and runs the start and shutdown of a
 * connection around that set. Each group (Disable, IsEnabled, Enable, Start, Shutdown) has two
 * convenience variants that build a connection and pass it to the connection overload. The Default
 * variant builds it from the default connection-string builder, and the obsolete variant builds it
 * from a given builder. Shutdown disables the connection, raises the shutting-down notice, shuts
 * the connection down, raises the shutdown notice, and then restores the enabled state it found.
 */
using System;
using System.Collections.Concurrent;

namespace SelroVel.Joob.Client
{
    public static class JoobDatabaseService
    {
        /// <summary>
        /// Used as a set, so the key and the value are the same connection. Membership is decided
        /// by JoobConnection.EqualityComparer(). A connection built fresh from the same details
        /// counts as disabled only if that comparer judges it equal.
        /// </summary>
        static readonly ConcurrentDictionary<IJoobConnection, IJoobConnection> _disabledDatabases = new(JoobConnection.EqualityComparer());

        #region Events

        /// <summary>
        /// Keeps no handler list of its own. Adding or removing a handler here changes
        /// ShutdownAdvisor's event directly, and the same holds for ConnectionDisconnectEvent.
        /// </summary>
        public static event EventHandler<ShuttingdownEventArgs> ShutdownEvent
        {
            add => ShutdownAdvisor.ShuttingdownEvent += value;
            remove => ShutdownAdvisor.ShuttingdownEvent -= value;
        }

        public static event EventHandler<ConnectionDisconnectEventArgs> ConnectionDisconnectEvent
        {
            add => ShutdownAdvisor.ConnectionDisconnectEvent += value;
            remove => ShutdownAdvisor.ConnectionDisconnectEvent -= value;
        }

        #endregion

        #region Methods

        //------------ Disable ----------

        public static void DisableDefault()
        {
            JoobConnectionStringBuilder connectionDetails = JoobConnectionStringBuilder.GetDefaultBuilder();
            Disable(new JoobConnection(connectionDetails));
        }

        [Obsolete]
        public static void Disable(JoobConnectionStringBuilder connectionDetails)
        {
            Disable(new JoobConnection(connectionDetails));
        }

        public static void Disable(IJoobConnection connection)
        {
            // Disabling a connection that is already disabled leaves the set unchanged. Nothing is
            // counted, so one Enable undoes any number of Disable calls, and enabling a connection
            // that is not in the set does nothing.
            _disabledDatabases.TryAdd(connection, connection);
        }

        //------------ IsEnabled ----------

        public static bool IsDefaultEnabled()
        {
            JoobConnectionStringBuilder connectionDetails = JoobConnectionStringBuilder.GetDefaultBuilder();
            return IsEnabled(new JoobConnection(connectionDetails));
        }

        [Obsolete]
        public static bool IsEnabled(JoobConnectionStringBuilder connectionDetails)
        {
            return IsEnabled(new JoobConnection(connectionDetails));
        }

        public static bool IsEnabled(IJoobConnection connection)
        {
            // Enabled is the default state, so a connection never passed to Disable reports true.
            return !_disabledDatabases.ContainsKey(connection);
        }

        //------------ Enable ----------

        public static void EnableDefault() 
        {
            JoobConnectionStringBuilder connectionDetails = JoobConnectionStringBuilder.GetDefaultBuilder();
            Enable(new JoobConnection(connectionDetails));
        }

        [Obsolete]
        public static void Enable(JoobConnectionStringBuilder connectionDetails) 
        {
            Enable(new JoobConnection(connectionDetails));
        }

        public static void Enable(IJoobConnection connection) 
        {
            _disabledDatabases.TryRemove(connection, out _);
        }

        //------------ Start ----------

        public static void StartDefault()
        {
            JoobConnectionStringBuilder connectionDetails = JoobConnectionStringBuilder.GetDefaultBuilder();
            Start(new JoobConnection(connectionDetails));
        }

        [Obsolete]
        public static void Start(JoobConnectionStringBuilder connectionDetails)
        {
            Start(new JoobConnection(connectionDetails));
        }

        public static void Start(JoobConnection connection)
        {
            // The connection is enabled before JoobConnection.Start runs. A connection disabled
            // earlier therefore stays enabled even if Start then throws.
            Enable(connection);
            JoobConnection.Start(connection);
        }

        //------------ Shutdown ----------

        public static void ShutdownDefault(TimeSpan gracePeriod)
         {
            JoobConnectionStringBuilder connectionDetails = JoobConnectionStringBuilder.GetDefaultBuilder();
            Shutdown(new JoobConnection(connectionDetails), gracePeriod);
        }

        [Obsolete]
        public static void Shutdown(JoobConnectionStringBuilder connectionDetails, TimeSpan gracePeriod)
         {
            Shutdown(new JoobConnection(connectionDetails), gracePeriod);
        }

        public static void Shutdown(JoobConnection connection, TimeSpan gracePeriod)
        {
            // Read before Disable changes it, and the finally block uses it. A connection that was
            // disabled before the call stays disabled afterwards. One that was enabled is enabled
            // again, even when a step inside the try throws.
            bool wasEnabled = IsEnabled(connection);
            // Disable the Database so that new connections cannot be opened until we shutdown
            Disable(connection);
            try
            {
                // Subscribers to ShutdownEvent are told before the shutdown and receive the same
                // grace period. If this or a later step throws, the remaining steps are skipped,
                // but the enabled state is still restored.
                ShutdownAdvisor.RaiseShuttingdown(connection, gracePeriod);

                JoobConnection.Shutdown(connection, gracePeriod);

                ShutdownAdvisor.RaiseShutdown(connection);
            }
            finally
            {
                // If it wasn't enabled before shutdown, don't enable it again afterwards.
                if (wasEnabled)
                    Enable(connection);
            }
        }

        #endregion

    }

}
