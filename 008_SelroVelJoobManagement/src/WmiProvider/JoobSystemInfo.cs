/*
 * Exposes a JoobSystem to WMI as the "Joob_System" class by using
 * System.Management.Instrumentation attributes on a thin wrapper. An instance either wraps a
 * system passed in directly, binds by key by parsing the Id into an ObjectId and resolving it in
 * the current JoobContext, or comes from enumeration, which yields the context's first JoobSystem.
 * Properties read from the wrapped system, and each management task forwards its arguments to the
 * method of the same name on it. When no system could be resolved, every member falls back to an
 * empty string, a zero or doing nothing instead of throwing.
 */
namespace SelroVel.Joob.Management.WmiProvider
{
#pragma warning disable 1591

    using System;
    using System.Management.Instrumentation;

    using SelroVel.Joob.Client;

    using JoobSystem = SelroVel.Joob.Management.JoobSystem;

    [ManagementEntity(Name = WMI_ClassName)]
    public class JoobSystemInfo
    {
        /// <summary>
        /// ToString also uses this class name to build the object path, so changing it changes both
        /// the WMI class and the paths handed out.
        /// </summary>
        public const string WMI_ClassName = "Joob_System";

        /// <summary>
        /// Stays null when binding finds no context or cannot parse the id; every member checks for
        /// this.
        /// </summary>
        private JoobSystem _embedded = null;

        public JoobSystemInfo(JoobSystem sys)
        {
            this._embedded = sys;
        }

        /// <summary>
        /// WMI calls this with the key value taken from an object path, which is the string
        /// produced by Id. If there is no current context or the id does not parse, the instance is
        /// still created but wraps nothing.
        /// </summary>
        [ManagementBind]
        public JoobSystemInfo([ManagementName("Id")] string id)
        {
            ObjectId objectId;
            JoobContext context = JoobContext.CurrentContext;
            if (context != null && ObjectId.TryParse(id, out objectId))
            {
                this._embedded = context.GetObject<JoobSystem>(objectId);
            }
        }
        
        /// <summary>
        /// Returns a single-element array built from the context's first JoobSystem, so WMI sees
        /// one instance. It returns null when no current context exists.
        /// </summary>
        [ManagementEnumerator]
        public static System.Collections.IEnumerable EnumerateInstances()
        {
            JoobContext context = JoobContext.CurrentContext;
            if (context != null)
            {
                return new JoobSystemInfo[] { new JoobSystemInfo(context.FirstInstance<JoobSystem>()) };
            }
            return null;
        }

        /// <summary>
        /// Key property whose value is the wrapped system's ObjectId as a string, or an empty
        /// string when nothing is wrapped.
        /// </summary>
        [ManagementKey]
        public string Id
        {
            get
            {
                return this._embedded == null ? string.Empty : this._embedded.ObjectId.ToString();
            }
        }


        /// <summary>
        /// The value is the string form of a NodeInfo built around the current node, and the
        /// attribute declares it as a reference to a Joob_Node instance.
        /// </summary>
        [ManagementProbe, ManagementReference(Type = "Joob_Node")]
        public string CurrentJoobNode
        {
            get
            {
                return this._embedded == null ? string.Empty : (new NodeInfo(this._embedded.CurrentJoobNode)).ToString();
            }
        }

        private System.Collections.Generic.List<JoobNode> JoobNodes
        {
            get
            {
                return this._embedded == null ? new System.Collections.Generic.List<JoobNode>() : new System.Collections.Generic.List<JoobNode>(this._embedded.JoobNodes);
            }
        }

        /// <summary>
        /// BeginLockContentionStatistics
        /// </summary>
        [ManagementTask]
        public void BeginLockContentionStatistics(int tableSize)
        {
            // tableSize is passed through unchecked, so any range rules belong to the wrapped
            // system.
            if (this._embedded != null)
            {
                this._embedded.BeginLockContentionStatistics(tableSize);
            }
        }

        /// <summary>
        /// EndLockContentionStatistics
        /// </summary>
        [ManagementTask]
        public void EndLockContentionStatistics()
        {
            if (this._embedded != null)
            {
                this._embedded.EndLockContentionStatistics();
            }
        }

