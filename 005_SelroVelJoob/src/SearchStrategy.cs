namespace SelroVel.Joob;

/// <summary>
/// Explicit values pin the numbers, so reordering members does not change them.
/// </summary>
public enum SearchStrategy {
    ExactMatch = 0,
    GreaterThan = 1,
    GreaterThanOrEqualTo = 2,
    LessThan = 3,
    LessThanOrEqualTo = 4
}
