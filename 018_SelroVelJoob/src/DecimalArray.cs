using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
    /// <summary>
    /// Application object model class wrapper for class JOOM Element: Decimal Array Type DecimalArray.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(DecimalArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "DecimalArray", typeof(Array<>), MembershipType=typeof(Decimal), MembershipDatabaseType="Decimal")]
    [JoobClass("DecimalArray", "RootSchema")]
    public class DecimalArray : PrimitiveArray<Decimal> {
        /// <summary>
        /// Shared by every DecimalArray; constructors pass its metaClass to the base, so it must be
        /// loaded first.
        /// </summary>
        private static DecimalArrayMetadata _metaModel;

        /// <summary>
        /// Loaded once with a null connection through the metadata cache.
        /// </summary>
        static DecimalArray() {
            _metaModel = MetadataCache<DecimalArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates a transient instance.
        /// </summary>
        public DecimalArray()
            : base(ClassPersistence.Transient, typeof(DecimalArray), _metaModel.metaClass) {
        }
        
        /// <summary>
        /// Creates an instance with the specified lifetime.
        /// </summary>
        public DecimalArray(ClassPersistence lifetime)
            : base(lifetime, typeof(DecimalArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Creates an instance of a derived type.
        /// </summary>
        protected DecimalArray(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Each value is passed to the database wrapped as a decimal parameter.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(Decimal initialValue) {
            return new JadeParamDecimal(initialValue);
        }
        
        public override Decimal GetValue(long index) {
            // The database counts from one, so index 0 reads element 1.
            return SendMsgDecimal(AtMetadata, index + 1);
        }

        /// <summary>
        /// No check is made here; range handling is left to the shared setter and the database.
        /// </summary>
        public override void SetValue(long index, Decimal value) {
            SetValueAtIndexRefactorOut(index, value);
        }
    }

    /// <summary>
    /// Represents the schema metamodel for type DecimalArray != exposes the methods and properties from the database for the DecimalArray type
    /// </summary>
    public class DecimalArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;
        #endregion

        /// <summary>
        /// Leaves metaClass null; the connection constructor is the one that fills it.
        /// </summary>
        private DecimalArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type DecimalArray
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public DecimalArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; only the class mapping is registered.
            metaClass = new ClassMetadata(connection, typeof(DecimalArray), "DecimalArray", "RootSchema");
        }
    }
}
