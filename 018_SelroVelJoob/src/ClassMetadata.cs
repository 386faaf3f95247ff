using System;
using System.Security;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;


namespace SelroVel.Joob
{
    /// <summary>
    /// Immutable, thread-safe handle for reuse, giving object access to a Jade class
    /// </summary>
    /// <remarks>Immutable, Thread-safe handle for reuse for accessing a Jade class
    /// </remarks>
    /// <threadsafety static="false" instance="true"/>
    public sealed class ClassMetadata
    {
        readonly ClassDesc _classDesc;
        readonly JomNodeAgent _nodeAgent;


        /// <summary>
        ///  Gets the Jade class number.
        /// </summary>
        /// <remarks>
        /// This read only property gets the Jade number for the represented class.
        /// </remarks>
        public UInt32 ClassNumber {
            [SecuritySafeCritical]
            get {
                return _classDesc.ClassNumber;
            }
        }


        #region internal context sensitive property

        internal DskObjectId ObjectId
        {
            [SecurityCritical]
            get { return _classDesc.ObjectId; }
        }

        #endregion

        #region static constructors

        /// <summary>
        /// Setup a class representation with the specified Type.  
        /// </summary>
        /// <param name="type">The class type.</param>
        /// <param name="jomClassName">Can be null/empty string), schema qualifier can exist if   multiple schemas are involved, do not include a schema qualifier if Schema hierarchy name       
        ///  possesses a value.</param>
        /// <param name="jomSchemaHierarchyName">Can be null/empty string), specify Schema hierarchy name(s) if multiple schema sharing the same name exist in the configured schema hierarchy.</param>    
        [Obsolete("By not specifying a Joob connection, this method will target the default [sessionless] Joob connection; preferably specify a Joob connection")]
        [SecuritySafeCritical]
        public ClassMetadata(Type type, string jomClassName, string jomSchemaHierarchyName)
        {
            // Always binds to the current context's process agent. Both the node agent and the
            // class lookup come from that same agent.
            JoobContext ctx = JoobContext.CurrentContext;
            _nodeAgent = ctx.ProcessAgent.NodeAgent;
            _classDesc = ClassDesc.FindClassDesc(type, jomClassName, jomSchemaHierarchyName, ctx.ProcessAgent);
        }

        /// <summary>
        /// Setup a member class representation with the specified type name and the schema boolean.  
        /// </summary>
        /// <param name="type">The class type.</param>
        /// <param name="jomClassName">Can be null/empty string), schema qualifier can exist if   multiple schemas are involved, do not include a schema qualifier if schemaName possesses a value.</param>       
        /// <param name="jomSchemaName">Can be null/empty string), specify schema name if multiple schema sharing the same name exist.</param>
        /// <param name="allowDuplicates">Differentiates between class names when the intervening schemas don't 
        /// share a common path to the root.</param>
        [Obsolete("By not specifying a Joob connection, this method will target the default [sessionless] Joob connection; preferably specify a Joob connection")]
        [SecuritySafeCritical]
        public ClassMetadata(Type type, string jomClassName, string jomSchemaName,
            DuplicationOption allowDuplicates)
        {
            JoobContext ctx = JoobContext.CurrentContext;
            _nodeAgent = ctx.ProcessAgent.NodeAgent;
            _classDesc = ClassDesc.FindClassDesc(type, jomClassName, jomSchemaName, allowDuplicates == DuplicationOption.Allowed, ctx.ProcessAgent);
        }

