/*
 * Immutable event data pairing an event number with a target ObjectId and an optional caller
 * object.
 */
namespace SelroVel.Joob
{
    [System.Diagnostics.DebuggerDisplay("EventNo={EventNo}, Target={Target}, UserInfo={UserInfo}")]
    public class NotificationEventArgs : System.EventArgs
    {
        public NotificationEventArgs(int eventNo, ObjectId target, object userInfo)
        {
            EventNo = eventNo;
            Target = target;
            UserInfo = userInfo;
        }

        public int EventNo { get; private set; }

        public ObjectId Target { get; private set; }

        public object UserInfo { get; private set; }

        public bool IsSystemEvent
        {
            get
            {
                // System events are 0 up to but excluding UserBase; negative numbers count as
                // neither, so -1 returns false.
                return EventNo >= 0 && EventNo < NotificationEventConstants.UserBase;
            }
        }
    }
}
