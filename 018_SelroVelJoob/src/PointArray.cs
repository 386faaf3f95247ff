using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Runtime.Serialization;
using System.Security;
namespace SelroVel.Joob;

/// <summary>
/// Represents a one-dimensional <see langword="PointArray"/>.
/// </summary>
#pragma warning disable CS1591
[MetadataType(typeof(PointArrayMetadata))]
[DataContract(IsReference = true)]
#pragma warning restore CS1591
internal class PointArray : PrimitiveArray<Point> {
    /// <summary>
    /// Loaded from the metadata cache when the type is first used.
    /// </summary>
    private static PointArrayMetadata _metaModel = MetadataCache<PointArrayMetadata>.GetData(null);
    /// <summary>
    /// An explicit static constructor makes the field initializer run on first use of the type.
    /// </summary>
    static PointArray() {
    }
    /// <summary>
    /// Initializes a new instance of <see cref="PointArray"/> with a lifetime of <see cref="ClassPersistence.Temporary" />.
    /// </summary>
    public PointArray()
        : base(ClassPersistence.Temporary, typeof(PointArray), _metaModel.metaClass) {
    }
    /// <summary>
    /// Initializes a new instance of <see cref="PointArray"/>
    /// </summary>
    /// <param name="lifetime">
    /// Initial lifetime of the array.
    /// </param>
    public PointArray(ClassPersistence lifetime)
        : base(lifetime, typeof(PointArray), _metaModel.metaClass) {
    }

    /// <summary>
    /// For subclasses that bind their own type and server class metadata.
    /// </summary>
    protected PointArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
        : base(lifetime, type, metaClass) {
    }

    /// <summary>
    /// Wraps a Point in its own parameter type for server messages.
    /// </summary>
    [SecuritySafeCritical]
    internal override JadeParam GetParam(Point initialValue) {
        return new JadeParamPoint(initialValue);
    }

    /// <summary>
    /// Returns the value of an element at the given zero-based index.
    /// </summary>
    /// <param name="index">A zero-based index into the dynamic array's contents.</param>
    /// <returns>The value of the dynamic array element at the zero-based <paramref name="index"/>.</returns>
    public override Point GetValue(long index) {
        // The server index is one-based, so zero-based index 0 is sent as 1 and index 4 as 5.
        return SendMsgPoint(AtMetadata, index + 1);
    }
    /// <summary>
    /// Sets the value of an element at the given zero-based index.
    /// </summary>
    /// <param name="index">A zero-based index into the dynamic array's contents.</param>
    /// <param name="value">The value that is to be set at the given zero-based <paramref name="index"/>.</param>
    public override void SetValue(long index, Point value) {
        // Setting goes through the shared base helper rather than a Point-specific message.
        this.SetValueAtIndexRefactorOut(index, value);
    }
}
