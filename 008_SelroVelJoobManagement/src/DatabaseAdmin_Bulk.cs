/*
 * Thin client wrappers that forward database-administration requests to server methods of the
 * JadeDatabaseAdmin class. Each wrapper wraps its arguments in JadeParam objects, which its using
 * block disposes once the call returns. It then calls base.SendMsg with the method metadata held
 * in the static _metaModel, passing either a Usage.Return parameter as the result slot or null,
 * and reads that parameter's Value afterwards. Methods that return objects create a transient
 * JoobDynamicObject or array, let the server fill it and hand it to the caller, disposing it only
 * if the call throws. A few members do local work: GetDatabaseFiles filters by kind,
 * GetReasonTrackingStoppedString maps reasons to text, and the timestamp getters go through
 * GetTimeStamp.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.MetaSchema;
using SelroVel.Joob.Metadata;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;


namespace SelroVel.Joob.Management {
    public partial class DatabaseAdmin {

        /// <summary>
        /// The six arguments are passed by position after the null result slot, so their order in
        /// the SendMsg call is the order the server method receives them in.
        /// </summary>
        public void BackupJournal(int number,
                                  string sourceDir,
                                  string backupDir,
                                  bool   verify,
                                  bool   compress,
                                  bool   overwriteDest) {
        using (JadeParam number_ = new JadeParamInteger(number), sourceDir_ = new JadeParamJadeString(sourceDir), backupDir_ = new JadeParamJadeString(backupDir), verify_ = new JadeParamBoolean(verify), compress_ = new JadeParamBoolean(compress), overwriteDest_ = new JadeParamBoolean(overwriteDest)) {
                            base.SendMsg( _metaModel.backupJournalMeta, null, number_, sourceDir_, backupDir_, verify_, compress_, overwriteDest_);
        }
        }

        /// <summary>
        /// BackupDatabaseFiles calls this before it selects any file, so the quiesce choice is sent
        /// before any file is backed up.
        /// </summary>
        public void BeginBackup(string backupDir, bool quiesced) {
        using (JadeParam backupDir_ = new JadeParamJadeString(backupDir), quiesced_ = new JadeParamBoolean(quiesced)) {
                            base.SendMsg( _metaModel.beginBackupMeta, null, backupDir_, quiesced_);
        }
        }

        /// <summary>
        /// Both enums are sent as plain integers, so the numeric values of DatabaseMode and
        /// DatabaseUsage are what reach the server.
        /// </summary>
        public void ChangeDbAccessMode(DatabaseMode mode, DatabaseUsage usage) {
        using (JadeParam mode_ = new JadeParamInteger((int)mode), usage_ = new JadeParamInteger((int)usage)) {
                            base.SendMsg( _metaModel.changeDbAccessModeMeta, null, mode_, usage_);
        }
        }

        public void CloseCurrentJournal() {
                base.SendMsg( _metaModel.closeCurrentJournalMeta, null);
        }

        /// <summary>
        /// BackupDatabaseFiles calls this from its finally block only when the backup was not
        /// cancelled, just before it raises the completion notification.
        /// </summary>
        public void CommitBackup() {
                base.SendMsg( _metaModel.commitBackupMeta, null);
        }

        /// <summary>
        /// Pairs with EnableByteProgressEvents; it sends no arguments.
        /// </summary>
        public void DisableByteProgressEvents() {
                base.SendMsg( _metaModel.disableByteProgressEventsMeta, null);
        }

        /// <summary>
        /// Pairs with EnableProgressEvents; it sends no arguments.
        /// </summary>
        public void DisableProgressEvents() {
                base.SendMsg( _metaModel.disableProgressEventsMeta, null);
        }

        /// <summary>
        /// The increment is passed through unchanged as an integer parameter.
        /// </summary>
        public void EnableByteProgressEvents(int increment) {
        using (JadeParam increment_ = new JadeParamInteger(increment)) {
                            base.SendMsg( _metaModel.enableByteProgressEventsMeta, null, increment_);
        }
        }

        public void DoCheckpoint() {
                base.SendMsg( _metaModel.doCheckpointMeta, null);
        }

        public void EnableProgressEvents(int increment) {
        using (JadeParam increment_ = new JadeParamInteger(increment)) {
                            base.SendMsg( _metaModel.enableProgressEventsMeta, null, increment_);
        }
        }

        /// <summary>
        /// The Usage.Return parameter goes in the result slot rather than the argument list, and
        /// its Value is read only after SendMsg returns.
        /// </summary>
        public int GetAbortJournalNumber() {
        using (var result_ = new JadeParamInteger(Usage.Return)) {
                            base.SendMsg( _metaModel.getAbortJournalNumberMeta, result_);
            return result_.Value;
        }
        }

        /// <summary>
        /// Collects files from the databases of the root schema and its subschemas with latest set
        /// to false; the caller owns the returned transient array and must dispose it.
        /// </summary>
        public SelroVel.Joob.MetaSchema.DatabaseFileArray<SelroVel.Joob.MetaSchema.DatabaseFile> GetAllDatabaseFiles() {
                return _loadDbFiles(false);
        }

        public DateTime GetCreationTimestamp() {
                return GetTimeStamp(WhatTimestamp.Creation);
        }

        public string GetCurrentJournalDirectory() {
        using (var result_ = new JadeParamJadeString(Usage.Return)) {
                            base.SendMsg( _metaModel.getCurrentJournalDirectoryMeta, result_);
            return result_.Value;
        }
        }

        public string GetCurrentJournalName() {
        using (var result_ = new JadeParamJadeString(Usage.Return)) {
                            base.SendMsg( _metaModel.getCurrentJournalNameMeta, result_);
            return result_.Value;
        }
        }

        public int GetCurrentJournalNumber() {
        using (var result_ = new JadeParamInteger(Usage.Return)) {
                            base.SendMsg( _metaModel.getCurrentJournalNumberMeta, result_);
            return result_.Value;
        }
        }

        /// <summary>
        /// Keeps a file when its Kind shares at least one flag bit with fileKinds. For example,
        /// BackupAllDatabaseFiles without system files passes ~SystemFile, so a file whose Kind is
        /// SystemFile alone gives SystemFile &amp; ~SystemFile == 0 and is removed. Passing zero
        /// removes every file.
        /// </summary>
        public DatabaseFileArray<DatabaseFile> GetDatabaseFiles(DatabaseFileKind fileKinds) {
            var dbFiles = _loadDbFiles(false);

            foreach (DatabaseFile file in dbFiles) {
                if ((file.Kind & fileKinds) == 0)
                    dbFiles.Remove( file );
            }
            return dbFiles;
        }

        /// <summary>
        /// Both values come back in 64-bit return parameters that follow the null result slot. They
        /// are narrowed by explicit casts to int and uint, which are not range-checked unless the
        /// build enables checked arithmetic.
        /// </summary>
        public void GetLastCheckpoint(out int journal, out uint offset) {
        using (JadeParamInteger64 journal_ = new JadeParamInteger64(Usage.Return), offset_ = new JadeParamInteger64(Usage.Return)) {
                            base.SendMsg( _metaModel.getLastCheckpointMeta, null, journal_,offset_);
            journal = (int)journal_.Value;
            offset = (uint)offset_.Value;
        }
        }

        public DateTime GetLatestBackupTimestamp() {
                return GetTimeStamp(WhatTimestamp.LatestBackup);
        }

        public DateTime GetLatestFullBackupTimestamp() {
                return GetTimeStamp(WhatTimestamp.LatestFullBackup);
        }

        public DateTime GetOpenTimestamp() {
                return GetTimeStamp(WhatTimestamp.Open);
        }

        /// <summary>
        /// Works locally with no server call, mapping each listed reason to a fixed label.
        /// </summary>
        public string GetReasonTrackingStoppedString(SDSStopTrackingReason reason) {

            switch (reason) {
            case SDSStopTrackingReason.ReasonAdminDirect:      return "Admin Direct";
            case SDSStopTrackingReason.ReasonAdminAudited:     return "Admin Audited";
            case SDSStopTrackingReason.ReasonRpsAdminHalt:     return "RPS Admin Halt";
            case SDSStopTrackingReason.ReasonTakeover:         return "Takeover Halt";
            case SDSStopTrackingReason.ReasonAutoUpgradeMismatch: 
                                                               return "Requires Upgrade";
            case SDSStopTrackingReason.ReasonTransition:       return "Transition Halt";
            case SDSStopTrackingReason.ReasonRestart:          return "Tracking restart" ;

            case SDSStopTrackingReason.ReasonErrorHalt:        return "Error Halt" ;
            case SDSStopTrackingReason.ReasonRpsSnapshot:      return "RPS Snapshot" ;
            case SDSStopTrackingReason.ReasonRpsReorgHalt:     return "RPS Reorg Halt" ;
            case SDSStopTrackingReason.ReasonDeltaModeEntered: return "In delta mode" ;
            case SDSStopTrackingReason.ReasonEnablingDbCrypt:  return "Enabling Database Encryption" ;

            // A zero reason that matches none of the listed cases gives "0". Any other unlisted
            // value is formatted through the enum, so a value that is not a defined member, such
            // as 99, gives "reason=99", while a defined member that is missing from the switch is
            // shown by its name.
            default:                                           return reason == 0 ? "0" : String.Format( "reason={0}", reason);
            }
        }

        public bool IsArchival() {
        using (var result_ = new JadeParamBoolean(Usage.Return)) {
                            base.SendMsg( _metaModel.isArchivalMeta, result_);
            return result_.Value;
        }
        }

        /// <summary>
        /// scope and reason are sent as integers, and journal and offset come back through 32-bit
        /// integer return parameters. Unlike GetLastCheckpoint, only the offset needs a cast, to
        /// uint.
        /// </summary>
        public void SdsAuditStopTracking(SDSStopTrackingCodes scope, SDSStopTrackingReason reason, out int journal, out uint offset) {
        using (JadeParamInteger scope_ = new JadeParamInteger((int)scope), reason_ = new JadeParamInteger((int)reason), journal_ = new JadeParamInteger(Usage.Return), offset_ = new JadeParamInteger(Usage.Return)) {
                            base.SendMsg( _metaModel.sdsAuditStopTrackingMeta, null, scope_, reason_, journal_,offset_);
            journal = journal_.Value;
            offset = (uint)offset_.Value;
        }
        }

        public void SdsDisablePrimaryConnection() {
                base.SendMsg( _metaModel.sdsDisablePrimaryConnectionMeta, null);
        }

        public void SdsDisablePrimaryConnectionAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsDisablePrimaryConnectionAtMeta, null, secondaryName_);
        }
        }

        public void SdsDisableReadAccess() {
                base.SendMsg( _metaModel.sdsDisableReadAccessMeta, null);
        }

        public void SdsDisableReadAccessAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsDisableReadAccessAtMeta, null, secondaryName_);
        }
        }

        public void SdsEnableReadAccess() {
                base.SendMsg( _metaModel.sdsEnableReadAccessMeta, null);
        }

        public void SdsEnableReadAccessAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsEnableReadAccessAtMeta, null, secondaryName_);
        }
        }

        /// <summary>
        /// The returned integer is cast straight to SDSDatabaseRole without checking that it is a
        /// defined member.
        /// </summary>
        public SDSDatabaseRole SdsGetDatabaseRole() {
        using (var result_ = new JadeParamInteger(Usage.Return)) {
                            base.SendMsg( _metaModel.sdsGetDatabaseRoleMeta, result_);
            return (SDSDatabaseRole)result_.Value;
        }
        }

        /// <summary>
        /// The transient object is created before the call and filled by the server through the
        /// object parameter. Returning from inside the using block disposes only the parameter
        /// wrapper, so the object stays alive for the caller. If SendMsg throws, the object is
        /// disposed before the exception is rethrown, so the caller receives an object only on
        /// success.
        /// </summary>
        public JoobDynamicObject SdsGetMyServerInfo() {
        var JadeObject_ = new JoobDynamicObject(ClassPersistence.Transient);
          try {
            using (JadeParam JadeObject_param_ = new JadeParamJadeObject(JadeObject_)) {
                            base.SendMsg( _metaModel.sdsGetMyServerInfoMeta, null, JadeObject_param_);
              return JadeObject_;
            }
          }
          catch (Exception cleanupCtx_) {
            JadeObject_.Dispose();
            throw;
          }
        }

        /// <summary>
        /// Same create, fill and dispose-on-failure pattern as SdsGetMyServerInfo, with the
        /// secondary name sent ahead of the object to fill.
        /// </summary>
        public JoobDynamicObject SdsGetSecondaryInfo(string secondaryName) {
        var JadeObject_ = new JoobDynamicObject(ClassPersistence.Transient);
          try {
            using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName), JadeObject_param_ = new JadeParamJadeObject(JadeObject_)) {
                            base.SendMsg( _metaModel.sdsGetSecondaryInfoMeta, null, secondaryName_, JadeObject_param_);
              return JadeObject_;
            }
          }
          catch (Exception cleanupCtx_) {
            JadeObject_.Dispose();
            throw;
          }
        }

        /// <summary>
        /// Uses the same pattern with a transient array that the server fills; the caller must
        /// dispose the returned array.
        /// </summary>
        public JoobDynamicObjectArray<JoobDynamicObject> SdsGetSecondaryProxies() {
        var JadeObject_ = new JoobDynamicObjectArray<JoobDynamicObject>(ClassPersistence.Transient);
          try {
            using (JadeParam JadeObject_param_ = new JadeParamJadeObject(JadeObject_)) {
                            base.SendMsg( _metaModel.sdsGetSecondaryProxiesMeta, null, JadeObject_param_);
              return JadeObject_;
            }
          }
          catch (Exception cleanupCtx_) {
            JadeObject_.Dispose();
            throw;
          }
        }

        /// <summary>
        /// Single-proxy counterpart of SdsGetSecondaryProxies, selected by secondary name and using
        /// the same dispose-on-failure handling.
        /// </summary>
        public JoobDynamicObject SdsGetSecondaryProxy(string secondaryName) {
        var JadeObject_ = new JoobDynamicObject(ClassPersistence.Transient);
          try {
            using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName), JadeObject_param_ = new JadeParamJadeObject(JadeObject_)) {
                            base.SendMsg( _metaModel.sdsGetSecondaryProxyMeta, null, secondaryName_, JadeObject_param_);
              return JadeObject_;
            }
          }
          catch (Exception cleanupCtx_) {
            JadeObject_.Dispose();
            throw;
          }
        }

        /// <summary>
        /// The server fills a transient array; if the call throws, the array is disposed and the
        /// exception is rethrown.
        /// </summary>
        public JoobDynamicObjectArray<JoobDynamicObject> SdsGetTransactions() {
        var JadeObject_ = new JoobDynamicObjectArray<JoobDynamicObject>(ClassPersistence.Transient);
          try {
            using (JadeParam JadeObject_param_ = new JadeParamJadeObject(JadeObject_)) {
                            base.SendMsg( _metaModel.sdsGetTransactionsMeta, null, JadeObject_param_);
              return JadeObject_;
            }
          }
          catch (Exception cleanupCtx_) {
            JadeObject_.Dispose();
            throw;
          }
        }

        /// <summary>
        /// Named-secondary form of SdsGetTransactions; the name is sent before the array to fill.
        /// </summary>
        public JoobDynamicObjectArray<JoobDynamicObject> SdsGetTransactionsAt(string secondaryName) {
        var JadeObject_ = new JoobDynamicObjectArray<JoobDynamicObject>(ClassPersistence.Transient);
          try {
            using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName), JadeObject_param_ = new JadeParamJadeObject(JadeObject_)) {
                            base.SendMsg( _metaModel.sdsGetTransactionsAtMeta, null, secondaryName_, JadeObject_param_);
              return JadeObject_;
            }
          }
          catch (Exception cleanupCtx_) {
            JadeObject_.Dispose();
            throw;
          }
        }

        /// <summary>
        /// Sends no arguments, unlike SdsInitiateTakeover, which passes a mode and a next primary
        /// name.
        /// </summary>
        public void SdsInitiateHostileTakeover() {
                base.SendMsg( _metaModel.sdsInitiateHostileTakeoverMeta, null);
        }

        /// <summary>
        /// takeoverMode is sent as its integer value, followed by the name string.
        /// </summary>
        public void SdsInitiateTakeover(SDSTakeoverState takeoverMode, string nextPrimaryName) {
        using (JadeParam takeoverMode_ = new JadeParamInteger((int)takeoverMode), nextPrimaryName_ = new JadeParamJadeString(nextPrimaryName)) {
                            base.SendMsg( _metaModel.sdsInitiateTakeoverMeta, null, takeoverMode_, nextPrimaryName_);
        }
        }

        /// <summary>
        /// The boolean arrives in the result slot and is read after the call.
        /// </summary>
        public bool SdsIsInitialized() {
        using (var result_ = new JadeParamBoolean(Usage.Return)) {
                            base.SendMsg( _metaModel.sdsIsInitializedMeta, result_);
            return result_.Value;
        }
        }

        public bool SdsIsRunning() {
        using (var result_ = new JadeParamBoolean(Usage.Return)) {
                            base.SendMsg( _metaModel.sdsIsRunningMeta, result_);
            return result_.Value;
        }
        }

        /// <summary>
        /// Like the other argumentless Sds commands, this sends only the method metadata, with a
        /// null result slot.
        /// </summary>
        public void SdsReconnectNow() {
                base.SendMsg( _metaModel.sdsReconnectNowMeta, null);
        }

        public void SdsReplayNextJournal() {
                base.SendMsg( _metaModel.sdsReplayNextJournalMeta, null);
        }

        /// <summary>
        /// The "At" variants differ from their plain forms only by sending secondaryName as a
        /// string argument.
        /// </summary>
        public void SdsReplayNextJournalAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsReplayNextJournalAtMeta, null, secondaryName_);
        }
        }

        public void SdsResume() {
                base.SendMsg( _metaModel.sdsResumeMeta, null);
        }

        public void SdsResumeAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsResumeAtMeta, null, secondaryName_);
        }
        }

        public void SdsStartService() {
                base.SendMsg( _metaModel.sdsStartServiceMeta, null);
        }

        public void SdsStartTracking() {
                base.SendMsg( _metaModel.sdsStartTrackingMeta, null);
        }

        public void SdsStartTrackingAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsStartTrackingAtMeta, null, secondaryName_);
        }
        }

        public void SdsStopService() {
                base.SendMsg( _metaModel.sdsStopServiceMeta, null);
        }

        public void SdsStopTracking() {
                base.SendMsg( _metaModel.sdsStopTrackingMeta, null);
        }

        public void SdsStopTrackingAt(string secondaryName) {
        using (JadeParam secondaryName_ = new JadeParamJadeString(secondaryName)) {
                            base.SendMsg( _metaModel.sdsStopTrackingAtMeta, null, secondaryName_);
        }
        }

        public void SdsTakePrimaryRole() {
                base.SendMsg( _metaModel.sdsTakePrimaryRoleMeta, null);
        }

        /// <summary>
        /// The result parameter is declared as JadeParam inside the shared using list, so it has to
        /// be cast back to JadeParamInteger to read its Value. The journal number and source
        /// directory follow it as arguments.
        /// </summary>
        public int VerifyJournal(int journal, string sourceDir) {
        using (JadeParam result_ = new JadeParamInteger(Usage.Return), journal_ = new JadeParamInteger(journal), sourceDir_ = new JadeParamJadeString(sourceDir)) {
                            base.SendMsg( _metaModel.verifyJournalMeta, result_, journal_, sourceDir_);
            return (result_ as JadeParamInteger).Value;
        }
        }
    }
}
