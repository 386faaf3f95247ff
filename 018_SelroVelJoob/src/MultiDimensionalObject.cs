using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace SelroVel.Joob;

/// <summary>
/// <see cref="MultiDimensionalObject"/>
/// </summary>
#pragma warning disable CS1591
[MetadataType(typeof(MultiDimensionalObjectMetadata))]
[DataContract(IsReference = true)]
[JomlType(JomlTypeKind.MultiDimensionalObject, "MultiDimensionalObject", typeof(JoobObject))]
#pragma warning restore CS1591
public abstract class MultiDimensionalObject<T, TEnvelope> : JoobObject, IMultiDimensionalObject
    where T : JoobObject, IMultiDimensionalObject
    where TEnvelope : JoobObject, IEnvelope  {
    /// <summary>
    /// Each closed generic type has its own copy of this static field, filled from the metadata
    /// cache.
    /// </summary>
    private static MultiDimensionalObjectMetadata _metaModel =
        MetadataCache<MultiDimensionalObjectMetadata>.GetData(null);
    #region Methods
    /// <summary>
    /// Determines whether other object satisfies <paramref name="relationship"/> to the current one
    /// </summary>
    /// <param name="other">Object to test the relationship against</param>
    /// <param name="relationship">DE-9IM relationship to test</param>
    /// <returns></returns>
    public virtual bool Relates(T other, MultiDimensionalObjectRelationship relationship) {
        // A null other returns false for every relationship, including Disjoint, and no test
        // method is called.
        if (other == null) {
            return false;
        }
        // Maps the relationship to one of the abstract tests. Unlisted values throw
        // NotSupportedException.
        var fn = relationship switch {
            MultiDimensionalObjectRelationship.Contain => (Func<T, bool>)this.Contains,
            MultiDimensionalObjectRelationship.Within => (Func<T, bool>)this.Within,
            MultiDimensionalObjectRelationship.Disjoint => (Func<T, bool>)this.Disjoint,
            MultiDimensionalObjectRelationship.Intersect => (Func<T, bool>)this.Intersects,
            MultiDimensionalObjectRelationship.Touch => (Func<T, bool>)this.Touches,
            MultiDimensionalObjectRelationship.Cross => (Func<T, bool>)this.Crosses,
            MultiDimensionalObjectRelationship.Overlap => (Func<T, bool>)this.Overlaps,
            MultiDimensionalObjectRelationship.Equal => (Func<T, bool>)this.Equals,
            _ => throw new NotSupportedException(),
        };
        return fn.Invoke(other);
    }
    #endregion
    #region Contract

    public abstract bool Contains(T other);

    public abstract bool Within(T other);

    public abstract bool Disjoint(T other);

    public abstract bool Intersects(T other);

    public abstract bool Touches(T other);

    public abstract bool Crosses(T other);

    public abstract bool Overlaps(T other);

    public abstract bool Equals(T other);

    #endregion
    #region Properties
    /// <summary>
    /// A spatial object is assigned a dimension according to
    /// its vertex containing capabilities as defined in <see cref="Dimension"/>.
    /// </summary>
    /// <value>Object's dimension.</value>
    public int Dimension {
        // Read from and written to the server property dimension on every access.
        get { return this.GetPropertyInt32(_metaModel.metaClass, _metaModel.DimensionMeta); }
        internal set { this.SetPropertyInt32(_metaModel.metaClass, _metaModel.DimensionMeta, value); }
    }
    /// <summary>
    /// A minimum bounding rectangle (or MBR) of this object.
    /// </summary>
    /// <value>A minimum bounding rectangle of this object.</value>
    public TEnvelope Envelope {
        get {
            // Sends a server message on every read; the result is not cached.
            return this.SendMsgObject<TEnvelope>(_metaModel.GetEnvelopeMeta);
        }
        internal set {
            // value must not be null, because its DiskObjectId is read.
            this.SendMsgVoid(_metaModel.SetEnvelopeMeta, value.DiskObjectId);
        }
    }
    #endregion
    /// <summary>
    /// An explicit static constructor makes the field initializer run on first use of the type
    /// rather than at an earlier point the runtime chooses.
    /// </summary>
    static MultiDimensionalObject() {
    }
    /// <summary>
    /// Initializes a new <see cref="MultiDimensionalObject"/> with the specified lifetime,
    /// type and <c>JadeMetaClass</c>.
    /// </summary>
    /// <param name="lifetime">Required lifetime for this physical object.</param>
    /// <param name="type">Type of the object to construct.</param>
    /// <param name="metaClass">Metadata of the <paramref name="type"/>.</param>
    internal MultiDimensionalObject(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        : base(lifetime, type, metaClass) {

    }

    #region IMultiDimensionalObject Members

    IEnvelope IMultiDimensionalObject.Envelope => this.Envelope;

    bool IMultiDimensionalObject.Contains(IMultiDimensionalObject other) {
        // When other is not a T, "as" yields null. Through Relates that gives false; the typed
        // tests receive null directly.
        return this.Contains(other as T);
    }

    bool IMultiDimensionalObject.Within(IMultiDimensionalObject other) {
        return this.Within(other as T);
    }

    bool IMultiDimensionalObject.Disjoint(IMultiDimensionalObject other) {
        return this.Disjoint(other as T);
    }

    bool IMultiDimensionalObject.Intersects(IMultiDimensionalObject other) {
        return this.Intersects(other as T);
    }

    bool IMultiDimensionalObject.Touches(IMultiDimensionalObject other) {
        return this.Touches(other as T);
    }

    bool IMultiDimensionalObject.Crosses(IMultiDimensionalObject other) {
        return this.Crosses(other as T);
    }

    bool IMultiDimensionalObject.Overlaps(IMultiDimensionalObject other) {
        return this.Overlaps(other as T);
    }

    bool IMultiDimensionalObject.Equals(IMultiDimensionalObject other) {
        return this.Equals(other as T);
    }

    bool IMultiDimensionalObject.Relates(IMultiDimensionalObject other, MultiDimensionalObjectRelationship relationship) {
        return this.Relates(other as T, relationship);
    }

    #endregion
}
