using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
    /// <summary>
    /// Application object model class wrapper for class JOOM Element: Date Array Type DateArray.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(DateArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "DateArray", typeof(Array<>), MembershipType=typeof(DateTime), MembershipDatabaseType="Date")]
    [JoobClass("DateArray", "RootSchema")]
    public class DateArray : PrimitiveArray<DateTime> {
        /// <summary>
        /// Shared by every DateArray; constructors pass its metaClass to the base, so it must be
        /// loaded first.
        /// </summary>
        private static DateArrayMetadata _metaModel;

        /// <summary>
        /// Loaded once with a null connection through the metadata cache.
        /// </summary>
        static DateArray() {
            _metaModel = MetadataCache<DateArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates a transient instance.
        /// </summary>
        public DateArray()
            : base(ClassPersistence.Transient, typeof(DateArray), _metaModel.metaClass) {
        }
        
        /// <summary>
        /// Creates an instance with the specified lifetime.
        /// </summary>
        public DateArray(ClassPersistence lifetime)
            : base(lifetime, typeof(DateArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Creates an instance of a derived type.
        /// </summary>
        protected DateArray(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Each value is passed to the database wrapped as a date parameter.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(DateTime initialValue) {
            return new JadeParamDate(initialValue);
        }
        
        public override DateTime GetValue(long index) {
            // The database counts from one, so index 0 reads element 1.
            return SendMsgDate(AtMetadata, index + 1);
        }

        /// <summary>
        /// No check is made here; range handling is left to the shared setter and the database.
        /// </summary>
        public override void SetValue(long index, DateTime value) {
            SetValueAtIndexRefactorOut(index, value);
        }
    }

    /// <summary>
    /// Represents the schema metamodel for type DateArray != exposes the methods and properties from the database for the DateArray type
    /// </summary>
    public class DateArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;
        #endregion

        /// <summary>
        /// Leaves metaClass null; the connection constructor is the one that fills it.
        /// </summary>
        private DateArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type DateArray
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public DateArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; only the class mapping is registered.
            metaClass = new ClassMetadata(connection, typeof(DateArray), "DateArray", "RootSchema");
        }
    }
}
