/*
 * Snapshots a node's request counters as the Joob_RequestStatistics WMI class: transactions,
 * object operations, notifications, server methods and events. The counters are filled once, when
 * the instance is built, into a transient dynamic object that the node writes into. A published
 * instance therefore keeps its values until NodeInfo.LoadRequestStatistics replaces it. The key is
 * the node id plus "/Joob_RequestStatistics", which the bind constructor splits to find the node
 * again and take a fresh reading.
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
    public class RequestStatistics
    {
        public const string WMI_ClassName = "Joob_RequestStatistics";

        public RequestStatistics(JoobNode node)
        {
            InitializeMembers(node);
        }

        [ManagementBind]
        public RequestStatistics([ManagementName("Id")] string id)
        {
            string parentId;
            ObjectId partId;
            if (!string.IsNullOrWhiteSpace(id))
            {
                // Keeps the part before the first "/", so "12/Joob_RequestStatistics" gives "12".
                // For an id with no "/", Substring throws ArgumentOutOfRangeException.
                parentId = id.Substring(0, id.IndexOf(Helper.IdPathSeparator));
                JoobContext context = JoobContext.CurrentContext;
                if (context != null)
                {
                    if (ObjectId.TryParse(parentId, out partId))
                    {
                        JoobNode owner = context.GetObject<JoobNode>(partId);
                        // When the owner lookup yields null nothing is set, so Id and OwnerId stay
                        // null and every counter reads 0.
                        if (owner != null)
                        {
                            InitializeMembers(owner);
                        }
                    }
                }
            }
        }

        void InitializeMembers(JoobNode node)
        {
            if (node == null)
            {
                return;
            }
            OwnerId = node.ObjectId.ToString();
            // For node id text "12" the key becomes "12/Joob_RequestStatistics", matching what the
            // bind constructor parses.
            Id = OwnerId + Helper.IdPathSeparator + WMI_ClassName;

            // Unlike OSDetails, which receives its dynamic object from the node, this code first
            // creates an empty transient object and GetRequestStatistics fills it.
            JoobDynamicObject obj = new JoobDynamicObject(ClassPersistence.Transient);
            node.GetRequestStatistics(obj);
            // Each counter is read as a 64-bit value under the camel-case form of its probe's
            // name.
            CommittedTransactions = obj.GetPropertyValue<long>("committedTransactions");
            AbortedTransactions = obj.GetPropertyValue<long>("abortedTransactions");
            GetObjects = obj.GetPropertyValue<long>("getObjects");
            CreateObjects = obj.GetPropertyValue<long>("createObjects");
            DeleteObjects = obj.GetPropertyValue<long>("deleteObjects");
            UpdateObjects = obj.GetPropertyValue<long>("updateObjects");
            LockObjects = obj.GetPropertyValue<long>("lockObjects");
            UnlockObjects = obj.GetPropertyValue<long>("unlockObjects");
            BeginNotifications = obj.GetPropertyValue<long>("beginNotifications");
            EndNotifications = obj.GetPropertyValue<long>("endNotifications");
            ServerMethodExecutions = obj.GetPropertyValue<long>("serverMethodExecutions");
            CauseEvents = obj.GetPropertyValue<long>("causeEvents");
        }

        [ManagementKey]
        public string Id { get; private set; }

        /// <summary>
        /// Builds and reads one snapshot per node of the first JoobSystem in the current context as
        /// the enumeration is walked; nothing is yielded without a context.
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
                    yield return new RequestStatistics(node);
                }
            }
        }

        [ManagementProbe]
        public string OwnerId { get; private set; }

        [ManagementProbe]
        public Int64 CommittedTransactions { get; private set; }

        [ManagementProbe]
        public Int64 AbortedTransactions { get; private set; }

        [ManagementProbe]
        public Int64 GetObjects { get; private set; }

        [ManagementProbe]
        public Int64 CreateObjects { get; private set; }

        [ManagementProbe]
        public Int64 DeleteObjects { get; private set; }

        [ManagementProbe]
        public Int64 UpdateObjects { get; private set; }

        [ManagementProbe]
        public Int64 LockObjects { get; private set; }

        [ManagementProbe]
        public Int64 UnlockObjects { get; private set; }

        [ManagementProbe]
        public Int64 BeginNotifications { get; private set; }

        [ManagementProbe]
        public Int64 EndNotifications { get; private set; }

        [ManagementProbe]
        public Int64 ServerMethodExecutions { get; private set; }

        [ManagementProbe]
        public Int64 CauseEvents { get; private set; }



        /// <summary>
        /// Builds the WMI object path text, for example
        /// Joob_RequestStatistics.Id="12/Joob_RequestStatistics".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.Id=\"{1}\"", WMI_ClassName, Id);
        }
    }
}
