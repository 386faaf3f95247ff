namespace SelroVel.Joob.Client;

/// <summary>
/// Transaction is 0, so an unset value reads as Transaction.
/// </summary>
public enum LockDuration {
    Transaction,
    Session,
    Permanent,

    // The same durations under the names that callers use.
    None = Transaction,
    Instantaneous = Transaction,
    Scoped = Transaction,
    Query = Session
}
