/*
 * Binds the JoobSession class to its persistent class "Process" in "RootSchema" and builds
 * metadata handles for its ten properties and its methods. The public constructor creates
 * metaClass first and then runs InitializeProperties, which fills every other field through
 * CheckProperty or CheckMethod on that metaClass. The handles are internal fields, so only code in
 * the same assembly reads them.
 */
namespace SelroVel.Joob.Management {
    using System;
    using System.ComponentModel.DataAnnotations;
    using SelroVel.Joob;
    using SelroVel.Joob.Client;
    using SelroVel.Joob.Exceptions;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Internals;
    
    /// <summary>Metadata for the <see cref='JoobSession'/> class.</summary>
    public class JoobSession_Metadata : IDomainMetadata {
        /// <summary>
        /// Every lookup below goes through this field, so it must be non-null before
        /// InitializeProperties runs.
        /// </summary>
        internal ClassMetadata metaClass;
        /// <summary>
        /// Property handles, one for each persistent attribute, each checked against a name and an
        /// expected .NET type.
        /// </summary>
        internal PropertyMetadata adminInfoMeta;
        internal PropertyMetadata nodeMeta;
        internal PropertyMetadata numberMeta;
        internal PropertyMetadata schemaMeta;
        internal PropertyMetadata signOnTimeMeta;
        internal PropertyMetadata signOnUserCodeMeta;
        internal PropertyMetadata statusMeta;
        internal PropertyMetadata typeMeta;
        internal PropertyMetadata userCodeMeta;
        internal PropertyMetadata userInfoMeta;
        /// <summary>
        /// Method handles follow. Each one stores the result of CheckMethod for the persistent
        /// method named in InitializeProperties, and that name is not always the same as the field
        /// name.
        /// </summary>
        internal MethodMetadata _checkSystemObjectsMeta;
        internal MethodMetadata _setReorgUserMeta;
        internal MethodMetadata adjustObjectCachePriorityMeta;
        internal MethodMetadata analyzeTransientFileUsageMeta;
        internal MethodMetadata changeUserCodeMeta;
        internal MethodMetadata countQueuedNotificationsMeta;
        internal MethodMetadata extractRequestStatisticsMeta;
        internal MethodMetadata extractWebStatisticsMeta;
        internal MethodMetadata getBufferStatisticsMeta;
        internal MethodMetadata getOSDetailsMeta;
        internal MethodMetadata getRequestStatisticsMeta;
        internal MethodMetadata getRpcServerStatisticsMeta;
        internal MethodMetadata getSignOnUsageMeta;
        internal MethodMetadata getTransactionIdMeta;
        internal MethodMetadata sendRequestStatisticsMeta;
        internal MethodMetadata sendTransientFileAnalysisMeta;
        internal MethodMetadata sendTransientFileInfoMeta;
        internal MethodMetadata sendWebStatisticsMeta;
        internal MethodMetadata allTransientInstancesMeta;
        internal MethodMetadata getDateTimeDeltaMeta;
        internal MethodMetadata getErrorTextMeta;
        internal MethodMetadata getPersistentDeadlockPriorityMeta;
        internal MethodMetadata getTimersMeta;
        internal MethodMetadata getTransientFileLengthMeta;
        internal MethodMetadata getTransientFileNameMeta;
        internal MethodMetadata getTransientOnlyClassesUsedMeta;
        internal MethodMetadata isCommittingMeta;
        internal MethodMetadata isInExceptionStateMeta;
        internal MethodMetadata isInLoadStateMeta;
        internal MethodMetadata isInLockStateMeta;
        internal MethodMetadata isInTransactionStateMeta;
        internal MethodMetadata prohibitBeginTransactionMeta;
        internal MethodMetadata prohibitPersistentUpdatesMeta;
        internal MethodMetadata resumeTimersMeta;
        internal MethodMetadata setDateTimeDeltaMeta;
        internal MethodMetadata setObjectCachePriorityMeta;
        internal MethodMetadata setPersistentDeadlockPriorityMeta;
        internal MethodMetadata suspendTimersMeta;
        internal MethodMetadata useUpdateLocksMeta;
        /// <summary>
        /// These last two fields have no Meta suffix, unlike the rest, so code that reads them must
        /// use the names exactly as written.
        /// </summary>
        internal MethodMetadata useDeferredInverseMaintenance;
        internal MethodMetadata overrideDeferredInverseMaintenance;
        
