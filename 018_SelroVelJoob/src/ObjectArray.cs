using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SelroVel.Joob;
/// <summary>
/// Represents a one-dimensional <see langword="ObjectArray"/>.
/// </summary>
/// <typeparam name="T"></typeparam>
#pragma warning disable CS1591
[MetadataType(typeof(ObjectArrayMetadata))]
[CollectionDataContract(IsReference = true)]
[JomlType(JomlTypeKind.Collection, "ObjectArray", typeof(Array<>), MembershipType = typeof(JoobObject))]
[JoobClass("ObjectArray", "RootSchema")]
#pragma warning restore CS1591
public class ObjectArray<T> : Array<T> where T : JoobObject {
    /// <summary>
    /// Each closed ObjectArray type has its own copy of this field, filled from the shared metadata
    /// cache.
    /// </summary>
    private static ObjectArrayMetadata _metaModel = MetadataCache<ObjectArrayMetadata>.GetData(null);
    /// <summary>
    /// An explicit static constructor makes the field initializer run on first use of the type.
    /// </summary>
    static ObjectArray() {
    }
    /// <summary>
    /// Initializes a new instance of <see cref="ObjectArray{T}"/> with a lifetime of <see cref="ClassPersistence.Temporary" />.
    /// </summary>
    public ObjectArray()
        : base(ClassPersistence.Temporary, typeof(ObjectArray<T>), _metaModel.metaClass) {
    }
    /// <summary>
    /// Initializes a new instance of <see cref="ObjectArray{T}"/>.
    /// </summary>
    /// <param name="lifetime">
    /// Initial lifetime of the array.
    /// </param>
    public ObjectArray(ClassPersistence lifetime)
        : base(lifetime, typeof(ObjectArray<T>), _metaModel.metaClass) {
    }

    /// <summary>
    /// Initializes a new dynamic array with the specified lifetime,
    /// type and metaclass.
    /// </summary>
    /// <param name="lifetime">Required lifetime for this physical object.</param>
    /// <param name="type">Type of the dynamic array to construct.</param>
    /// <param name="metaClass">Metadata of the <paramref name="type"/>.</param>
    protected ObjectArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        : base(lifetime, type, metaClass) {
    }
}

/// <summary>
/// Legacy non-generic <see cref="ObjectArray"/>.
/// </summary>
[MetadataType(typeof(ObjectArrayMetadata))]
[CollectionDataContract(IsReference = true)]
public class ObjectArray : Array<JoobObject> {

    /// <summary>
    /// Assigned in the static constructor, which runs before any instance constructor reads
    /// metaClass.
    /// </summary>
    private static ObjectArrayMetadata _metaModel;

    /// <summary>
    /// The non-generic constructors pass typeof(ObjectArray&lt;JoobObject&gt;) as the type, not
    /// this class.
    /// </summary>
    static ObjectArray() {
        _metaModel = MetadataCache<ObjectArrayMetadata>.GetData(null);
    }

    /// <summary>
    /// Initializes a new <see cref="ObjectArray"/>, class instance.
    /// </summary>
    public ObjectArray()
        : base(ClassPersistence.Temporary, typeof(ObjectArray<JoobObject>), _metaModel.metaClass) {
    }
    /// <summary>
    /// Initializes a new <see cref="ObjectArray"/>, class instance with the supplied persistence option.
    /// </summary>
    /// <param name="lifetime"></param>
    public ObjectArray(ClassPersistence lifetime)
        : base(lifetime, typeof(ObjectArray<JoobObject>), _metaModel.metaClass) {
    }

    /// <summary>
    /// Initializes a new <see cref="ObjectArray"/>, class instance.
    /// </summary>
    /// <param name="lifetime"></param>
    /// <param name="type"></param>
    /// <param name="metaClass"></param>
    protected ObjectArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        : base(lifetime, type, metaClass) {
    }
}
