namespace SelroVel.Joob;

using System;

/// <summary>
/// This class defines the set of known event constants.
/// </summary>
public static class NotificationEventConstants {
    public const Int32 SystemAny = 0;
    public const Int32 SystemUpdate = 3;
    public const Int32 SystemCreate = 4;
    public const Int32 SystemDelete = 6;
    /// <summary>
    /// User event numbers run from UserBase, 16, up to Int32.MaxValue; the values below 16 are
    /// system events.
    /// </summary>
    public const Int32 UserBase = 16;
    public const Int32 UserLimit = Int32.MaxValue;
}
