namespace SelroVel.Joob.Internals.Utility;

/// <summary>
/// Receives an option's key and value; both are contravariant, so a handler taking broader types
/// can be used.
/// </summary>
public delegate void OptionAction<in TKey, in TValue>(TKey key, TValue value);

/// <summary>
/// Determines whether an option accepts a value when it is specified.
/// </summary>
public enum OptionValueType
{
    /// <summary>
    /// No value can be specified when this Option is set.
    /// </summary>
    None,
    /// <summary>
    /// A value is permitted when the option is specified, but is not required.
    /// </summary>
    Optional,
    /// <summary>
    /// A value must be specified when the option is specified.
    /// </summary>
    Required
}
