/*
 * Captures a snapshot of one node's operating-system and build details as the Joob_OSDetails WMI
 * class. Values are copied once, when the instance is made, from the dynamic object the node
 * returns, so later reads never go back to the node. The key is the node id plus
 * "/Joob_OSDetails". The bind constructor splits that key to find the owning node and take a fresh
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class OSDetails
    {
        public const string WMI_ClassName = "Joob_OSDetails";

        public OSDetails(JoobNode node)
        {
            InitializeMembers(node);
        }

        [ManagementBind]
        public OSDetails([ManagementName("Id")] string id)
        {
            string parentId;
            ObjectId partId;
            if(!string.IsNullOrWhiteSpace(id))
            {
                // Keeps the text before the first "/", so "12/Joob_OSDetails" yields "12". For an
                // id with no "/", IndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException.
                parentId = id.Substring(0,  id.IndexOf(Helper.IdPathSeparator));
                JoobContext context = JoobContext.CurrentContext;
                if (context != null)
                {
                    if (ObjectId.TryParse(parentId, out partId))
                    {
                        JoobNode owner = context.GetObject<JoobNode>(partId);
                        // A null owner is passed through; InitializeMembers returns early and
                        // leaves every property at its default.
                        InitializeMembers(owner);
                    }
                }
            }
        }

        /// <summary>
        /// Returns early on a null node, leaving Id and the strings null and the numbers and
        /// IsBigEndian at their defaults.
        /// </summary>
        void InitializeMembers(JoobNode node)
        {
            if (node == null)
            {
                return;
            }
            OwnerId = node.ObjectId.ToString();
            // For node id text "12" the key becomes "12/Joob_OSDetails", which is what the bind
            // constructor parses back.
            Id = OwnerId + Helper.IdPathSeparator + WMI_ClassName;

            // Each probe is read by a fixed property name from the dynamic object the node
            // returns, converted to the probe's type.
            JoobDynamicObject obj = node.GetOSDetails();
            Version = obj.GetPropertyValue<string>("version");
            Architecture = obj.GetPropertyValue<int>("architecture");
            PlatformId = obj.GetPropertyValue<int>("platformId");
            BuildArchitecture = obj.GetPropertyValue<string>("buildArchitecture");
            IsBigEndian = obj.GetPropertyValue<bool>("isBigEndian");
            CharacterSize = obj.GetPropertyValue<int>("characterSize");
            AddressWidth = obj.GetPropertyValue<int>("addressWidth");
            OSAddressWidth = obj.GetPropertyValue<int>("osAddressWidth");
            OSVersion = obj.GetPropertyValue<int>("osVersionEnum");
            OSVersionString = obj.GetPropertyValue<string>("osVersionString");
        }
        /// <summary>
        /// Builds one snapshot per node of the first JoobSystem in the current context as the
        /// enumeration is walked; nothing is yielded without a context.
        /// </summary>
        [ManagementEnumerator]
        public static System.Collections.IEnumerable EnumerateInstances()
        {
            JoobContext context = JoobContext.CurrentContext;
            if (context != null)
            {
                JoobSystem system = context.FirstInstance<JoobSystem>();
                foreach (JoobNode node in system.JoobNodes)
                {
                    yield return new OSDetails(node);
                }
            }
        }
        [ManagementKey]
        public string Id { get; private set; }

        [ManagementProbe]
        public string OwnerId { get; private set; }

        [ManagementProbe]
        public string Version { get; private set; }

        [ManagementProbe]
        public int Architecture { get; private set; }

        [ManagementProbe]
        public int PlatformId { get; private set; }

        [ManagementProbe]
        public string BuildArchitecture { get; private set; }

        [ManagementProbe]
        public bool IsBigEndian { get; private set; }

        [ManagementProbe]
        public int CharacterSize { get; private set; }

        [ManagementProbe]
        public int AddressWidth { get; private set; }

        [ManagementProbe]
        public int OSAddressWidth { get; private set; }

        [ManagementProbe]
        public int OSVersion { get; private set; }

        [ManagementProbe]
        public string OSVersionString { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}.Id=\"{1}\"", WMI_ClassName, Id);
        }
    }
}
