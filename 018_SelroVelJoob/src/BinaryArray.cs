using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
    /// <summary>
    /// Application object model class wrapper for class JOOM Element: Binary Array Type BinaryArray.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(BinaryArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "BinaryArray", typeof(Array<>), MembershipType = typeof(byte[]),
        MembershipDatabaseType = "Binary")]
    [JoobClass("BinaryArray", "RootSchema")]
    public class BinaryArray : PrimitiveArray<byte[]> {
        /// <summary>
        /// Shared by every BinaryArray; the constructors read its metaClass, so the static
        /// constructor must run first.
        /// </summary>
        private static BinaryArrayMetadata _metaModel;

        static BinaryArray() {
            _metaModel = MetadataCache<BinaryArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates a transient instance.
        /// </summary>
        public BinaryArray()
            : base(ClassPersistence.Transient, typeof(BinaryArray), _metaModel.metaClass) {
        }
        
        /// <summary>
        /// Creates an instance with the specified lifetime.
        /// </summary>
        public BinaryArray(ClassPersistence lifetime)
            : base(lifetime, typeof(BinaryArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Creates an instance of a derived type.
        /// </summary>
        protected BinaryArray(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Member values travel as short binary parameters, which is why members are capped at 128
        /// bytes.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(byte[] initialValue) {
            return new JadeParamShortBinary(initialValue);
        }

        public override byte[] GetValue(long index) {
            // Zero-based index is sent as one-based, so index 0 asks the database for element 1.
            return SendMsgBinary(AtMetadata, index + 1);
        }

        public override void SetValue(long index, byte[] value) {
            // Members longer than 128 bytes are rejected before any database call; exactly 128 is
            // accepted, and a null value throws on Length.
            if (value.Length > 128) {
                throw new OverflowException(string.Format(Resources.Joob_JOMBinaryArrayOverflow, 128));
            }
            SetValueAtIndexRefactorOut(index, value);
        }

        [SecuritySafeCritical]
        public override void SetValues(byte[][] value) {
            // A missing identity is rejected before any member is checked.
            if (DiskObjectId.IsNullObjectId()) {
                throw new ArgumentException(Resources.Joob_GeneralObjectIdNull);
            }
            // Every member is checked before the first write, so an oversize member leaves the
            // array untouched instead of half written.
            foreach (var item in value) {
                if (item.Length > 128) {
                    throw new OverflowException(string.Format(Resources.Joob_JOMBinaryArrayOverflow, 128));
                }
            }
            // Only value.Length slots are written; later slots keep their old contents.
            var length = value.Length;
            for (int i = 0; i < length;i++) {
                SetValue(i, value[i]);
            }
        }
    }

    /// <summary>
    /// Represents the schema metamodel for type BinaryArray != exposes the methods and properties from the database for the BinaryArray type
    /// </summary>
    public class BinaryArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;
        #endregion

        /// <summary>
        /// Parameterless form leaves metaClass null; instances must come from the connection
        /// constructor.
        /// </summary>
        private BinaryArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type BinaryArray
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public BinaryArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; only the class is registered, with no method lookups
            // of its own.
            metaClass = new ClassMetadata(connection, typeof(BinaryArray), "BinaryArray", "RootSchema");
        }
    }
}
