/*
 * Enums for member access levels, database file kind flags and file volatility codes.
 */
using System;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace SelroVel.Joob.MetaSchema
{
    /// <summary>
    /// Values are sequential codes from 0 to 6, not bit flags, so they cannot be combined.
    /// </summary>
    public enum Access
    {
        Public = 0x0000,
        Readonly = 0x0001,
        Protected = 0x0002,
        SubschemaHidden = 0x0003,
        Unpublished = 0x0004,
        UserHook = 0x0005,
        SystemOnly = 0x0006
    }

    [Flags]
    public enum DatabaseFileKind
    {
        Unknown = 0,
        Control = 1,
        Environmental = 2,
        System = 4,
        UserSchema = 8,
        Utility = 16,
        UserData = 32,
        /// <summary>
        /// Alias of System, with the value 4.
        /// </summary>
        SystemFile = System
    }

    public enum DatabaseFileVolatility
    {
        Transparent = 0,
        Volatile = 1,
        /// <summary>
        /// Each value is the matching ObjectVolatility code plus one: Volatile 0+1=1, Frozen 4+1=5,
        /// Stable 8+1=9.
        /// </summary>
        Frozen = 5,
        Stable = 9
    }

    public enum SubAccess
    {
        Public = 0x0000,
        Readonly = 0x0001,
        Protected = 0x0002,
        SubschemaHidden = 0x0003,
        Unpublished = 0x0004,
        UserHook = 0x0005,
        SystemOnly = 0x0006
    }
}
