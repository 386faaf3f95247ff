/*
 * Exposes each Joob node as the Joob_Node WMI class and forwards management tasks such as
 * sampling, logging and cache sizing to the wrapped node. Most Load tasks create further WMI
 * instances (sessions, queued locks, OS details, object-cache entries, request statistics),
 * publish them through InstrumentationManager and return their ids, joined with ";" when there are
 * several. A static dictionary shared by every NodeInfo records what was published under each id,
 * so reloading an id revokes the old instance before the new one is published. That dictionary is
 * only touched under a static lock. With no wrapped node, tasks do nothing and return empty, zero
 * or false results.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;

using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management.WmiProvider
{
    [ManagementEntity(Name = WMI_ClassName)]
    public class NodeInfo
    {
        public const string WMI_ClassName = "Joob_Node";
        /// <summary>
        /// Maps each published id to the instance last published under it, across all NodeInfo
        /// objects, so a later load can revoke that instance first. An entry is removed only when
        /// it is about to be replaced.
        /// </summary>
        private static Dictionary<string, object> _publishedInfo = new Dictionary<string,object>();
        /// <summary>
        /// Guards _publishedInfo; every read and write of the dictionary happens inside a lock on
        /// this object.
        /// </summary>
        private static object _syncObj = new object();

        /// <summary>
        /// The wrapped node. It stays null when binding finds no current context or the id does not
        /// parse.
        /// </summary>
        private JoobNode _embedded;

        public NodeInfo(JoobNode node)
        {
            this._embedded = node;
        }

        /// <summary>
        /// Used by WMI to rebuild an instance from its key, the node's object id text, by looking
        /// the node up in the current context.
        /// </summary>
        [ManagementBind]
        public NodeInfo([ManagementName("Id")] string id)
        {
            ObjectId partId;
            JoobContext context = JoobContext.CurrentContext;
            if (context != null)
            {
                if (ObjectId.TryParse(id, out partId))
                {
                    this._embedded = context.GetObject<JoobNode>(partId);
                }
            }

        }

        /// <summary>
        /// Yields one NodeInfo per node of the first JoobSystem in the current context, and nothing
        /// when there is no context.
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
                    yield return new NodeInfo(node);
                }
            }
        }

        [ManagementKey]
        public string Id
        {
            get { return _embedded != null ? _embedded.ObjectId.ToString() : string.Empty; }
        }

        [ManagementProbe]
        public string NodeName
        {
            get { return _embedded != null ? _embedded.Name : string.Empty; }
        }

        /// <summary>
        /// Unlike its neighbours this property carries no ManagementProbe attribute, so WMI does
        /// not expose it; it returns 0 when there is no node.
        /// </summary>
        public int NodeType
        {
            get { return _embedded != null ? (int)_embedded.NodeType() : 0; }
        }

        [ManagementProbe]
        [ManagementReference(Type = "Joob_System")]
        public string JoobSystem
        {
            // Returns the text of JoobSystemInfo.ToString for the node's system, which the
            // reference attribute ties to the Joob_System class.
            get { return _embedded != null ? new JoobSystemInfo(_embedded.JoobSystem).ToString() : string.Empty; }
        }

        #region Methods

        /// <summary>
        /// Passes every argument straight to the node. When there is no node the call is silently
        /// ignored, as in the other forwarding tasks below.
        /// </summary>
        [ManagementTask]
        public void BeginIndividualRequestsLogging(int samplingHandle, bool localRequests, 
        bool remoteRequests, bool persistentCacheBuffers, bool transientCacheBuffers, 
        bool remoteTransientCacheBuffers, int userNumber, string userText)
        {
            if (_embedded != null)
            {
                _embedded.BeginIndividualRequestsLogging(samplingHandle, localRequests, 
                    remoteRequests, persistentCacheBuffers, transientCacheBuffers, 
                    remoteTransientCacheBuffers, userNumber, userText);
            }
        }

        [ManagementTask]
        public void EndIndividualRequestsLogging(int samplingHandle, int userNumber, string userText)
        {
            if (_embedded != null)
            {
                _embedded.EndIndividualRequestsLogging(samplingHandle, userNumber, userText);
            }
        }

        [ManagementTask]
        public void BeginSample(string libraryName, string initializationParameter)
        {
            if (_embedded != null)
            {
                _embedded.BeginSample(libraryName, initializationParameter);
            }
        }
        [ManagementTask]
        public void EndSample(int samplingHandle)
        {
            if (_embedded != null)
            {
                _embedded.EndSample(samplingHandle);
            }
        }
        /// <summary>
        /// All three outputs are zeroed first because out parameters must be assigned on every
        /// path, so callers see 0 when there is no node.
        /// </summary>
        [ManagementTask]
        public void GetCacheSizes(out Int64 persistentCache, out Int64 transientCache, out Int64 remoteTransientCache)
        {
            persistentCache = 0;
            transientCache = 0;
            remoteTransientCache = 0;
            if (_embedded != null)
            {
                _embedded.GetCacheSizes(out persistentCache, out transientCache, out remoteTransientCache);
            }
        }

        /// <summary>
        /// The ref values go to the node and whatever the node writes back returns to the caller;
        /// without a node they come back unchanged.
        /// </summary>
        [ManagementTask]
        public void SetCacheSizes(ref Int64 persistentCache, ref Int64 transientCache, ref Int64 remoteTransientCache)
        {
            if (_embedded != null)
            {
                _embedded.SetCacheSizes(ref persistentCache, ref transientCache, ref remoteTransientCache);
            }
        }

        /// <summary>
        /// Wraps every session of the node as a ProcessInfo and publishes it. Returns the ids
        /// joined by ";", or an empty string when there is no node or no session.
        /// </summary>
        [ManagementTask]
        [SecuritySafeCritical]
        public String LoadJoobSessiones()
        {
            if (_embedded == null)
            {
                return string.Empty;
            }

            // The whole build-and-publish loop runs under the shared lock, so two loads that touch
            // the same id cannot interleave their revoke, remove, add and publish steps.
            lock (_syncObj)
            {
                List<ProcessInfo> processes = new List<ProcessInfo>();
                foreach (JoobSession session in _embedded.JoobSessions)
                {
                    ProcessInfo pi = new ProcessInfo(session);
                    processes.Add(pi);
                    // A previously published id is revoked and dropped first. Without this,
                    // Dictionary.Add would throw on the duplicate key and the old instance would
                    // stay published.
                    if (_publishedInfo.ContainsKey(pi.Id))
                    {
                        InstrumentationManager.Revoke(_publishedInfo[pi.Id]);
                        _publishedInfo.Remove(pi.Id);
                    }

                    _publishedInfo.Add(pi.Id, pi);
                    InstrumentationManager.Publish(pi);
                }

                // For sessions with id texts "3" and "7" this returns "3;7".
                return string.Join(Helper.ItemsSeparator, processes.Select(p => p.Id).ToArray());
            }
        }

        [ManagementTask]
        [SecuritySafeCritical]
        public String LoadQueuedLocks(int maxEntries)
        {
            if (_embedded == null)
            {
                return string.Empty;
            }
            // Fetched before taking the lock, so the node call does not hold up other loads;
            // maxEntries is passed on unchanged.
            LockArray<Lock> locks = _embedded.GetQueuedLocks(maxEntries);

            lock (_syncObj)
            {
                List<LockInfo> lockInfos = new List<LockInfo>();
                foreach (Lock lck in locks)
                {
                    LockInfo lInf = new LockInfo(lck);
                    lockInfos.Add(lInf);
                    if (_publishedInfo.ContainsKey(lInf.Id))
                    {
                        InstrumentationManager.Revoke(_publishedInfo[lInf.Id]);
                        _publishedInfo.Remove(lInf.Id);
                    }
                    _publishedInfo.Add(lInf.Id, lInf);
                    InstrumentationManager.Publish(lInf);
                }
                // Same joining as LoadJoobSessiones: lock id texts "5" and "8" give "5;8".
                return string.Join(Helper.ItemsSeparator, lockInfos.Select(p => p.Id).ToArray());
            }
        }

        /// <summary>
        /// Fills names and values in step, so index k of one matches index k of the other. Nothing
        /// is published. Returns false with no node or on any exception; the arrays then hold
        /// whatever was read before the failure.
        /// </summary>
        [ManagementTask]
        public bool LoadMutexCounts(bool includeZeroContentions, out string[] names, out Int64[] values)
        {
            List<string> lstNames = new List<string>();
            List<Int64> lstValues = new List<long>();
            bool result = false;
            try
            {
                if (_embedded != null)
                {
                    JoobDynamicObject jdo = _embedded.GetMutexCounts(includeZeroContentions);
                    // Property indices run from 1 to PropertyCount inclusive, so a count of 3
                    // reads indices 1, 2 and 3, and a count of 0 reads nothing.
                    for (int i = 1, c = jdo.PropertyCount; i <= c; ++i)
                    {
                        lstNames.Add(jdo.GetPropertyName(i));
                        lstValues.Add(jdo.GetPropertyValueByIndex<long>(i));
                    }
                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            // Runs after the try block, so the out arrays are assigned on every path, including
            // after an exception.
            names = lstNames.ToArray();
            values = lstValues.ToArray();

            return result;
        }

        /// <summary>
        /// Publishes a fresh OSDetails snapshot for this node and returns its id, which has the
        /// form nodeId/Joob_OSDetails.
        /// </summary>
        [ManagementTask]
        [SecuritySafeCritical]
        public String LoadOSDetails()
        {
            if ((_embedded == null))
            {
                return string.Empty;
            }
            // Built outside the lock, because its constructor queries the node for OS details
            // straight away.
            OSDetails info = new OSDetails(_embedded);
            lock (_syncObj)
            {
                if (_publishedInfo.ContainsKey(info.Id))
                {
                    InstrumentationManager.Revoke(_publishedInfo[info.Id]);
                    _publishedInfo.Remove(info.Id);
                }
                _publishedInfo.Add(info.Id, info);
                InstrumentationManager.Publish(info);
            }
            return info.Id;
        }

        /// <summary>
        /// cacheType is matched to a CacheType name ignoring case. An unknown name, or no node,
        /// returns an empty string before anything is fetched.
        /// </summary>
        [ManagementTask]
        [SecuritySafeCritical]
        public String LoadObjectCaches(string cacheType)
        {
            CacheType ct;
            if ((_embedded == null) || !Enum.TryParse<CacheType>(cacheType, true, out ct))
            {
                return string.Empty;
            }
            JoobDynamicObject info = _embedded.GetObjectCaches(ct);
            lock (_syncObj)
            {
                List<JdoEntryNodeObjectCache> lstEntries = new List<JdoEntryNodeObjectCache>();
                for (int i = 1, c = info.PropertyCount; i <= c; ++i)
                {
                    // Each property becomes one entry keyed nodeId/ObjectCaches/name, so reloading
                    // a property with the same name replaces its earlier entry.
                    JdoEntryNodeObjectCache e = new JdoEntryNodeObjectCache(_embedded, info.GetPropertyName(i), info.GetPropertyValueByIndex(i));
                    lstEntries.Add(e);
                    if (_publishedInfo.ContainsKey(e.Id))
                    {
                        InstrumentationManager.Revoke(_publishedInfo[e.Id]);
                        _publishedInfo.Remove(e.Id);
                    }
                    _publishedInfo.Add(e.Id, e);
                    InstrumentationManager.Publish(e);
                }
                // For two properties "a" and "b" on node id text "9", this returns
                // "9/ObjectCaches/a;9/ObjectCaches/b".
                return String.Join(Helper.ItemsSeparator, lstEntries.Select(p => p.Id).ToArray());
            }
        }

        /// <summary>
        /// Same pattern as LoadOSDetails: takes a counter snapshot now, republishes it under
        /// nodeId/Joob_RequestStatistics and returns that id.
        /// </summary>
        [ManagementTask]
        [SecuritySafeCritical]
        public String LoadRequestStatistics()
        {
            if (_embedded == null)
            {
                return string.Empty;
            }

            RequestStatistics info = new RequestStatistics(_embedded);
            lock (_syncObj)
            {
                if (_publishedInfo.ContainsKey(info.Id))
                {
                    InstrumentationManager.Revoke(_publishedInfo[info.Id]);
                    _publishedInfo.Remove(info.Id);
                }
                _publishedInfo.Add(info.Id, info);
                InstrumentationManager.Publish(info);
            }
            return info.Id;
        }

        [ManagementTask]
        public void LoadRpcServerStatistics(bool detailed)
        {
        }

        /// <summary>
        /// Every flag, the sampling handle and the user number and text are forwarded to the node
        /// unchanged.
        /// </summary>
        [ManagementTask]
        public void LogObjectCaches(int samplingHandle, bool persistentCacheStats, bool persistentCacheBuffers, 
          bool transientCacheStats, bool transientCacheBuffers, bool remoteTransientCacheStats, 
          bool remoteTransientCacheBuffers, int userNumber, string userText)
        {
            if ((_embedded != null))
            {
                _embedded.LogObjectCaches(samplingHandle, persistentCacheStats, persistentCacheBuffers, 
                    transientCacheStats, transientCacheBuffers, remoteTransientCacheStats, 
                    remoteTransientCacheBuffers, userNumber, userText);
            }
        }

        [ManagementTask]
        public void LogRequestStatistics(int samplingHandle, bool local, bool remote, int userNumber, string userText)
        {
            if ((_embedded != null))
            {
                _embedded.LogRequestStatistics(samplingHandle, local, remote, userNumber, userText);
            }
        }

        [ManagementTask]
        public void LogUserCommand(int samplingHandle, string command, int userNumber, string userText)
        {
            if ((_embedded != null))
            {
                _embedded.LogUserCommand(samplingHandle, command, userNumber, userText);
            }
        }
        #endregion Methods

        /// <summary>
        /// Builds the WMI object path text, for example Joob_Node.Id="4" for an id text of "4".
        /// With no node the quotes are empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.Id=\"{1}\"", WMI_ClassName, Id);
        }
    }
}
