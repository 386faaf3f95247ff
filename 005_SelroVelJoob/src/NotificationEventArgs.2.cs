/*
 * Event data for notifications: the event number, the originating JoobObject and caller-supplied
 * user info, all set once by an internal constructor.
 */
namespace SelroVel.Joob;

using System;

public class NotificationEventArgs : EventArgs {
    internal NotificationEventArgs(Int32 eventNumber, JoobObject source, Object userInfo) {
        this.EventNumber = eventNumber;
        this.Instance = source;
        this.UserInfo = userInfo;
    }

    public Int32 EventNumber { get; private set; }

    public JoobObject Instance { get; private set; }

    public Object UserInfo { get; private set; }
}
