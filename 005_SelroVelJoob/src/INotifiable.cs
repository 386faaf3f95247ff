/*
 * Contract for objects that raise user and system notifications, each given an event number,
 * target object id and user info, plus a notification count adjusted by paired increment and
 * decrement methods.
 */
namespace SelroVel.Joob;

using System;
using System.Security;

internal interface INotifiable {
    event EventHandler<NotificationEventArgs> UserNotification;

    event EventHandler<NotificationEventArgs> SystemNotification;

    ObjectId ObjectId {
        [SecurityCritical]
        get;
    }

    [SecurityCritical]
    void RaiseUserNotificationEvent(Int32 eventNo, ObjectId target, Object userInfo);

    [SecurityCritical]
    void RaiseSystemNotificationEvent(Int32 eventNo, ObjectId target, Object userInfo);

    [SecurityCritical]
    int IncrementNotificationCount();

    [SecurityCritical]
    int DecrementNotificationCount();
}
