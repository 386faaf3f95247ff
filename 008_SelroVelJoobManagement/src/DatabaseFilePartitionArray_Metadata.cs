/*
 * Declares a typed array of DatabaseFilePartition objects mapped to the server class
 * JadeDbFilePartitionArray, together with its metadata class. The static constructor fetches the
 * metadata from MetadataCache before any instance is built, and the public constructor hands the
 * cached class handle to ObjectArray.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Management
{
    /// <summary>
    /// Ties the array to its metadata type and marks it as a reference-preserving data-contract
    /// collection whose known member type is DatabaseFilePartition.
    /// </summary>
    [MetadataType(typeof(DatabaseFilePartitionArray_Metadata))]
    [CollectionDataContract(IsReference=true)]
    [KnownType(typeof(DatabaseFilePartition))]
    [JomlType(JomlTypeKind.Collection, "JadeDbFilePartitionArray", typeof(ObjectArray<DatabaseFilePartition>), MembershipType = typeof(DatabaseFilePartition))]
    [JoobClass("JadeDbFilePartitionArray", "RootSchema")]
    public class DatabaseFilePartitionArray<T> : ObjectArray<T> where T : DatabaseFilePartition
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each T gets its own
        /// copy, filled by the same cache call.
        /// </summary>
        private static DatabaseFilePartitionArray_Metadata _metaModel;

        static DatabaseFilePartitionArray()
        {
            _metaModel = MetadataCache<DatabaseFilePartitionArray_Metadata>.GetData(null);
        }

        /// <summary>
        /// Passes the open generic type whatever T is, so every closed array uses the same type and
        /// class handle.
        /// </summary>
        public DatabaseFilePartitionArray(ClassPersistence lifetime)
            : base(lifetime, typeof(DatabaseFilePartitionArray<>), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Lets a derived class supply its own type and class handle.
        /// </summary>
        protected DatabaseFilePartitionArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass)
        {
        }

    }

    public class DatabaseFilePartitionArray_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        private DatabaseFilePartitionArray_Metadata()
        {
        }

        public DatabaseFilePartitionArray_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(DatabaseFilePartitionArray<>), "JadeDbFilePartitionArray", "RootSchema");
            InitializeProperties();
        }

        /// <summary>
        /// Empty because this array class has no properties or methods to resolve.
        /// </summary>
        private void InitializeProperties()
        {
        }
    }
}
