/*
 * Static relay that lets code inside the assembly tell subscribers about an impending shutdown
 * with a grace period, a completed shutdown, or a connection disconnect. Each Raise method passes
 * the connection as sender with fresh event data, and discards any exception a handler throws.
 */
namespace SelroVel.Joob.Client;

using System;

internal static class ShutdownAdvisor {

    // To assist in shutting down gracefully
    public static event EventHandler<ShuttingdownEventArgs> ShuttingdownEvent;

    internal static void RaiseShuttingdown(IJoobConnection connection, TimeSpan gracePeriod) {
        // Copying the delegate to a local means a handler removed on another thread after the null
        // check cannot cause a null invocation.
        EventHandler<ShuttingdownEventArgs> eh = ShuttingdownEvent;

        if (eh != null) {
            try {
                eh(connection, new ShuttingdownEventArgs(connection, gracePeriod));
            } catch { }
        }
    }

    public static event EventHandler<ShutdownEventArgs> ShutdownEvent;

    internal static void RaiseShutdown(IJoobConnection connection) {
        EventHandler<ShutdownEventArgs> eh = ShutdownEvent;

        if (eh != null) {
            try {
                eh(connection, new ShutdownEventArgs(connection));
            } catch { }
        }
    }

    public static event EventHandler<ConnectionDisconnectEventArgs> ConnectionDisconnectEvent;

    internal static void RaiseConnectionDisconnect(IJoobConnection connection, int connectionStatus, bool goAway) {
        EventHandler<ConnectionDisconnectEventArgs> eh = ConnectionDisconnectEvent;

        if (eh != null) {
            try {
                eh(connection, new ConnectionDisconnectEventArgs(connection, connectionStatus, goAway));
            } catch { }
        }
    }
}
