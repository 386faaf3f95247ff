using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
    /// <summary>
    /// This class corresponds to the JADE class IntegerArray in the root schema. It cannot be used
    /// on iterable translations.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(IntegerArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "IntegerArray", typeof(Array<>), MembershipType = typeof(Int32), MembershipDatabaseType = "Integer")]
    [JoobClass("IntegerArray", "RootSchema")]
    [SecuritySafeCritical]
    public class IntegerArray : PrimitiveArray<int>
    {
        /// <summary>
        /// There is a single shared copy, since this class is not generic.
        /// </summary>
        private static readonly IntegerArrayMetadata _metaModel;

        static IntegerArray()
        {
			// Set before any constructor runs, so the constructors can pass metaClass to the base
			// class.
			_metaModel = MetadataCache<IntegerArrayMetadata>.GetData();
        }

        /// <summary>
        /// Initializes a new instance of the IntegerArray class in the transient lifetime
        /// </summary>
        public IntegerArray() : base(ClassPersistence.Transient, typeof(IntegerArray), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IntegerArray class in the specified lifetime
        /// </summary>
        /// <param name="lifetime">The required lifetime of the new object.</param>
        public IntegerArray(ClassPersistence lifetime) : base(lifetime, typeof(IntegerArray), _metaModel.metaClass)
        {
        }

        /// <summary>Initializes a new instance of the IntegerArray class with the given instance
        /// lifetime, type and class meta data.</summary>
        /// <param name="lifetime">Instance lifetime for created object.</param>
        /// <param name="type">Derived type being constructed.</param>
        /// <param name="metaClass">Derived meta class.</param>
        protected IntegerArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
          : base(lifetime, type, metaClass)
        {
        }

        [SecuritySafeCritical]
        internal override JadeParam GetParam(int initialValue)
        {
            // Elements are written as 32-bit integer parameters but read back through the 64-bit
            // call below.
            return new JadeParamInteger(initialValue);
        }

        /// <summary>
        /// Gets the value of an element in the array at a specified 0-based index
        /// </summary>
        /// <param name="index">The index of the element (as an unsigned integer)</param>
        /// <returns>The value of the array element at the specified index</returns>
        public override int GetValue(long index)
        {
            // The value comes back as 64 bits and is cast to int. Index 0 reads server element 1.
            return (int)this.SendMsgInteger64(AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value of an indexed element in the array.
        /// </summary>
        /// <param name="index">The index of the element (0-based indexing)</param>
        /// <param name="value">The value of the array element at the specified index</param>
        public override void SetValue(long index, int value)
        {
            // No index adjustment happens here. The 0-based index is passed on as given.
            this.SetValueAtIndexRefactorOut(index, value);
        }
    }
}
