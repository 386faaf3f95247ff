namespace SelroVel.Joob.Client;

public enum LockType {
    None,

    Shared,

    Reserve,

    Exclusive,

    Update,

    /// <summary>
    /// Invalid is 0xff (255), well above the ordinary lock values 0 to 4.
    /// </summary>
    Invalid = 0xff,

    // The same lock types under the names that callers use; Instantiate and Destroy have no
    // counterpart above.
    NotLocked = None,
    Unlocked = None,
    Read = Shared,
    ReadPromote = Reserve,
    Write = Exclusive,
    ExclusiveRetain = Exclusive,
    UpdateShare = Update,
    Instantiate = 5,
    Destroy = 6
}