        /// <summary>
        /// Setup a class representation with the specified Type.  
        /// </summary>
        /// <param name="connection">The connection used to lookup the metadata.</param> 
        /// <param name="type">The class type.</param>
        /// <param name="jomClassName">Can be null/empty string), schema qualifier can exist if   multiple schemas are involved, do not include a schema qualifier if Schema hierarchy name       
        ///  possesses a value.</param>
        /// <param name="jomSchemaHierarchyName">Can be null/empty string), specify Schema hierarchy name(s) if multiple schema sharing the same name exist in the configured schema hierarchy.</param>    
        [SecuritySafeCritical]
        public ClassMetadata(IJoobConnection connection, Type type, string jomClassName, string jomSchemaHierarchyName)
        {
            // If the connection has no context of its own, this falls back to the current context.
            // In that case the metadata is looked up through the current context's agent rather
            // than through the given connection.
            JoobContext ctx = JoobContext.ContextForConnection(connection) ?? JoobContext.CurrentContext;
            // The node agent is captured once here. All later CheckMemberKey and CheckExternalKey
            // calls register keys through this agent, whatever connection is active when they are
            // called.
            _nodeAgent = ctx.ProcessAgent.NodeAgent;
            _classDesc = ClassDesc.FindClassDesc(type, jomClassName, jomSchemaHierarchyName, ctx.ProcessAgent);
        }

