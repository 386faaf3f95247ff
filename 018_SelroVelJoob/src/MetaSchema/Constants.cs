/*
 * Enums with explicit numeric codes for object volatility, database file backup events, encryption
 * state, open mode, file status, and inverse reference update mode and kind.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace SelroVel.Joob.MetaSchema
{
    /// <summary>
    /// Marked Flags, yet Volatile is zero, so HasFlag(Volatile) is true for every value; test it
    /// with equality instead.
    /// </summary>
    [Flags]
    public enum ObjectVolatility
    {
        Volatile = 0,        

        Frozen = 4,

        Stable = 8
    }

    public enum DatabaseFileBackupEvent
    {
        BackupBytesDoneEvent = 1002,
        BackupErrorEvent = 1004,
        BackupOperationEvent = 1001,
        BackupOutputEvent = 1003,
        BackupProgressEvent = 1000
    }

    public enum DatabaseFileCryptStatus
    {
        Not = 0,
        Pending = 1,
        Encrypted = 4,
        RecryptPending = 5
    }

    public enum DatabaseFileMode
    {
        ReadOnly = 1,
        /// <summary>
        /// Update is zero, so a default-initialized DatabaseFileMode reads as Update, not ReadOnly.
        /// </summary>
        Update = 0
    }

    public enum DatabaseFileStatus
    {
        Deleted = 6,
        InvalidPath = 7,
        Missing = 3,
        NotAssigned = 1,
        NotCreated = 2,
        Offline = 8,
        Resident = 4,
        Unmapped = 5,
        // The names SelroVel.Joob.Management's backup uses for the same states.
        BogusPath = InvalidPath,
        NotFound = Missing,
        NotDefined = NotAssigned,
        New = NotCreated,
        Okay = Resident
    }
    
    public enum InverseUpdateMode
    {
        /// <summary>
        /// Values run from 0 to 3, so a default-initialized value is ManualUpdate.
        /// </summary>
        ManualUpdate = 0,
        ManualAutomaticUpdate = 1,
        AutomaticUpdate = 2,
        SystemAutomaticUpdate = 3
    }

    public enum InverseReferenceKind
    {
        Peer = 0,
        Parent = 1,
        Child = 2
    }
}
