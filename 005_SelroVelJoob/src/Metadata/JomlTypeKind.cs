namespace SelroVel.Joob.Metadata;

/// <summary>
/// Describes the kind of a <see cref="Joml.StructuralFeature"/>.
/// </summary>
public enum JomlTypeKind {
    /// <summary>
    /// Zero marks a type outside the listed kinds, and is the default value.
    /// </summary>
    NonJomlType = 0,

    /// <summary>
    /// A <see cre="JadePrimitiveSingle "/>, <see cre="JadePrimitiveDouble"/> or a <see cre="JadePrimitive"/>
    /// </summary>
    Primitive = 1,

    /// <summary>
    /// Collection of primitive values, numbered between Primitive (1) and Class (3).
    /// </summary>
    PrimitiveCollection = 2,

    /// <summary>
    /// A <see cref="NativeDictionary"/> or interface for a Jade class.
    /// </summary>
    Class = 3,

    /// <summary>
    /// A <see cref="ClassCollection"/> or interface collection for a Jade class.
    /// </summary>
    ClassCollection = 4,

    // The same kinds under the names that the generated classes use.
    Datatype = Class,
    DomSubclass = Class,
    Joob = Class,
    User = Class,
    System = Class,
    MultiDimensionalObject = Class,
    Array = PrimitiveCollection,
    ValueArray = PrimitiveCollection,
    PrimitiveArray = PrimitiveCollection,
    Bytes = PrimitiveCollection,
    Collection = ClassCollection,
    CollectionClass = ClassCollection,
    UserCollection = ClassCollection,
    ObjectArray = ClassCollection,
    Set = ClassCollection,
    Dictionary = ClassCollection,
    DynaDictionary = ClassCollection,
    MemberKeyDictionary = ClassCollection,
    ExternalKeyDictionary = ClassCollection
}
