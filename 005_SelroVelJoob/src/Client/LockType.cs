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
    Invalid = 0xff
}
