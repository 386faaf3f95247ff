/*
 * Exposes a Joob notification as the Joob_Notification WMI class, with its object id as the only
 * key and no other properties. An instance is built from a Notification object, or by WMI binding,
 * which looks the id up in the current context. When there is no context or the id does not parse,
 * the key reads as an empty string.
 */
using System.Management;
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class NotificationInfo
    {
        public const string WMI_ClassName = "Joob_Notification";
        private Notification _embedded;

        public NotificationInfo(Notification note)
        {
            this._embedded = note;
        }

        [ManagementBind]
        public NotificationInfo([ManagementName("Id")] string id)
        {
            ObjectId eventId;
            JoobContext context = JoobContext.CurrentContext;
            if (context != null)
            {
                if (ObjectId.TryParse(id, out eventId))
                {
                    this._embedded = context.GetObject<Notification>(eventId);
                }
            }
        }

        [ManagementKey]
        public string Id
        {
            get { return _embedded != null ? _embedded.ObjectId.ToString() : string.Empty; }
        }

        public override string ToString()
        {
            return string.Format("{0}.Id=\"{1}\"", WMI_ClassName, Id);
        }
     }
}
