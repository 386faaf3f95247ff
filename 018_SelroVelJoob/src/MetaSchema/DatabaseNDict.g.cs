namespace SelroVel.Joob.MetaSchema
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using SelroVel.Joob.Interop;
    using SelroVel.Joob.Internals;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Internals;
    using SelroVel.Joob.Client;
    
    [JoobDictionaryKeyClass(typeof(SelroVel.Joob.MetaSchema.DatabaseNDict))]
    public partial class DatabaseNDictKey : JoobDictionaryKey
    {
        private static KeyMetadata _name;
        
        public DatabaseNDictKey() : 
                base(new KeyMetadata[] {
                        _name})
        {
        }
        
        public DatabaseNDictKey(System.String name) : 
                this()
        {
            this.Name = name;
        }
        
        [JoobDictionaryKey("name", 0, typeof(System.String), Length=100, Ascending=true, CaseSensitive=true, SortOrder=0)]
        public System.String Name
        {
            get
            {
                return ((System.String)(this.Keys[0]));
            }
            set
            {
                this.Keys[0] = value;
            }
        }
        
        private static ClassMetadata InitializeProperties(IJoobConnection connection)
        {
            _name = MetadataCache<DatabaseNDict_Metadata>.GetData(connection).nameMeta;
            return new ClassMetadata(connection, typeof(Database), "Database", "RootSchema");
        }
        
        protected static ClassMetadata memberClass = InitializeProperties(null);
    }
    
    [KnownType(typeof(SelroVel.Joob.MetaSchema.DatabaseNDictKey))]
    [CollectionDataContract(IsReference=true)]
    [JomlType(JomlTypeKind.MemberKeyDictionary, "DatabaseNDict", typeof(MemberKeyDictionary<DatabaseNDictKey, Database>), MembershipType=typeof(Database))]
    [JoobClass("DatabaseNDict", "RootSchema")]
    [MetadataType(typeof(SelroVel.Joob.MetaSchema.DatabaseNDict_Metadata))]
    public sealed partial class DatabaseNDict : MemberKeyDictionary<DatabaseNDictKey, Database>
    {
        private static DatabaseNDict_Metadata _metaModel;
        
        static DatabaseNDict()
        {
            _metaModel = MetadataCache<DatabaseNDict_Metadata>.GetData();
        }
        
        internal DatabaseNDict() : 
                this(ClassPersistence.Transient)
        {
        }
        
        public DatabaseNDict(ClassPersistence lifetime) : 
                base(lifetime, typeof(DatabaseNDict), _metaModel.metaClass)
        {
        }
        
        internal DatabaseNDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
    }
    
    /// <summary>The metadata associated with DatabaseNDict</summary>
    public partial class DatabaseNDict_Metadata : IDomainMetadata
    {
        #region Members
        
        internal ClassMetadata metaClass;
        
        /// <summary>Returns the key meta data associated with name.</summary>
        internal KeyMetadata nameMeta;
        #endregion Members
        
        #region Constructors
        
        private DatabaseNDict_Metadata()
        {
        }
        
        /// <summary>Returns the DatabaseNDict metadata.</summary>
        /// <param name="connection">The connection used to query the Joob database schema for missing metadata.</param>
        public DatabaseNDict_Metadata(IJoobConnection connection)
        {
            this.metaClass = new ClassMetadata(connection, typeof(DatabaseNDict), "DatabaseNDict", "RootSchema");
            this.InitializeProperties(connection);
        }
        #endregion Constructors
        
        #region Methods
        
        private void InitializeProperties(IJoobConnection connection)
        {
            this.nameMeta = this.metaClass.CheckMemberKey(typeof(DatabaseNDict), typeof(Database), "name", typeof(System.String), length: ((uint)(100)), caseInsensitive: CaseSensitivityOption.Sensitive, descending: KeyOrderOption.Ascending);
        }
        #endregion Methods
    }
}
