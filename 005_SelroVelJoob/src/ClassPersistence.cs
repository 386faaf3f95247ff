namespace SelroVel.Joob;

using System.ComponentModel;

/// <summary>
/// Members hidden from IntelliSense stay usable; Default is zero, the value of an unset field.
/// </summary>
public enum ClassPersistence {
    [EditorBrowsable(EditorBrowsableState.Never)]
    Default,

    Transient,

    Persistent,

    [EditorBrowsable(EditorBrowsableState.Never)]
    SharedTransient,

    [EditorBrowsable(EditorBrowsableState.Never)]
    SkeletonTransient,

    [EditorBrowsable(EditorBrowsableState.Never)]
    InMemory,

    // The same lifetimes under the names that callers use. Existing and UOiD wrap an object that
    // is already there, so nothing is created.
    Existing = Default,
    UOiD = Default,
    Temporary = Transient,
    TransientPersistence = Transient,
    Normal = Transient,
    App = Transient,
    Private = Transient,
    Lite = Transient,
    Disk = Transient,
    JDMTransient = Transient,
    JDMExpiredTransient = Transient,
    Recoverable = Persistent,
    Schema = Persistent,
}
