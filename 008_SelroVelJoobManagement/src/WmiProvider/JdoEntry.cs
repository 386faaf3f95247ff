/*
 * Exposes one name/value property of an owner's dynamic object as a WMI instance. Its key is a
 * path built from the owner's object id, a category and the property name. Only code that already
 * holds the owner creates instances. The bind constructor leaves every property null.
 */
using System.Linq;
using System.Management;
using System.Management.Instrumentation;
using System.Security;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class JdoEntry
    {
        public const string WMI_ClassName = "Joob_JdoEntry";
        public JdoEntry(JoobObject obj, string category, string name, object value)
        {
            OwnerId = obj.ObjectId.ToString();
            Name = name;
            Value = value == null ? string.Empty : value.ToString();

            // For an owner id text "A", category "MutexCounts" and name "x", the key is
            // "A/MutexCounts/x". A null value is shown as an empty string.
            Id = string.Join(Helper.IdPathSeparator, OwnerId, category, name);
        }

        [ManagementBind]
        private JdoEntry([ManagementName("Id")] string id)
        {
            //This class is a child of a JoobObject and cannot be accessed directly.
        }

        [ManagementKey]
        public string Id { get; protected set; }

        [ManagementProbe]
        public string OwnerId { get; protected set; }

        [ManagementProbe]
        public string Name { get; protected set; }

        [ManagementProbe]
        public string Value { get; protected set; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}
