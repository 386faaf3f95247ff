using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
    /// <summary>
    /// This class corresponds to the JADE class HugeStringArray in the root schema. It cannot be used
    /// on iterable translations. It has a fixed limit of 2047 on the size of a string entry.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(HugeStringArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "HugeStringArray", typeof(Array<>), MembershipType = typeof(string), MembershipDatabaseType = "String")]
    [JoobClass("HugeStringArray", "RootSchema")]
    public class HugeStringArray : PrimitiveArray<string>
    {
        /// <summary>
        /// There is a single shared copy, since this class is not generic.
        /// </summary>
        private static readonly HugeStringArrayMetadata _metaModel;

        static HugeStringArray()
        {
            // Set before any constructor runs, so the constructors can pass metaClass to the base
            // class.
            _metaModel = MetadataCache<HugeStringArrayMetadata>.GetData();
        }

        /// <summary>
        /// Initializes a new instance of the HugeStringArray class in the transient lifetime
        /// </summary>
        public HugeStringArray() : base(ClassPersistence.Transient, typeof(HugeStringArray), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Initializes a new instance of the HugeStringArray class in the specified lifetime
        /// </summary>
        /// <param name="lifetime">The required lifetime of the new object.</param>
        public HugeStringArray(ClassPersistence lifetime) : base(lifetime, typeof(HugeStringArray), _metaModel.metaClass)
        {
        }

        /// <summary>Initializes a new instance of the HugeStringArray class with the given instance
        /// lifetime, type and class meta data.</summary>
        /// <param name="lifetime">Instance lifetime for created object.</param>
        /// <param name="type">Derived type being constructed.</param>
        /// <param name="metaClass">Derived meta class.</param>
        protected HugeStringArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
          : base(lifetime, type, metaClass)
        {
        }

        /// <summary>
        /// Wraps an element as a string call parameter for the shared PrimitiveArray logic.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(string initialValue)
        {
            return new JadeParamString(initialValue);
        }

        /// <summary>
        /// Gets the string value at a specified 0-based index
        /// </summary>
        /// <param name="index">The index of the element (as an unsigned integer)</param>
        /// <returns>The value of the array element at the specified index</returns>
        public override string GetValue(long index)
        {
            // The caller's index is 0-based and the server's is 1-based. For example, index 0
            // reads element 1 and index 9 reads element 10.
            return this.SendMsgString(AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value at a specified 0-based index
        /// </summary>
        /// <param name="index">The index of the element (as an unsigned integer)</param>
        /// <param name="value">The value of the array element at the specified index</param>
        public override void SetValue(long index, string value)
        {
            // Entries are capped at 2047 characters. A 2047-character string is accepted, while
            // 2048 throws OverflowException before any server call.
            if (value.Length > 2047)
            {
                throw new OverflowException(
                    string.Format(CultureInfo.CurrentCulture, Resources.Joob_JOMHugeStringArrayOverflow, 2047));
            }

            this.SetValueAtIndexRefactorOut(index, value);
        }

        [SecuritySafeCritical]
        public override void SetValues(string[] value)
        {
            // An array with a null object id is rejected before any element is checked or written.
            if (DiskObjectId.IsNullObjectId())
            {
                throw new ArgumentException(Resources.Joob_GeneralObjectIdNull);
            }
            // Every string is length-checked before the first write. An oversize entry anywhere
            // therefore leaves every element unchanged rather than partly written.
            foreach (string s in value)
            {
                if (s.Length > 2047)
                {
                    throw new OverflowException(
                        string.Format(CultureInfo.CurrentCulture, Resources.Joob_JOMHugeStringArrayOverflow, 2047));
                }
            }

            // Elements are written one SetValue call at a time, from index 0 upward. Positions
            // past value.Length are not touched.
            for (int n = 0; n < value.Length; n++)
            {
                this.SetValue(n, value[n]);
            }
        }
    }
}
