/*
 * Notification response modes; CALLCALLBACKSTRAIGHTAWAY has the same value as Continuous.
 */
namespace SelroVel.Joob;

internal enum NotificationResponseType {
    Continuous,

    Cancel,

    Suspend,

    CALLCALLBACKSTRAIGHTAWAY = Continuous
}
