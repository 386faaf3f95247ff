/*
 * Typed collection of DatabaseClassMap objects, mapped to the DbClassMapSet schema class, with
 * DatabaseClassMap declared as its membership type. It adds no members. The static constructor
 * fetches DatabaseClassMapSet_Metadata so the constructors can pass its class descriptor to the
 * ObjectSet base.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema 
{
    [KnownType(typeof(DatabaseClassMap))]
    [JomlType(JomlTypeKind.Collection, "DbClassMapSet", typeof(ObjectSet<DatabaseClassMap>), MembershipType=typeof(DatabaseClassMap))]
    [JoobClass("DbClassMapSet", "RootSchema")]  
    [MetadataType(typeof(DatabaseClassMapSet_Metadata))]
    [CollectionDataContract(IsReference=true)]
    public sealed class DatabaseClassMapSet : ObjectSet<DatabaseClassMap>
    {

		private static DatabaseClassMapSet_Metadata _metaModel;

        static DatabaseClassMapSet()
        {
            _metaModel = MetadataCache<DatabaseClassMapSet_Metadata>.GetData();
        }

        /// <summary>
        /// The internal default constructor creates the set with Schema persistence, unlike
        /// DatabaseClassMap's transient default.
        /// </summary>
        internal DatabaseClassMapSet() : this(ClassPersistence.Schema)
        {
        }

        public DatabaseClassMapSet(ClassPersistence lifetime) : base(lifetime, typeof(DatabaseClassMapSet), _metaModel.metaClass)
        {
        }

        internal DatabaseClassMapSet(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }
    }
}
