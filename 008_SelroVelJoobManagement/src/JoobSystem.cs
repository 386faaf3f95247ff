using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.MetaSchema;
using SelroVel.Joob.Metadata;
using System.Security;
using SelroVel.Joob;

namespace SelroVel.Joob.Management
{
    #region Joob Declaration

    /// <summary>
    /// Represents the System object in Joob.
    /// </summary>
    [JomlType(JomlTypeKind.System, "System", typeof(JoobSystem))]
    [JoobClass("System", "RootSchema")]
    [MetadataType(typeof(JoobSystem_Metadata))]
    [DataContract(IsReference=true)]
    public partial class JoobSystem : JoobObject
    {
        private static JoobSystem_Metadata _metaModel;
        static JoobSystem()
        {
            // Metadata is loaded once per type in the static constructor, so every instance and
            // static member shares the same meta model.
            _metaModel = MetadataCache<JoobSystem_Metadata>.GetData();
        }

        /// <summary>
        /// Public constructor binds the instance to the System class metadata from the cached meta
        /// model.
        /// </summary>
        public JoobSystem(ClassPersistence lifetime)
            : base(lifetime, typeof(JoobSystem), _metaModel.metaClass)
        {
        }
        /// <summary>
        /// Lets derived types supply their own type and class metadata.
        /// </summary>
        protected JoobSystem(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass)
        {
        }
        #endregion
        #region Property Getters/Setters

        [SecuritySafeCritical]
        public static JoobSystem CurrentSystem(JoobConnection connection)
        {
            JoobContext context = JoobContext.ContextForConnection(connection);
            // Falls back to the current context when the connection has no context of its own,
            // which includes a null connection as passed by GetProductionMode.
            if (context == null)
                context = JoobContext.CurrentContext;
            // The system object is looked up by the oid the process agent holds, so it reflects
            // whatever system the chosen context is attached to.
            return context.FindInstance<JoobSystem>(context.ProcessAgent.SystemOid);
        }

        public string Name
        {
            // Read-only; the name is fetched through the class metadata on each access.
            get { return this.GetPropertyString(_metaModel.metaClass, _metaModel.nameMeta); }
        }

        public NodeDict<JoobNode> JoobNodes
        {
            // The node collection is fetched through the class metadata each time it is read.
            get { return this.GetPropertyCollection<NodeDict<JoobNode>, JoobNode>(_metaModel.metaClass, _metaModel.nodesMeta); }
        }

        /// <summary>
        /// Returns the current <see cref="SelroVel.Joob.Management.JoobNode">JoobNode</see> object for the current node.
        /// </summary>
        public JoobNode CurrentJoobNode
        {
            // Resolved each time from the node oid held by the process agent.
            [SecuritySafeCritical]
            get { return Context.FindInstance<JoobNode>(Context.ProcessAgent.NodeOid); }
        }

        /// <summary>
        /// Returns the current <see cref="SelroVel.Joob.MetaSchema.Schema">Schema</see> object for the current node.
        /// </summary>
        /// <remarks>This value may be out of date if <see cref="SelroVel.Joob.Client.ProcessAgent">Process.JoobWaitOnJobNotification</see> has not been called after a new schema was made the current schema</remarks>
        public Schema CurrentSchema
        {
            // Resolved from the schema oid held by the process agent, so it follows that oid
            // rather than caching a Schema.
            [SecuritySafeCritical]
            get { return Context.FindInstance<Schema>(Context.ProcessAgent.SchemaOid); }
        }

        #endregion
        #region Database methods

        /// <summary>
        /// Begins object access count logging on all server databases.  
        /// </summary>
        public void BeginIndividualRequestsLogging(int samplingHandle, bool localRequests, bool remoteRequests, bool persistentCacheBuffers, bool transientCacheBuffers, bool remoteTransientCacheBuffers, int userNumber, string userText)
        {
            // Parameters are disposed in reverse order after the send; their order in the array
            // must match the server method signature.
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_localRequests = new JadeParamBoolean(localRequests))
            using (JadeParam jp_remoteRequests = new JadeParamBoolean(remoteRequests))
            using (JadeParam jp_persistentCacheBuffers = new JadeParamBoolean(persistentCacheBuffers))
            using (JadeParam jp_transientCacheBuffers = new JadeParamBoolean(transientCacheBuffers))
            using (JadeParam jp_remoteTransientCacheBuffers = new JadeParamBoolean(remoteTransientCacheBuffers))
            using (JadeParam jp_userNumber = new JadeParamInteger(userNumber))
            using (JadeParam jp_userText = new JadeParamJadeString(userText))
                SendMsg(_metaModel.beginIndividualRequestsLoggingMeta, null, new[] { jp_samplingHandle, jp_localRequests, jp_remoteRequests, jp_persistentCacheBuffers, jp_transientCacheBuffers, jp_remoteTransientCacheBuffers, jp_userNumber, jp_userText });
        }

