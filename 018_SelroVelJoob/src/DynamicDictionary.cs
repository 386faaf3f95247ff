namespace SelroVel.Joob
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Security;
    using Client;
    using Exceptions;
    using Interop;
    using Interop.QueryProvider;
    using Internals;
    using MetaSchema;
    using Metadata;

    /// <summary>Instances of this generic class map to n:m collections in the Jade database</summary>
    /// <typeparam name="TValue">The class type of the elements that serve as the values</typeparam>
    [JomlType(JomlTypeKind.DynaDictionary, "DynaDictionary", typeof(JoobDictionary<,>), MembershipType = typeof(JoobObject))]
    [JoobClass("DynaDictionary", "RootSchema")]
    [MetadataType(typeof(DynamicDictionaryMetadata))]
    [CollectionDataContract(IsReference = true)]
    public class DynamicDictionary<TValue> : JoobDictionary<DynamicDictionaryKey<TValue>, TValue>, IJoobCollection<TValue>, IOrderedQueryable<TValue>
        where TValue : JoobObject
    {
        private static readonly DynamicDictionaryMetadata _metaModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly JoobQueryProvider _provider;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object _locker = new object();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<DynamicDictionaryKey<TValue>.KeyDefinition> _keyDefinitions = new List<DynamicDictionaryKey<TValue>.KeyDefinition>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Expression _expression;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MetaSchema.Class _membershipClass;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _keyDuplicatesAllowed;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile bool _keyDefinitionsDecoded;

        /// <summary>Static constructor</summary>
        static DynamicDictionary()
        {
            // Metadata and the query provider are shared by all instances with the same TValue.
            _metaModel = MetadataCache<DynamicDictionaryMetadata>.GetData(null);
            _provider = new JoobQueryProvider();
        }

        /// <summary>Protected parameter-less constructor - required for serialization</summary>
        protected DynamicDictionary()
        {
        }

        /// <summary>Constructor used for server instantiation</summary>
        /// <param name="lifetime">The desired lifetime of the object</param>
        /// <param name="type">The JOOB (.NET) type of the object being instantiated</param>
        /// <param name="metaClass">The name of the metaschema class of the object being instantiated</param>
        protected DynamicDictionary(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass)
        {
            // The queryable root is this instance as a constant, so queries built on it start from
            // this collection.
            this._expression = Expression.Constant(this);
        }

        /// <summary>Public constructor of JOOB dynamic dictionary</summary>
        /// <remarks>
        /// Client instantiation or server instantiations of temporary or recoverableobjects
        /// </remarks>
        /// <param name="lifetime">The desired lifetime of the object</param>
        public DynamicDictionary(ClassPersistence lifetime)
            : base(lifetime, typeof(DynamicDictionary<>), _metaModel.metaClass)
        {
            this._expression = Expression.Constant(this);
            // Only transient and recoverable instances get a default membership from TValue here;
            // other lifetimes leave it to the caller.
            if (lifetime == ClassPersistence.Transient || lifetime == ClassPersistence.Recoverable)
            {
                var rsClass = Schema.CurrentSchema().GetClass("Object");
                var memberClass = rsClass.GetClassFromType(typeof(TValue));
                this.SetMembership(memberClass);
            }
        }

        // prim property descriptor
        internal string StringDescription
        {
            get
            {
                return this.GetPropertyString(_metaModel.metaClass, _metaModel._stringDescriptionMeta);
            }
        }

        // prim property descriptor
        internal string StringDescriptionProper
        {
            get
            {
                // Holds the raw encoded key description used by GetKeyDefinitions, as read from
                // the server.
                return this.GetPropertyString(_metaModel.metaClass, _metaModel._stringDescriptionProperMeta);
            }
        }

        /// <summary>
        /// Define the class of the objects stored in the dictionary.
        /// </summary>
        /// <remarks>
        /// Any objects stored in the dictionary must be instances of this class.
        /// </remarks>
        /// <param name="className">The name of the class.</param>
        public void SetMembership(string className)
        {
            // Whitespace-only names are rejected as well as null and empty ones.
            if (string.IsNullOrWhiteSpace(className))
            {
                throw new ArgumentNullException("className");
            }

            var rsClass = Schema.CurrentSchema().GetClass(className);
            if (rsClass == null)
            {
                throw new JoobClassNotFoundException(className);
            }

            this.SetMembership(rsClass);
        }

        /// <summary>
        /// Define the class of the objects stored in the dictionary.
        /// </summary>
        /// <remarks>
        /// Any objects stored in the dictionary must be instances of this class.
        /// </remarks>
        /// <param name="membershipClass">One of the possible classes.</param>
        public void SetMembership(MetaSchema.Class membershipClass)
        {
            if (membershipClass == null)
            {
                throw new ArgumentNullException("membershipClass");
            }

            // The class mapped from TValue must be an ancestor of the requested class, so every
            // member stays assignable to TValue.
            var memberClass = membershipClass.GetClassFromType(typeof(TValue));
            if (!membershipClass.InheritsFrom(memberClass))
            {
                throw new ArgumentException("SetMembership() type must inherit from <TValue>");
            }

            // The cached key layout belongs to the old membership class, so it is dropped before
            // the server is told about the new one.
            this.ClearKeyDefinition();
            using (JadeParam param = new JadeParamJadeObject(membershipClass))
            {
                this.SendMsg(_metaModel.setMembershipMeta, null, param);
            }
        }

        /// <summary>
        /// Adds a new Key. All Members stored within a Dictionary must have identical Key definitions.
        /// </summary>
        /// <remarks>
        /// Allows the user to specify some of the External Key Definitions that apply to Dictionary Members that satisfy some
        /// condition and Key attributes. When a Dictionary Member satisfies the condition and attributes, the External Key
        /// associates with the Dictionary Member and the value of the specified Base Property of the Member becomes the <i>n</i>th attribute
        /// of the Key, where <i>n</i> is the ordinal position in which this message is sent in relation to the other messages <c>AddExternalKey</c> and <c>AddMemberKey</c>.
        /// <para/> If 'sortOrder' is specified then ordering within the dictionary is achieved by ascending or descending
        /// ordering of sort order not by the ordinal position
        /// <para/>Further to the above properties, there is an additional attribute associated with a Key. This attribute is
        /// defined by the <paramref name="duplicatesAllowed"/> of the <c>EndKeys</c> method. If <paramref name="duplicatesAllowed"/> is set to '<c>false</c>' when the <c>EndKeys</c> method is invoked,
        /// no two Dictionary Members can exist that have the same Key value.
        /// </remarks>
        /// <param name="keyType">Class type or primitive .NET type associated with a Key</param>
        /// <param name="keyLength">Maximum length for ExternalKeys of type 'string', use 0 for non 'string' types</param>
        /// <param name="descending">Flag to indicate whether the key values are sorted in descending order of precedence</param>
        /// <param name="caseInsensitive">Flag to indicate whether any comparison of this component of the key is caseinsensitive</param>
        /// <param name="sortOrder">Index that is used to determine the order of precedence for the sort values being considered. 
        /// Valid values, -1 not defined, 0 indicates the first term in the overall sort key. Indices are continuous (no gaps) null or missing is deamed equivalent to the lowest sort value.
        /// An empty string is considered to be a missing item and lower than any other value</param>
        [SecuritySafeCritical]
        public void AddExternalKey(Type keyType, int keyLength, bool descending, bool caseInsensitive, int sortOrder = 0)
        {
            if (keyType == null)
            {
                throw new ArgumentNullException("keyType");
            }

            // -1 means no sort order; anything lower is rejected here, before a message goes to
            // the server.
            if (sortOrder < -1)
            {
                throw new ArgumentOutOfRangeException("sortOrder");
            }

            DskObjectId keyBaseType;
            // Persistent-object key types are identified by their class object id; any other type
            // must map to a root-schema primitive type.
            if (typeof(IJoobObject).IsAssignableFrom(keyType))
            {
                var memberTypeDesc = Context.ProcessAgent.GetJoobClassInstance(keyType);
                keyBaseType = memberTypeDesc.ObjectId;
            }
            else
            {
                var rootSchemaDesc = Context.NodeAgent.GetRootSchemaDesc();
                keyBaseType = (DskObjectId)rootSchemaDesc.GetPrimOidForType(RootSchemaDesc.GetNativePrimitiveTypeFromType(keyType));
            }

            using (JadeParam param1 = new JadeParamObjectId(keyBaseType),
                      param2 = new JadeParamInteger(keyLength),
                      param3 = new JadeParamBoolean(descending),
                      param4 = new JadeParamBoolean(caseInsensitive),
                      param5 = new JadeParamInteger(sortOrder))
            {
                this.SendMsg(_metaModel.addExternalKeyWithSortOrderMeta, null, param1, param2, param3, param4, param5);
            }
        }

        /// <summary>
        /// Adds a new Key. All Members stored within a Dictionary must have identical Key definitions.
        /// </summary>
        /// <remarks>
        /// Allows the user to specify some of the Member Key Definitions that apply to Dictionary Members that satisfy some
        /// condition and Key attributes. When a Dictionary Member satisfies the condition and attributes, the Member Key
        /// associates with the Dictionary Member and the value of the specified Base Property of the Member becomes the <i>n</i>th attribute
        /// of the Key, where <i>n</i> is the ordinal position in which this message is sent in relation to the other messages <c>AddMemberKey</c> and <c>AddExternalKey</c>.
        /// <para/> If 'sortOrder' is specified then ordering within the dictionary is achieved by ascending or descending
        /// ordering of sort order not by the ordinal position
        /// <para/>Further to the above properties, there is an additional attribute associated with a Key. This attribute is
        /// defined by the <c>duplicatesAllowed</c> of the EndKeys method. If <c>duplicatesAllowed</c> is set to '<c>false</c>' when the EndKeys method is invoked,
        /// no two Dictionary Members can exist that have the same Key value.
        /// </remarks>
        /// <param name="propertyName">Property name associated with a Key</param>
        /// <param name="descending">Flag to indicate whether the key values are sorted in descending order of precedence</param>
        /// <param name="caseInsensitive">Flag to indicate whether any comparison of this component of the key is caseinsensitive</param>
        /// <param name="sortOrder">Index that is used to determine the order of precedence for the sort values being considered. 
        /// Valid values, -1 not defined, 0 indicates the first term in the overall sort key. Indices are continuous (no gaps) null or missing is deamed equivalent to the lowest sort value.
        /// An empty string is considered to be a missing item and lower than any other value</param>
        public void AddMemberKey(string propertyName, bool descending, bool caseInsensitive, int sortOrder = 0)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (sortOrder < -1)
            {
                throw new ArgumentOutOfRangeException("sortOrder");
            }

            // Property names are sent with a lowered first letter in every segment, so names
            // written as .NET properties match the server's feature names.
            propertyName = MakeCamelCase(propertyName);

            using (JadeParam param1 = new JadeParamString(propertyName),
                      param2 = new JadeParamBoolean(descending),
                      param3 = new JadeParamBoolean(caseInsensitive),
                      param4 = new JadeParamInteger(sortOrder))
            {
                this.SendMsg(_metaModel.addMemberKeyWithSortOrderMeta, null, param1, param2, param3, param4);
            }
        }

        /// <summary>
        /// Enforces the end of the key definition
        /// </summary>
        /// <param name="duplicatesAllowed">Flag to indicate whether the key is allowed duplicates</param>
        public void EndKeys(bool duplicatesAllowed)
        {
            // Ending a key definition changes the layout the server reports, so the cached
            // decoding is dropped and the next GetKeyDefinitions call decodes it again.
            this.ClearKeyDefinition();
            using (JadeParam param1 = new JadeParamBoolean(duplicatesAllowed))
            {
                this.SendMsg(_metaModel.endKeysMeta, null, param1);
            }
        }

        /// <summary>
        /// Clears existing Key definition
        /// </summary>
        public void ClearKeys()
        {
            this.SendMsg(_metaModel.clearKeysMeta, null, null);
        }

        /// <summary>Determine if the key definitions are valid</summary>
        /// <returns>True if valid, otherwise false</returns>
        public bool IsValid()
        {
            using (JadeParam outParam = new JadeParamBoolean(Usage.Out))
            {
                // The server writes the result into the out parameter, so it is read before the
                // parameter is disposed.
                this.SendMsg(_metaModel.isValidMeta, outParam, null);
                return ((JadeParamBoolean)outParam).Value;
            }
        }

        /// <summary>Add element to this dynamic dictionary</summary>
        /// <param name="key">Key for identifying the value before it is added to this dynamic dictionary</param>
        /// <param name="item">Value to be added to this dynamic dictionary</param>
        public void Add(DynamicDictionaryKey<TValue> key, TValue item)
        {
            // Chain to indexer
            this[key] = item;
        }

        /// <summary>Attempt to remove element from this dynamic dictionary, deferring check on transaction commit</summary>
        /// <param name="key">Key for identifying the value before it is removed from this dynamic dictionary</param>
        /// <returns>Removed value if key exists in this dynamic dictionary, otherwise <see langword="default" /> if key does not exist</returns>
        [SecuritySafeCritical]
        public TValue TryRemoveDeferred(DynamicDictionaryKey<TValue> key)
        {
            // The method descriptor is looked up on each call and the removal goes through the
            // process agent, not SendMsg.
            var tryRemoveKeyDesc = _metaModel.metaClass.GetMethodDesc(
                                                                Context.ProcessAgent,
                                                                _metaModel.tryRemoveKeyDeferred);
            return Context.ProcessAgent.TryRemoveKey<TValue>(tryRemoveKeyDesc, this.DiskObjectId, key);
        }

        internal string GetCollectionDescText()
        {
            using (JadeParamString keyDesc = new JadeParamString(Usage.Out))
            {
                // The description comes back in the out parameter and must be read inside the
                // using block.
                this.SendMsg(_metaModel.getCollectionDescTextMeta, keyDesc, null);
                return keyDesc.Value;
            }
        }

        /// <summary>Return an enumerator that iterates through the key definitions before ToXXX invocations</summary>
        /// <returns>Enumerator that iterates through the Key definitions</returns>
        internal IEnumerable<DynamicDictionaryKey<TValue>.KeyDefinition> GetKeyDefinitions(DynamicDictionaryKey<TValue> dynamicDictionaryKey, out MetaSchema.Class membershipClass, out bool keyDuplicatesAllowed)
        {
            if (!this._keyDefinitionsDecoded)
            {
                // Double-checked lock: the unlocked test skips locking once the cache is filled,
                // and the second test inside the lock stops two threads from decoding and
                // appending the same definitions twice.
                lock (this._locker)
                {
                    if (!this._keyDefinitionsDecoded)
                    {
                        // The decoded layout is cached until ClearKeyDefinition resets the
                        // decoded flag, so only the first call after SetMembership or
                        // EndKeys asks the server for the description.
                        var keyDescription = this.StringDescriptionProper;
                        // Empty entries are dropped, so a trailing or doubled ';' does not yield
                        // an empty token.
                        var semicolonTokens = keyDescription.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // A description whose first token starts with "V1#" uses the numbered V1
                        // layout; anything else is read as the older layout, where the first token
                        // is an object id.
                        try
                        {
                            if (semicolonTokens[0].StartsWith("V1#"))
                            {
                                this.DecodeKeyDescriptionV1(semicolonTokens, keyDescription);
                            }
                            else
                            {
                                this.DecodeKeyDescriptionV0(semicolonTokens, keyDescription);
                            }
                        }
                        catch
                        {
                            this.ClearKeyDefinition();
                            throw;
                        }

                        this._keyDefinitionsDecoded = true;
                    }
                }
            }

            // The out values and the returned list are the cached fields themselves, so a later
            // ClearKeyDefinition empties the list the caller holds.
            membershipClass = _membershipClass;
            keyDuplicatesAllowed = _keyDuplicatesAllowed;
            return _keyDefinitions;
        }

        public override Type MemberType
        {
            // Elements are always reported as TValue, whatever membership class is set.
            get { return typeof(TValue); }
        }

        public override Type KeyType
        {
            get { return typeof(DynamicDictionaryKey<TValue>); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Type IQueryable.ElementType
        {
            get { return this.MemberType; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Expression IQueryable.Expression
        {
            get { return this._expression; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IQueryProvider IQueryable.Provider
        {
            get { return _provider; }
        }

        internal static string MakeCamelCase(string value)
        {
            // Null, empty and whitespace-only values are returned unchanged.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // Each '.'-separated segment has only its first letter lowered; "Customer.Address"
            // becomes "customer.address" and "ID" becomes "iD".
            var arrayVal = value.Split('.');
            if (arrayVal.Length == 1)
            {
                if (char.IsUpper(value[0]))
                {
                    value = char.ToLowerInvariant(value[0]) + value.Substring(1);
                }
            }
            else
            {
                for (int i = 0; i < arrayVal.Length; i++)
                {
                    if (char.IsUpper(arrayVal[i][0]))
                    {
                        arrayVal[i] = char.ToLowerInvariant(arrayVal[i][0]) + arrayVal[i].Substring(1);
                    }

                    value = i == 0 ? arrayVal[0] : value + "." + arrayVal[i];
                }
            }

            return value;
        }

        private void ClearKeyDefinition()
        {
            // Takes the same lock as GetKeyDefinitions, so a reset cannot interleave with a decode
            // in progress.
            lock (this._locker)
            {
                this._keyDefinitionsDecoded = false;
                this._membershipClass = null;
                this._keyDuplicatesAllowed = false;
                this._keyDefinitions.Clear();
            }
        }

        /// <summary>Decodes key information sent to server by OID invocation</summary>
        /// <param name="tokens1">Primary tokenised list</param>
        /// <param name="encodedKeyDescription">Key as sent by OID invocation</param>
        [SecuritySafeCritical]
        private void DecodeKeyDescriptionV0(IList<string> tokens1, string encodedKeyDescription)
        {
            ObjectId primValueOid;
            // In the V0 layout the first token is the object id of the membership class.
            if (!ObjectId.TryParse(tokens1[0], out primValueOid))
            {
                throw new ArgumentException(string.Format(Resources.Joob_DynaDictV0_DecodeKeyDescription, tokens1[0]));
            }

            _membershipClass = JoobContext.CurrentContext.FindInstance<MetaSchema.Class>(primValueOid);
            if (_membershipClass == null)
            {
                throw new JoobClassNotFoundException(string.Format(Resources.Joob_DynaDictV0_Unable_to_find_instance_of_class, primValueOid));
            }

            var memberKeys = true;
            // The second token marks external keys with "E"; any other value, including "M", means
            // member keys.
            switch (tokens1[1])
            {
                case "E":
                    memberKeys = false;
                    break;

                case "M":
                default:
                    break;
            }

            string[] tokens2;
            for (int i = 2; i < tokens1.Count; i++)
            {
                tokens2 = tokens1[i].Split(',');
                // A token with no commas ends decoding, so tokens after it are ignored.
                if (tokens2.Length == 1)
                {
                    return;
                }

                if (memberKeys)
                {
                    // Tokens not starting with '+' are skipped without an error.
                    if (tokens2[0][0] == '+')
                    {
                        var propertyName = tokens2[0].Substring(1);
                        // V0 member keys are "+name,descending,caseInsensitive"; any flag text
                        // other than "0" counts as set.
                        var descending = tokens2[1] != "0";
                        var caseInsensitive = tokens2[2] != "0";
                        var keyLength = 0;
                        var precision = 0;
                        var scaleFactor = 0;
                        PrimAttribute primAttribute;

                        var property = _membershipClass.AllProperties().FirstOrDefault(p => p.Name == propertyName);
                        if (property == null)
                        {
                            throw new JoobMissingMemberException(string.Format(Resources.Joob_DynaDictV0_Expected_property_not_found, _membershipClass.Name, propertyName));
                        }

                        var keyTypeName = property.GetDotNetType();
                        primAttribute = property as PrimAttribute;
                        // Length, precision and scale are taken from the schema only for primitive
                        // attributes; other property types keep 0.
                        if (primAttribute != null)
                        {
                            keyLength = primAttribute.Length;
                            precision = primAttribute.Precision;
                            scaleFactor = primAttribute.ScaleFactor;
                        }

                        _keyDefinitions.Add(new DynamicDictionaryKey<TValue>.KeyDefinition(propertyName, keyTypeName, descending, caseInsensitive, keyLength, precision, scaleFactor, 0));
                    }
                }
                else
                {
                    if (tokens2[0][0] == '+')
                    {
                        // V0 external keys are "+oid,length,descending,caseInsensitive", where the
                        // oid names the key's primitive type.
                        if (!ObjectId.TryParse(tokens2[0].Substring(1), out primValueOid))
                        {
                            throw new ArgumentException(string.Format(Resources.Joob_DynaDictV0_Unable_to_decode_object_id, tokens2[0].Substring(1)));
                        }

                        var primType = JoobContext.CurrentContext.FindInstance<MetaSchema.PrimType>(primValueOid);
                        _keyDefinitions.Add(new DynamicDictionaryKey<TValue>.KeyDefinition(
                                            string.Empty,   // For external keys, there is no member property
                                            primType.GetDotNetType(),
                                            tokens2[2] != "0",
                                            tokens2[3] != "0",
                                            Convert.ToInt32(tokens2[1]),
                                            0,
                                            0,
                                            0));
                    }
                }
            }
        }

        /// <summary>
        /// Function that decodes a dynamic dictionary encoded key description that includes
        /// features and kinds and is prefixed with:
        /// V1#nn;Kind;+{member key}; ... ;+{member key}; [ * Duplicate|*NoDuplicate; ] OR
        /// V1#nn;Kind;+{member key}; ... ;+{member key}; +{external key} [ ; * Duplicate|*NoDuplicate; ] OR
        /// 
        /// Where a member key is encoded as <br/>
        ///     &lt; + {property_name}, descending, caseInsensitive, sortOrder,precision, scaleFactor &gt; AND <br/>
        /// and a external key is <br/>
        ///     &lt; + {class_number}, length, descending, caseInsensitive&gt; AND <br/>
        /// and a primitive external key is<br/>
        ///     &lt; + {prim_number}, [undefined], descending, caseInsensitive&gt;<br/>
        /// </summary>
        /// <param name="semicolonTokens">The encoded key description tokenized by splitting the string by semicolons ';'</param>
        /// <param name="encodedKeyDescription">The original encoded key info in string format</param>
        [SecuritySafeCritical]
        private void DecodeKeyDescriptionV1(IList<string> semicolonTokens, string encodedKeyDescription)
        {
            int classNo;
            // The class number follows the three-character "V1#" prefix; for "V1#12" the text "12"
            // parses to class number 12.
            if (!int.TryParse(semicolonTokens[0].Substring(3), out classNo))
            {
                throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_string_for_membership_class,
                                                                                 semicolonTokens[0], encodedKeyDescription));
            }

            var rootSchema = MetaSchema.Schema.Rootschema();
            _membershipClass = rootSchema.GetClassByNumber(classNo);
            // The number check rejects a lookup that returns a class other than the one asked for.
            if (_membershipClass == null || _membershipClass.Number != classNo)
            {
                throw new JoobClassNotFoundException(string.Format(Resources.Joob_DynaDictV1_Unable_to_find_instance_of_class, 
                                                                   classNo, encodedKeyDescription));
            }

            bool memberKeys;
            // Only "M" (member keys) and "E" (external keys) are accepted here, whereas the V0
            // decoder treats any marker other than "E" as member keys.
            if (semicolonTokens[1] == "M")
            {
                memberKeys = true;
            }
            else if (semicolonTokens[1] == "E")
            {
                memberKeys = false;
            }
            else
            {
                throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_string_not_MemberKey_or_ExternalKey, 
                                                                                 _membershipClass.Name, semicolonTokens[1], encodedKeyDescription));
            }

            // Tokens from index 2 on are either '+' key entries or one final '*' entry that holds
            // the duplicates flag.
            for (int i = 2; i < semicolonTokens.Count; i++)
            {
                var commaTokens = semicolonTokens[i].Split(',');
                if (commaTokens[0][0] == '+') 
                {
                    int index = 0;
                    // For external keys no member path is kept and the key definition gets an
                    // empty name.
                    var nameOrClassNos = memberKeys ? commaTokens[index].Substring(1) : string.Empty;
                    // The second comma token holds a kind letter followed by the key number; "P7"
                    // gives kind 'P' and key number 7.
                    var charOfKindSymbol = commaTokens[++index][0];

                    int keyNumber;
                    if (!int.TryParse(commaTokens[index].Substring(1), out keyNumber))
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_key_number,
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    int keyLength;
                    // After the kind token come, in fixed order: length, descending,
                    // caseInsensitive, sortOrder, precision and scaleFactor; each pre-increment of
                    // index moves to the next one, so reordering these reads shifts every field.
                    if (!int.TryParse(commaTokens[++index], out keyLength) || keyLength < -1)
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_length,
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    int descending;
                    // The descending and caseInsensitive flags must be exactly 0 or 1.
                    if (!int.TryParse(commaTokens[++index], out descending) || (descending != 0 && descending != 1))
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_descending, 
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    int caseInsensitive;
                    if (!int.TryParse(commaTokens[++index], out caseInsensitive) || (caseInsensitive != 0 && caseInsensitive != 1))
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_case_insensitive, 
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    int sortOrder;
                    // As with the public Add methods, -1 is the lowest sort order accepted.
                    if (!int.TryParse(commaTokens[++index], out sortOrder) || sortOrder < -1)
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_sort_order, 
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    int precision;
                    if (!int.TryParse(commaTokens[++index], out precision) || precision < 0)
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_precision, 
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    int scaleFactor;
                    if (!int.TryParse(commaTokens[++index], out scaleFactor) || scaleFactor < 0)
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_scale_factor, 
                                                                                         _membershipClass.Name, commaTokens[index], encodedKeyDescription));
                    }

                    Type keyTypeName;
                    MetaSchema.Class cl;
                    switch (charOfKindSymbol)
                    {
                        case 'C':
                            if (memberKeys)
                            {
                                MetaSchema.Property property = null;
                                cl = _membershipClass;
                                // A member key path is a '-'-separated chain of hops, each "x.y"
                                // naming a schema and a feature number; every hop moves into the
                                // class type of the property found, and a hop that finds no
                                // property or reaches a non-class type leaves cl null and ends the
                                // walk.
                                var classNoTokens = nameOrClassNos.Split('-');
                                for (int j = 0; cl != null && j < classNoTokens.Length; j++)
                                {
                                    int schemaId, featureNumber;
                                    var classAndPropertyNo = classNoTokens[j].Split('.');

                                    // The parts are plain numbers, parsed as in 'P' paths below.
                                    if (!int.TryParse(classAndPropertyNo[0], out schemaId))
                                    {
                                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_classNumber, 
                                            _membershipClass.Name, classAndPropertyNo[0], encodedKeyDescription));
                                    }

                                    if (!int.TryParse(classAndPropertyNo[1], out featureNumber))
                                    {
                                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_featureNumber, 
                                            _membershipClass.Name, classAndPropertyNo[1], encodedKeyDescription));
                                    }

                                    property = cl.AllProperties().FirstOrDefault(prop => prop.SchemaType.Number == schemaId && prop.Number == featureNumber);
                                    cl = property == null ? null : property.Type as MetaSchema.Class;
                                }
                            }
                            else
                            {
                                // For a class-typed external key the key number is itself the
                                // class number in the root schema.
                                cl = rootSchema.GetClassByNumber(keyNumber);
                            }

                            // Reached with null when a member path broke off partway or the
                            // external class number is unknown.
                            if (cl == null)
                            {
                                throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_unknown_class, 
                                                                                                 _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                            }

                            keyTypeName = cl.GetDotNetType();
                            break;

                        case 'P':
                            if (memberKeys)
                            {
                                MetaSchema.Property property = null;
                                cl = _membershipClass;

                                var classNoTokens = nameOrClassNos.Split('-');
                                for (int j = 0; cl != null && j < classNoTokens.Length; j++)
                                {
                                    int schemaId, featureNumber;
                                    var classAndPropertyNo = classNoTokens[j].Split('.');
                                    if (!int.TryParse(classAndPropertyNo[0], out schemaId))
                                    {
                                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_classNumber, 
                                            _membershipClass.Name, classAndPropertyNo[0], encodedKeyDescription));
                                    }

                                    if (!int.TryParse(classAndPropertyNo[1], out featureNumber))
                                    {
                                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_featureNumber, 
                                            _membershipClass.Name, classAndPropertyNo[1], encodedKeyDescription));
                                    }

                                    property = cl.AllProperties().FirstOrDefault(prop => prop.SchemaType.Number == schemaId && prop.Number == featureNumber);
                                    cl = property == null ? null : property.Type as MetaSchema.Class;
                                }

                                if (property == null)
                                {
                                    throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_unknown_property, 
                                                                                                     _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                                }

                                var prim = property as MetaSchema.PrimAttribute;
                                // The last property of a primitive member path must be a primitive
                                // attribute whose type number equals the encoded key number.
                                if (prim == null || prim.Type.Number != keyNumber)
                                {
                                    throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_format_mismatch, 
                                                                                                     _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                                }

                                keyTypeName = prim.GetDotNetType();

                                // For string keys the encoded length is one less than the
                                // attribute length; a string attribute of length 31 must be
                                // encoded as 30, while other types must match exactly.
                                if (keyLength != (keyTypeName == typeof(string) ? prim.Length - 1 : prim.Length))
                                {
                                    throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_length_mismatch, 
                                                                                                     _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                                }

                                if (precision != prim.Precision)
                                {
                                    throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_precision_mismatch, 
                                                                                                     _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                                }

                                if (scaleFactor != prim.ScaleFactor)
                                {
                                    throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_scale_factor_mismatch, 
                                                                                                     _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                                }
                            }
                            else
                            {
                                // For primitive external keys the key number is read as a
                                // primitive format number through a ushort cast.
                                keyTypeName = RootSchemaDesc.GetTypeFromNativePrimitiveType(
                                                    RootSchemaDesc.GetNativePrimitiveTypeFromPrimitiveTypeNumber(
                                                            (PFormat)(ushort)keyNumber));
                            }

                            break;

                        case 'I':
                            // Keys typed by interfaces are rejected.
                            throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_interfaces_not_supported, 
                                                                                             _membershipClass.Name, nameOrClassNos, encodedKeyDescription));

                        default:
                            throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_for_external_key, 
                                                                                             _membershipClass.Name, nameOrClassNos, encodedKeyDescription));
                    }

                    // The last argument is the key number narrowed to a byte; V0 definitions pass
                    // 0 there.
                    _keyDefinitions.Add(new DynamicDictionaryKey<TValue>.KeyDefinition(nameOrClassNos, keyTypeName, descending != 0, caseInsensitive != 0, 
                                                                                       keyLength, precision, scaleFactor, (byte) keyNumber));
                }
                else if (commaTokens[0][0] == '*') // after all the keys
                {
                    // The duplicates token is accepted only as the final token; one found earlier
                    // is an error.
                    if (i != semicolonTokens.Count - 1)
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_string_unexpected_token, 
                                                                                         _membershipClass.Name, commaTokens[0], encodedKeyDescription));
                    }

                    int duplicatesAllowed;
                    // The text after '*' must be 0 or 1; "*1" allows duplicate keys.
                    if (!int.TryParse(commaTokens[0].Substring(1), out duplicatesAllowed) || (duplicatesAllowed != 0 && duplicatesAllowed != 1))
                    {
                        throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_duplicates_allowed, 
                                                                                         _membershipClass.Name, commaTokens[0], encodedKeyDescription));
                    }

                    _keyDuplicatesAllowed = (duplicatesAllowed != 0);
                }
                else
                {
                    throw new JoobDynamicDictionaryIncompleteException(string.Format(Resources.Joob_DynaDictV1_Bad_format_string_unexpected_token, 
                                                                                     _membershipClass.Name, commaTokens[0], encodedKeyDescription));
                }
            }
        }
    }
}
