/*
 * Turns the server class "JadeDatabaseAdmin" in "RootSchema" and its named methods into metadata
 * handles that a DatabaseAdmin wrapper can pass when it sends a message. The public constructor
 * builds the ClassMetadata first and only then calls InitializeProperties. InitializeProperties
 * looks up each method name through that class and stores the result in an internal field whose
 * name matches. In this class the fields are assigned only during construction, so after that they
 * form a fixed lookup table.
 */
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management
{
    /// <summary>
    /// Holds method handles only; unlike DatabaseFilePartition_Metadata, it makes no CheckProperty
    /// lookups.
    /// </summary>
    public class DatabaseAdmin_Metadata : IDomainMetadata
    {
        /// <summary>
        /// Class handle bound to the DatabaseAdmin CLR type; every CheckMethod call below goes
        /// through it, so it has to be set before any method field is filled.
        /// </summary>
        internal ClassMetadata metaClass;
	/// <summary>
	/// Each MethodMetadata field holds the handle for the server method named like the field
	/// without its Meta suffix. Being internal, the fields can be read by a wrapper class in the
	/// same assembly, the way DatabaseFilePartition reads _metaModel fields when it calls SendMsg.
	/// </summary>
	internal MethodMetadata abortBackupMeta;
	internal MethodMetadata backupAllDbFilesMeta;
	internal MethodMetadata backupDbFilesMeta;
	internal MethodMetadata backupJournalMeta;
	internal MethodMetadata beginBackupMeta;
	internal MethodMetadata closeCurrentJournalMeta;
	internal MethodMetadata commitBackupMeta;
	internal MethodMetadata disableByteProgressEventsMeta;
	internal MethodMetadata disableProgressEventsMeta;
	internal MethodMetadata doCheckpointMeta;
	internal MethodMetadata enableByteProgressEventsMeta;
	internal MethodMetadata enableProgressEventsMeta;
	internal MethodMetadata getAbortJournalNumberMeta;
	internal MethodMetadata getCreationTimestampMeta;
	internal MethodMetadata getCurrentJournalDirectoryMeta;
	internal MethodMetadata getCurrentJournalNameMeta;
	internal MethodMetadata getCurrentJournalNumberMeta;
	internal MethodMetadata getLastCheckpointMeta;
	internal MethodMetadata getLatestBackupTimestampMeta;
	internal MethodMetadata getLatestFullBackupTimestampMeta;
	internal MethodMetadata getOpenTimestampMeta;
	internal MethodMetadata getReasonTrackingStoppedStringMeta;
	internal MethodMetadata isArchivalMeta;
	internal MethodMetadata sdsAuditStopTrackingMeta;
	internal MethodMetadata sdsDisablePrimaryConnectionMeta;
	/// <summary>
	/// Names ending in At are looked up as server methods separate from their plain counterparts,
	/// so each such pair gives two independent handles.
	/// </summary>
	internal MethodMetadata sdsDisablePrimaryConnectionAtMeta;
	internal MethodMetadata sdsDisableReadAccessMeta;
	internal MethodMetadata sdsDisableReadAccessAtMeta;
	internal MethodMetadata sdsEnableReadAccessMeta;
	internal MethodMetadata sdsEnableReadAccessAtMeta;
	internal MethodMetadata sdsGetMyServerInfoMeta;
	internal MethodMetadata sdsGetSecondaryInfoMeta;
	internal MethodMetadata sdsGetDatabaseRoleMeta;
	internal MethodMetadata sdsGetSecondaryProxiesMeta;
	internal MethodMetadata sdsGetSecondaryProxyMeta;
	internal MethodMetadata sdsGetTransactionsMeta;
	internal MethodMetadata sdsGetTransactionsAtMeta;
	internal MethodMetadata sdsInitiateHostileTakeoverMeta;
	internal MethodMetadata sdsInitiateTakeoverMeta;
	internal MethodMetadata sdsIsInitializedMeta;
	internal MethodMetadata sdsIsRunningMeta;
	internal MethodMetadata sdsReconnectNowMeta;
	internal MethodMetadata sdsReplayNextJournalMeta;
	internal MethodMetadata sdsReplayNextJournalAtMeta;
	internal MethodMetadata sdsResumeMeta;
	internal MethodMetadata sdsResumeAtMeta;
	internal MethodMetadata sdsStartServiceMeta;
	internal MethodMetadata sdsStartTrackingMeta;
	internal MethodMetadata sdsStartTrackingAtMeta;
	internal MethodMetadata sdsStopServiceMeta;
	internal MethodMetadata sdsStopTrackingMeta;
	internal MethodMetadata sdsStopTrackingAtMeta;
	internal MethodMetadata sdsTakePrimaryRoleMeta;
	internal MethodMetadata verifyJournalMeta;
	internal MethodMetadata changeDbAccessModeMeta;
	internal MethodMetadata getAllDbFilesMeta;
	internal MethodMetadata getDbFilesMeta;
	/// <summary>
	/// The underscore-prefixed fields follow the same rule and keep the leading underscore in both
	/// the field name and the looked-up string.
	/// </summary>
	internal MethodMetadata _abortBackupMeta;
	internal MethodMetadata _getTimestampMeta;
	internal MethodMetadata _disableSdsSystemEventsMeta;

        /// <summary>
        /// Leaves metaClass and every handle null; being private, it can only be reached from
        /// inside this class or through reflection.
        /// </summary>
        private DatabaseAdmin_Metadata()
        {
        }

        /// <summary>
        /// The connection is only passed on to ClassMetadata; this object keeps no reference to it.
        /// </summary>
        public DatabaseAdmin_Metadata(IJoobConnection connection)
        {
            // Maps the CLR type DatabaseAdmin to the server class name JadeDatabaseAdmin in schema
            // RootSchema.
            metaClass = new ClassMetadata(connection, typeof(DatabaseAdmin), "JadeDatabaseAdmin", "RootSchema");
            // Has to run after the assignment above, because every lookup in InitializeProperties
            // goes through metaClass.
            InitializeProperties();
        }

        /// <summary>
        /// Despite its name, it resolves only methods. Adding a wrapper method needs both a new
        /// field above and a new CheckMethod line here, because the field and the server-side name
        /// string are paired by hand.
        /// </summary>
        private void InitializeProperties()
        {
		// metaClass is both the receiver and the first argument of each call; the literal string
		// is the only link to the server method.
		abortBackupMeta =  metaClass.CheckMethod(metaClass, "abortBackup");
		backupAllDbFilesMeta =  metaClass.CheckMethod(metaClass, "backupAllDbFiles");
		backupDbFilesMeta =  metaClass.CheckMethod(metaClass, "backupDbFiles");
		backupJournalMeta =  metaClass.CheckMethod(metaClass, "backupJournal");
		beginBackupMeta =  metaClass.CheckMethod(metaClass, "beginBackup");
		closeCurrentJournalMeta =  metaClass.CheckMethod(metaClass, "closeCurrentJournal");
		commitBackupMeta =  metaClass.CheckMethod(metaClass, "commitBackup");
		disableByteProgressEventsMeta =  metaClass.CheckMethod(metaClass, "disableByteProgressEvents");
		disableProgressEventsMeta =  metaClass.CheckMethod(metaClass, "disableProgressEvents");
		doCheckpointMeta =  metaClass.CheckMethod(metaClass, "doCheckpoint");
		enableByteProgressEventsMeta =  metaClass.CheckMethod(metaClass, "enableByteProgressEvents");
		enableProgressEventsMeta =  metaClass.CheckMethod(metaClass, "enableProgressEvents");
		getAbortJournalNumberMeta =  metaClass.CheckMethod(metaClass, "getAbortJournalNumber");
		getCreationTimestampMeta =  metaClass.CheckMethod(metaClass, "getCreationTimestamp");
		getCurrentJournalDirectoryMeta =  metaClass.CheckMethod(metaClass, "getCurrentJournalDirectory");
		getCurrentJournalNameMeta =  metaClass.CheckMethod(metaClass, "getCurrentJournalName");
		getCurrentJournalNumberMeta =  metaClass.CheckMethod(metaClass, "getCurrentJournalNumber");
		getLastCheckpointMeta =  metaClass.CheckMethod(metaClass, "getLastCheckpoint");
		getLatestBackupTimestampMeta =  metaClass.CheckMethod(metaClass, "getLatestBackupTimestamp");
		getLatestFullBackupTimestampMeta =  metaClass.CheckMethod(metaClass, "getLatestFullBackupTimestamp");
		getOpenTimestampMeta =  metaClass.CheckMethod(metaClass, "getOpenTimestamp");
		getReasonTrackingStoppedStringMeta =  metaClass.CheckMethod(metaClass, "getReasonTrackingStoppedString");
		isArchivalMeta =  metaClass.CheckMethod(metaClass, "isArchival");
		sdsAuditStopTrackingMeta =  metaClass.CheckMethod(metaClass, "sdsAuditStopTracking");
		sdsDisablePrimaryConnectionMeta =  metaClass.CheckMethod(metaClass, "sdsDisablePrimaryConnection");
		sdsDisablePrimaryConnectionAtMeta =  metaClass.CheckMethod(metaClass, "sdsDisablePrimaryConnectionAt");
		sdsDisableReadAccessMeta =  metaClass.CheckMethod(metaClass, "sdsDisableReadAccess");
		sdsDisableReadAccessAtMeta =  metaClass.CheckMethod(metaClass, "sdsDisableReadAccessAt");
		sdsEnableReadAccessMeta =  metaClass.CheckMethod(metaClass, "sdsEnableReadAccess");
		sdsEnableReadAccessAtMeta =  metaClass.CheckMethod(metaClass, "sdsEnableReadAccessAt");
		sdsGetMyServerInfoMeta =  metaClass.CheckMethod(metaClass, "sdsGetMyServerInfo");
		sdsGetSecondaryInfoMeta =  metaClass.CheckMethod(metaClass, "sdsGetSecondaryInfo");
		sdsGetDatabaseRoleMeta =  metaClass.CheckMethod(metaClass, "sdsGetDatabaseRole");
		sdsGetSecondaryProxiesMeta =  metaClass.CheckMethod(metaClass, "sdsGetSecondaryProxies");
		sdsGetSecondaryProxyMeta =  metaClass.CheckMethod(metaClass, "sdsGetSecondaryProxy");
		sdsGetTransactionsMeta =  metaClass.CheckMethod(metaClass, "sdsGetTransactions");
		sdsGetTransactionsAtMeta =  metaClass.CheckMethod(metaClass, "sdsGetTransactionsAt");
		sdsInitiateHostileTakeoverMeta =  metaClass.CheckMethod(metaClass, "sdsInitiateHostileTakeover");
		sdsInitiateTakeoverMeta =  metaClass.CheckMethod(metaClass, "sdsInitiateTakeover");
		sdsIsInitializedMeta =  metaClass.CheckMethod(metaClass, "sdsIsInitialized");
		sdsIsRunningMeta =  metaClass.CheckMethod(metaClass, "sdsIsRunning");
		sdsReconnectNowMeta =  metaClass.CheckMethod(metaClass, "sdsReconnectNow");
		sdsReplayNextJournalMeta =  metaClass.CheckMethod(metaClass, "sdsReplayNextJournal");
		sdsReplayNextJournalAtMeta =  metaClass.CheckMethod(metaClass, "sdsReplayNextJournalAt");
		sdsResumeMeta =  metaClass.CheckMethod(metaClass, "sdsResume");
		sdsResumeAtMeta =  metaClass.CheckMethod(metaClass, "sdsResumeAt");
		sdsStartServiceMeta =  metaClass.CheckMethod(metaClass, "sdsStartService");
		sdsStartTrackingMeta =  metaClass.CheckMethod(metaClass, "sdsStartTracking");
		sdsStartTrackingAtMeta =  metaClass.CheckMethod(metaClass, "sdsStartTrackingAt");
		sdsStopServiceMeta =  metaClass.CheckMethod(metaClass, "sdsStopService");
		sdsStopTrackingMeta =  metaClass.CheckMethod(metaClass, "sdsStopTracking");
		sdsStopTrackingAtMeta =  metaClass.CheckMethod(metaClass, "sdsStopTrackingAt");
		sdsTakePrimaryRoleMeta =  metaClass.CheckMethod(metaClass, "sdsTakePrimaryRole");
		verifyJournalMeta =  metaClass.CheckMethod(metaClass, "verifyJournal");
		changeDbAccessModeMeta =  metaClass.CheckMethod(metaClass, "changeDbAccessMode");
		getAllDbFilesMeta =  metaClass.CheckMethod(metaClass, "getAllDbFiles");
		getDbFilesMeta =  metaClass.CheckMethod(metaClass, "getDbFiles");
		_abortBackupMeta =  metaClass.CheckMethod(metaClass, "_abortBackup");
		_getTimestampMeta =  metaClass.CheckMethod(metaClass, "_getTimestamp");
		// Each lookup uses only metaClass and a literal name, so the order of these lines carries
		// no dependency.
		_disableSdsSystemEventsMeta =  metaClass.CheckMethod(metaClass, "_disableSdsSystemEvents");
        }
    }
}
