/*
 * Event data for ShutdownEvent, holding only the connection given to RaiseShutdown.
 */
namespace SelroVel.Joob.Client;

using System;

public class ShutdownEventArgs : EventArgs {
    internal ShutdownEventArgs(IJoobConnection connection) {
        this.Connection = connection;
    }

    public IJoobConnection Connection { get; private set; }
}
