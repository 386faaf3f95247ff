namespace SelroVel.Joob;

public enum JomExceptionKind {
    Caller,

    Internal,

    /// <summary>
    /// NotSet is 15, clear of Caller (0) and Internal (1).
    /// </summary>
    NotSet = 15,

    // The same kinds under the names that callers use.
    HostException = Caller,
    Unknown = NotSet,
    UnknownException = NotSet,
    VoidException = NotSet
}
