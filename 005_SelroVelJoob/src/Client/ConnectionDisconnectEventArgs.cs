/*
 * Event data for ConnectionDisconnectEvent: the connection, an integer status and whether the
 * process will terminate, all set once by an internal constructor.
 */
namespace SelroVel.Joob.Client;

using System;

public class ConnectionDisconnectEventArgs : EventArgs {
    internal ConnectionDisconnectEventArgs(IJoobConnection connection, int connectionStatus, bool goAway) {
        this.Connection = connection;
        this.Status = connectionStatus;
        this.ProcessWillTerminate = goAway;
    }

    public IJoobConnection Connection { get; private set; }

    public int Status { get; private set; }
    
    public bool ProcessWillTerminate { get; private set; }
}
