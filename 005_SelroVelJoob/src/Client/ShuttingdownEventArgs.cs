/*
 * Event data for ShuttingdownEvent: the connection and grace period given to RaiseShuttingdown,
 * both fixed at construction.
 */
namespace SelroVel.Joob.Client;

using System;

public class ShuttingdownEventArgs : EventArgs {
    internal ShuttingdownEventArgs(IJoobConnection connection, TimeSpan gracePeriod) {
        this.Connection = connection;
        this.GracePeriod = gracePeriod;
    }

    public IJoobConnection Connection { get; private set; }

    public TimeSpan GracePeriod { get; private set; }
}
