using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
    /// <summary>
    /// Represents a wrapper to the predefined type, RealArray
    /// </summary>
    [DataContract(IsReference=true)]
    [MetadataType(typeof(RealArrayMetadata))]
    [JomlType(JomlTypeKind.Collection, "RealArray", typeof(Array<>), MembershipType=typeof(Double), MembershipDatabaseType="Real")]
    [JoobClass("RealArray", "RootSchema")]
    public class RealArray : PrimitiveArray<Double>
    {
        static RealArrayMetadata _metaModel;

        static RealArray()
        {
            // The RealArray class metadata must be loaded before any constructor runs, because
            // every constructor passes metaClass to the base.
            _metaModel = MetadataCache<RealArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RealArray() : base(ClassPersistence.App, typeof(RealArray), _metaModel.metaClass) { }

        /// <summary>
        /// Constructor with class persistence parameter
        /// </summary>
        /// <param name="lifetime">Class of persistence</param>
        public RealArray(ClassPersistence lifetime) : base(lifetime, typeof(RealArray), _metaModel.metaClass) { }

        /// <summary>
        /// Protected constructor with class persistence parameter
        /// </summary>
        /// <param name="lifetime">Lifetime of this instance</param>
        /// <param name="type">This type's Type</param>
        /// <param name="metaClass">Metadata about this class</param>
        protected RealArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }

        internal override JadeParam GetParam(Double initialValue)
        {
            // Every double is wrapped as a JADE Real parameter, so all add, search and set calls
            // on this array carry the value as Real.
            return new JadeParamReal(initialValue);
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        /// <returns>The value at index</returns>
        public override Double GetValue(long index)
        {
            // The zero-based index is shifted to JADE's one-based numbering, so GetValue(0) reads
            // JADE element 1.
            return SendMsgReal(AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <param name="value">The value to set at index</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public override void SetValue(long index, Double value)
        {
            // Writing goes through the shared atPut path in the base class, which also applies the
            // +1 index shift.
            this.SetValueAtIndexRefactorOut(index, value);
        }
    }

    /// <summary>
    /// Container class for RealArray meta info
    /// </summary>
    public class RealArrayMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        RealArrayMetadata() { }

        /// <summary>
        /// Create meta data for RealArray
        /// </summary>
        /// <param name="connection">The active Joob connection to JADE</param>
        public RealArrayMetadata(IJoobConnection connection)
        {
            // The name and schema given here must match the JoobClass attribute on RealArray.
            this.metaClass = new ClassMetadata(connection, typeof(RealArray), "RealArray", "RootSchema");
        }
    }
}
