namespace SelroVel.Joob.Metadata;

/// <summary>
/// Describes the type of a <see cref="Joml.Feature"/>.
/// </summary>
public enum JomlFeatureKind {
    /// <summary>
    /// Zero marks a feature that is neither a property nor a method, and is the default value.
    /// </summary>
    NonJomlFeature = 0,

    /// <summary>
    /// A <see cref="Joml.Feature"/> containing a Jade property.
    /// </summary>
    Property = 1,

    /// <summary>
    /// A <see cref="Joml.Feature"/> containing a Jade method.
    /// </summary>
    Method = 2
}
