using System;

namespace SelroVel.Joob.Management
{
    /// <summary>
    /// Type of database cache.
    /// </summary>
    public enum CacheType
    {
        PersistentCache = 1,
        TransientCache = 2,
        RemoteTransientCache = 3,
        JoobSessionTransientCache = 4
    }

    /// <summary>
    /// Database event notifications.
    /// </summary>
    public enum DatabaseBackupEvent
    {
        /// <summary>
        /// Values are multiples of 1000 and not in declaration order; match on the value, not the
        /// position.
        /// </summary>
        BackupAbortedEvent = 4000,
        BackupCancelledEvent = 8000,
        BackupCompleteEvent = 3000,
        BackupFailedEvent = 9000,
        FileBackupCompleteEvent = 2000,
        FileBackupStartEvent = 1000,
        JournalTransferEvent = 6000,
    }

    /// <summary>
    /// Database mode.
    /// </summary>
    public enum DatabaseMode
    {
        /// <summary>
        /// Shared is 0, so it is the default value of an uninitialised DatabaseMode, not Default.
        /// </summary>
        Archive = 4,
        Default = 9,
        Shared = 0
    }

    /// <summary>
    /// Database role.
    /// </summary>
    public enum DatabaseRole
    {
        /// <summary>
        /// These values match SDSDatabaseRole one for one, so casting between the two keeps the
        /// meaning.
        /// </summary>
        Undefined = 0,
        Primary = 1,
        Secondary = 2
    }

    /// <summary>
    /// Database sub-role.
    /// </summary>
    public enum DatabaseSubRole
    {
        /// <summary>
        /// These values match SDSDatabaseSubrole one for one.
        /// </summary>
        Undefined = 0,
        Native = 1,
        Relational = 2
    }

    /// <summary>
    /// Database usage.
    /// </summary>
    public enum DatabaseUsage
    {
        /// <summary>
        /// Update is 0 and is the value of an uninitialised DatabaseUsage.
        /// </summary>
        NoAudit = 2,
        ReadOnly = 1,
        Update = 0,
        OdbcLogin = 3,
    }

    /// <summary>
    /// Joob session type.
    /// </summary>
    public enum JoobSessionType
    {
        Background = 0,
        Development_IDE = 1,
        Non_Development = 2,
        Debugger = 3,
        Painter = 4,
        Shadow = 5,
        Utility_Application = 6
    }

    /// <summary>
    /// License type.
    /// </summary>
    public enum LicenseType
    {
        Primary = 0,
        Secondary = 1,
        Relational = 2,
        Joob = 3,
        Unknown = 4
    }

    /// <summary>
    /// There is no zero member, so a default-initialised value matches neither Local nor Remote.
    /// </summary>
    public enum LocalOrRemote
    {
        Local = 1,
        Remote = 2
    }

    /// <summary>
    /// Type of lock.
    /// </summary>
    public enum LockKind
    {
        Normal = 0,
        Local = 1,
        Node = 2,
        Invalid = 3
    }

    /// <summary>
    /// Node SDS Role.
    /// </summary>
    public enum NodeSDSRole
    {
        /// <summary>
        /// Role_Unknown is 0 and is the default of an uninitialised value.
        /// </summary>
        Role_Replay = 2,
        Role_Standard = 1,
        Role_Unknown = 0
    }

    /// <summary>
    /// Node type.
    /// </summary>
    public enum NodeType
    {
        Database_Server = 1,
        Application_Server = 2,
        Single_User_Application_Server = 3,
        Standard_Client = 4,
        Single_User_Mode = 5
    }

    /// <summary>
    /// Notification response.
    /// </summary>
    public enum NotificationResponses
    {
        Response_Cancel = 1,
        /// <summary>
        /// Response_Continuous is 0, so it is the default response.
        /// </summary>
        Response_Continuous = 0,
        Response_Suspend = 2
    }

    /// <summary>
    /// Parameter limitation restriction.
    /// </summary>
    public enum Restriction
    {
        Compact = 0,
        Enterprise = 1,
        Free = 2,
        None = 3
    }

    /// <summary>
    /// State of the SDS connection.
    /// </summary>
    public enum SDSConnectionState
    {
        Unknown = 0,
        Disconnected = 1,
        Connected = 2,
        Connecting = 3,
        Failed = 4
    }

