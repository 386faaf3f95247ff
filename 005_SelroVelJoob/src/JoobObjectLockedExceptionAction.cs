namespace SelroVel.Joob;

/// <summary>
/// This enumeration represents the possible responses to an object
/// locked exception.
/// </summary>
public enum JoobObjectLockedExceptionAction {
    /// <summary>
    /// Used to indicate that the program is to continue processing.
    /// </summary>
    Continue,

    /// <summary>
    /// Used to indicate that the currently executing statement is to be aborted.
    /// </summary>
    Abort,

    /// <summary>
    /// Used to indicate that the program should attempt to resume processing.
    /// </summary>
    Resume,

    /// <summary>
    /// Used to indicate that the exception is passed back for further handling.
    /// </summary>
    PassBack = -1,

    Unhandled = PassBack
}
