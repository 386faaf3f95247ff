/*
 * Search strategies numbered 0 to 5; each alias shares its value with one of the first five, so
 * they compare equal, while ExactOrNextLowest is a distinct sixth value.
 */
namespace SelroVel.Joob;

public enum SearchStrategy {
    ExactMatch = 0,
    GreaterThan = 1,
    GreaterThanOrEqualTo = 2,
    LessThan = 3,
    LessThanOrEqualTo = 4,

    // The same strategies under the names that callers use.
    Equal = ExactMatch,
    FirstGreater = GreaterThan,
    Gtr = GreaterThan,
    FirstGreaterOrEqual = GreaterThanOrEqualTo,
    GEq = GreaterThanOrEqualTo,
    FirstLess = LessThan,
    Lss = LessThan,
    FirstLessOrEqual = LessThanOrEqualTo,
    LEq = LessThanOrEqualTo,
    ExactOrNextLowest = 5
}
