/*
 * Wraps the server StringUtf8Array as a typed array of strings, and each element is read or
 * written by a remote call. Reads send the zero-based index plus one, so index 0 asks for the
 * first element. Writes pass through the base class after a check that each string is at most 100
 * characters. SetValues checks every string before it writes any, so one entry that is too long
 * stops the whole batch.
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
    /// <inheritdoc cref="RootSchema.StringUtf8Array" path="/summary"/>
    /// </summary>
    [MetadataType(typeof(StringUtf8ArrayMetadata))]
    [JomlType(JomlTypeKind.ValueArray, "StringUtf8Array", typeof(Array<>),
             MembershipType = typeof(string), MembershipDatabaseType = "StringUtf8")]
    [JoobClass("StringUtf8Array", "RootSchema")]
    [DataContract(IsReference = true)]
    public class StringUtf8Array : PrimitiveArray<string> {
        /// <summary>
        /// Loaded once per type by the static constructor and used by every constructor's base
        /// call.
        /// </summary>
        private static StringUtf8ArrayMetadata _metaModel;
        static StringUtf8Array() {
            _metaModel = MetadataCache<StringUtf8ArrayMetadata>.GetData();
        }
        public StringUtf8Array() : base(ClassPersistence.Transient, typeof(StringUtf8Array), _metaModel.metaClass) {
        }
        public StringUtf8Array(ClassPersistence lifetime) : base(lifetime, typeof(StringUtf8Array), _metaModel.metaClass) {
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        protected StringUtf8Array(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Supplies the UTF-8 string parameter wrapper for this element type.
        /// </summary>
        internal override JadeParam GetParam(string initialValue) {
            return new JadeParamStringUtf8(initialValue);
        }

        /// <summary>
        /// Gets the value at the specified index in the StringUtf8Array.
        /// </summary>
        public override string GetValue(long index) {
            // The index sent is one higher than the one given, so index 2 reads the third element.
            return SendMsgStringUtf8(this.AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value at the specified index in the StringUtf8Array.
        /// </summary>
        public override void SetValue(long index, string value) {
            // The limit counts UTF-16 characters as String.Length does, so a 100-character string
            // passes and a 101-character one raises OverflowException.
            if (value.Length > 100) {
                throw new OverflowException(String.Format(Resources.Joob_JOMStringUtf8ArrayOverflow, 100));
            }
            base.SetValueAtIndexRefactorOut(index, value);
        }

        /// <summary>
        /// Sets all the values of the StringUtf8Array.
        /// </summary>
        [SecuritySafeCritical]
        public override void SetValues(string[] value) {
            // A null DiskObjectId raises ArgumentException before any length is checked.
            if (this.DiskObjectId.IsNullObjectId()) {
                 throw new ArgumentException(Resources.Joob_GeneralObjectIdNull);
            }
            foreach (var s in value) {
                if (s.Length > 100) {
                    throw new OverflowException(String.Format(Resources.Joob_JOMStringUtf8ArrayOverflow, 100));
                }
            }
            // Writes the elements in order, one remote call each, and each call checks the length
            // again.
            for (int i = 0; i < value.Length; i++) {
                this.SetValue(i, value[i]);
            }
        }
    }
}
