namespace SelroVel.Joob.Management
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Threading;
    using SelroVel.Joob;
    using SelroVel.Joob.Client;
    using SelroVel.Joob.Interop;
    using SelroVel.Joob.Internals;
    using SelroVel.Joob.Metadata;
    
    /// <summary>
    /// Class Lock (defined in schema RootSchema)
    /// </summary>
    [JomlType(JomlTypeKind.Class, "Lock", typeof(Lock))]
    [JoobClass("Lock", "RootSchema")]
    [MetadataType(typeof(Lock_Metadata))]
    [DataContract(IsReference=true)]
    public class Lock : JoobObject
    {
        
        /// <summary>
        /// Meta values for the Lock class
        /// </summary>
        private static Lock_Metadata _metaModel;
        
        /// <summary>
        /// Initializes static members of the Lock class.
        /// </summary>
        static Lock()
        {
            // Metadata is fetched once per type from MetadataCache when the class is first used;
            // every instance shares it, and the instance constructor depends on metaClass being
            // set here.
            _metaModel = MetadataCache<Lock_Metadata>.GetData();
        }
        
        /// <summary>
        /// Initializes a new instance of the Lock class.
        /// </summary>
        /// <param name="lifetime">Lifetime of the object</param>
        public Lock(ClassPersistence lifetime) : 
                base(lifetime, typeof(Lock), _metaModel.metaClass)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the Lock class.
        /// </summary>
        /// <param name="lifetime">Lifetime of the object</param>
        /// <param name="type">Type of the object</param>
        /// <param name="metaClass">Class metadata</param>
        protected Lock(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
        
        /// <summary>
        /// Proxy for the readonly attribute duration defined in Lock
        /// </summary>
        public SelroVel.Joob.Client.LockDuration Duration
        {
            get
            {
                // The stored duration is a single character code: 2 is Transaction, 1 is Query, 0
                // is Permanent. The cases are tested by numeric value, not by printable digit
                // characters, so '0' (48) does not match 0.
                char temp = this.GetPropertyCharacter(_metaModel.metaClass, _metaModel.durationMeta);
                if ((temp == 2))
                {
                    return SelroVel.Joob.Client.LockDuration.Transaction;
                }
                if ((temp == 1))
                {
                    return SelroVel.Joob.Client.LockDuration.Query;
                }
                if ((temp == 0))
                {
                    return SelroVel.Joob.Client.LockDuration.Permanent;
                }
                // Unlike Kind and Type, an unknown duration code is an error rather than a
                // fallback value; reading Duration on a lock with any code other than 0, 1 or 2
                // throws JoobInteropException, with the code in the message.
                throw new JoobInteropException(string.Format("Encountered an unexpected lock duration: {0}", temp));
            }
        }


        /// <summary>
        /// Proxy for the readonly attribute elapsedTime defined in Lock
        /// </summary>
        public System.TimeSpan ElapsedTime
        {
            get
            {
                return this.GetPropertyTime(_metaModel.metaClass, _metaModel.elapsedTimeMeta);
            }
        }

        /// <summary>
        /// Proxy for the readonly attribute kind defined in Lock
        /// </summary>
        public LockKind Kind
        {
            get
            {
                // Kind codes map 0 to Normal, 1 to Local and 2 to Node. Comparisons are against
                // the numeric value of the character.
                char temp = this.GetPropertyCharacter(_metaModel.metaClass, _metaModel.kindMeta);
                if ((temp == 1))
                {
                    return LockKind.Local;
                }
                if ((temp == 2))
                {
                    return LockKind.Node;
                }
                if ((temp == 0))
                {
                    return LockKind.Normal;
                }
                // Any other kind code falls back to Invalid instead of throwing, so callers must
                // handle Invalid as a possible result.
                return LockKind.Invalid;
            }
        }
        
        /// <summary>
        /// Proxy for the readonly attribute lockedBy defined in Lock
        /// </summary>
        public JoobSession LockedBy
        {
            get
            {
                return this.GetPropertyReference<JoobSession>(_metaModel.metaClass, _metaModel.lockedByMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the readonly attribute requestTime defined in Lock
        /// </summary>
        public System.DateTime RequestTime
        {
            get
            {
                return this.GetPropertyTimestamp(_metaModel.metaClass, _metaModel.requestTimeMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the readonly attribute requestedBy defined in Lock
        /// </summary>
        public JoobSession RequestedBy
        {
            get
            {
                return this.GetPropertyReference<JoobSession>(_metaModel.metaClass, _metaModel.requestedByMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the readonly attribute type defined in Lock
        /// </summary>
        public SelroVel.Joob.Client.LockType Type
        {
            get
            {
                // Type codes map 0 Read, 1 ReadPromote, 2 Write, 3 Instantiate and 4 Destroy. The
                // order of the tests does not matter because each code is distinct.
                char temp = this.GetPropertyCharacter(_metaModel.metaClass, _metaModel.typeMeta);
                if ((temp == 0))
                {
                    return SelroVel.Joob.Client.LockType.Read;
                }
                if ((temp == 1))
                {
                    return SelroVel.Joob.Client.LockType.ReadPromote;
                }
                if ((temp == 2))
                {
                    return SelroVel.Joob.Client.LockType.Write;
                }
                if ((temp == 3))
                {
                    return SelroVel.Joob.Client.LockType.Instantiate;
                }
                if ((temp == 4))
                {
                    return SelroVel.Joob.Client.LockType.Destroy;
                }
                // Every code outside 0 to 4 is reported as NotLocked, so an unrecognised type
                // cannot be told apart from a genuine not-locked state.
                return SelroVel.Joob.Client.LockType.NotLocked;
            }
        }

        /// <summary>
        /// Proxy for the readonly attribute waitTime defined in Lock
        /// </summary>
        public System.TimeSpan WaitTime
        {
            get
            {
                return this.GetPropertyTime(_metaModel.metaClass, _metaModel.waitTimeMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the target method on Lock
        /// </summary>
        /// <returns>Returns a JoobObject</returns>
        public JoobObject Target
        {
            get
            {
                // The out parameter is disposed by the using block, so its Value must be read and
                // resolved before the block ends, as the return inside it does.
                using (JadeParam paramobj = new JadeParamObjectId(Usage.Out))
                {
                    // SendMsg invokes the server-side target method, which fills the out parameter
                    // with the object id of the locked object.
                    this.SendMsg(_metaModel.targetMeta, paramobj);
                    // The id is resolved through the current context, so the returned proxy
                    // belongs to the same context as this lock.
                    return this.Context.FindInstance<JoobObject>((ObjectId)((JadeParamObjectId)paramobj).Value);
                }
            }
        }
    }
    
    /// <summary>
    /// Meta values for the Lock
    /// </summary>
    public class Lock_Metadata : IDomainMetadata
    {
        
        /// <summary>
        /// Class metadata
        /// </summary>
        internal ClassMetadata metaClass;
        
        /// <summary>
        /// Property duration on Lock
        /// </summary>
        internal PropertyMetadata durationMeta;
        
        /// <summary>
        /// Property elapsedTime on Lock
        /// </summary>
        internal PropertyMetadata elapsedTimeMeta;
        
        /// <summary>
        /// Property kind on Lock
        /// </summary>
        internal PropertyMetadata kindMeta;
        
        /// <summary>
        /// Property lockedBy on Lock
        /// </summary>
        internal PropertyMetadata lockedByMeta;
        
        /// <summary>
        /// Property requestTime on Lock
        /// </summary>
        internal PropertyMetadata requestTimeMeta;
        
        /// <summary>
        /// Property requestedBy on Lock
        /// </summary>
        internal PropertyMetadata requestedByMeta;
        
        /// <summary>
        /// Property type on Lock
        /// </summary>
        internal PropertyMetadata typeMeta;
        
        /// <summary>
        /// Property waitTime on Lock
        /// </summary>
        internal PropertyMetadata waitTimeMeta;
        
        /// <summary>
        /// Method target on Lock
        /// </summary>
        internal MethodMetadata targetMeta;
        
        /// <summary>
        /// Blocking the default constructor on Lock_Metadata
        /// </summary>
        private Lock_Metadata()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the Lock_Metadata class
        /// </summary>
        /// <param name="connection">Connection to use to get the metadata context</param>
        public Lock_Metadata(IJoobConnection connection)
        {
            // The class metadata must exist before InitializeProperties runs, because every
            // property and method lookup is made against metaClass.
            this.metaClass = new ClassMetadata(connection, typeof(Lock), "Lock", "RootSchema");
            this.InitializeProperties();
        }
        
        /// <summary>
        /// Setup the propeties on Lock_Metadata
        /// </summary>
        private void InitializeProperties()
        {
            // duration, kind and type are checked as char because the getters above read them as
            // single character codes.
            this.durationMeta = this.metaClass.CheckProperty("duration", typeof(char));
            this.elapsedTimeMeta = this.metaClass.CheckProperty("elapsedTime", typeof(System.TimeSpan));
            this.kindMeta = this.metaClass.CheckProperty("kind", typeof(char));
            this.lockedByMeta = this.metaClass.CheckProperty("lockedBy", typeof(JoobSession));
            this.requestTimeMeta = this.metaClass.CheckProperty("requestTime", typeof(System.DateTime));
            this.requestedByMeta = this.metaClass.CheckProperty("requestedBy", typeof(JoobSession));
            this.typeMeta = this.metaClass.CheckProperty("type", typeof(char));
            this.waitTimeMeta = this.metaClass.CheckProperty("waitTime", typeof(System.TimeSpan));
            // target is registered as a method, not a property, so Target is read by sending a
            // message rather than by a property get.
            this.targetMeta = this.metaClass.CheckMethod(this.metaClass, "target");
        }
    }

    /// <summary>
    /// Class LockArray (defined in schema RootSchema)
    /// </summary>
    [KnownType(typeof(Lock))]
    [JomlType(JomlTypeKind.Array, "LockArray", typeof(ObjectArray<Lock>), MembershipType=typeof(Lock))]
    [JoobClass("LockArray", "RootSchema")]
    [MetadataType(typeof(LockArray_Metadata))]
    [CollectionDataContract(IsReference=true)]
    public class LockArray<T> : ObjectArray<T>
            where T : Lock
    {
        
        /// <summary>
        /// Meta values for the LockArray class
        /// </summary>
        private static LockArray_Metadata _metaModel;
        
        /// <summary>
        /// Initializes static members of the LockArray class.
        /// </summary>
        static LockArray()
        {
            // The cache is keyed on the metadata type, so every closed LockArray<T> shares the
            // same metadata even though each generic instantiation runs its own static
            // constructor.
            _metaModel = MetadataCache<LockArray_Metadata>.GetData();
        }
        
        /// <summary>
        /// Initializes a new instance of the LockArray class.
        /// </summary>
        /// <param name="lifetime">Lifetime of the object</param>
        public LockArray(ClassPersistence lifetime) : 
                base(lifetime, typeof(LockArray<>), _metaModel.metaClass)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the LockArray class.
        /// </summary>
        /// <param name="lifetime">Lifetime of the object</param>
        /// <param name="type">Type of the object</param>
        /// <param name="metaClass">Class metadata</param>
        protected LockArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
    }
    
    /// <summary>
    /// Meta values for the LockArray
    /// </summary>
    public class LockArray_Metadata : IDomainMetadata
    {
        
        /// <summary>
        /// Class metadata
        /// </summary>
        internal ClassMetadata metaClass;
        
        /// <summary>
        /// Blocking the default constructor on LockArray_Metadata
        /// </summary>
        private LockArray_Metadata()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the LockArray_Metadata class
        /// </summary>
        /// <param name="connection">Connection to use to get the metadata context</param>
        public LockArray_Metadata(IJoobConnection connection)
        {
            // Registered against the open generic type so one schema class LockArray serves every
            // element type T.
            this.metaClass = new ClassMetadata(connection, typeof(LockArray<>), "LockArray", "RootSchema");
            this.InitializeProperties();
        }
        
        /// <summary>
        /// Setup the propeties on LockArray_Metadata
        /// </summary>
        private void InitializeProperties()
        {
        }
    }
    
    /// <summary>
    /// Class LockContentionInfo (defined in schema RootSchema)
    /// </summary>
    [JomlType(JomlTypeKind.Class, "LockContentionInfo", typeof(LockContentionInfo))]
    [JoobClass("LockContentionInfo", "RootSchema")]
    [MetadataType(typeof(LockContentionInfo_Metadata))]
    [DataContract(IsReference=true)]
    public class LockContentionInfo : JoobObject
    {
        
        /// <summary>
        /// Meta values for the LockContentionInfo class
        /// </summary>
        private static LockContentionInfo_Metadata _metaModel;
        
        /// <summary>
        /// Initializes static members of the LockContentionInfo class.
        /// </summary>
        static LockContentionInfo()
        {
            _metaModel = MetadataCache<LockContentionInfo_Metadata>.GetData();
        }
        
        /// <summary>
        /// Initializes a new instance of the LockContentionInfo class.
        /// </summary>
        /// <param name="lifetime">Lifetime of the object</param>
        public LockContentionInfo(ClassPersistence lifetime) : 
                base(lifetime, typeof(LockContentionInfo), _metaModel.metaClass)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the LockContentionInfo class.
        /// </summary>
        /// <param name="lifetime">Lifetime of the object</param>
        /// <param name="type">Type of the object</param>
        /// <param name="metaClass">Class metadata</param>
        protected LockContentionInfo(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass)
        {
        }
        
        /// <summary>
        /// Proxy for the readonly attribute maxWaitTime defined in LockContentionInfo
        /// </summary>
        public long MaxWaitTime
        {
            get
            {
                // The three statistics are plain 64-bit integers, not TimeSpan values as on Lock,
                // so the unit of the wait times is whatever the server stores.
                return this.GetPropertyInt64(_metaModel.metaClass, _metaModel.maxWaitTimeMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the readonly attribute totalContentions defined in LockContentionInfo
        /// </summary>
        public long TotalContentions
        {
            get
            {
                return this.GetPropertyInt64(_metaModel.metaClass, _metaModel.totalContentionsMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the readonly attribute totalWaitTime defined in LockContentionInfo
        /// </summary>
        public long TotalWaitTime
        {
            get
            {
                return this.GetPropertyInt64(_metaModel.metaClass, _metaModel.totalWaitTimeMeta);
            }
        }
        
        /// <summary>
        /// Proxy for the target method on LockContentionInfo
        /// </summary>
        /// <returns>Returns a JoobObject</returns>
        public JoobObject Target()
        {
            // Same pattern as Lock.Target: the out parameter must be read before the using block
            // disposes it.
            using (JadeParam paramobj = new JadeParamObjectId(Usage.Out))
            {
                this.SendMsg(_metaModel.targetMeta, paramobj);
                return this.Context.FindInstance<JoobObject>((ObjectId)((JadeParamObjectId)paramobj).Value);
            }
        }
    }
    
    /// <summary>
    /// Meta values for the LockContentionInfo
    /// </summary>
    public class LockContentionInfo_Metadata : IDomainMetadata
    {
        
        /// <summary>
        /// Class metadata
        /// </summary>
        internal ClassMetadata metaClass;
        
        /// <summary>
        /// Property maxWaitTime on LockContentionInfo
        /// </summary>
        internal PropertyMetadata maxWaitTimeMeta;
        
        /// <summary>
        /// Property totalContentions on LockContentionInfo
        /// </summary>
        internal PropertyMetadata totalContentionsMeta;
        
        /// <summary>
        /// Property totalWaitTime on LockContentionInfo
        /// </summary>
        internal PropertyMetadata totalWaitTimeMeta;
        
        /// <summary>
        /// Method target on LockContentionInfo
        /// </summary>
        internal MethodMetadata targetMeta;
        
        /// <summary>
        /// Blocking the default constructor on LockContentionInfo_Metadata
        /// </summary>
        private LockContentionInfo_Metadata()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the LockContentionInfo_Metadata class
        /// </summary>
        /// <param name="connection">Connection to use to get the metadata context</param>
        public LockContentionInfo_Metadata(IJoobConnection connection)
        {
            this.metaClass = new ClassMetadata(connection, typeof(LockContentionInfo), "LockContentionInfo", "RootSchema");
            this.InitializeProperties();
        }
        
        /// <summary>
        /// Setup the propeties on LockContentionInfo_Metadata
        /// </summary>
        private void InitializeProperties()
        {
            // The types checked here must match the GetPropertyInt64 reads in LockContentionInfo,
            // so changing one requires changing the other.
            this.maxWaitTimeMeta = this.metaClass.CheckProperty("maxWaitTime", typeof(long));
            this.totalContentionsMeta = this.metaClass.CheckProperty("totalContentions", typeof(long));
            this.totalWaitTimeMeta = this.metaClass.CheckProperty("totalWaitTime", typeof(long));
            this.targetMeta = this.metaClass.CheckMethod(this.metaClass, "target");
        }
    }
}
