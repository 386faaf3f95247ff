/*
 * Wraps the server StringArray as a typed array of strings, and each element is read or written by
 * a remote call. Reads send the zero-based index plus one, so index 0 asks for the first element.
 * Writes pass through the base class after a check that each string is at most 62 characters.
 * SetValues checks every string first, so one entry that is too long stops the whole batch before
 * any element is written.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob {
    /// <summary>
    /// <inheritdoc cref="RootSchema.StringArray" path="/summary"/>
    /// </summary>
    [MetadataType(typeof(StringArrayMetadata))]
    [JomlType(JomlTypeKind.ValueArray, "StringArray", typeof(Array<>),
             MembershipType = typeof(string), MembershipDatabaseType = "String")]
    [JoobClass("StringArray", "RootSchema")]
    [DataContract(IsReference = true)]
    public class StringArray : PrimitiveArray<string> {
        /// <summary>
        /// Loaded once per type by the static constructor and used by every constructor's base
        /// call.
        /// </summary>
        private static StringArrayMetadata _metaModel;
        static StringArray() {
            _metaModel = MetadataCache<StringArrayMetadata>.GetData();
        }
        public StringArray() : base(ClassPersistence.Transient, typeof(StringArray), _metaModel.metaClass) {
        }
        public StringArray(ClassPersistence lifetime) : base(lifetime, typeof(StringArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        protected StringArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Supplies the string parameter wrapper for this element type.
        /// </summary>
        internal override JadeParam GetParam(string initialValue) {
            return new JadeParamString(initialValue);
        }

        /// <summary>
        /// Gets the value at the specified index in the StringArray.
        /// </summary>
        public override string GetValue(long index) {
            // The index sent is one higher than the one given, so index 0 is sent as 1.
            return SendMsgString(this.AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value at the specified index in the StringArray.
        /// </summary>
        public override void SetValue(long index, string value) {
            // A 62-character string is accepted, and a 63-character one raises OverflowException.
            if (value.Length > 62) {
                throw new OverflowException(String.Format(Resources.Joob_JOMStringArrayOverflow, 62));
            }
            base.SetValueAtIndexRefactorOut(index, value);
        }

        /// <summary>
        /// Sets all the values of the StringArray.
        /// </summary>
        public override void SetValues(string[] value) {
            // An array whose DiskObjectId is null is rejected before any string is checked.
            if (this.DiskObjectId.IsNullObjectId()) {
                 throw new ArgumentException(Resources.Joob_GeneralObjectIdNull);
            }
            foreach (var s in value) {
                if (s.Length > 62) {
                    throw new OverflowException(String.Format(Resources.Joob_JOMStringArrayOverflow, 62));
                }
            }
            // Writes one remote call per element at indexes 0 to len - 1. SetValue repeats the
            // length check.
            int len = value.Length;
            for (int i = 0; i < len; i++) {
                this.SetValue(i, value[i]);
            }
        }
    }
}