        /// <summary>
        /// Setup a member class representation with the specified type name and the schema boolean.  
        /// </summary>
        /// <param name="connection">The connection used to lookup the metadata.</param> 
        /// <param name="type">The class type.</param>
        /// <param name="jomClassName">Can be null/empty string), schema qualifier can exist if   multiple schemas are involved, do not include a schema qualifier if schemaName possesses a value.</param>       
        /// <param name="jomSchemaName">Can be null/empty string), specify schema name if multiple schema sharing the same name exist.</param>
        /// <param name="allowDuplicates">Differentiates between class names when the intervening schemas don't 
        /// share a common path to the root.</param>
        [SecuritySafeCritical]
        public ClassMetadata(IJoobConnection connection, Type type, string jomClassName, string jomSchemaName,
            DuplicationOption allowDuplicates)
        {
            // Uses the same fallback as the other connection overload. When allowDuplicates is
            // Allowed, it is passed on as true.
            JoobContext ctx = JoobContext.ContextForConnection(connection) ?? JoobContext.CurrentContext;
            _nodeAgent = ctx.ProcessAgent.NodeAgent;
            _classDesc = ClassDesc.FindClassDesc(type, jomClassName, jomSchemaName, allowDuplicates == DuplicationOption.Allowed, ctx.ProcessAgent);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Adds a property to the class desc if it does not already exist.
        /// </summary>
        /// <param name="jomPropertyName">The Jade name of the property.</param>
        /// <param name="propertyType">The Joob type that corresponds to the property type.</param>
        /// <param name="precision">The Jade precision of the property.</param>
        /// <param name="scale">The Jade scale of the property.</param>
        /// <returns>Metadata associated with added/existing property.</returns>
        [SecuritySafeCritical]
        public PropertyMetadata CheckProperty(string jomPropertyName, System.Type propertyType, ushort precision, ushort scale)
        {
            // CheckProperty on the descriptor may return an existing property, so the name and
            // settings in the result come from the returned descriptor, not necessarily from the
            // arguments.
            PropertyDesc propertyDesc = _classDesc.CheckProperty(new PropertyDesc(_classDesc, jomPropertyName, propertyType) { Precision = precision, Scale = scale });
            return new PropertyMetadata(_classDesc, propertyDesc.PropertyName, propertyDesc);
        }


        /// <summary>
        /// Adds a property to the class desc if it does not already exist.
        /// </summary>
        /// <param name="jomPropertyName">The Jade name of the property.</param>
        /// <param name="propertyType">The Joob type that corresponds to the property type.</param>
        /// <param name="length">The Jade length of the property.</param>
        /// <returns>Metadata associated with added/existing property.</returns>
        [SecuritySafeCritical]
        public PropertyMetadata CheckProperty(string jomPropertyName, System.Type propertyType, uint length)
        {
            PropertyDesc propertyDesc = _classDesc.CheckProperty(new PropertyDesc(_classDesc, jomPropertyName, propertyType) { Length = length });
            return new PropertyMetadata(_classDesc, propertyDesc.PropertyName, propertyDesc);
        }

        /// <summary>
        /// Adds a property to the class desc if it does not already exist.
        /// </summary>
        /// <param name="jomPropertyName">The Jade name of the property.</param>
        /// <param name="propertyType">The Joob type that corresponds to the property type.</param>
        /// <returns>Metadata associated with added/existing property.</returns>
        [SecuritySafeCritical]
        public PropertyMetadata CheckProperty(string jomPropertyName, System.Type propertyType)
        {
            PropertyDesc propertyDesc = _classDesc.CheckProperty(new PropertyDesc(_classDesc, jomPropertyName, propertyType));
            return new PropertyMetadata(_classDesc, propertyDesc.PropertyName, propertyDesc);
        }

        
        #endregion

        /// <summary>
        /// Adds a method to the class if it does not already exist.
        /// </summary>
        /// <param name="classMetadata">The Metadata associated with the class this method is candidate for adding.</param>
        /// <param name="jomMethodName">The Jade method name.</param>
        /// <returns>Method Metadata associated with added/existing method.</returns>
        [SecuritySafeCritical]
        public MethodMetadata CheckMethod(ClassMetadata classMetadata, string jomMethodName)
        {
            // The returned metadata refers to the classMetadata argument, which is not necessarily
            // this instance, paired with this instance's descriptor.
            MethodDesc methodDesc = _classDesc.CheckMethod(jomMethodName);
            return new MethodMetadata(classMetadata, _classDesc, methodDesc.MethodName);
        }


        #region internal public methods

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType
            , CaseSensitivityOption caseInsensitive, KeyOrderOption descending)
        {
            // Overloads that take no sort order pass a locale id of 0, meaning no culture sort. An
            // empty key path is passed for member keys that do not use a struct path.
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, 0);
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, String.Empty, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, CaseSensitivityOption caseInsensitive, KeyOrderOption descending, string sortOrder)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, String.Empty, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <param name="keyPath">This option specifies the path to the actual key property of the struct property.
        /// If this path includes the owner class of the struct property or of an intervening struct property 
        /// then use the relative path. If the path includes a collection of struct objects the prefix it with 
        /// an asterisk (*) character to indicate an indexed array or a caret (^) character to indicate a keyed array.
        /// </param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending, string sortOrder, string keyPath) 
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, keyPath, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, uint length
            , CaseSensitivityOption caseInsensitive, KeyOrderOption descending)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, 0);
            // Length, precision and scale are set on the new KeyDesc before it is passed to
            // CheckMemberKey or CheckExternalKey, so the check sees the complete key definition.
            keyDesc.Length = length;
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, String.Empty, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, uint length
            , CaseSensitivityOption caseInsensitive, KeyOrderOption descending, string sortOrder)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            keyDesc.Length = length;
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, String.Empty, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <param name="keyPath">This option specifies the path to the actual key property of the struct property.
        /// If this path includes the owner class of the struct property or of an intervening struct property 
        /// then use the relative path. If the path includes a collection of struct objects the prefix it with 
        /// an asterisk (*) character to indicate an indexed array or a caret (^) character to indicate a keyed array.
        /// </param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, uint length, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending, string sortOrder, string keyPath)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            keyDesc.Length = length;
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, keyPath, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scale">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, ushort precision, ushort scale,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, 0);
            keyDesc.Precision = precision;
            keyDesc.Scale = scale;
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, String.Empty, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scale">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, ushort precision, ushort scale,
           CaseSensitivityOption caseInsensitive, KeyOrderOption descending, string sortOrder)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            keyDesc.Precision = precision;
            keyDesc.Scale = scale;
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, String.Empty, _nodeAgent));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scale">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <param name="keyPath">This option specifies the path to the actual key property of the struct property.
        /// If this path includes the owner class of the struct property or of an intervening struct property 
        /// then use the relative path. If the path includes a collection of struct objects the prefix it with 
        /// an asterisk (*) character to indicate an indexed array or a caret (^) character to indicate a keyed array.
        /// </param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, ushort precision, ushort scale, 
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, string sortOrder, string keyPath)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            keyDesc.Precision = precision;
            keyDesc.Scale = scale;
            return new KeyMetadata(ClassDesc.CheckMemberKey(collectionClass, memberClass, keyDesc, keyPath, _nodeAgent));
        }
        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder)
        {
            // The int overloads convert the locale id back to a name and then forward to the
            // matching string overload, so both forms produce the same KeyDesc.
            return CheckMemberKey(collectionClass, memberClass, jomKeyName, keyType, caseInsensitive, descending, LcidToSortOrder(sortOrder));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <param name="keyPath">This option specifies the path to the actual key property of the struct property.
        /// If this path includes the owner class of the struct property or of an intervening struct property 
        /// then use the relative path. If the path includes a collection of struct objects the prefix it with 
        /// an asterisk (*) character to indicate an indexed array or a caret (^) character to indicate a keyed array.
        /// </param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder, string keyPath)
        {
            return CheckMemberKey(collectionClass, memberClass, jomKeyName, keyType, caseInsensitive, descending, LcidToSortOrder(sortOrder), keyPath);
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, uint length,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder)
        {
            return CheckMemberKey(collectionClass, memberClass, jomKeyName, keyType, length, caseInsensitive, descending, LcidToSortOrder(sortOrder));
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <param name="keyPath">This option specifies the path to the actual key property of the struct property.
        /// If this path includes the owner class of the struct property or of an intervening struct property 
        /// then use the relative path. If the path includes a collection of struct objects the prefix it with 
        /// an asterisk (*) character to indicate an indexed array or a caret (^) character to indicate a keyed array.
        /// </param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, uint length,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder, string keyPath)
        {
            return CheckMemberKey(collectionClass, memberClass, jomKeyName, keyType, length, caseInsensitive, descending, LcidToSortOrder(sortOrder), keyPath);
        }

        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scale">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, ushort precision, ushort scale,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder)
        {
            return CheckMemberKey(collectionClass, memberClass, jomKeyName, keyType, precision, scale, caseInsensitive, descending, LcidToSortOrder(sortOrder));
        }


        /// <summary>
        /// Adds a member key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that thie key is based on.</param>
        /// <param name="memberClass">The member type that thie key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scale">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <param name="keyPath">This option specifies the path to the actual key property of the struct property.
        /// If this path includes the owner class of the struct property or of an intervening struct property 
        /// then use the relative path. If the path includes a collection of struct objects the prefix it with 
        /// an asterisk (*) character to indicate an indexed array or a caret (^) character to indicate a keyed array.
        /// </param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckMemberKey(System.Type collectionClass, System.Type memberClass, string jomKeyName, System.Type keyType, ushort precision, ushort scale,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder, string keyPath)
        {
            return CheckMemberKey(collectionClass, memberClass, jomKeyName, keyType, precision, scale, caseInsensitive, descending, LcidToSortOrder(sortOrder), keyPath);
        }

        #endregion

        #region check external key

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending)
        {
            // External keys are registered without a member class or key path, only the collection
            // class and the key itself.
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, 0);
            return new KeyMetadata(ClassDesc.CheckExternalKey(collectionClass, keyDesc, _nodeAgent));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending, string sortOrder)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            return new KeyMetadata(ClassDesc.CheckExternalKey(collectionClass, keyDesc, _nodeAgent));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, uint length, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, 0);
            keyDesc.Length = length;
            return new KeyMetadata(ClassDesc.CheckExternalKey(collectionClass, keyDesc, _nodeAgent));
        }


        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, uint length, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending, string sortOrder)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            keyDesc.Length = length;
            return new KeyMetadata(ClassDesc.CheckExternalKey(collectionClass, keyDesc, _nodeAgent));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scale">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, ushort precision, ushort scale,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, 0);
            keyDesc.Precision = precision;
            keyDesc.Scale = scale;
            return new KeyMetadata(ClassDesc.CheckExternalKey(collectionClass, keyDesc, _nodeAgent));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scaleFactor">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Culture name used for the sort, "Latin1" to specify a codepage sort, or null/empty for none.</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, ushort precision, ushort scaleFactor,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, string sortOrder)
        {
            KeyDesc keyDesc = new KeyDesc(_classDesc, jomKeyName, keyType, caseInsensitive == CaseSensitivityOption.Insensitive, descending == KeyOrderOption.Descending, SortOrderToLcid(sortOrder));
            keyDesc.Precision = precision;
            keyDesc.Scale = scaleFactor;
            return new KeyMetadata(ClassDesc.CheckExternalKey(collectionClass, keyDesc, _nodeAgent));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending, int sortOrder)
        {
            return CheckExternalKey(collectionClass, jomKeyName, keyType, caseInsensitive, descending, LcidToSortOrder(sortOrder));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="length">The Jade length of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, uint length, CaseSensitivityOption caseInsensitive,
            KeyOrderOption descending, int sortOrder)
        {
            return CheckExternalKey(collectionClass, jomKeyName, keyType, length, caseInsensitive, descending, LcidToSortOrder(sortOrder));
        }

        /// <summary>
        /// Adds an external key to the class desc if it does not already exist.
        /// </summary>
        /// <param name="collectionClass">The collection type that this key is based on.</param>
        /// <param name="jomKeyName">The Jade name of the key.</param>
        /// <param name="keyType">The Joob type that corresponds to the key type.</param>
        /// <param name="precision">The Jade precision of the key.</param>
        /// <param name="scaleFactor">The Jade scale of the key.</param>
        /// <param name="caseInsensitive">The case sensitivity option.</param>
        /// <param name="descending">The order option.</param>
        /// <param name="sortOrder">Locale Identifier (LCID) or -1 to specify codepage sort</param>
        /// <returns>Key metadata associated with added/existing key.</returns>
        [SecuritySafeCritical]
        public KeyMetadata CheckExternalKey(System.Type collectionClass, string jomKeyName, System.Type keyType, ushort precision, ushort scaleFactor,
            CaseSensitivityOption caseInsensitive, KeyOrderOption descending, int sortOrder)
        {
            return CheckExternalKey(collectionClass, jomKeyName, keyType, precision, scaleFactor, caseInsensitive, descending, LcidToSortOrder(sortOrder));
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Get the class number.
        /// </summary>
        /// <param name="connection">The Joob session to find the class number in</param>
        /// <returns>The class number.</returns>
        [SecurityCritical]
        internal uint GetClassNumber(IJoobConnection connection)
        {
            // Looks the class up again through the given connection's agent. The returned number
            // can therefore differ from ClassNumber, which holds the number found through the
            // agent used at construction.
            JoobContext joobContext = JoobContext.ContextForConnection(connection) ?? JoobContext.CurrentContext;
            JomProcessAgent processAgent = joobContext.ProcessAgent;
            ClassDesc cacheClassDesc = ClassDesc.FindClassDesc(_classDesc.JoobClassType(), _classDesc.ClassName, _classDesc.SchemaHierarchyName, processAgent);
            return cacheClassDesc.ClassNumber;
        }

        /// <summary>
        /// Get PropertyDesc associated with this instance.
        /// </summary>
        /// <param name="processAgent">The agent used to access the cached data.</param>
        /// <param name="propertyMetadata">The property metadata representation of the desired property.</param>
        /// <returns>The cached PropertyDesc</returns>
        [SecurityCritical]
        internal PropertyDesc GetPropertyDesc(JomProcessAgent processAgent, PropertyMetadata propertyMetadata)
        {
            // Each of these internal lookups resolves the class through the given agent's cache by
            // type, class name and schema hierarchy name. They do not reuse the descriptor
            // captured at construction.
            ClassDesc cacheClassDesc = ClassDesc.FindClassDesc(_classDesc.JoobClassType(), _classDesc.ClassName, _classDesc.SchemaHierarchyName, processAgent);
            return cacheClassDesc.GetPropertyDesc(propertyMetadata.PropertyName);
        }

        [SecurityCritical]
        internal MethodDesc GetMethodDesc(JomProcessAgent processAgent, MethodMetadata methodMetadata)
        {
            ClassDesc cacheClassDesc = ClassDesc.FindClassDesc(_classDesc.JoobClassType(), _classDesc.ClassName, _classDesc.SchemaHierarchyName, processAgent);
            return cacheClassDesc.GetMethodDesc(methodMetadata.MethodName);
        }

        [SecurityCritical]
        internal ClassDesc GetClassDesc(JomProcessAgent processAgent)
        {
            return ClassDesc.FindClassDesc(_classDesc.JoobClassType(), _classDesc.ClassName, _classDesc.SchemaHierarchyName, processAgent);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Maps the sort-order name to the locale id stored on a KeyDesc. Null or empty gives 0 (no
        /// culture sort), "Latin1" gives -1 (codepage sort), and any other text must be a culture
        /// name known to CultureInfo; an unknown name throws CultureNotFoundException. For example,
        /// "en-US" gives 1033.
        /// </summary>
        private static int SortOrderToLcid(string sortOrder)
        {
            // The empty check must run before the culture lookup, because GetCultureInfo with an
            // empty name returns the invariant culture rather than "no sort".
            if (string.IsNullOrEmpty(sortOrder))
                return 0;
            else if (sortOrder == "Latin1")
                return -1;
            return CultureInfo.GetCultureInfo(sortOrder).LCID;
        }

        /// <summary>
        /// The reverse of SortOrderToLcid, used by the int overloads so that every path still goes
        /// through the string overloads. A positive id becomes its culture name, -1 becomes
        /// "Latin1", and 0 or any other negative value becomes the empty string, which maps back to
        /// 0. For example, 1033 becomes "en-US" and then 1033 again, and -5 becomes "" and then 0.
        /// A positive id that CultureInfo does not know throws.
        /// </summary>
        private static string LcidToSortOrder(int localeId)
        {
            // The check is ">0" rather than "!= 0" so that negative ids other than -1 fall through
            // to "no sort" instead of reaching GetCultureInfo.
            if (localeId > 0)
                return CultureInfo.GetCultureInfo(localeId).Name;
            else if (localeId == -1)
                return "Latin1";
            else
                return string.Empty;
        }
        #endregion
    }




    /// <summary>
    /// Joob immutable, thread-safe logical representation of an index defined in Jade
    /// </summary>
    /// <remarks>Representation of a Joob KeyDesc - (for a Jade index) to access (build) the object.
    /// </remarks>
    /// <threadsafety static="false" instance="true"/>
    public sealed class KeyMetadata : IKeyDescriptor
    {
        /// <summary>
        /// Holds the descriptor returned by the check, which may be an already registered key
        /// rather than the one built by the caller.
        /// </summary>
        KeyDesc _keyDesc;

        [SecuritySafeCritical]
        internal KeyMetadata(KeyDesc keyDesc)
        {
            _keyDesc = keyDesc;
        }

        #region internal property approach
        /// <summary>
        /// The IKeyDescriptor members are implemented explicitly, so they can only be reached
        /// through the interface.
        /// </summary>
        internal KeyDesc KeyDesc { 
            [SecuritySafeCritical]
            get { return _keyDesc; } 
        }
        #endregion

        #region private implementation of IKeyDescriptor interface
        /// <summary>
        /// Returns length of this member.  Only defined for key and string
        /// </summary>
        int IKeyDescriptor.Length { 
            // The uint length is cast to int without a check, so a length above int.MaxValue reads
            // back as a negative number.
            [SecuritySafeCritical]
            get { return (int)_keyDesc.Length; } 
        }

        /// <summary>
        /// Returns precision of this member.  Only defined for key and decimal
        /// </summary>
        int IKeyDescriptor.Precision { 
            [SecuritySafeCritical]
            get { return _keyDesc.Precision; } 
        }

        /// <summary>
        /// Returns scale of this member.  Only defined for key and decimal
        /// </summary>
        int IKeyDescriptor.Scale { 
            [SecuritySafeCritical]
            get { return _keyDesc.Scale; } 
        }

        /// <summary>
        /// Returns .NET type of this member.
        /// </summary>
        Type IKeyDescriptor.Type { 
            [SecuritySafeCritical]
            get { return _keyDesc.Type; } 
        }
        /// <summary>
        /// Returns the DBPrimitiveType of this key descriptor.
        /// </summary>
        byte IKeyDescriptor.DBPrimitiveType { 
            [SecuritySafeCritical]
            get {return _keyDesc.DBPrimitiveType;} 
        }
        #endregion
    }


    /// <summary>
    /// Class member metadata cache.
    /// </summary>
    /// <typeparam name="T">Type of metadatadesc class that binds on this template class</typeparam>
    [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
    public static class MetadataCache<T> where T : class, IDomainMetadata
    {
        /// <summary>
        /// OnShuttingdown event for responding to connections in a shutdwn state.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        [SecuritySafeCritical]
        static void OnShuttingdownEvent(object sender, ShuttingdownEventArgs e)
        {
            // The connection is chosen from the event args first, then the current context. If
            // neither gives one, null is passed to ClearData.
            IJoobConnection connection;
            // EventArgs.Empty is compared by reference, so args that carry no connection fall back
            // to the current context's connection.
            if (e != null && e != EventArgs.Empty)
                connection = e.Connection;
            else if (JoobContext.CurrentContext != null)
                connection = JoobContext.CurrentContext.Connection;
            else
                connection = null;

            _metadataDesc.ClearData(connection);
        }

        #region metadata desc access

        /// <summary>
        /// Returns a thread-safe instance of MDC.  If no MDC instance for the given type exists
        /// one is created, otherwise the existing internal instance is returned.
        /// </summary>
        /// <param name="connection">The Joob session against which the map is stored.</param>
        /// <returns>An instance of type IMDC.</returns>
        [SecuritySafeCritical]
        public static T GetData(IJoobConnection connection = null)
        {
            // A null connection is resolved from the static default connection first and only then
            // from the current context. If both are absent, SetupData still receives null.
            if (connection == null)
            {
                if (JomNodeAgent.StaticConstructorDefaultConnectionValue != null)
                {
                    connection = JomNodeAgent.StaticConstructorDefaultConnectionValue;
                }
                else if (JoobContext.CurrentContext != null)
                    connection = JoobContext.CurrentContext.Connection;
            }

            // GetData and LoadData differ only in the flag passed to SetupData and in whether the
            // instance is returned.
            return _metadataDesc.SetupData(connection, true);
        }

        /// <summary>
        /// Loads a thread-safe instance of MDC.  If no MDC instance for the given type exists
        /// one is created, otherwise the existing internal instance is used.
        /// </summary>
        /// <param name="connection">The Joob session against which the map is stored.</param>
        [SecuritySafeCritical]
        public static void LoadData(IJoobConnection connection)
        {
            // Uses the same null-connection fallback order as GetData, so both methods resolve to
            // the same cache entry.
            if (connection == null)
            {
                if (JomNodeAgent.StaticConstructorDefaultConnectionValue != null)
                {
                    connection = JomNodeAgent.StaticConstructorDefaultConnectionValue;
                }
                else if (JoobContext.CurrentContext != null)
                    connection = JoobContext.CurrentContext.Connection;
            }

            _metadataDesc.SetupData(connection, false);
        }
        #endregion

        #region static constructors

        /// <summary>
        /// Runs once for each closed generic type T. Each MetadataCache&lt;T&gt; therefore keeps
        /// its own MetadataDesc and its own shutdown subscription, and every T's cache is cleared
        /// when a connection shuts down.
        /// </summary>
        [SecuritySafeCritical]
        static MetadataCache()
        {
            _metadataDesc = new MetadataDesc<T>();
            // The handler is static and is subscribed for the lifetime of the process, so the
            // cache for T can be cleared even when no caller is holding a reference to it.
            ShutdownAdvisor.ShuttingdownEvent += new EventHandler<ShuttingdownEventArgs>(OnShuttingdownEvent);
        }        
        #endregion

        internal static MetadataDesc<T> MetadataDesc { 
            [SecurityCritical]
            get { return _metadataDesc; } 
        }

        /// <summary>
        /// Storage for internal member variables.
        /// </summary>
        [SecuritySafeCritical]
        static readonly MetadataDesc<T> _metadataDesc;
    }


    /// <summary>
    /// Immutable, thread-safe logical representation of a method in Jade.
    /// </summary>
    /// <remarks>Immutable, thread-safe logical representation of a method in Jade.
    /// </remarks>
    /// <threadsafety static="false" instance="true"/>
    public sealed class MethodMetadata
    {
        private readonly ClassMetadata _classMetadata;
        private readonly ClassDesc _classDesc;
        private readonly string _methodName;

        internal ClassMetadata ClassMetadata
        {
            [SecuritySafeCritical]
            get { return _classMetadata; }
        }

        internal ClassDesc ClassDesc
        {
            [SecuritySafeCritical]
            get { return _classDesc; }
        }

        internal string MethodName
        {
            [SecuritySafeCritical]
            get { return _methodName; }
        }

        /// <summary>
        /// Internal constructor to allow the MethodMetadata to hold the class desc MethodDesc pair.
        /// </summary>
        [SecuritySafeCritical]
        internal MethodMetadata(ClassMetadata classMetadata, ClassDesc classDesc, string methodName)
        {
            _classMetadata = classMetadata;
            _classDesc = classDesc;
            _methodName = methodName;
        }
    }

    /// <summary>
    /// Joob immutable, thread-safe logical representation of a property in Jade
    /// </summary>
    /// <remarks>Representation of a Joob PropertyDesc - to access (build) the object.
    /// </remarks>
    /// <threadsafety static="false" instance="true"/>
    public sealed class PropertyMetadata
    {
        private readonly ClassDesc _classDesc;
        private readonly string _propertyName;
        private readonly PropertyDesc _propertyDesc;

        internal ClassDesc ClassDesc
        {
            [SecuritySafeCritical]
            get { return _classDesc; }
        }

        internal string PropertyName
        {
            [SecuritySafeCritical]
            get { return _propertyName; }
        }

        internal PropertyDesc PropertyDesc
        {
            [SecuritySafeCritical]
            get { return _propertyDesc; }
        }

        /// <summary>
        /// Internal constructor to allow the PropertyMetadata to hold the class desc and property(desc) name.
        /// </summary>
        /// <param name="classDesc"></param>
        /// <param name="propertyName"></param>
        [SecuritySafeCritical]
        internal PropertyMetadata(ClassDesc classDesc, string propertyName)
        {
            // This constructor leaves PropertyDesc null. Only the three-argument form sets it.
            _classDesc = classDesc;
            _propertyName = propertyName;
        }

        /// <summary>
        /// Internal constructor to allow the PropertyMetadata to hold the class desc and property(desc) name.
        /// </summary>
        /// <param name="classDesc"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyDesc"></param>
        [SecuritySafeCritical]
        internal PropertyMetadata(ClassDesc classDesc, string propertyName, PropertyDesc propertyDesc)
        {
            _classDesc = classDesc;
            _propertyName = propertyName;
            _propertyDesc = propertyDesc;
        }
    }
}
