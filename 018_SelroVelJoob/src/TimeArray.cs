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
    /// <inheritdoc cref="RootSchema.TimeArray" path="/summary"/>
    /// </summary>
    [MetadataType(typeof(TimeArrayMetadata))]
    [JomlType(JomlTypeKind.ValueArray, "TimeArray", typeof(Array<>),
             MembershipType = typeof(TimeSpan), MembershipDatabaseType = "Time")]
    [JoobClass("TimeArray", "RootSchema")]
    [DataContract(IsReference = true)]
    public class TimeArray : PrimitiveArray<TimeSpan> {
        /// <summary>
        /// Shared class metadata, loaded once for the type.
        /// </summary>
        private static TimeArrayMetadata _metaModel;
        static TimeArray() {
            _metaModel = MetadataCache<TimeArrayMetadata>.GetData();
        }
        /// <summary>
        /// The parameterless constructor creates a transient array.
        /// </summary>
        public TimeArray() : base(ClassPersistence.Transient, typeof(TimeArray), _metaModel.metaClass) {
        }
        public TimeArray(ClassPersistence lifetime) : base(lifetime, typeof(TimeArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Used by deserialization and internal code only.
        /// </summary>
        protected TimeArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        [SecuritySafeCritical]
        internal override JadeParam GetParam(TimeSpan initialValue) {
            // Wraps the TimeSpan as a database Time parameter.
            return new JadeParamTime(initialValue);
        }

        /// <summary>
        /// Gets the value at the specified index in the TimeArray.
        /// </summary>
        public override TimeSpan GetValue(long index) {
            // Database arrays are 1-based, so index 0 reads element 1.
            return SendMsgTime(this.AtMetadata, index + 1);
        }

        /// <summary>
        /// Sets the value at the specified index in the TimeArray.
        /// </summary>
        public override void SetValue(long index, TimeSpan value) {
            // There is no length check because Time values have a fixed size.
            base.SetValueAtIndexRefactorOut(index, value);
        }
    }
}
