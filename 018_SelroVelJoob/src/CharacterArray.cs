using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
    /// <summary>
    /// Application object model class wrapper for class JOOM Element: Character Array Type CharacterArray.
    /// </summary>
    [DataContract(IsReference = true)]
    [MetadataType(typeof(CharacterArrayMetadata))]
    [JomlType(JomlTypeKind.Array, "CharacterArray", typeof(Array<>), MembershipType=typeof(Char), MembershipDatabaseType="Character")]
    [JoobClass("CharacterArray", "RootSchema")]
    public class CharacterArray : PrimitiveArray<Char> {
        /// <summary>
        /// Shared by every CharacterArray; constructors pass its metaClass to the base, so it must
        /// be loaded first.
        /// </summary>
        private static CharacterArrayMetadata _metaModel;

        /// <summary>
        /// Loaded once per process with a null connection through the metadata cache.
        /// </summary>
        static CharacterArray() {
            _metaModel = MetadataCache<CharacterArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates a transient instance.
        /// </summary>
        public CharacterArray()
            : base(ClassPersistence.Transient, typeof(CharacterArray), _metaModel.metaClass) {
        }
        
        /// <summary>
        /// Creates an instance with the specified lifetime.
        /// </summary>
        public CharacterArray(ClassPersistence lifetime)
            : base(lifetime, typeof(CharacterArray), _metaModel.metaClass) {
        }

        /// <summary>
        /// Creates an instance of a derived type.
        /// </summary>
        protected CharacterArray(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Each value is passed to the database wrapped as a character parameter.
        /// </summary>
        [SecuritySafeCritical]
        internal override JadeParam GetParam(char initialValue) {
            return new JadeParamCharacter(initialValue);
        }
        
        public override char GetValue(long index) {
            // The database counts from one, so index 0 reads element 1.
            return SendMsgCharacter(AtMetadata, index + 1);
        }

        /// <summary>
        /// No check is made here; range handling is left to the shared setter and the database.
        /// </summary>
        public override void SetValue(long index, char value) {
            SetValueAtIndexRefactorOut(index, value);
        }
    }

    /// <summary>
    /// Represents the schema metamodel for type CharacterArray != exposes the methods and properties from the database for the CharacterArray type
    /// </summary>
    public class CharacterArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;
        #endregion

        /// <summary>
        /// Leaves metaClass null; the connection constructor is the one that fills it.
        /// </summary>
        private CharacterArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type CharacterArray
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public CharacterArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; only the class mapping is registered.
            metaClass = new ClassMetadata(connection, typeof(CharacterArray), "CharacterArray", "RootSchema");
        }
    }
}
