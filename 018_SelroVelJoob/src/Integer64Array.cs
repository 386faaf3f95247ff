using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
	/// <summary>
	/// This class corresponds to the JADE class Integer64Array in the root schema. It cannot be used
	/// on iterable translations.
	/// </summary>
	[DataContract(IsReference = true)]
	[MetadataType(typeof(Integer64ArrayMetadata))]
	[JomlType(JomlTypeKind.Array, "Integer64Array", typeof(Array<>), MembershipType = typeof(long), MembershipDatabaseType = "Integer64")]
	[JoobClass("Integer64Array", "RootSchema")]
    public class Integer64Array : PrimitiveArray<long>
    {
        /// <summary>
        /// There is a single shared copy, since this class is not generic.
        /// </summary>
        private static readonly Integer64ArrayMetadata _metaModel;

        static Integer64Array()
        {
            // Set before any constructor runs, so the constructors can pass metaClass to the base
            // class.
            _metaModel = MetadataCache<Integer64ArrayMetadata>.GetData();
        }

        /// <summary>
        /// Initializes a new instance of the Integer64Array class in the transient lifetime
        /// </summary>
        public Integer64Array()
          : base(ClassPersistence.Transient, typeof(Integer64Array), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Integer64Array class in the specified lifetime
        /// </summary>
        /// <param name="lifetime">The required lifetime of the new object.</param>
        public Integer64Array(ClassPersistence lifetime) : base(lifetime, typeof(Integer64Array), _metaModel.metaClass)
        {
        }

        /// <summary>Initializes a new instance of the Integer64Array class with the given instance
        /// lifetime, type and class meta data.</summary>
        /// <param name="lifetime">Instance lifetime for created object.</param>
        /// <param name="type">Derived type being constructed.</param>
        /// <param name="metaClass">Derived meta class.</param>
        protected Integer64Array(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

        /// <summary>
        /// Elements are sent as 64-bit integer parameters, matching the Integer64 database type.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(long initialValue)
        {
            return new JadeParamInteger64(initialValue);
        }

        /// <summary>
        /// Gets the value of an element in the array at a specified 0-based index
        /// </summary>
        /// <param name="index">The index of the element (as an unsigned integer)</param>
        /// <returns>The value of the array element at the specified index</returns>
        public override long GetValue(long index)
        {
            // Converts the 0-based index to the server's 1-based index. For example, index 4 reads
            // element 5.
            return this.SendMsgInteger64(AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value of an indexed element in the array.
        /// </summary>
        /// <param name="index">The index of the element (0-based indexing)</param>
        /// <param name="value">The value of the array element at the specified index</param>
        public override void SetValue(long index, long value)
        {
            // No index adjustment happens here. The 0-based index is passed on as given.
            this.SetValueAtIndexRefactorOut(index, value);
        }
    }
}