        /// <summary>
        /// Begins lock contention statistics.  
        /// </summary>
        public void BeginLockContentionStatistics(int tableSize)
        {
            // tableSize is passed through unchanged to the server.
            using (JadeParam jp_tableSize = new JadeParamInteger(tableSize))
                SendMsg(_metaModel.beginLockContentionStatsMeta, null, new[] { jp_tableSize });
        }

        /// <summary>
        /// Begins object tracking on all server databases.  
        /// </summary>
        public void BeginObjectTracking(string fileName)
        {
            using (JadeParam jp_fileName = new JadeParamJadeString(fileName))
                SendMsg(_metaModel.beginObjectTrackingMeta, null, new[] { jp_fileName });
        }

        /// <summary>
        /// Sends a <see cref="SampleBeginCommand">JADE library command</see> to the database servers.  
        /// </summary>
        public void BeginSample(int samplingHandle, string libraryName, string initializationParameter)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_libraryName = new JadeParamJadeString(libraryName))
            using (JadeParam jp_initializationParameter = new JadeParamJadeString(initializationParameter))
                SendMsg(_metaModel.beginSampleMeta, null, new[] { jp_samplingHandle, jp_libraryName, jp_initializationParameter });
        }

        /// <summary>
        /// Begins definition of a user-defined group of samples.  
        /// </summary>
        public int BeginSampleGroupDefinition()
        {
            using (JadeParamInteger jp_samplingHandle = new JadeParamInteger(Usage.Out))
            {
                // No arguments are sent; the only value exchanged is the returned handle.
                SendMsg(_metaModel.beginSampleGroupDefinitionMeta, jp_samplingHandle, null);
                // The sampling handle comes back through the return parameter and is the value to
                // pass to EndSampleGroupDefinition.
                return jp_samplingHandle.Value;
            }
        }

        /// <summary>
        /// Clears the lock contention statistics.  
        /// </summary>
        public void ClearLockContentionStatistics()
        {
            // No arguments; resets the server-side counters.
            SendMsg(_metaModel.clearLockContentionStatsMeta, null, null);
        }

        /// <summary>
        /// Disables remote sampling.  
        /// </summary>
        public void DisableRemoteSampling(int samplingHandle, JoobNode node)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_node = new JadeParamJadeObject(node))
                SendMsg(_metaModel.disableRemoteSamplingMeta, null, new[] { jp_samplingHandle, jp_node });
        }

        /// <summary>
        /// Enables remote sampling.  
        /// </summary>
        public void EnableRemoteSampling(int samplingHandle, JoobNode node)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_node = new JadeParamJadeObject(node))
                SendMsg(_metaModel.enableRemoteSamplingMeta, null, new[] { jp_samplingHandle, jp_node });
        }

        /// <summary>
        /// Ends object access count logging on all server databases.  
        /// </summary>
        public void EndIndividualRequestsLogging(int samplingHandle, int userNumber, string userText)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_userNumber = new JadeParamInteger(userNumber))
            using (JadeParam jp_userText = new JadeParamJadeString(userText))
                SendMsg(_metaModel.endIndividualRequestsLoggingMeta, null, new[] { jp_samplingHandle, jp_userNumber, jp_userText });
        }

        /// <summary>
        /// Ends lock contention statistics.
        /// </summary>
        public void EndLockContentionStatistics()
        {
            // No arguments.
            SendMsg(_metaModel.endLockContentionStatsMeta, null, null);
        }

        /// <summary>
        /// Ends object tracking on all server databases.  
        /// </summary>
        public void EndObjectTracking()
        {
            // No arguments.
            SendMsg(_metaModel.endObjectTrackingMeta, null, null);
        }

        /// <summary>
        /// Sends a <see cref="SampleEndCommand">JADE library command</see> to the database servers.  
        /// </summary>
        public void EndSample(int samplingHandle)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
                SendMsg(_metaModel.endSampleMeta, null, new[] { jp_samplingHandle });
        }

        /// <summary>
        /// Registers a user-defined group of samples.  
        /// </summary>
        public void EndSampleGroupDefinition(int samplingHandle)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
                SendMsg(_metaModel.endSampleGroupDefinitionMeta, null, new[] { jp_samplingHandle });
        }

        /// <summary>
        /// Forces off the specified user session.  
        /// </summary>
        public void ForceOffUser(JoobNode node, JoobSession session)
        {
            using (JadeParam jp_node = new JadeParamJadeObject(node))
            using (JadeParam jp_session = new JadeParamJadeObject(session))
                SendMsg("forceOffUser", null, new[] { jp_node, jp_session });
        }

        /// <summary>
        /// Requests class access frequency logging.  
        /// </summary>
        /// <param name='enable'>
        /// Enables or disables the class access frequency logging.  A value of false allows testers to capture class access statistics close to the time that the JADE image ends
        /// since WatchDog will not begin profiling if this service is disabled.  True enables this profiling.
        /// </param>
        /// <returns>
        /// A boolean value indicating if Class Access Frequency logging mode is currently active (true) or inactive (false).  
        /// This logging mode is dependent on values specified in the PCS setting, and may be automatically activated when profiling is started.  
        /// If profiling is subsequently stopped (by '~/profOff') then Class Access Frequency logging will also be stopped.
        /// </returns>
        public bool EnableClassAccessFrequencies(bool enable)
        {
            using (JadeParamBoolean jp_result = new JadeParamBoolean(Usage.Out))
            using (JadeParam jp_enable = new JadeParamBoolean(enable))
            {
                SendMsg(_metaModel.enableClassAccessFrequencies, jp_result, new[] { jp_enable });
                // The result reports whether logging is active now, which may differ from the
                // enable value requested.
                return jp_result.Value;
            }
        }

        /// <summary>
        /// Returns the class access frequencies.  
        /// </summary>
        /// <param name='clsNumArray'>
        /// If a null value is passed, then this method returns (in arrays1 and arrays2) the schema class index numbers and access counts for each 
        /// class accessed after the reset.  If an IntegerArray object is passed (containing entries) then only the schema class index numbers in that array
        /// are printed (and their counts in the corresponding entries in the Integer64Array passed as the 2nd parameter).  If the IntegerArray object is 
        /// passed with no entries, then no details are printed, and just a total (accumulated) count is printed.
        /// </param>
        /// <param name='freqArray'>
        /// If supplied, must be a reference to an Integer64Array object to receive the per-class access counts corresponding to the schema class numbers in clsNumArray.
        /// </param>
        public void GetClassAccessFrequencies(IntegerArray clsNumArray, Integer64Array freqArray)
        {
            using (JadeParam jp_clsNumArray = new JadeParamJadeObject(clsNumArray))
            using (JadeParam jp_freqArray = new JadeParamJadeObject(freqArray, Usage.InOut))
                SendMsg(_metaModel.getClassAccessFrequenciesMeta, null, new[] { jp_clsNumArray, jp_freqArray });
        }

        /// <summary>
        /// Returns the database role.  
        /// </summary>
        public DatabaseRole GetDatabaseRole()
        {
            using (JadeParamInteger jp_databaseRole = new JadeParamInteger(Usage.Out))
            {
                SendMsg(_metaModel.getDatabaseRoleMeta, jp_databaseRole);
                // The integer returned by the server is cast straight to the enum with no range
                // check.
                return (DatabaseRole)jp_databaseRole.Value;
            }
        }

        /// <summary>
        /// Retrieves the database statistics held on the server database.  
        /// </summary>
        public JoobDynamicObject GetDatabaseStatistics()
        {
            // The transient dynamic object is passed to the server to be filled with statistics,
            // then returned after the parameter has been disposed.
            JoobDynamicObject jdo = new JoobDynamicObject(ClassPersistence.Transient);
            using (JadeParam jp_jdo = new JadeParamJadeObject(jdo))
                SendMsg(_metaModel.getDatabaseStatsMeta, null, new[] { jp_jdo });

            return jdo;
        }

        /// <summary>
        /// Returns the database subrole.  
        /// </summary>
        public DatabaseSubRole GetDatabaseSubrole()
        {
            using (JadeParamInteger jp_databaseSubrole = new JadeParamInteger(Usage.Out))
            {
                SendMsg(_metaModel.getDatabaseSubroleMeta, jp_databaseSubrole);
                // As with GetDatabaseRole, the raw integer is cast to the enum unchecked.
                return (DatabaseSubRole)jp_databaseSubrole.Value;
            }
        }

        /// <summary>
        /// Retrieves the database disk cache statistics held on the server database.  
        /// </summary>
        public void GetDatabaseDiskCacheStatistics(JoobDynamicObject jdo)
        {
            using (JadeParam jp_jdo = new JadeParamJadeObject(jdo))
                SendMsg(_metaModel.getDbDiskCacheStatsMeta, null, new[] { jp_jdo });
        }

        /// <summary>
        /// Retrieves the database disk cache statistics held on the server database.  
        /// </summary>
        [Obsolete("Use GetDatabaseDiskCacheStatistics(JoobDynamicObject jdo)")]
        // ReSharper disable once UnusedParameter.Global
        public void GetDatabaseObjectCacheStatistics(JoobDynamicObject jdo)
        {
            // Always throws; the database layer no longer provides this call, so the jdo argument
            // is never read.
            throw new JoobFeatureDeprecatedException("Method no longer implemented in the database layer, use \"GetDatabaseDiskCacheStatistics\" instead.");
        }

        /// <summary>
        /// Returns the environment and server node identities.  
        /// </summary>
        public void GetEnvironmentServerIdentity(out string environmentIdentity, out string serverIdentity)
        {
            // Both outputs start empty so a caller always gets a non-null string even when the
            // reply has fewer segments than expected.
            environmentIdentity = String.Empty;
            serverIdentity = String.Empty;

            using (JadeParamJadeString jp_environmentServerIdentity = new JadeParamJadeString(Usage.Out))
            {
                SendMsg(_metaModel.getEnvironmentServerIdentityMeta, jp_environmentServerIdentity);
                // The server returns both identities in one string joined by '/'; the first
                // segment is the environment identity and the second the server identity. A value
                // with no '/' fills only environmentIdentity, and any segments past the second are
                // ignored.
                string[] identifyResult = jp_environmentServerIdentity.Value.Split('/');

                // Split always yields at least one element, even for an empty reply, so this check
                // always passes; an empty reply leaves environmentIdentity as the empty string.
                if (identifyResult.Count() >= 1)
                    environmentIdentity = identifyResult[0];

                if (identifyResult.Count() >= 2)
                    serverIdentity = identifyResult[1];
            }
        }

        /// <summary>
        /// Returns lock contention information.  
        /// </summary>
        public void GetLockContentionInfo(JoobObject obj, LockContentionInfo lci, out DateTime startTime)
        {
            using (JadeParam jp_oid = new JadeParamJadeObject(obj))
            using (JadeParam jp_lci = new JadeParamJadeObject(lci))
            using (JadeParamTimestamp jp_startTime = new JadeParamTimestamp(Usage.Out))
            {
                SendMsg(_metaModel.getLockContentionInfoMeta, null, new[] { jp_oid, jp_lci, jp_startTime });
                // startTime is only valid after the send completes; it is read from the out
                // parameter before that parameter is disposed.
                startTime = jp_startTime.Value;
            }
        }

        /// <summary>
        /// Returns a maximum of maxEntries most contended objects and the number of seconds and frequecies they occur.  
        /// </summary>
        public void GetLockContentionStatistics(ObjectArray<JoobObject> oa, int maxEntries, int minContentions, out DateTime startTime)
        {
            using (JadeParam jp_oa = new JadeParamJadeObject(oa))
            using (JadeParam jp_maxEntries = new JadeParamInteger(maxEntries))
            using (JadeParam jp_minContentions = new JadeParamInteger(minContentions))
            using (JadeParamTimestamp jp_startTime = new JadeParamTimestamp(Usage.Out))
            {
                SendMsg(_metaModel.getLockContentionStatsMeta, null, new[] { jp_oa, jp_maxEntries, jp_minContentions, jp_startTime });
                // Same as above: the start time is copied out before the using block disposes the
                // parameter.
                startTime = jp_startTime.Value;
            }
        }

        /// <summary>
        /// Returns a maximum of <paramref name="maxEntries">maxEntries</paramref> number of outstanding locks.
        /// </summary>
        /// <param name='maxEntries'>
        /// The maximum number of locks to return.  A value of zero causes return of all queued requests.
        /// </param>
        public LockArray<Lock> GetLocks(int maxEntries)
        {
            // A transient array is created here and passed in-out so the server fills it; the same
            // instance is returned to the caller.
            LockArray<Lock> temp = new LockArray<Lock>(ClassPersistence.Transient);
            using (JadeParam jp_temp = new JadeParamJadeObject(temp, Usage.InOut))
            using (JadeParam jp_maxEntries = new JadeParamInteger(maxEntries))
            {
                SendMsg(_metaModel.getLocksMeta, null, new[] { jp_temp, jp_maxEntries });
                return temp;
            }
        }

        /// <summary>
        /// Returns maxWanted number of most accessed classes since the last profiling reset.  
        /// </summary>
        public void GetMostAccessedClasses(IntegerArray clsNumArray, Integer64Array freqArray, int maxWanted)
        {
            using (JadeParam jp_clsNumArray = new JadeParamJadeObject(clsNumArray))
            using (JadeParam jp_freqArray = new JadeParamJadeObject(freqArray))
            using (JadeParam jp_maxWanted = new JadeParamInteger(maxWanted))
                SendMsg(_metaModel.getMostAccessedClassesMeta, null, new[] { jp_clsNumArray, jp_freqArray, jp_maxWanted });
        }

        /// <summary>
        /// Returns notes.  
        /// </summary>
        public void GetNotes(NotificationArray<Notification> notes, bool transients, int maxEntries)
        {
            // notes is in-out so the server can add entries to the caller's array.
            using (JadeParam jp_notes = new JadeParamJadeObject(notes, Usage.InOut))
            using (JadeParam jp_transients = new JadeParamBoolean(transients))
            using (JadeParam jp_maxEntries = new JadeParamInteger(maxEntries))
                SendMsg(_metaModel.getNotesMeta, null, new[] { jp_notes, jp_transients, jp_maxEntries });
        }

        /// <summary>
        /// Returns lock sessions for a specified object.  
        /// </summary>
        public void GetObjectLockSessions(JoobObject lockTarget, JoobSessionDict<JoobSession> sessions, int maxEntries)
        {
            using (JadeParam jp_lockTarget = new JadeParamJadeObject(lockTarget))
            using (JadeParam jp_sessions = new JadeParamJadeObject(sessions))
            using (JadeParam jp_maxEntries = new JadeParamInteger(maxEntries))
                SendMsg(_metaModel.getObjectLockSessionsMeta, null, new[] { jp_lockTarget, jp_sessions, jp_maxEntries });
        }

        /// <summary>
        /// Return the unique ID of the partition that an object was assigned to when it was created.  
        /// </summary>
        /// <remarks>
        /// 
        /// This method replaces the (now deprecated) '~/user' command, which was 
        /// designed for interactive access only, and required screen-scraping to retrieve the result.
        /// 
        /// </remarks>
        public long GetObjectPartitionID(JoobObject obj)
        {
            using (JadeParamInteger64 jp_partitionID = new JadeParamInteger64(Usage.Out))
            using (JadeParam jp_oid = new JadeParamJadeObject(obj))
            {
                SendMsg(_metaModel.getObjectPartitionIDMeta, jp_partitionID, new[] { jp_oid });
                // The partition id is a 64-bit value and is returned without narrowing.
                return jp_partitionID.Value;
            }
        }

        /// <summary>
        /// Gets up to maxEntries of queued lock requests.  
        /// </summary>
        public LockArray<Lock> GetQueuedLocks(int maxEntries)
        {
            // As in GetLocks, the server fills this caller-side transient array through the in-out
            // parameter and the filled instance is returned.
            LockArray<Lock> temp = new LockArray<Lock>(ClassPersistence.Transient);
            using (JadeParam jp_temp = new JadeParamJadeObject(temp, Usage.InOut))
            using (JadeParam jp_maxEntries = new JadeParamInteger(maxEntries))
            {
                SendMsg(_metaModel.getQueuedLocksMeta, null, new[] { jp_temp, jp_maxEntries });
                return temp;
            }
        }

        /// <summary>
        /// Retrieves the object request statistics.  
        /// </summary>
        public void GetRequestStatistics(JoobDynamicObject jdo)
        {
            using (JadeParam jp_jdo = new JadeParamJadeObject(jdo))
                SendMsg(_metaModel.getRequestStatsMeta, null, new[] { jp_jdo });
        }

        /// <summary>
        /// Gets the remote procedure call (RPC) server statistics.  
        /// </summary>
        public void GetRpcServerStatistics(JoobDynamicObject jdo, bool detailed)
        {
            using (JadeParam jp_jdo = new JadeParamJadeObject(jdo))
            using (JadeParam jp_detailed = new JadeParamBoolean(detailed))
                SendMsg(_metaModel.getRpcServerStatisticsMeta, null, new[] { jp_jdo, jp_detailed });
        }

        /// <summary>
        /// Returns various runtime statistics.  
        /// </summary>
        public void GetStatistics(out int committedTransactions, out int abortedTransactions, out int getObjects, out int queuedLocks, out int createObjects, out int deleteObjects, out int updateObjects, out int lockObjects, out int unlockObjects, out int beginNotifications, out int endNotifications, out int deliveredNotifications, out int serverMethodExecutions)
        {
            using (JadeParamInteger jp_committedTransactions = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_abortedTransactions = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_getObjects = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_queuedLocks = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_createObjects = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_deleteObjects = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_updateObjects = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_lockObjects = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_unlockObjects = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_beginNotifications = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_endNotifications = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_deliveredNotifications = new JadeParamInteger(Usage.Out))
            using (JadeParamInteger jp_serverMethodExecutions = new JadeParamInteger(Usage.Out))
            {
                // All thirteen counters are fetched in one round trip; reordering this array would
                // swap the values assigned below.
                SendMsg(_metaModel.getStatisticsMeta, null, new[] { jp_committedTransactions, jp_abortedTransactions, jp_getObjects, jp_queuedLocks, jp_createObjects, jp_deleteObjects, jp_updateObjects, jp_lockObjects, jp_unlockObjects, jp_beginNotifications, jp_endNotifications, jp_deliveredNotifications, jp_serverMethodExecutions });

                // Each counter is read from its own out parameter after the single call; the order
                // of the array above must match the server method's parameter order.
                committedTransactions = jp_committedTransactions.Value;
                abortedTransactions = jp_abortedTransactions.Value;
                getObjects = jp_getObjects.Value;
                queuedLocks = jp_queuedLocks.Value;
                createObjects = jp_createObjects.Value;
                deleteObjects = jp_deleteObjects.Value;
                updateObjects = jp_updateObjects.Value;
                lockObjects = jp_lockObjects.Value;
                unlockObjects = jp_unlockObjects.Value;
                beginNotifications = jp_beginNotifications.Value;
                endNotifications = jp_endNotifications.Value;
                deliveredNotifications = jp_deliveredNotifications.Value;
                serverMethodExecutions = jp_serverMethodExecutions.Value;
            }
        }

        /// <summary>
        /// Returns the time in the transaction state.  
        /// </summary>
        /// <remarks>
        /// The clock is started when the <see cref="BeginTransactionNoAbort">database server begins a transaction</see>, and reset when the database server commits or aborts that transaction.
        /// 
        /// <note type="caution">
        /// For efficiency reasons, the clock is checked at the beginning and ending of the transaction, not continuously.  This allows a transaction or client
        /// to appear to run inefficiently, when in fact, it is watiing on a transaction that is never aborted. 
        /// </note>
        /// </remarks>
        public TimeSpan GetTimeInTransactionState(JoobSession session)
        {
            using (JadeParamInteger jp_time = new JadeParamInteger(Usage.Out))
            using (JadeParam jp_session = new JadeParamJadeObject(session))
            {
                SendMsg(_metaModel.getTimeInTransactionStateMeta, jp_time, new[] { jp_session });
                // The server reports whole seconds as an integer; for example a reply of 90
                // becomes a TimeSpan of 1 minute 30 seconds.
                return new TimeSpan(0, 0, 0, jp_time.Value);
            }
        }

        /// <summary>
        /// Checks if the database is an archival database.  
        /// </summary>
        /// <remarks>
        /// This method replaces the (now deprecated) '~/dbArchival' command, which was 
        /// designed for interactive access only, and required screen-scraping to retrieve the result.
        /// </remarks>
        public bool IsDbArchival()
        {
            using (JadeParamBoolean jp_result = new JadeParamBoolean(Usage.Out))
            {
                SendMsg(_metaModel.isDbArchivalMeta, jp_result);
                // The boolean is returned directly from the out parameter after the call.
                return jp_result.Value;
            }
        }

        /// <summary>
        /// Returns true if sampling is enabled; otherwise returns false.  
        /// </summary>
        public bool IsRemoteSamplingEnabled(int samplingHandle, JoobNode node)
        {
            using (JadeParamBoolean jp_ret = new JadeParamBoolean(Usage.Out))
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_node = new JadeParamJadeObject(node))
            {
                SendMsg(_metaModel.isRemoteSamplingEnabledMeta, jp_ret, new[] { jp_samplingHandle, jp_node });
                // The result is read only after the send; the parameter is disposed when the block
                // ends.
                return jp_ret.Value;
            }
        }

        /// <summary>
        /// Logs the client's persistent and transient object caches on all server databases.  
        /// </summary>
        public void LogObjectCaches(int samplingHandle, bool persistentCacheStats, bool persistentCacheBuffers, bool transientCacheStats, bool transientCacheBuffers, bool remoteTransientCacheStats, bool remoteTransientCacheBuffers, int userNumber, string userText)
        {
            // Array order must follow the server method's parameters; the flags are positional and
            // easy to swap.
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_persistentCacheStats = new JadeParamBoolean(persistentCacheStats))
            using (JadeParam jp_persistentCacheBuffers = new JadeParamBoolean(persistentCacheBuffers))
            using (JadeParam jp_transientCacheStats = new JadeParamBoolean(transientCacheStats))
            using (JadeParam jp_transientCacheBuffers = new JadeParamBoolean(transientCacheBuffers))
            using (JadeParam jp_remoteTransientCacheStats = new JadeParamBoolean(remoteTransientCacheStats))
            using (JadeParam jp_remoteTransientCacheBuffers = new JadeParamBoolean(remoteTransientCacheBuffers))
            using (JadeParam jp_userNumber = new JadeParamInteger(userNumber))
            using (JadeParam jp_userText = new JadeParamJadeString(userText))
                SendMsg(_metaModel.logObjectCachesMeta, null, new[] { jp_samplingHandle, jp_persistentCacheStats, jp_persistentCacheBuffers, jp_transientCacheStats, jp_transientCacheBuffers, jp_remoteTransientCacheStats, jp_remoteTransientCacheBuffers, jp_userNumber, jp_userText });
        }

        /// <summary>
        /// Logs the access counter to the connected server database.  
        /// </summary>
        public void LogRequestStatistics(int samplingHandle, bool local, bool remote, int userNumber, string userText)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_local = new JadeParamBoolean(local))
            using (JadeParam jp_remote = new JadeParamBoolean(remote))
            using (JadeParam jp_userNumber = new JadeParamInteger(userNumber))
            using (JadeParam jp_userText = new JadeParamJadeString(userText))
                SendMsg(_metaModel.logRequestStatisticsMeta, null, new[] { jp_samplingHandle, jp_local, jp_remote, jp_userNumber, jp_userText });
        }

        /// <summary>
        /// Logs a user command to the connected server database.  
        /// </summary>
        public void LogUserCommand(int samplingHandle, string command, int userNumber, string userText)
        {
            using (JadeParam jp_samplingHandle = new JadeParamInteger(samplingHandle))
            using (JadeParam jp_command = new JadeParamJadeString(command))
            using (JadeParam jp_userNumber = new JadeParamInteger(userNumber))
            using (JadeParam jp_userText = new JadeParamJadeString(userText))
                SendMsg(_metaModel.logUserCommandMeta, null, new[] { jp_samplingHandle, jp_command, jp_userNumber, jp_userText });
        }

        /// <summary>
        /// Requests a process dump for all application nodes.  
        /// </summary>
        public void ProcessDumpAllNodes()
        {
            // No arguments; nothing is returned to the caller.
            SendMsg(_metaModel.processDumpAllNodesMeta, null);
        }

        /// <summary>
        /// Provides information on whether or not lock contention statistics gathering is in progress.  
        /// </summary>
        public void QueryLockContentionStatistics(out bool active, out JoobSession startingProc, out int maxEntries, out DateTime startTime)
        {
            using (JadeParamBoolean jp_active = new JadeParamBoolean(Usage.Out))
            using (JadeParamObjectId jp_startingProc = new JadeParamObjectId(Usage.Out))
            using (JadeParamInteger jp_maxEntries = new JadeParamInteger(Usage.Out))
            using (JadeParamTimestamp jp_startTime = new JadeParamTimestamp(Usage.Out))
            {
                SendMsg(_metaModel.queryLockContentionStatsMeta, null, new JadeParam[] { jp_active, jp_startingProc, jp_maxEntries, jp_startTime });

                active = jp_active.Value;
                // The server returns only an object id for the session that started gathering; it
                // is resolved to a JoobSession through the current context.
                ObjectId startingProcOid = (ObjectId)jp_startingProc.Value;
                // The resolved session depends on what the context's FindInstance returns for this
                // oid.
                startingProc = Context.FindInstance<JoobSession>(startingProcOid);
                maxEntries = jp_maxEntries.Value;
                startTime = jp_startTime.Value;
            }
        }

        /// <summary>
        /// Removes the specified node object from the current system partition.  
        /// </summary>
        public void RemoveNode(JoobNode node)
        {
            // The node is passed as an object reference.
            using (JadeParam jp_node = new JadeParamJadeObject(node))
                SendMsg(_metaModel.removeNodeMeta, null, new[] { jp_node });
        }

        /// <summary>
        /// Returns true if database encryption has been enabled, and the database is running in an environment that allows encryption.
        /// </summary>
        public bool IsDatabaseEncryptionEnabled()
        {
            using (JadeParamBoolean jp_encrypt = new JadeParamBoolean(Usage.Out))
            {
                SendMsg(_metaModel.isDatabaseEncryptionEnabledMeta, jp_encrypt);
                // Reads the server's answer before the parameter is disposed.
                return jp_encrypt.Value;
            }
        }


        /// <summary>
        /// Requests that the server use the current memory copy of the database encryption master key to verify that it matches the copy stored within the database.
        /// </summary>
        public bool VerifyDbEncryptionMasterKey()
        {
            using (JadeParamBoolean jp_verify = new JadeParamBoolean(Usage.Out))
            {
                SendMsg(_metaModel.verifyDbEncryptionMasterKeyMeta, jp_verify);
                // Returns the server's comparison result; false means the key check did not match.
                return jp_verify.Value;
            }
        }


        // For SDS metaschema use ===========================================================================
        /// <summary>
        /// Enable some special SDS behaviours when JADE runs as a secondary application (under sds_merge_runner.exe).
        /// It enables synchronous events from the TransactionIss and TransactionData classes in this case, and may enable synchronous events from other classes in the future.
        /// </summary>
        public void SdsAuditEnableSecondaryApps()
        {
            // Sends the message with no arguments and no return value.
            SendMsg(_metaModel.sdsAuditEnableSecondaryAppsMeta);
        }

        /// <summary>
        /// Indicates whether the current schema is the production schema or a non-production schema.
        /// </summary>
        /// <returns>TRUE: the current schema is the production schema, FALSE: the current schema is a non-production schema.</returns>
        public static bool GetProductionMode()
        {
            // Static entry point: resolves the system through CurrentSystem with no connection, so
            // it always uses the current context's system object.
            return CurrentSystem(null).getProductionMode();
        }
        #endregion
        #region Methods for SDS metaschema use ===========================================================================================
        internal void RelSchemaCompilerInterlock()
        {
            // A timeout of zero is always sent; callers cannot choose a different wait.
            using (JadeParamInteger jp_timeout = new JadeParamInteger(0))
                SendMsg(_metaModel._relSchemaCompilerInterlockMeta, null, new[] { jp_timeout });
        }
        #endregion
        #region Added Methods ============================================================================================================
        /// <summary>
        /// Return the database node or null if node doesn't exist.
        /// </summary>
        public JoobNode DatabaseServerJoobNode()
        {
            // Returns the first node that reports itself as a server node; if none do, including
            // an empty collection, the result is null.
            foreach (JoobNode node in JoobNodes)
            {
                if (node.IsServerNode())
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a dictionary containing all user ids for this JADE session.  
        /// </summary>
        /// <remarks>
        /// For more information on the contents of this returned dictionary, refer to <see cref="GetUserIds(String)">GetUserIds</see> 
        /// on the <see cref="JadeLibrary">JadeLibrary</see> object.  
        /// This should be run in a transaction after SetGlobalClassReadLock(). 
        /// </remarks>
        public JoobDynamicObjectArray<JoobDynamicObject> GetUserIds()
        {
            // The dictionary is created transient and passed in-out so the server can populate it
            // before it is returned.
            JoobDynamicObjectArray<JoobDynamicObject> userIds = new JoobDynamicObjectArray<JoobDynamicObject>(ClassPersistence.Transient);
            using (JadeParam jp_userIds = new JadeParamJadeObject(userIds, Usage.InOut))
                SendMsg(_metaModel._getUserIdsMeta, null, new[] { jp_userIds });
            return userIds;
        }

        #endregion Added Methods
        #region SDS Methods not documented in Jade SDK =================================================================================
        internal void _disableJournalTransferEvent()
        {
            // No arguments; the server toggles the journal transfer event.
            SendMsg(_metaModel._disableJournalTransferEventMeta);
        }

        internal void _enableJournalTransferEvent()
        {
            // Counterpart of _disableJournalTransferEvent.
            SendMsg(_metaModel._enableJournalTransferEventMeta);
        }

        internal void _enableSdsSystemEvents()
        {
            // No arguments or return value.
            SendMsg(_metaModel._enableSdsSystemEventsMeta);
        }
        #endregion
        #region private ==================================================================================================================
        private bool getProductionMode()
        {
            using (JadeParamBoolean jp_result = new JadeParamBoolean(Usage.Out))
            {
                SendMsg(_metaModel.getProductionModeMeta, jp_result);
                // Private worker for the static GetProductionMode; returns the server's boolean.
                return jp_result.Value;
            }
        }
        #endregion
    }
}
