/*
 * Wraps the server TimeStampIntervalArray as a typed array of TimeSpan values, and each element is
 * read or written by a remote call. Reads send the zero-based index plus one, and elements use the
 * server's TimeStampInterval type. Writes go straight to the base class with no range check here.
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
    /// <inheritdoc cref="RootSchema.TimestampIntervalArray" path="/summary"/>
    /// </summary>
    [MetadataType(typeof(TimestampIntervalArrayMetadata))]
    [JomlType(JomlTypeKind.ValueArray, "TimeStampIntervalArray", typeof(Array<>),
             MembershipType = typeof(TimeSpan), MembershipDatabaseType = "TimeStampInterval")]
    [JoobClass("TimeStampIntervalArray", "RootSchema")]
    [DataContract(IsReference = true)]
    public class TimestampIntervalArray : PrimitiveArray<TimeSpan> {
        /// <summary>
        /// Loaded once per type by the static constructor and used by every constructor's base
        /// call.
        /// </summary>
        private static TimestampIntervalArrayMetadata _metaModel;
        static TimestampIntervalArray() {
            _metaModel = MetadataCache<TimestampIntervalArrayMetadata>.GetData();
        }
        public TimestampIntervalArray() : base(ClassPersistence.Transient, typeof(TimestampIntervalArray), _metaModel.metaClass) {
        }
        public TimestampIntervalArray(ClassPersistence lifetime) : base(lifetime, typeof(TimestampIntervalArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        protected TimestampIntervalArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        [SecuritySafeCritical]
        internal override JadeParam GetParam(TimeSpan initialValue) {
            // Interval values use the timestamp-interval parameter wrapper, not the time wrapper,
            // even though both are TimeSpan.
            return new JadeParamTimestampInterval(initialValue);
        }

        /// <summary>
        /// Gets the value at the specified index in the TimestampIntervalArray.
        /// </summary>
        public override TimeSpan GetValue(long index) {
            // The index sent is one higher, so index 0 reads the first element.
            return SendMsgTimeSpan(this.AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value at the specified index in the TimestampIntervalArray.
        /// </summary>
        public override void SetValue(long index, TimeSpan value) {
            // No length or range check happens here, unlike the string arrays.
            base.SetValueAtIndexRefactorOut(index, value);
        }
    }
}
