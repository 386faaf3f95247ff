/*
 * Subscriber kinds; ReturnToDotNet is explicitly 2, no member has 1, and GENERIC aliases it.
 */
namespace SelroVel.Joob;

internal enum NotificationSubscriberType {
    ReturnToJade,

    ReturnToDotNet = 2,

    GENERIC = ReturnToDotNet
}
