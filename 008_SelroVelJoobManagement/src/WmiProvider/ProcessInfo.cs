/*
 * Represents a Joob session as the Joob_Process WMI class, keyed only by the session's object id.
 * NodeInfo.LoadJoobSessiones publishes these. LockInfo builds them to produce the path text for
 * its LockedBy and RequestedBy references. Binding by id looks the session up in the current
 * context and leaves the key empty when that fails.
 */
using System.Management;
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class ProcessInfo
    {
        public const string WMI_ClassName = "Joob_Process";

        private JoobSession _embedded;

        public ProcessInfo(JoobSession process)
        {
            this._embedded = process;
        }

        [ManagementBind]
        public  ProcessInfo([ManagementName("Id")] string id)
        {
            ObjectId processId;
            JoobContext context = JoobContext.CurrentContext;
            if (context != null)
            {
                if (ObjectId.TryParse(id, out processId))
                {
                    this._embedded = context.GetObject<JoobSession>(processId);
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
