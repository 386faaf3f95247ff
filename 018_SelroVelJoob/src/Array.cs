using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob {
#pragma warning disable CA1707

#pragma warning disable CA1715
/// <summary> 
/// Joob Object Model base abstract <see cref="Array{T}"/> class - Self-describing, ordered collection of values.
/// Elements are addressed by a zero-based index.
/// Provides a JOOB .NET strongly typed wrapper.
/// </summary>
/// <typeparam name="T">Generic type of the underlying persistent JOOB Object ('Joob Model Type' or 'Object').</typeparam>
[CollectionDataContract(IsReference = true)]
[MetadataType(typeof(ArrayMetadata))]
[JomlType(JomlTypeKind.Collection, "Array", typeof(JoobCollection<>), MembershipType = typeof(object))]
[JoobClass("Array", "RootSchema")]
public abstract class Array<T> : JoobCollection<T>
        where T : JoobObject {
#pragma warning restore CA1715
        /// Array metadata.
        private static ArrayMetadata _metaModel;

        /// <summary>
        /// The metamodel is fetched once per closed generic type with a null connection, so every
        /// Array&lt;T&gt; of the same T shares it; method lookups below depend on it being set
        /// before any instance call.
        /// </summary>
        static Array() {
            _metaModel = MetadataCache<ArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Array constructor.
        /// </summary>
        /// <param name="lifetime">ClassPersistence for this instance.</param>
        /// <param name="type">Type of the array.</param>
        /// <param name="metaClass">Metamodel ClassMetadata.</param>
        protected Array(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }
       
        /// <summary>
        /// Gets / sets value at zero-based index.
        /// </summary>
        /// <param name="index">Specified index position in array.</param>
        /// <returns>Database instance stored at the index.</returns>
        public virtual T this[long index] {
            // Reads go through GetValue, so a subclass that overrides it also changes what the
            // indexer returns.
            get {
                return GetValue(index);
            }
            set {
                SetValue(index, value);
            }
        }

        
        /// <summary>
        /// Get complete array of this collection datatype.
        /// </summary>
        /// <returns>Values in collection of this datatype, or null if the object id is null.</returns>
        [SecuritySafeCritical]
        public virtual T[] GetValues() {
            // An instance with no database identity has nothing to read, so null is returned
            // rather than an empty array.
            if (DiskObjectId.IsNullObjectId()) {
                return null;
            }
            // Count is read once up front; elements added or removed by others during the loop are
            // not picked up, and a shrink makes a later GetValue ask past the end.
            int count = Count;
            var result = new T[count];
            for (int i = 0; i < count; i++) {
                result[i] = GetValue(i);
            }
            return result;
        }
        
        /// <summary>
        /// Set the value of the entire collection datatype.
        ///</summary>
        /// <param name="value">The values with which to initialize this collection. 
        /// If the object id of this collection is null, an exception is thrown.</param>
        [SecuritySafeCritical]
        public virtual void SetValues(T[] value) {
            // Unlike GetValues, a missing identity is an error here because there is nowhere to
            // write to.
            if (DiskObjectId.IsNullObjectId()) {
                throw new ArgumentException(Resources.Joob_GeneralObjectIdNull);
            }
            // Only the first value.Length slots are written; slots beyond it keep their old
            // contents, and a null array throws before any write.
            var length = value.Length;
            for (int i = 0; i < length; i++) {
                SetValue(i, value[i]);
            }
        }

        /// <summary>
        /// The database indexes from one, so zero-based index 0 is sent as 1.
        /// </summary>
        protected virtual T GetValue(long index) {
            return SendMsgObject<T>(_metaModel.atMeta, index + 1);
        }

        /// <summary>
        /// A null value throws when its DiskObjectId is read, before any message is sent.
        /// </summary>
        [SecuritySafeCritical]
        protected void SetValue(long index, T value) {
            SendMsgVoid(_metaModel.atPutMeta, index + 1, value.DiskObjectId);
        }

        /// <summary>
        /// The boolean reply from the database is discarded, so a failed insert is not reported
        /// here.
        /// </summary>
        public void Insert(long index, T value) {
            SendMsgBoolean(_metaModel.insertMeta, index + 1, value.DiskObjectId);
        }

        /// <summary>
        /// Returns the element the database removed at the one-based position index + 1.
        /// </summary>
        public T RemoveAt(long index) {
            return SendMsgObject<T>(_metaModel.removeAtMeta, index + 1);
        }

        /// <summary>
        /// Like SetValue, the index is shifted to one-based and the element is passed by its disk
        /// object id.
        /// </summary>
        public void Replace(long index, T value) {
            SendMsgVoid(_metaModel.replaceMeta, index + 1, value.DiskObjectId);
        }
    }
#pragma warning restore CA1707

    /// <summary>
    /// Represents the schema metamodel for type Array != exposes the methods and properties from the database for the Collection type
    /// </summary>
    public class ArrayMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;

        // Methods metadata
        internal MethodMetadata atMeta;
        internal MethodMetadata atPutMeta;
        internal MethodMetadata insertMeta;
        internal MethodMetadata removeAtMeta;
        internal MethodMetadata replaceMeta;
        #endregion

        /// <summary>
        /// Kept so the type can be built without a connection by the metadata cache or serializers;
        /// it leaves every method field null.
        /// </summary>
        private ArrayMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type Array
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public ArrayMetadata(IJoobConnection connection) {
            // A null connection is allowed; the method lookups that follow rely on metaClass being
            // set first.
            metaClass = new ClassMetadata(connection, typeof(Array<>), "Array", "RootSchema");
            InitializeProperties();
        }

        /// <summary>
        /// Each name must match a method on the database Array class; a wrong name leaves the
        /// matching operation without metadata.
        /// </summary>
        private void InitializeProperties() {
            atMeta = metaClass.CheckMethod(metaClass, "at");
            atPutMeta = metaClass.CheckMethod(metaClass, "atPut");
            insertMeta = metaClass.CheckMethod(metaClass, "insert");
            removeAtMeta = metaClass.CheckMethod(metaClass, "removeAt");
            replaceMeta = metaClass.CheckMethod(metaClass, "replace");
        }
    }
}