        /// <summary>
        /// This constructor leaves every field null and is private, so outside code can only get an
        /// instance through the connection constructor.
        /// </summary>
        private JoobSession_Metadata() {
        }
        
        /// <summary>
        /// The connection goes only into the ClassMetadata. InitializeProperties takes no
        /// connection and works only from metaClass.
        /// </summary>
        public JoobSession_Metadata(SelroVel.Joob.Client.IJoobConnection connection) {
            // JoobSessionDictKey uses the same class, persistent name and schema for its member
            // class, so both resolve the session under "Process".
            this.metaClass = new ClassMetadata(connection, typeof(JoobSession), "Process", "RootSchema");
            // This call must stay after the metaClass assignment. Every Check call dereferences
            // metaClass, so running it first would throw a NullReferenceException.
            this.InitializeProperties();
        }
        
        /// <summary>
        /// The lookups run in sequence with no error handling here, so anything CheckProperty or
        /// CheckMethod throws for a name propagates out of the public constructor and no instance
        /// is returned.
        /// </summary>
        private void InitializeProperties() {
            this.adminInfoMeta = this.metaClass.CheckProperty("adminInfo", typeof(string));
            // node and schema are object references, declared with ObjectId rather than with a
            // string or a number.
            this.nodeMeta = this.metaClass.CheckProperty("node", typeof(ObjectId));
            this.numberMeta = this.metaClass.CheckProperty("number", typeof(int));
            this.schemaMeta = this.metaClass.CheckProperty("schema", typeof(ObjectId));
            this.signOnTimeMeta = this.metaClass.CheckProperty("signOnTime", typeof(System.DateTime));
            // Only signOnUserCode and userCode carry a length, 30u. This matches the 30-character
            // userCode key in JoobSessionDict_Metadata and the Length=30 on
            // JoobSessionDictKey.UserCode, and changing one length without the others leaves them
            // out of step.
            this.signOnUserCodeMeta = this.metaClass.CheckProperty("signOnUserCode", typeof(string), 30u);
            this.statusMeta = this.metaClass.CheckProperty("status", typeof(int));
            // type is a single char, not a string.
            this.typeMeta = this.metaClass.CheckProperty("type", typeof(char));
            this.userCodeMeta = this.metaClass.CheckProperty("userCode", typeof(string), 30u);
            this.userInfoMeta = this.metaClass.CheckProperty("userInfo", typeof(string));
            // CheckMethod receives metaClass both as the target and as its first argument, for
            // every method handle in this list.
            this._checkSystemObjectsMeta = this.metaClass.CheckMethod(this.metaClass, "_checkSystemObjects");
            this._setReorgUserMeta = this.metaClass.CheckMethod(this.metaClass, "_setReorgUser");
            this.adjustObjectCachePriorityMeta = this.metaClass.CheckMethod(this.metaClass, "adjustObjectCachePriority");
            this.analyzeTransientFileUsageMeta = this.metaClass.CheckMethod(this.metaClass, "analyzeTransientFileUsage");
            this.changeUserCodeMeta = this.metaClass.CheckMethod(this.metaClass, "changeUserCode");
            this.countQueuedNotificationsMeta = this.metaClass.CheckMethod(this.metaClass, "countQueuedNotifications");
            this.extractRequestStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "extractRequestStatistics");
            this.extractWebStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "extractWebStatistics");
            this.getBufferStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getBufferStatistics");
            this.getOSDetailsMeta = this.metaClass.CheckMethod(this.metaClass, "getOSDetails");
            this.getRequestStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getRequestStatistics");
            this.getRpcServerStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getRpcServerStatistics");
            this.getSignOnUsageMeta = this.metaClass.CheckMethod(this.metaClass, "getSignOnUsage");
            // The field getTransactionIdMeta is bound to the persistent method
            // "getTransactionId64". It is the one handle whose string differs from its field name
            // beyond the Meta suffix.
            this.getTransactionIdMeta = this.metaClass.CheckMethod(this.metaClass, "getTransactionId64");
            this.sendRequestStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "sendRequestStatistics");
            this.sendTransientFileAnalysisMeta = this.metaClass.CheckMethod(this.metaClass, "sendTransientFileAnalysis");
            this.sendTransientFileInfoMeta = this.metaClass.CheckMethod(this.metaClass, "sendTransientFileInfo");
            this.sendWebStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "sendWebStatistics");
            // allTransientInstances starts a second alphabetical run of lookups. In this method
            // each assignment reads only metaClass and writes only its own field.
            this.allTransientInstancesMeta = this.metaClass.CheckMethod(this.metaClass, "allTransientInstances");
            this.getDateTimeDeltaMeta = this.metaClass.CheckMethod(this.metaClass, "getDateTimeDelta");
            this.getErrorTextMeta = this.metaClass.CheckMethod(this.metaClass, "getErrorText");
            this.getPersistentDeadlockPriorityMeta = this.metaClass.CheckMethod(this.metaClass, "getPersistentDeadlockPriority");
            this.getTimersMeta = this.metaClass.CheckMethod(this.metaClass, "getTimers");
            this.getTransientFileLengthMeta = this.metaClass.CheckMethod(this.metaClass, "getTransientFileLength");
            this.getTransientFileNameMeta = this.metaClass.CheckMethod(this.metaClass, "getTransientFileName");
            this.getTransientOnlyClassesUsedMeta = this.metaClass.CheckMethod(this.metaClass, "getTransientOnlyClassesUsed");
            this.isCommittingMeta = this.metaClass.CheckMethod(this.metaClass, "isCommitting");
            this.isInExceptionStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInExceptionState");
            this.isInLoadStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInLoadState");
            this.isInLockStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInLockState");
            this.isInTransactionStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInTransactionState");
            this.prohibitBeginTransactionMeta = this.metaClass.CheckMethod(this.metaClass, "prohibitBeginTransaction");
            this.prohibitPersistentUpdatesMeta = this.metaClass.CheckMethod(this.metaClass, "prohibitPersistentUpdates");
            this.resumeTimersMeta = this.metaClass.CheckMethod(this.metaClass, "resumeTimers");
            this.setDateTimeDeltaMeta = this.metaClass.CheckMethod(this.metaClass, "setDateTimeDelta");
            this.setObjectCachePriorityMeta = this.metaClass.CheckMethod(this.metaClass, "setObjectCachePriority");
            this.setPersistentDeadlockPriorityMeta = this.metaClass.CheckMethod(this.metaClass, "setPersistentDeadlockPriority");
            this.suspendTimersMeta = this.metaClass.CheckMethod(this.metaClass, "suspendTimers");
            this.useUpdateLocksMeta = this.metaClass.CheckMethod(this.metaClass, "useUpdateLocks");
            this.useDeferredInverseMaintenance = this.metaClass.CheckMethod(this.metaClass, "useDeferredInverseMaintenance");
            // This is the last lookup. Adding a method handle means adding a field above and a
            // matching CheckMethod line here, since nothing else assigns these fields.
            this.overrideDeferredInverseMaintenance = this.metaClass.CheckMethod(this.metaClass, "overrideDeferredInverseMaintenance");
        }
    }
}
