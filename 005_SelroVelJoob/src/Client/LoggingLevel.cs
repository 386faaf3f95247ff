namespace SelroVel.Joob.Client;

/// <summary>
/// Levels increase in detail from None (0) to Verbose (2).
/// </summary>
public enum LoggingLevel {
    None = 0,

    Minimal = 1,

    Verbose = 2
}
