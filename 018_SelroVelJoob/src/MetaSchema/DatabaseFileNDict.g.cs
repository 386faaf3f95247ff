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
    
    [JoobDictionaryKeyClass(typeof(SelroVel.Joob.MetaSchema.DatabaseFileNDict))]
    public partial class DatabaseFileNDictKey : JoobDictionaryKey
    {
        private static KeyMetadata _name;
        
        public DatabaseFileNDictKey() : 
                base(new KeyMetadata[] {
                        _name})
        {
        }
        
        public DatabaseFileNDictKey(System.String name) : 
                this()
        {
            this.Name = name;
        }
        
        [JoobDictionaryKey("name", 0, typeof(System.String), Length=100, Ascending=true, CaseSensitive=false, SortOrder=0)]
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
            _name = MetadataCache<DatabaseFileNDict_Metadata>.GetData(connection).nameMeta;
            return new ClassMetadata(connection, typeof(DatabaseFile), "DbFile", "RootSchema");
        }
        
        protected static ClassMetadata memberClass = InitializeProperties(null);
    }
    
    [KnownType(typeof(SelroVel.Joob.MetaSchema.DatabaseFileNDictKey))]
    [CollectionDataContract(IsReference=true)]
    [JomlType(JomlTypeKind.MemberKeyDictionary, "DbFileNDict", typeof(MemberKeyDictionary<DatabaseFileNDictKey, DatabaseFile>), MembershipType=typeof(DatabaseFile))]
    [JoobClass("DbFileNDict", "RootSchema")]
    [MetadataType(typeof(SelroVel.Joob.MetaSchema.DatabaseFileNDict_Metadata))]
    public sealed partial class DatabaseFileNDict : MemberKeyDictionary<DatabaseFileNDictKey, DatabaseFile>
    {
        private static DatabaseFileNDict_Metadata _metaModel;
        
        static DatabaseFileNDict()
        {
            _metaModel = MetadataCache<DatabaseFileNDict_Metadata>.GetData();
        }
        
        internal DatabaseFileNDict() : 
                this(ClassPersistence.Transient)
        {
        }
        
        public DatabaseFileNDict(ClassPersistence lifetime) : 
                base(lifetime, typeof(DatabaseFileNDict), _metaModel.metaClass)
        {
        }
        
        internal DatabaseFileNDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
    }
    
    /// <summary>The metadata associated with DatabaseFileNDict</summary>
    public partial class DatabaseFileNDict_Metadata : IDomainMetadata
    {
        #region Members
        
        internal ClassMetadata metaClass;
        
        /// <summary>Returns the key meta data associated with name.</summary>
        internal KeyMetadata nameMeta;
        #endregion Members
        
        #region Constructors
        
        private DatabaseFileNDict_Metadata()
        {
        }
        
        /// <summary>Returns the DatabaseFileNDict metadata.</summary>
        /// <param name="connection">The connection used to query the Joob database schema for missing metadata.</param>
        public DatabaseFileNDict_Metadata(IJoobConnection connection)
        {
            this.metaClass = new ClassMetadata(connection, typeof(DatabaseFileNDict), "DbFileNDict", "RootSchema");
            this.InitializeProperties(connection);
        }
        #endregion Constructors
        
        #region Methods
        
        private void InitializeProperties(IJoobConnection connection)
        {
            this.nameMeta = this.metaClass.CheckMemberKey(typeof(DatabaseFileNDict), typeof(DatabaseFile), "name", typeof(System.String), length: ((uint)(100)), caseInsensitive: CaseSensitivityOption.Insensitive, descending: KeyOrderOption.Ascending);
        }
        #endregion Methods
    }
}
