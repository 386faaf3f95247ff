using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SelroVel.Joob;

/// <summary>
/// Represents an unordered collection of unique objects.
/// </summary>
/// <typeparam name="T"></typeparam>
#pragma warning disable CS1591
[MetadataType(typeof(ObjectSetMetadata))]
[CollectionDataContract(IsReference = true)]
[JomlType(JomlTypeKind.Collection, "ObjectSet", typeof(Set<>), MembershipType = typeof(JoobObject))]
[JoobClass("ObjectSet", "RootSchema")]
#pragma warning restore CS1591
public class ObjectSet<T> : Set<T> where T : JoobObject {
    /// <summary>
    /// Each closed ObjectSet type has its own copy of this field, filled from the shared metadata
    /// cache.
    /// </summary>
    private static ObjectSetMetadata _metaModel = MetadataCache<ObjectSetMetadata>.GetData(null);
    /// <summary>
    /// An explicit static constructor makes the field initializer run on first use of the type.
    /// </summary>
    static ObjectSet() {
    }
    /// <summary>
    /// Initializes a new instance of <see cref="ObjectSet{T}"/> with a lifetime of <see cref="ClassPersistence.Temporary" />.
    /// </summary>
    public ObjectSet()
        : base(ClassPersistence.Temporary, typeof(ObjectSet<T>), _metaModel.metaClass) {
    }
    /// <summary>
    /// Initializes a new instance of <see cref="ObjectSet{T}"/>.
    /// </summary>
    /// <param name="lifetime">Initial lifetime of the set.</param>
    public ObjectSet(ClassPersistence lifetime)
        : base(lifetime, typeof(ObjectSet<T>), _metaModel.metaClass) {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectSet{T}"/> type with a type name.
    /// </summary>
    /// <param name="lifetime">Initial lifetime of the <see cref="Set{T}"/>.</param>
    /// <param name="type">Initial type name of the <see cref="Set{T}"/>.</param>
    /// <param name="metaClass">Initial class metaClass of the <see cref="Set{T}"/>.</param>
    protected ObjectSet(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        : base(lifetime, type, metaClass) {
    }
}

/// <summary>
/// A non-generic <see cref="ObjectSet" />.
/// </summary>
[MetadataType(typeof(ObjectSetMetadata))]
[CollectionDataContract(IsReference = true)]
public class ObjectSet : Set<JoobObject> {
    /// <summary>
    /// Assigned in the static constructor, which runs before any instance constructor reads
    /// metaClass.
    /// </summary>
    private static ObjectSetMetadata _metaModel;
    static ObjectSet() {
        _metaModel = MetadataCache<ObjectSetMetadata>.GetData(null);
    }
    /// <summary>
    /// Initializes a new dynamic set.
    /// </summary>
    public ObjectSet()
        : base(ClassPersistence.Temporary, typeof(ObjectSet<JoobObject>), _metaModel.metaClass) {
    }
    /// <summary>
    /// Initializes a new dynamic set with the supplied persistence option.
    /// </summary>
    /// <param name="lifetime"></param>
    public ObjectSet(ClassPersistence lifetime)
        : base(lifetime, typeof(ObjectSet<JoobObject>), _metaModel.metaClass) {
    }
    /// <summary>
    /// For subclasses that bind their own type and server class metadata.
    /// </summary>
    protected ObjectSet(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        : base(lifetime, type, metaClass) {
    }
}
