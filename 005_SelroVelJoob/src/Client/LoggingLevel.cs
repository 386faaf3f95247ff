namespace SelroVel.Joob.Client;

/// <summary>
/// Levels increase in detail from None (0) to Verbose (2).
/// </summary>
public enum LoggingLevel {
    None = 0,

    Minimal = 1,

    Verbose = 2,

    // The same levels under the names that callers use.
    Error = Minimal,
    Low = Minimal,
    Narrative = Verbose,
    V4 = Verbose
}
