/*
 * Builds, for one connection, a set of metadata handles for the server class "System" in schema
 * "RootSchema", paired with the client type JoobSystem. The public constructor first creates a
 * ClassMetadata from the connection. It then fills every other field by asking that ClassMetadata
 * for one property or method by its string name. The fields are internal, so code in the same
 * assembly can read the handles after construction. Nothing in this class reassigns them
 * afterwards.
 */
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob.Management
{
	///<Summary>JoobSystem_Metadata</Summary>
	public class JoobSystem_Metadata : IDomainMetadata
	{

		/// <summary>
		/// The handle that every other field is resolved through. It must be set before
		/// InitializeProperties runs, because every lookup there is a call on this object.
		/// </summary>
		internal ClassMetadata metaClass;
		/// <summary>
		/// Resolved as a property named "name" with type string. Unlike the nodes lookup, this call
		/// also passes the unsigned value 100u.
		/// </summary>
		internal PropertyMetadata nameMeta;
		/// <summary>
		/// Resolved as a property whose client type is the generic NodeDict&lt;JoobNode&gt;, not a
		/// plain scalar type.
		/// </summary>
		internal PropertyMetadata nodesMeta;
		internal MethodMetadata getLocksMeta;
		internal MethodMetadata getObjectPartitionIDMeta;
		internal MethodMetadata getQueuedLocksMeta;
		internal MethodMetadata getRequestStatsMeta;
		internal MethodMetadata beginObjectTrackingMeta;
		internal MethodMetadata endObjectTrackingMeta;
		/// <summary>
		/// This field has no Meta suffix, unlike its neighbours. It is bound to the underscored
		/// server name "_enableClassAccessFrequencies".
		/// </summary>
		internal MethodMetadata enableClassAccessFrequencies;
		internal MethodMetadata getClassAccessFrequenciesMeta;
		internal MethodMetadata getDatabaseRoleMeta;
		internal MethodMetadata getDatabaseStatsMeta;
		internal MethodMetadata getDatabaseSubroleMeta;
		internal MethodMetadata getDbDiskCacheStatsMeta;
		internal MethodMetadata getRpcServerStatisticsMeta;
		internal MethodMetadata beginLockContentionStatsMeta;
		internal MethodMetadata clearLockContentionStatsMeta;
		internal MethodMetadata endLockContentionStatsMeta;
		internal MethodMetadata getLockContentionInfoMeta;
		internal MethodMetadata getLockContentionStatsMeta;
		internal MethodMetadata queryLockContentionStatsMeta;
		internal MethodMetadata getStatisticsMeta;
		internal MethodMetadata getTimeInTransactionStateMeta;
		internal MethodMetadata beginSampleMeta;
		internal MethodMetadata beginSampleGroupDefinitionMeta;
		internal MethodMetadata beginIndividualRequestsLoggingMeta;
		internal MethodMetadata endSampleMeta;
		internal MethodMetadata endSampleGroupDefinitionMeta;
		internal MethodMetadata disableRemoteSamplingMeta;
		internal MethodMetadata enableRemoteSamplingMeta;
		internal MethodMetadata endIndividualRequestsLoggingMeta;
		internal MethodMetadata getNotesMeta;
		internal MethodMetadata getMostAccessedClassesMeta;
		/// <summary>
		/// The field name does not match its lookup string: it is bound to
		/// "getObjectLockProcesses". Searching the lookups for "getObjectLockSessions" will not
		/// find it.
		/// </summary>
		internal MethodMetadata getObjectLockSessionsMeta;
		internal MethodMetadata logObjectCachesMeta;
		internal MethodMetadata logRequestStatisticsMeta;
		internal MethodMetadata logUserCommandMeta;
		internal MethodMetadata isDbArchivalMeta;
		internal MethodMetadata isRemoteSamplingEnabledMeta;
		internal MethodMetadata processDumpAllNodesMeta;
		internal MethodMetadata removeNodeMeta;
		internal MethodMetadata sdsAuditEnableSecondaryAppsMeta;
		internal MethodMetadata getProductionModeMeta;
		/// <summary>
		/// Fields with a leading underscore are bound to names that keep the underscore. For
		/// example, this one resolves "_getUserIds".
		/// </summary>
		internal MethodMetadata _getUserIdsMeta;
		internal MethodMetadata _relSchemaCompilerInterlockMeta;
		internal MethodMetadata isDatabaseEncryptionEnabledMeta;
		internal MethodMetadata verifyDbEncryptionMasterKeyMeta;
		internal MethodMetadata _disableJournalTransferEventMeta;
		internal MethodMetadata _enableJournalTransferEventMeta;
		internal MethodMetadata _enableSdsSystemEventsMeta;
		internal MethodMetadata getEnvironmentServerIdentityMeta;
		/// <summary>
		/// Filled from the same lookup string "getObjectPartitionID" as getObjectPartitionIDMeta.
		/// The two fields therefore come from two separate calls with one method name.
		/// </summary>
		internal MethodMetadata getObjectPartitionID;

        /// <summary>
        /// Because this constructor is private, code outside the class cannot create an instance
        /// whose metaClass and handles are all left null.
        /// </summary>
        private JoobSystem_Metadata()
		{}

		/// <summary>
		/// Order matters here. metaClass is created first, then InitializeProperties resolves each
		/// member through it. If the two steps were swapped, the first lookup would run on a null
		/// metaClass.
		/// </summary>
		public JoobSystem_Metadata(IJoobConnection connection)
		{
			// Pairs the client type JoobSystem with the class name "System" and the schema
			// "RootSchema". Every lookup below is keyed by string on this object, so changing
			// these names changes what each later call resolves against.
			metaClass = new ClassMetadata(connection, typeof(JoobSystem), "System", "RootSchema");
			InitializeProperties();
		}

		/// <summary>
		/// Runs once from the public constructor. It makes two property lookups, then one method
		/// lookup per remaining field, and stores each result directly in its field. No result is
		/// checked here, so whatever a lookup returns is kept as is.
		/// </summary>
		private void InitializeProperties()
		{
            nameMeta = metaClass.CheckProperty("name", typeof(string), 100u);
            nodesMeta = metaClass.CheckProperty("nodes", typeof(NodeDict<JoobNode>));
            // Each CheckMethod call passes metaClass twice: as the object the call is made on and
            // as its first argument. New method handles should follow the same pattern.
            getLocksMeta = metaClass.CheckMethod(metaClass, "getLocks");
            getObjectPartitionIDMeta = metaClass.CheckMethod(metaClass, "getObjectPartitionID");
            getQueuedLocksMeta = metaClass.CheckMethod(metaClass, "getQueuedLocks");
            getRequestStatsMeta = metaClass.CheckMethod(metaClass, "getRequestStats");
            beginObjectTrackingMeta = metaClass.CheckMethod(metaClass, "beginObjectTracking");
            endObjectTrackingMeta = metaClass.CheckMethod(metaClass, "endObjectTracking");
            enableClassAccessFrequencies = metaClass.CheckMethod(metaClass, "_enableClassAccessFrequencies");
            getClassAccessFrequenciesMeta = metaClass.CheckMethod(metaClass, "getClassAccessFrequencies");
            getDatabaseRoleMeta = metaClass.CheckMethod(metaClass, "getDatabaseRole");
            getDatabaseStatsMeta = metaClass.CheckMethod(metaClass, "getDatabaseStats");
            getDatabaseSubroleMeta = metaClass.CheckMethod(metaClass, "getDatabaseSubrole");
            getDbDiskCacheStatsMeta = metaClass.CheckMethod(metaClass, "getDbDiskCacheStats");
            getRpcServerStatisticsMeta = metaClass.CheckMethod(metaClass, "getRpcServerStatistics");
            beginLockContentionStatsMeta = metaClass.CheckMethod(metaClass, "beginLockContentionStats");
            clearLockContentionStatsMeta = metaClass.CheckMethod(metaClass, "clearLockContentionStats");
            endLockContentionStatsMeta = metaClass.CheckMethod(metaClass, "endLockContentionStats");
            getLockContentionInfoMeta = metaClass.CheckMethod(metaClass, "getLockContentionInfo");
            getLockContentionStatsMeta = metaClass.CheckMethod(metaClass, "getLockContentionStats");
            queryLockContentionStatsMeta = metaClass.CheckMethod(metaClass, "queryLockContentionStats");
            getStatisticsMeta = metaClass.CheckMethod(metaClass, "getStatistics");
            getTimeInTransactionStateMeta = metaClass.CheckMethod(metaClass, "getTimeInTransactionState");
            beginSampleMeta = metaClass.CheckMethod(metaClass, "beginSample");
            beginSampleGroupDefinitionMeta = metaClass.CheckMethod(metaClass, "beginSampleGroupDefinition");
            beginIndividualRequestsLoggingMeta = metaClass.CheckMethod(metaClass, "beginIndividualRequestsLogging");
            endSampleMeta = metaClass.CheckMethod(metaClass, "endSample");
            endSampleGroupDefinitionMeta = metaClass.CheckMethod(metaClass, "endSampleGroupDefinition");
            disableRemoteSamplingMeta = metaClass.CheckMethod(metaClass, "disableRemoteSampling");
            enableRemoteSamplingMeta = metaClass.CheckMethod(metaClass, "enableRemoteSampling");
            endIndividualRequestsLoggingMeta = metaClass.CheckMethod(metaClass, "endIndividualRequestsLogging");
            getNotesMeta = metaClass.CheckMethod(metaClass, "getNotes");
            getMostAccessedClassesMeta = metaClass.CheckMethod(metaClass, "getMostAccessedClasses");
            // The server name used here differs from the field name, so renaming either side does
            // not update the other.
            getObjectLockSessionsMeta = metaClass.CheckMethod(metaClass, "getObjectLockProcesses");
            logObjectCachesMeta = metaClass.CheckMethod(metaClass, "logObjectCaches");
            logRequestStatisticsMeta = metaClass.CheckMethod(metaClass, "logRequestStatistics");
            logUserCommandMeta = metaClass.CheckMethod(metaClass, "logUserCommand");
            isDbArchivalMeta = metaClass.CheckMethod(metaClass, "isDbArchival");
            isRemoteSamplingEnabledMeta = metaClass.CheckMethod(metaClass, "isRemoteSamplingEnabled");
            processDumpAllNodesMeta = metaClass.CheckMethod(metaClass, "processDumpAllNodes");
            removeNodeMeta = metaClass.CheckMethod(metaClass, "removeNode");
            sdsAuditEnableSecondaryAppsMeta = metaClass.CheckMethod(metaClass, "sdsAuditEnableSecondaryApps");
            getProductionModeMeta = metaClass.CheckMethod(metaClass, "getProductionMode");
            _getUserIdsMeta = metaClass.CheckMethod(metaClass, "_getUserIds");
            _relSchemaCompilerInterlockMeta = metaClass.CheckMethod(metaClass, "_relSchemaCompilerInterlock");
            isDatabaseEncryptionEnabledMeta = metaClass.CheckMethod(metaClass, "isDatabaseEncryptionEnabled");
            verifyDbEncryptionMasterKeyMeta = metaClass.CheckMethod(metaClass, "verifyDbEncryptionMasterKey");
            _disableJournalTransferEventMeta = metaClass.CheckMethod(metaClass, "_disableJournalTransferEvent");
            _enableJournalTransferEventMeta = metaClass.CheckMethod(metaClass, "_enableJournalTransferEvent");
            _enableSdsSystemEventsMeta = metaClass.CheckMethod(metaClass, "_enableSdsSystemEvents");
            getEnvironmentServerIdentityMeta = metaClass.CheckMethod(metaClass, "getEnvironmentServerIdentity");
            // Repeats the lookup made for getObjectPartitionIDMeta, with the same receiver,
            // argument and name string.
            getObjectPartitionID = metaClass.CheckMethod(metaClass, "getObjectPartitionID");
		}

	}

}
