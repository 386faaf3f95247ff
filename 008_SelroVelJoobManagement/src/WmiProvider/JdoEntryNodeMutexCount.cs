/*
 * Specializes the name/value entry for mutex counts by fixing its category, so every key reads
 * owner/MutexCounts/name under this entry's own WMI class name.
 */
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class JdoEntryNodeMutexCount : JdoEntry
    {
        public const string WMI_ClassName = "Joob_JdoEntry_NodeMutexCount";
        private const string JdoEntryCategory = "MutexCounts";
        public JdoEntryNodeMutexCount(JoobObject obj, string name, object value)
            : base(obj, JdoEntryCategory, name, value)
        {
        }
    }
}
