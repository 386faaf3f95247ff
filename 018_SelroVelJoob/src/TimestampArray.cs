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
    /// <inheritdoc cref="RootSchema.TimestampArray" path="/summary"/>
    /// </summary>
    [MetadataType(typeof(TimestampArrayMetadata))]
    [JomlType(JomlTypeKind.ValueArray, "TimeStampArray", typeof(Array<>),
             MembershipType = typeof(DateTime), MembershipDatabaseType = "TimeStamp")]
    [JoobClass("TimeStampArray", "RootSchema")]
    [DataContract(IsReference = true)]
    public class TimestampArray : PrimitiveArray<DateTime> {
        /// <summary>
        /// Shared class metadata, loaded once for the type.
        /// </summary>
        private static TimestampArrayMetadata _metaModel;
        static TimestampArray() {
            _metaModel = MetadataCache<TimestampArrayMetadata>.GetData();
        }
        /// <summary>
        /// The parameterless constructor creates a transient array.
        /// </summary>
        public TimestampArray() : base(ClassPersistence.Transient, typeof(TimestampArray), _metaModel.metaClass) {
        }
        public TimestampArray(ClassPersistence lifetime) : base(lifetime, typeof(TimestampArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        protected TimestampArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        internal override JadeParam GetParam(DateTime initialValue) {
            // Wraps the DateTime as a database TimeStamp parameter.
            return new JadeParamTimestamp(initialValue);
        }

        /// <summary>
        /// Gets the value at the specified index in the TimestampArray.
        /// </summary>
        public override DateTime GetValue(long index) {
            // Database arrays are 1-based, so index 0 reads element 1.
            return SendMsgTimestamp(this.AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value at the specified index in the TimestampArray.
        /// </summary>
        public override void SetValue(long index, DateTime value) {
            // No validation is done here; the value goes straight to the shared setter.
            base.SetValueAtIndexRefactorOut(index, value);
        }
    }
}