        /// <summary>
        /// ClearLockContentionStatistics
        /// </summary>
        [ManagementTask]
        public void ClearLockContentionStatistics()
        {
            if (this._embedded != null)
            {
                this._embedded.ClearLockContentionStatistics();
            }
        }


        /// <summary>
        /// BeginObjectTracking
        /// </summary>
        [ManagementTask]
        public void BeginObjectTracking(string fileName)
        {
            if (this._embedded != null)
            {
                this._embedded.BeginObjectTracking(fileName);
            }
        }

        /// <summary>
        /// EndObjectTracking
        /// </summary>
        [ManagementTask]
        public void EndObjectTracking()
        {
            if (this._embedded != null)
            {
                this._embedded.EndObjectTracking();
            }
        }

        /// <summary>
        /// The flags choose which kinds of requests and cache buffers are logged. Together with the
        /// sampling handle, the user number and the user text, they are forwarded unchanged.
        /// </summary>
        [ManagementTask]
        public void BeginIndividualRequestsLogging(int samplingHandle,
            bool localRequests, bool remoteRequests, bool persistentCacheBuffers, bool transientCacheBuffers, bool remoteTransientCacheBuffers, 
            int userNumber, string userText)
        {
            if (this._embedded != null)
            {
                this._embedded.BeginIndividualRequestsLogging(samplingHandle, localRequests, remoteRequests, persistentCacheBuffers, transientCacheBuffers, remoteTransientCacheBuffers, userNumber, userText);
            }
        }

        /// <summary>
        /// Takes the same handle, user number and text shape as the begin call and forwards them.
        /// </summary>
        [ManagementTask]
        public void EndIndividualRequestsLogging(int samplingHandle, int userNumber, string userText)
        {
            if (this._embedded != null)
            {
                this._embedded.EndIndividualRequestsLogging(samplingHandle, userNumber, userText);
            }
        }

        /// <summary>
        /// Starts a sample under the given handle, passing the library name and initialization
        /// parameter straight through.
        /// </summary>
        [ManagementTask]
        public void BeginSample(int samplingHandle, string libraryName, string initializationParameter)
        {
            if (this._embedded != null)
            {
                this._embedded.BeginSample(samplingHandle, libraryName, initializationParameter);
            }
        }

        [ManagementTask]
        public void EndSample(int samplingHandle)
        {
            if (this._embedded != null)
            {
                this._embedded.EndSample(samplingHandle);
            }
        }

        /// <summary>
        /// Returns the handle produced by the wrapped system. When nothing is wrapped, the caller
        /// gets 0.
        /// </summary>
        [ManagementTask]
        public int BeginSampleGroupDefinition()
        {
            return this._embedded != null ? this._embedded.BeginSampleGroupDefinition() : 0;
        }

        [ManagementTask]
        public void EndSampleGroupDefinition(int samplingHandle)
        {
            if (this._embedded != null)
            {
                this._embedded.EndSampleGroupDefinition(samplingHandle);
            }
        }

        [ManagementTask]
        public void EnableRemoteSampling(int samplingHandle, string nodeId)
        {
            if (this._embedded != null)
            {
                JoobNode node = null;
                this._embedded.EnableRemoteSampling(samplingHandle, node);
            }
        }

        [ManagementTask]
        public void DisableRemoteSampling(int samplingHandle, string nodeId)
        {
            if (this._embedded != null)
            {
                JoobNode node = null;
                this._embedded.DisableRemoteSampling(samplingHandle, node);
            }
        }

        [ManagementTask]
        public void ForceOffUser(string nodeId, string processId)
        {
            if (this._embedded != null)
            {
                JoobNode foundNode = null;
                JoobSession child = null;
                if (foundNode != null && child != null)
                {
                    this._embedded.ForceOffUser(foundNode, child);
                }
            }
        }

        /// <summary>
        /// Forms a WMI object path from the key. For example, an Id of abc gives
        /// Joob_System.Id="abc", and an unbound instance gives Joob_System.Id="".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.Id=\"{1}\"", WMI_ClassName, this.Id);
        }
    }
}
