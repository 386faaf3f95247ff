/*
 * Specializes the name/value entry for object-cache properties. NodeInfo.LoadObjectCaches creates
 * and publishes one entry per property, keyed owner/ObjectCaches/name.
 */
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class JdoEntryNodeObjectCache : JdoEntry
    {
        public const string WMI_ClassName = "Joob_JdoEntry_NodeObjectCache";
        private const string JdoEntryCategory = "ObjectCaches";

        public JdoEntryNodeObjectCache(JoobObject obj, string name, object value)
            : base(obj, JdoEntryCategory, name, value)
        {
        }
    }
}
