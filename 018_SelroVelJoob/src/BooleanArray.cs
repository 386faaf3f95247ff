using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
    /// <summary>
    /// Application object model class wrapper for class JOOM Element: Boolean Array Type BooleanArray.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(BooleanArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "BooleanArray", typeof(Array<>), MembershipType=typeof(Boolean), MembershipDatabaseType="Boolean")]
    [JoobClass("BooleanArray", "RootSchema")]
    public class BooleanArray : PrimitiveArray<bool> {
        /// <summary>
        /// Shared by every BooleanArray; the public constructors pass its metaClass to the base, so
        /// it must be set before any instance exists.
        /// </summary>
        private static BooleanArrayMetadata _metaModel;

        /// <summary>
        /// Loaded once with a null connection through the metadata cache.
        /// </summary>
        static BooleanArray() {
            _metaModel = MetadataCache<BooleanArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates a transient instance.
        /// </summary>
        public BooleanArray()
            : base(ClassPersistence.Transient, typeof(BooleanArray), _metaModel.metaClass) {
        }
        
        /// <summary>
        /// Creates an instance with the specified lifetime.
        /// </summary>
        public BooleanArray(ClassPersistence lifetime)
            : base(lifetime, typeof(BooleanArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Creates an instance of a derived type.
        /// </summary>
        protected BooleanArray(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Values are passed to the database wrapped as boolean parameters.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(bool initialValue) {
            return new JadeParamBoolean(initialValue);
        }
        
        public override bool GetValue(long index) {
            // The database counts from one, so index 0 reads element 1.
            return SendMsgBoolean(AtMetadata, index + 1);
        }

        /// <summary>
        /// No range check is made here; out-of-range handling is left to the shared setter and the
        /// database.
        /// </summary>
        public override void SetValue(long index, bool value) {
            SetValueAtIndexRefactorOut(index, value);
        }
    }

    /// <summary>
    /// Represents the schema metamodel for type BooleanArray != exposes the methods and properties from the database for the BooleanArray type
    /// </summary>
    public class BooleanArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;
        #endregion

        /// <summary>
        /// Leaves metaClass null; the connection constructor is the one that fills it.
        /// </summary>
        private BooleanArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type BooleanArray
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public BooleanArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; only the class mapping is registered.
            metaClass = new ClassMetadata(connection, typeof(BooleanArray), "BooleanArray", "RootSchema");
        }
    }
}
