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
}