    /// <summary>
    /// Database event notifications.
    /// </summary>
    public enum SDSDatabaseEvent
    {
        /// <summary>
        /// RoleChangeEvent uses 22 while the other events sit in the 17385 to 17390 range.
        /// </summary>
        ConnectionStateChangeEvent = 17386,
        JournalTransferStoppedEvent = 17385,
        RoleChangeEvent = 22,
        RoleChangeProgressEvent = 17387,
        TrackingHaltedEvent = 17390,
        TrackingStartedEvent = 17389,
        TrackingStoppedEvent = 17388
    }

    /// <summary>
    /// SDS database role.
    /// </summary>
    public enum SDSDatabaseRole
    {
        RoleUndefined = 0x00,        // 0 - Role is undefined
        RolePrimary = 0x01,          // 1 - Primary role
        RoleSecondary = 0x02         // 2 - Secondary role
    }

    /// <summary>
    /// SDS database sub-role.
    /// </summary>
    public enum SDSDatabaseSubrole
    {
        SubroleUndefined = 0x00,   // 0 - Subrole undefined
        SubroleNative = 0x01,      // 1 - Native language subrole
        SubroleRelational = 0x02,  // 2 - Relational subrole
    }

    /// <summary>
    /// State of SDS database reorg.
    /// </summary>
    public enum SDSReorgStatus
    {
        Invalid = 0,
        NotReorging = 1,
        SeekingApproval = 2,
        Starting = 3,
        ReorgingFiles = 4,
        OfflineProcessing = 5,
        Restarting = 6,
        Aborted = 7
    }

    /// <summary>
    /// SDS database state.
    /// </summary>
    public enum SDSSecondaryState
    {
        /// <summary>
        /// Disconnected is 0 and is the default state of an uninitialised value.
        /// </summary>
        CatchingUp = 1,
        Disconnected = 0,
        Reorging = 5,
        Synchronized = 2,
        TrackingHalted = 4,
        TransferHalted = 3
    }

    /// <summary>
    /// SDS stop tracking reason.
    /// </summary>
    public enum SDSStopTrackingCodes
    {
        /// <summary>
        /// No member has value 0, so a default-initialised value matches no code.
        /// </summary>
        AuditStopTrackingAll = 1,    // Stop tracking all types of audit records
        AuditStopTrackingNative = 2, // Stop tracking native audit records
        AuditStopTrackingRdb = 3,    // Stop tracking relational audit records
    }

    /// <summary>
    /// SDS stop tracking reason.
    /// </summary>
    public enum SDSStopTrackingReason
    {
        /// <summary>
        /// NotStopped is 0, the default; reason values are not declared in numeric order and 11 is
        /// unused.
        /// </summary>
        NotStopped = 0,
        ReasonAdminAudited = 1,         // Audited administration halt
        ReasonAdminDirect = 2,          // Unaudited administration halt
        ReasonAutoUpgradeMismatch = 6,  // Auto upgrade mismatch
        ReasonErrorHalt = 8,            // Error halt
        ReasonRpsAdminHalt = 4,         // Administrative halt of an RPS
        ReasonRpsReorgHalt = 9,         // Reorg halt
        ReasonRpsSnapshot = 3,          // Database snapshot halt
        ReasonTakeover = 7,             // Takeover operation halt
        ReasonTransition = 5,           // Role transition halt
        ReasonDeltaModeEntered = 12,    // Delta Mode Entered
        ReasonRestart = 10,             // Restart Halt
        ReasonEnablingDbCrypt = 13      // Enabling dbcrypt
    }

    /// <summary>
    /// SDS synchronisation mode.
    /// </summary>
    public enum SDSSyncMode
    {
        /// <summary>
        /// No member has value 0, so a default-initialised value matches neither mode.
        /// </summary>
        JournalSwitch = 1,
        BlockWrite = 2
    }

    /// <summary>
    /// The SDS takeover state.
    /// </summary>
    public enum SDSTakeoverState
    {
        /// <summary>
        /// No member has value 0, so a default-initialised value is neither takeover kind.
        /// </summary>
        TakeoverConditional = 1,
        TakeoverForced = 2
    }

    /// <summary>
    /// SDS transaction state.
    /// </summary>
    public enum SDSTransactionState
    {
        /// <summary>
        /// Values run 1 to 8 out of declaration order; 0 matches no state.
        /// </summary>
        Deferred = 3,
        InDoubt = 8,
        Interrupted = 2,
        Normal = 1,
        PrepareToCommit = 6,
        ReadyToAbort = 7,
        ReadyToCommit = 5,
        WaitingAuditCommit = 4
    }
}
