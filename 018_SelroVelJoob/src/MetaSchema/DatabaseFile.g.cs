namespace SelroVel.Joob.MetaSchema
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Security;
    using SelroVel.Joob.Interop;
    using SelroVel.Joob.Internals;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Internals;
    using SelroVel.Joob.Client;
    
    [KnownType(typeof(SelroVel.Joob.MetaSchema.SchemaEntity))]
    [DataContract(IsReference=true)]
    [JomlType(JomlTypeKind.Class, "DbFile", typeof(SchemaEntity))]
    [JoobClass("DbFile", "RootSchema")]
    [MetadataType(typeof(SelroVel.Joob.MetaSchema.DatabaseFile_Metadata))]
    public partial class DatabaseFile : SelroVel.Joob.MetaSchema.SchemaEntity
    {
        private static DatabaseFile_Metadata _metaModel;
        private static JoobObjectMetadata _metaModel_joobObject;
        
        static DatabaseFile()
        {
            _metaModel = MetadataCache<DatabaseFile_Metadata>.GetData();
            _metaModel_joobObject = MetadataCache<JoobObjectMetadata>.GetData();
        }
        
        public DatabaseFile(ClassPersistence lifetime) : 
                base(lifetime, typeof(DatabaseFile), _metaModel.metaClass)
        {
        }
        
        protected DatabaseFile(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
        
        internal static DatabaseFile_Metadata getDatabaseMetaData()
        {
            return _metaModel;
        }
        
        public Database Database
        {
            get
            {
                return this.GetPropertyReference<Database>(_metaModel.metaClass, _metaModel.databaseMeta);
            }
        }
        
        public System.Boolean ExcludeFromBackup
        {
            get
            {
                return this.GetPropertyBoolean(_metaModel.metaClass, _metaModel.excludeFromBackupMeta);
            }
        }
        
        public DatabaseFileKind Kind
        {
            get
            {
                return (DatabaseFileKind)this.GetPropertyInt32(_metaModel.metaClass, _metaModel.kindMeta);
            }
        }
        
        public System.Boolean Partitionable
        {
            get
            {
                return this.GetPropertyBoolean(_metaModel.metaClass, _metaModel.partitionableMeta);
            }
        }
        
        public System.String Path
        {
            get
            {
                return this.GetPropertyString(_metaModel.metaClass, _metaModel.pathMeta);
            }
        }
        
        public void BackupFile(System.String backupDirectory, System.Boolean verifyChecksums, System.Boolean compress, System.Boolean overwriteDestination)
        {
            using (var params0 = new JadeParamString(backupDirectory))
            {
                using (var params1 = new JadeParamBoolean(verifyChecksums))
                {
                    using (var params2 = new JadeParamBoolean(compress))
                    {
                        using (var params3 = new JadeParamBoolean(overwriteDestination))
                        {
                            this.SendMsg(_metaModel.backupFileMeta, null, params0, params1, params2, params3);
                        }
                    }
                }
            }
        }
        
        public void BeginPartitionedFileBackup(System.String backupDirectory, System.Boolean verifyChecksums, System.Boolean compress, System.Boolean overwriteDestination)
        {
            using (var params0 = new JadeParamString(backupDirectory))
            {
                using (var params1 = new JadeParamBoolean(verifyChecksums))
                {
                    using (var params2 = new JadeParamBoolean(compress))
                    {
                        using (var params3 = new JadeParamBoolean(overwriteDestination))
                        {
                            this.SendMsg(_metaModel.beginPartitionedFileBackupMeta, null, params0, params1, params2, params3);
                        }
                    }
                }
            }
        }
        
        public System.Int32 CertifyFile()
        {
            using (var result = new JadeParamInteger(Usage.Out))
            {
                this.SendMsg(_metaModel.certifyFileMeta, result);
                return result.Value;
            }
        }
        
        public void ChangeAccessMode(DatabaseFileMode mode)
        {
            using (var params0 = new JadeParamInteger((Int32)mode))
            {
                this.SendMsg(_metaModel.changeAccessModeMeta, null, params0);
            }
        }
        
        public System.Int32 CompactFile()
        {
            using (var result = new JadeParamInteger(Usage.Out))
            {
                this.SendMsg(_metaModel.compactFileMeta, result);
                return result.Value;
            }
        }
        
        public System.Int64 CreatePartition()
        {
            using (var result = new JadeParamInteger64(Usage.Out))
            {
                this.SendMsg(_metaModel.createPartitionMeta, result);
                return result.Value;
            }
        }
        
        public void EndPartitionedFileBackup()
        {
            this.SendMsg(_metaModel.endPartitionedFileBackupMeta, null, (JadeParam[])null);
        }
        
        public void Freeze()
        {
            this.SetVolatility(DatabaseFileVolatility.Frozen);
        }
        
        public DatabaseFileStatus GetFileStatus()
        {
            using (var result = new JadeParamInteger(Usage.Out))
            {
                this.SendMsg(_metaModel.getFileStatusMeta, result);
                return (DatabaseFileStatus)result.Value;
            }
        }
        
        public System.Int32 GetFreeSpace(out Decimal freeSpace)
        {
            using (JadeParam result = new JadeParamInteger(Usage.Out))
            {
                using (JadeParam params0 = new JadeParamDecimal(Usage.Out))
                {
                    this.SendMsg(_metaModel.getFreeSpaceMeta, result, params0);
                    freeSpace = (params0 as JadeParamDecimal).Value;
                    return (result as JadeParamInteger).Value;
                }
            }
        }
        
        public System.DateTime GetBackupTimestamp()
        {
            return this.GetTimeStamp(WhatTimestamp.StableBackup);
        }
        
        public System.DateTime GetCreationTimestamp()
        {
            return this.GetTimeStamp(WhatTimestamp.Creation);
        }
        
        public System.Decimal GetFileLength()
        {
            using (var result = new JadeParamDecimal(Usage.Out))
            {
                this.SendMsg(_metaModel.getFileLengthMeta, result);
                return result.Value;
            }
        }
        
        public System.DateTime GetFullBackupTimestamp()
        {
            return this.GetTimeStamp(WhatTimestamp.StableFullBackup);
        }
        
        public System.DateTime GetModifiedTimestamp()
        {
            return this.GetTimeStamp(WhatTimestamp.Modified);
        }
        
        public System.String GetName()
        {
            using (var result = new JadeParamString(Usage.Out))
            {
                this.SendMsg(_metaModel.getNameMeta, result);
                return result.Value;
            }
        }
        
        public System.Int64 GetPartitionCount()
        {
            using (var result = new JadeParamInteger64(Usage.Out))
            {
                this.SendMsg(_metaModel.getPartitionCountMeta, result);
                return result.Value;
            }
        }
        
        public System.Int32 GetPartitionModulus()
        {
            using (var result = new JadeParamInteger(Usage.Out))
            {
                this.SendMsg(_metaModel.getPartitionModulusMeta, result);
                return result.Value;
            }
        }
        
        public JoobDynamicObject GetStatistics()
        {
            JoobDynamicObject result = new JoobDynamicObject(ClassPersistence.Transient);
            using (var params0 = new JadeParamJadeObject(result))
            {
                this.SendMsg(_metaModel.getStatisticsMeta, null, params0);
            }
            return result;
        }
        
        public System.Boolean IsFrozen()
        {
            return (this.GetVolatility() == DatabaseFileVolatility.Frozen);
        }
        
        public System.Boolean IsOpen()
        {
            using (var result = new JadeParamBoolean(Usage.Out))
            {
                this.SendMsg(_metaModel.isOpenMeta, result);
                return result.Value;
            }
        }
        
        public System.Boolean IsPartitioned()
        {
            using (var result = new JadeParamBoolean(Usage.Out))
            {
                this.SendMsg(_metaModel.isPartitionedMeta, result);
                return result.Value;
            }
        }
        
        public void SetPartitionModulus(System.Int32 modulus)
        {
            using (var params0 = new JadeParamInteger(modulus))
            {
                this.SendMsg(_metaModel.setPartitionModulusMeta, null, params0);
            }
        }
        
        public void SetPartitioned(System.Boolean onOff)
        {
            using (var params0 = new JadeParamBoolean(onOff))
            {
                this.SendMsg(_metaModel.setPartitionedMeta, null, params0);
            }
        }
        
        public void Thaw()
        {
            this.SetVolatility(DatabaseFileVolatility.Transparent);
        }
        
        public DatabaseFileCryptStatus GetCryptStatus()
        {
            using (var result = new JadeParamInteger(Usage.Out))
            {
                this.SendMsg(_metaModel.getCryptStatusMeta, result);
                return (DatabaseFileCryptStatus)result.Value;
            }
        }
        
        [SecuritySafeCritical()]
        public static DatabaseFile GetDatabaseFileForClass<T> () where T : JoobObject
        {
            var context = JoobContext.CurrentContext;
            var joobAgent = context.ProcessAgent;
            var classDesc = joobAgent.GetJoobClassInstance(typeof(T));
            var Class = joobAgent.GetJoobObject<Class>(classDesc.ObjectId);
            return Class.GetDatabaseFile();
        }

        public static void MoveObjectToPartition(JoobObject obj, System.Int64 partitionId)
        {
            obj.SendMsg(_metaModel_joobObject.moveToPartitionMeta, null, new JadeParamInteger64(partitionId));
        }

        public static System.Int64 GetObjectPartitionID(JoobObject obj)
        {
            using (var result = new JadeParamInteger64(Usage.Out))
            {
                obj.SendMsg(_metaModel_joobObject.getObjectPartitionIDMeta, result);
                return result.Value;
            }
        }
        
        public void SetMaxPartitionID(System.Int64 partitionID)
        {
            using (var params0 = new JadeParamInteger64(partitionID))
            {
                this.SendMsg(_metaModel.setMaxPartitionID, null, params0);
            }
        }
        
        public System.Int64 GetMaxPartitionID()
        {
            using (var result = new JadeParamInteger64(Usage.Out))
            {
                this.SendMsg(_metaModel.getMaxPartitionID, result);
                return result.Value;
            }
        }

        public static void SetObjectPartitionID(JoobObject obj, System.Int32 partitionID)
        {
            obj.SendMsg(_metaModel_joobObject.setObjectPartitionIDMeta, null, new JadeParamInteger(partitionID));
        }

        public static void SetObjectPartitionIndex(JoobObject obj, System.Int32 partitionIndex)
        {
            obj.SendMsg(_metaModel_joobObject.setPartitionIndexMeta, null, new JadeParamInteger(partitionIndex));
        }
                        
        protected DatabaseFileVolatility GetVolatility()
        {
            using (var result = new JadeParamInteger(Usage.Out))
            {
                this.SendMsg(_metaModel.getVolatilityMeta, result, (JadeParam[])null);
                return (DatabaseFileVolatility)result.Value;
            }
        }
        
        protected void SetVolatility(DatabaseFileVolatility volatility)
        {
            using (var params0 = new JadeParamInteger((Int32)volatility))
            {
                this.SendMsg(_metaModel.setVolatilityMeta, null, params0);
            }
        }
        
        protected void _SetPartitioned(System.Boolean onOff)
        {
            using (var params0 = new JadeParamBoolean(onOff))
            {
                this.SendMsg(_metaModel._setPartitionedMeta, null, params0);
            }
        }
        
        protected System.DateTime GetTimeStamp(WhatTimestamp whatTimestamp)
        {
            using (var result = new JadeParamTimestamp(Usage.Out))
            {
                using (var params0 = new JadeParamInteger((Int32)whatTimestamp))
                {
                    this.SendMsg(_metaModel._getTimestampMeta, result, params0);
                    return (result as JadeParamTimestamp).Value;
                }
            }
        }
        
        protected enum WhatTimestamp : int
        {
            
            Creation = 1,
            
            Modified = 2,
            
            StableBackup = 3,
            
            StableFullBackup = 4,
        }
    }
    
    /// <summary>The metadata associated with DatabaseFile</summary>
    public partial class DatabaseFile_Metadata : IDomainMetadata
    {
        #region Members
        
        internal ClassMetadata metaClass;
        
        /// <summary>Returns the property meta data associated with database.</summary>
        internal PropertyMetadata databaseMeta;
        
        /// <summary>Returns the property meta data associated with kind.</summary>
        internal PropertyMetadata kindMeta;
        
        /// <summary>Returns the property meta data associated with excludeFromBackup.</summary>
        internal PropertyMetadata excludeFromBackupMeta;
        
        /// <summary>Returns the property meta data associated with partitionable.</summary>
        internal PropertyMetadata partitionableMeta;
        
        /// <summary>Returns the property meta data associated with path.</summary>
        internal PropertyMetadata pathMeta;
        
        /// <summary>Returns the method meta data associated with backupFile.</summary>
        internal MethodMetadata backupFileMeta;
        
        /// <summary>Returns the method meta data associated with beginPartitionedFileBackup.</summary>
        internal MethodMetadata beginPartitionedFileBackupMeta;
        
        /// <summary>Returns the method meta data associated with certifyFile.</summary>
        internal MethodMetadata certifyFileMeta;
        
        /// <summary>Returns the method meta data associated with changeAccessMode.</summary>
        internal MethodMetadata changeAccessModeMeta;
        
        /// <summary>Returns the method meta data associated with compactFile.</summary>
        internal MethodMetadata compactFileMeta;
        
        /// <summary>Returns the method meta data associated with createPartition.</summary>
        internal MethodMetadata createPartitionMeta;
        
        /// <summary>Returns the method meta data associated with endPartitionedFileBackup.</summary>
        internal MethodMetadata endPartitionedFileBackupMeta;
        
        /// <summary>Returns the method meta data associated with freeze.</summary>
        internal MethodMetadata freezeMeta;
        
        /// <summary>Returns the method meta data associated with getBackupTimestamp.</summary>
        internal MethodMetadata getBackupTimestampMeta;
        
        /// <summary>Returns the method meta data associated with getCreationTimestamp.</summary>
        internal MethodMetadata getCreationTimestampMeta;
        
        /// <summary>Returns the method meta data associated with getFileLength.</summary>
        internal MethodMetadata getFileLengthMeta;
        
        /// <summary>Returns the method meta data associated with getFileStatus.</summary>
        internal MethodMetadata getFileStatusMeta;
        
        /// <summary>Returns the method meta data associated with getFreeSpace.</summary>
        internal MethodMetadata getFreeSpaceMeta;
        
        /// <summary>Returns the method meta data associated with getFullBackupTimestamp.</summary>
        internal MethodMetadata getFullBackupTimestampMeta;
        
        /// <summary>Returns the method meta data associated with getMaxPartitionID.</summary>
        internal MethodMetadata getMaxPartitionID;
        
        /// <summary>Returns the method meta data associated with getModifiedTimestamp.</summary>
        internal MethodMetadata getModifiedTimestampMeta;
        
        /// <summary>Returns the method meta data associated with getName.</summary>
        internal MethodMetadata getNameMeta;
        
        /// <summary>Returns the method meta data associated with getOpenPartitions.</summary>
        internal MethodMetadata getOpenPartitionsMeta;
        
        /// <summary>Returns the method meta data associated with getPartitionCount.</summary>
        internal MethodMetadata getPartitionCountMeta;
        
        /// <summary>Returns the method meta data associated with getPartition.</summary>
        internal MethodMetadata getPartitionMeta;
        
        /// <summary>Returns the method meta data associated with getPartitionModulus.</summary>
        internal MethodMetadata getPartitionModulusMeta;
        
        /// <summary>Returns the method meta data associated with getPartitions.</summary>
        internal MethodMetadata getPartitionsMeta;
        
        /// <summary>Returns the method meta data associated with getStatistics.</summary>
        internal MethodMetadata getStatisticsMeta;
        
        /// <summary>Returns the method meta data associated with isFrozen.</summary>
        internal MethodMetadata isFrozenMeta;
        
        /// <summary>Returns the method meta data associated with isOpen.</summary>
        internal MethodMetadata isOpenMeta;
        
        /// <summary>Returns the method meta data associated with isPartitioned.</summary>
        internal MethodMetadata isPartitionedMeta;

        /// <summary>Returns the method meta data associated with setMaxPartitionID.</summary>
        internal MethodMetadata setMaxPartitionID;

        /// <summary>Returns the method meta data associated with setPartitionModulus.</summary>
        internal MethodMetadata setPartitionModulusMeta;
        
        /// <summary>Returns the method meta data associated with setPartitioned.</summary>
        internal MethodMetadata setPartitionedMeta;
        
        /// <summary>Returns the method meta data associated with thaw.</summary>
        internal MethodMetadata thawMeta;
        
        /// <summary>Returns the method meta data associated with getCryptStatus.</summary>
        internal MethodMetadata getCryptStatusMeta;
        
        /// <summary>Returns the method meta data associated with setVolatility.</summary>
        internal MethodMetadata setVolatilityMeta;
        
        /// <summary>Returns the method meta data associated with getVolatility.</summary>
        internal MethodMetadata getVolatilityMeta;
        
        /// <summary>Returns the method meta data associated with _getTimestamp.</summary>
        internal MethodMetadata _getTimestampMeta;
        
        /// <summary>Returns the method meta data associated with _setPartitioned.</summary>
        internal MethodMetadata _setPartitionedMeta;
        #endregion Members
        
        #region Constructors
        
        private DatabaseFile_Metadata()
        {
        }
        
        /// <summary>Returns the DatabaseFile metadata.</summary>
        /// <param name="connection">The connection used to query the Joob database schema for missing metadata.</param>
        public DatabaseFile_Metadata(IJoobConnection connection)
        {
            this.metaClass = new ClassMetadata(connection, typeof(DatabaseFile), "DbFile", "RootSchema");
            this.InitializeProperties();
        }
        #endregion Constructors
        
        #region Methods
        
        private void InitializeProperties()
        {
            this.databaseMeta = this.metaClass.CheckProperty("database", typeof(SelroVel.Joob.ObjectId));
            this.kindMeta = this.metaClass.CheckProperty("kind", typeof(System.Int32));
            this.excludeFromBackupMeta = this.metaClass.CheckProperty("excludeFromBackup", typeof(System.Boolean));
            this.partitionableMeta = this.metaClass.CheckProperty("partitionable", typeof(System.Boolean));
            this.pathMeta = this.metaClass.CheckProperty("path", typeof(System.String));
            this.backupFileMeta = this.metaClass.CheckMethod(this.metaClass, "backupFile");
            this.beginPartitionedFileBackupMeta = this.metaClass.CheckMethod(this.metaClass, "beginPartitionedFileBackup");
            this.certifyFileMeta = this.metaClass.CheckMethod(this.metaClass, "certifyFile");
            this.changeAccessModeMeta = this.metaClass.CheckMethod(this.metaClass, "changeAccessMode");
            this.compactFileMeta = this.metaClass.CheckMethod(this.metaClass, "compactFile");
            this.createPartitionMeta = this.metaClass.CheckMethod(this.metaClass, "createPartition");
            this.endPartitionedFileBackupMeta = this.metaClass.CheckMethod(this.metaClass, "endPartitionedFileBackup");
            this.freezeMeta = this.metaClass.CheckMethod(this.metaClass, "freeze");
            this.getBackupTimestampMeta = this.metaClass.CheckMethod(this.metaClass, "getBackupTimestamp");
            this.getCreationTimestampMeta = this.metaClass.CheckMethod(this.metaClass, "getCreationTimestamp");
            this.getFileLengthMeta = this.metaClass.CheckMethod(this.metaClass, "getFileLength");
            this.getFileStatusMeta = this.metaClass.CheckMethod(this.metaClass, "getFileStatus");
            this.getFreeSpaceMeta = this.metaClass.CheckMethod(this.metaClass, "getFreeSpace");
            this.getFullBackupTimestampMeta = this.metaClass.CheckMethod(this.metaClass, "getFullBackupTimestamp");
            this.getMaxPartitionID = this.metaClass.CheckMethod(this.metaClass, "getMaxPartitionId");
            this.getModifiedTimestampMeta = this.metaClass.CheckMethod(this.metaClass, "getModifiedTimestamp");
            this.getNameMeta = this.metaClass.CheckMethod(this.metaClass, "getName");
            this.getOpenPartitionsMeta = this.metaClass.CheckMethod(this.metaClass, "getOpenPartitions");
            this.getPartitionCountMeta = this.metaClass.CheckMethod(this.metaClass, "getPartitionCount");
            this.getPartitionMeta = this.metaClass.CheckMethod(this.metaClass, "getPartition");
            this.getPartitionModulusMeta = this.metaClass.CheckMethod(this.metaClass, "getPartitionModulus");
            this.getPartitionsMeta = this.metaClass.CheckMethod(this.metaClass, "getPartitions");
            this.getStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getStatistics");
            this.isFrozenMeta = this.metaClass.CheckMethod(this.metaClass, "isFrozen");
            this.isOpenMeta = this.metaClass.CheckMethod(this.metaClass, "isOpen");
            this.isPartitionedMeta = this.metaClass.CheckMethod(this.metaClass, "isPartitioned");
            this.setMaxPartitionID = this.metaClass.CheckMethod(this.metaClass, "setMaxPartitionId");
            this.setPartitionModulusMeta = this.metaClass.CheckMethod(this.metaClass, "setPartitionModulus");
            this.setPartitionedMeta = this.metaClass.CheckMethod(this.metaClass, "setPartitioned");
            this.thawMeta = this.metaClass.CheckMethod(this.metaClass, "thaw");
            this.getCryptStatusMeta = this.metaClass.CheckMethod(this.metaClass, "getCryptStatus");
            this.getVolatilityMeta = this.metaClass.CheckMethod(this.metaClass, "getVolatility");
            this.setVolatilityMeta = this.metaClass.CheckMethod(this.metaClass, "setVolatility");
            this._getTimestampMeta = this.metaClass.CheckMethod(this.metaClass, "_getTimestamp");
            this._setPartitionedMeta = this.metaClass.CheckMethod(this.metaClass, "_setPartitioned");
        }
        #endregion Methods
    }
}
