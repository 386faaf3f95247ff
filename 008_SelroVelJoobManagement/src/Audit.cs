using System;

namespace SelroVel.Joob.Management
{
    /// <summary>
    /// Specifies how the audit trail file is accessed.
    /// </summary>
    public enum AuditAccessMode
    {
        Standard = 0,
        Long = 1,
    }

    /// <summary>
    /// Specifies the type of object that is being accessed.
    /// </summary>
    public enum AuditAccessObjectType
    {
        Null = 0,
        Object = 1,
        Blob = 2,
        /// <summary>
        /// Values skip from 2 to 9, so they should not be read as a contiguous range.
        /// </summary>
        Collection = 9,
    }

    /// <summary>
    /// Indicates the type of access operation recorded.
    /// </summary>
    public enum AuditAccessRecordType
    {
        /// <summary>
        /// Members are not in numeric order; the explicit values are what matter, so keep them when
        /// reordering.
        /// </summary>
        AbortTransaction = 53,
        AuditSwitch = 54,
        BeginTransaction = 51,
        ChangeUser = 98,
        CommitTransaction = 52,
        Create = 11,
        DatabaseClose = 50,
        DatabaseOpen = 49,
        Delete = 12,
        NoAuditDiscontinuity = 64,
        ReorgDiscontinuity = 80,
        Update = 17,
        UserSignOff = 97,
        UserSignOn = 96
    }
}
