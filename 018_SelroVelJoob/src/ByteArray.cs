using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
    /// <summary>
    /// Application object model class wrapper for class JOOM Element: Byte Array Type ByteArray.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(ByteArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "ByteArray", typeof(Array<>), MembershipType=typeof(Byte), MembershipDatabaseType="Byte")]
    [JoobClass("ByteArray", "RootSchema")]
    public class ByteArray : PrimitiveArray<Byte> {
        /// <summary>
        /// Shared by every ByteArray; constructors read metaClass from it, so the static
        /// constructor must run first.
        /// </summary>
        private static ByteArrayMetadata _metaModel;

        /// <summary>
        /// Loaded once with a null connection through the metadata cache.
        /// </summary>
        static ByteArray() {
            _metaModel = MetadataCache<ByteArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates a transient instance.
        /// </summary>
        public ByteArray()
            : base(ClassPersistence.Transient, typeof(ByteArray), _metaModel.metaClass) {
        }
        
        /// <summary>
        /// Creates an instance with the specified lifetime.
        /// </summary>
        public ByteArray(ClassPersistence lifetime)
            : base(lifetime, typeof(ByteArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Creates an instance of a derived type.
        /// </summary>
        protected ByteArray(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Each value is passed to the database as a single byte parameter.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(byte initialValue) {
            return new JadeParamByte(initialValue);
        }
        
        public override byte GetValue(long index) {
            // Zero-based index is turned into the database's one-based position: index 0 reads
            // element 1.
            return SendMsgByte(AtMetadata, index + 1);
        }

        /// <summary>
        /// Any byte value is accepted; no length or range check applies to single bytes.
        /// </summary>
        public override void SetValue(long index, byte value) {
            SetValueAtIndexRefactorOut(index, value);
        }
    }

    /// <summary>
    /// Represents the schema metamodel for type ByteArray != exposes the methods and properties from the database for the ByteArray type
    /// </summary>
    public class ByteArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;
        #endregion

        /// <summary>
        /// Leaves metaClass null; only the connection constructor fills it.
        /// </summary>
        private ByteArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type ByteArray
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public ByteArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; only the class mapping is registered.
            metaClass = new ClassMetadata(connection, typeof(ByteArray), "ByteArray", "RootSchema");
        }
    }
}
