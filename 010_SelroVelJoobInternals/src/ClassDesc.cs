using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SelroVel.Joob.Internals
{
    [DebuggerDisplay("ClassName={ClassName}, ClassNumber={ClassNumber}")]
    internal class ClassDesc
    {
        /// <summary>
        /// These static records are never assigned, so they only supply default-valued structs to
        /// initialise the locals in ContactJomClassAgent.
        /// </summary>
        private static MetadataProperty _zeroMetadataProperty;
        private static MetadataMethod _zeroMetadataMethod;
        private static MetadataKey _zeroMetadataKey;
        private readonly Dictionary<string, PropertyDesc> _properties = new Dictionary<string, PropertyDesc>();
        private readonly Dictionary<string, MethodDesc> _methods = new Dictionary<string, MethodDesc>();
        private readonly Dictionary<string, KeyDesc> _keys = new Dictionary<string, KeyDesc>();
        private readonly Type _joobClassType;
        private readonly string _jomSchemaHierarchyName;
        private readonly string _jomSchemaName;
        private readonly string _jomClassName;
        private bool _allowDuplicates;
        private DskObjectId _oid;
        private readonly bool _isValidClass;
        private uint _jomClassNumber;
        private IntPtr _firstInstanceFeatureHandle = IntPtr.Zero;
        private IntPtr _lastInstanceFeatureHandle = IntPtr.Zero;

        public uint ClassNumber => _jomClassNumber;

        public string SchemaHierarchyName => _jomSchemaHierarchyName;
        public string SchemaName => _jomSchemaName;

        public string ClassName => _jomClassName;

        public bool Valid => _isValidClass;

        internal DskObjectId ObjectId => _oid;

        /// <summary>
        /// These handles start as zero and are only stored here. Other code sets and reads them.
        /// </summary>
        internal IntPtr FirstInstanceFeatureHandle
        {
            get => _firstInstanceFeatureHandle;
            set => _firstInstanceFeatureHandle = value;
        }

        internal IntPtr LastInstanceFeatureHandle
        {
            get => _lastInstanceFeatureHandle;
            set => _lastInstanceFeatureHandle = value;
        }

        internal Type JoobClassType()
        {
            return _joobClassType;
        }

        internal Type JoobClassType(Type forType)
        {
            if (_joobClassType == forType)
            {
                return _joobClassType;
            }
            // Does it implement IJoobObjectGeneric<T>
            if (forType.IsGenericType && forType.GetGenericTypeDefinition() == _joobClassType)
            {
                return forType;
            }
            return _joobClassType;
        }

        private bool AllowDuplicates => _allowDuplicates;

        internal ClassDesc(Type type, string jomClassName, string jomSchemaHierarchyName, JomProcessAgent processAgent)
        {
            _jomSchemaHierarchyName = jomSchemaHierarchyName;
            _jomClassName = jomClassName;
            _joobClassType = type;
            string[] splitSchemaName = jomSchemaHierarchyName.Split('.');
            // The schema name is the last dot-separated segment of the hierarchy name. For
            // example, "A.B.C" gives "C". A name without a dot is used unchanged, because Split
            // then returns one element.
            _jomSchemaName = splitSchemaName.Length > 1 ? splitSchemaName[splitSchemaName.Length - 1] : jomSchemaHierarchyName;
            var nodeAgent = processAgent.NodeAgent;
            // Loading the metadata, registering with the schema and publishing to the node agent
            // all happen under the node agent lock. FindClassDesc takes the same lock before
            // calling this constructor. C# locks are reentrant, so the nested lock on the same
            // thread does not block.
            lock (nodeAgent)
            {
                // Sets the ClassNumber property as a side effect.
                _isValidClass = ContactJomClassAgent(processAgent);
                SchemaDesc schemaDesc = nodeAgent.GetSchemaDefinition(_jomSchemaName, jomSchemaHierarchyName);
                schemaDesc.Add(type, this);
                // Add the definition after we have a valid schema definition to ensure it is complete before it becomes visible
                nodeAgent.AddClassDefinition(type, this);
            }
        }

        /// <summary>
        /// Factory function for generating ClassDesc objects
        /// </summary>
        /// <param name="type">The type of Joob Object this class description is for</param>
        /// <param name="jomClassName">The name of the Jade class</param>
        /// <param name="jomSchemaHierarchyName">The qualified schema name of the Jade class</param>
        /// <param name="processAgent">The process which contains the database</param>
        /// <returns>the ClassDesc object describing the required Jade data type</returns>
        /// <exception cref="JoobMetadataException">The Jade metadata did not match .NET classes attributes</exception>
        internal static ClassDesc FindClassDesc(Type type, string jomClassName, string jomSchemaHierarchyName, JomProcessAgent processAgent)
        {
            var nodeAgent = processAgent.NodeAgent;
            lock (nodeAgent)
            {
                // A cached descriptor is reused only when the type, the class name and the schema
                // hierarchy name all match. Any difference builds and registers a fresh one, which
                // reloads the metadata from the native layer.
                if (nodeAgent.TryGetClassDefinition(type, out ClassDesc result)
                     && result._jomClassName == jomClassName && result._jomSchemaHierarchyName == jomSchemaHierarchyName)
                {
                    return result;
                }
                // Not found, or not an exact match, so create a new one.
                return new ClassDesc(type, jomClassName, jomSchemaHierarchyName, processAgent);
            }
        }

        /// <summary>
        /// Factory function for generating ClassDesc objects (also checks AllowDuplicates)
        /// </summary>
        /// <param name="type">The type of Joob Object this class description is for</param>
        /// <param name="jomClassName">The name of the Jade class</param>
        /// <param name="jomSchemaHierarchyName">The qualified schema name of the Jade class</param>
        /// <param name="allowDuplicates">Whether the class expects duplicate instances</param>
        /// <param name="processAgent">The process which contains the database</param>
        /// <returns>the ClassDesc object describing the required Jade data type.</returns>
        /// <exception cref="JoobMetadataException">The Jade metadata did not match .NET classes attributes.</exception>
        internal static ClassDesc FindClassDesc(Type type, string jomClassName, string jomSchemaHierarchyName, bool allowDuplicates, JomProcessAgent processAgent)
        {
            ClassDesc classDesc = FindClassDesc(type, jomClassName, jomSchemaHierarchyName, processAgent);
            // The duplicates flag comes from the database record, so a mismatch is thrown on every
            // lookup, including when the descriptor was cached.
            if (classDesc.AllowDuplicates != allowDuplicates)
            {
                string wantGot = Resources.Joob_GeneralWantGot;
                var exceptionInfo = new JoobMetadataExceptionInfo
                {
                    Message = Resources.Joob_ClassDescClassMismatch.FormatCurrentCulture(jomClassName),
                    ClassName = jomClassName,
                    AllowDuplicates = wantGot.FormatCurrentCulture(allowDuplicates, classDesc.AllowDuplicates)
                };
                throw new JoobMetadataException(exceptionInfo);
            }
            return classDesc;
        }

        /// <summary>
        /// The property is looked up by name, and the .NET description is then checked against the
        /// database one. The database description is returned so callers use the loaded metadata.
        /// </summary>
        public PropertyDesc CheckProperty(PropertyDesc propDesc)
        {
            PropertyDesc dbPropDesc;
            if (!_properties.TryGetValue(propDesc.PropertyName, out dbPropDesc))
            {
                var exceptionInfo = new JoobMetadataExceptionInfo
                {
                    Message = Resources.Joob_ClassDescUnknownProperty.FormatCurrentCulture(propDesc.PropertyName, _jomClassName),
                    ClassName = _jomClassName,
                    PropertyName = propDesc.PropertyName
                };
                throw new JoobMetadataException(exceptionInfo);
            }
            // We finally have something to check!
            if (!propDesc.CompatibleWith(dbPropDesc))
            {
                // Each want/got pair here lists the expected .NET value first and the database
                // value second.
                string wantGot = Resources.Joob_GeneralWantGot;
                var exceptionInfo = new JoobMetadataExceptionInfo
                {
                    Message = Resources.Joob_ClassDescPropertyMismatch.FormatCurrentCulture(propDesc.PropertyName, _jomClassName),
                    ClassName = _jomClassName,
                    PropertyName = propDesc.PropertyName,
                    Length = wantGot.FormatCurrentCulture(propDesc.Length, dbPropDesc.Length),
                    Precision = wantGot.FormatCurrentCulture(propDesc.Precision, dbPropDesc.Precision),
                    Scale = wantGot.FormatCurrentCulture(propDesc.Scale, dbPropDesc.Scale)
                };
                throw new JoobMetadataException(exceptionInfo);
            }
            return dbPropDesc;
        }

        /// <summary>
        /// CheckMethod and GetMethodDesc both look up the same table. They differ only in the
        /// message text of the exception.
        /// </summary>
        public MethodDesc CheckMethod(string jomMethodName)
        {
            if (_methods.TryGetValue(jomMethodName, out MethodDesc methDesc))
            {
                return methDesc;
            }
            throw new JoobMetadataException(Resources.Joob_ClassDescUnknownMethod.FormatCurrentCulture(jomMethodName, _jomClassName));
        }

        public static KeyDesc CheckMemberKey(Type collectionClass, Type memberClass, KeyDesc keyDesc, string keyPath, JomNodeAgent nodeAgent)
        {
            // Metadata for the member class is loaded first so the GetClassDefinition calls below
            // can find descriptors that were not yet registered.
            nodeAgent.GetMetadata(memberClass); //This will throw if it fails.
            ClassDesc memberClassDesc = nodeAgent.GetClassDefinition(memberClass);
            ClassDesc collectionClassDesc = nodeAgent.GetClassDefinition(collectionClass);
            // Look up right key, including keypath
            KeyDesc actualKeyDesc = collectionClassDesc.GetKeyDesc(keyDesc.PropertyName, keyPath);
            // Check basic compatibility
            if (!actualKeyDesc.CompatibleWith(keyDesc, keyPath))
            {
                // Here each want/got pair lists the database value first and the expected value
                // second. This is the reverse of CheckProperty.
                string wantGot = Resources.Joob_GeneralWantGot;
                var exceptionInfo = new JoobMetadataExceptionInfo
                {
                    Message = Resources.Joob_ClassDescKeyMismatch.FormatCurrentCulture(actualKeyDesc.PropertyName, collectionClassDesc.ClassName),
                    DictionaryName = collectionClassDesc._jomClassName,
                    KeyName = actualKeyDesc.PropertyName,
                    CaseInsensitive = wantGot.FormatCurrentCulture(actualKeyDesc.CaseInsensitive, keyDesc.CaseInsensitive),
                    Descending = wantGot.FormatCurrentCulture(actualKeyDesc.Descending, keyDesc.Descending),
                    SortOrder = wantGot.FormatCurrentCulture(actualKeyDesc.SortOrder, keyDesc.SortOrder),
                    KeyPath = wantGot.FormatCurrentCulture(actualKeyDesc.KeypathString(), keyPath),
                    ErrorType = wantGot.FormatCurrentCulture(actualKeyDesc.Type, keyDesc.Type),
                    Length = wantGot.FormatCurrentCulture(actualKeyDesc.Length, keyDesc.Length),
                    Precision = wantGot.FormatCurrentCulture(actualKeyDesc.Precision, keyDesc.Precision),
                    Scale = wantGot.FormatCurrentCulture(actualKeyDesc.Scale, keyDesc.Scale)
                };
                throw new JoobMetadataException(exceptionInfo);
            }
            else
            {
                // The returned KeyDesc is the one held in the collection class's key table.
                // Setting its owner to the member class changes that shared instance for every
                // later user.
                actualKeyDesc.PropDescOwner = memberClassDesc;
                return actualKeyDesc;
            }
        }

        public static KeyDesc CheckExternalKey(Type collectionClass, KeyDesc keyDesc, JomNodeAgent nodeAgent)
        {
            nodeAgent.GetMetadata(collectionClass); //This will throw if it fails.
            ClassDesc collectionClassDesc = nodeAgent.GetClassDefinition(collectionClass);
            // Look up right key
            KeyDesc actualKeyDesc = collectionClassDesc.GetKeyDesc(keyDesc.PropertyName);
            // Check basic compatibility
            if (!actualKeyDesc.CompatibleWith(keyDesc))
            {
                string wantGot = Resources.Joob_GeneralWantGot;
                var exceptionInfo = new JoobMetadataExceptionInfo
                {
                    Message = Resources.Joob_ClassDescKeyMismatch.FormatCurrentCulture(actualKeyDesc.PropertyName, collectionClassDesc.ClassName),
                    DictionaryName = collectionClassDesc._jomClassName,
                    KeyName = actualKeyDesc.PropertyName,
                    CaseInsensitive = wantGot.FormatCurrentCulture(actualKeyDesc.CaseInsensitive, keyDesc.CaseInsensitive),
                    Descending = wantGot.FormatCurrentCulture(actualKeyDesc.Descending, keyDesc.Descending),
                    SortOrder = wantGot.FormatCurrentCulture(actualKeyDesc.SortOrder, keyDesc.SortOrder),
                    ErrorType = wantGot.FormatCurrentCulture(actualKeyDesc.Type, keyDesc.Type.ToString()),
                    Length = wantGot.FormatCurrentCulture(actualKeyDesc.Length, keyDesc.Length),
                    Precision = wantGot.FormatCurrentCulture(actualKeyDesc.Precision, keyDesc.Precision),
                    Scale = wantGot.FormatCurrentCulture(actualKeyDesc.Scale, keyDesc.Scale)
                };
                throw new JoobMetadataException(exceptionInfo);
            }
            else
            {
                return actualKeyDesc;
            }
        }

        internal MethodDesc GetMethodDesc(string methodName)
        {
            if (_methods.TryGetValue(methodName, out MethodDesc methDesc))
            {
                return methDesc;
            }

            var message = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                "Request for unknown method '{0}' in class '{1}'", methodName, _jomClassName);
            throw new JoobMetadataException(message);
        }

        internal PropertyDesc GetPropertyDesc(string propertyName)
        {
            if (_properties.TryGetValue(propertyName, out PropertyDesc propDesc))
            {
                return propDesc;
            }

            var message = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                "Request for unknown property '{0}' in class '{1}'", propertyName, _jomClassName);
            throw new JoobMetadataException(message);
        }

        /// <summary>Generate key name taking keypath into account</summary>
        internal KeyDesc GetKeyDesc(string keyName, string keyPath)
        {
            // A keypath is prefixed to the key name to form the lookup name. For example, keyPath
            // "address" with keyName "city" gives "address.city". A null, empty or whitespace
            // keyPath looks up keyName alone.
            string name = string.IsNullOrWhiteSpace(keyPath) ? keyName : keyPath + "." + keyName;
            return GetKeyDesc(name);
        }

        internal KeyDesc GetKeyDesc(string keyName)
        {
            if (_keys.TryGetValue(keyName, out KeyDesc keyDesc))
            {
                return keyDesc;
            }

            // This message uses the invariant culture, unlike the other lookup messages, which use
            // the current culture.
            var message = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Request for unknown key '{0}' in class '{1}'", keyName, _jomClassName);
            throw new JoobMetadataException(message);
        }

        /// <summary>
        /// Contact the JomClassAgent and find out everything we need to know about the database definition of this class.
        /// </summary>
        /// <returns>
        /// True if the class is a legal Jade class, so that the Joob wrapper can be created. False if the class is not
        /// known to the Database. However, an exception will be thrown by any method used to pull in the metadata, setup
        /// a variable or insert an instance.
        /// </returns>
        private bool ContactJomClassAgent(JomProcessAgent processAgent)
        {
            DskHandle cPtr = processAgent.ProcessAgentHandle;
            // create the pointer that will get the metadata from pure
            IntPtr metadata = IntPtr.Zero;

            // create the zero version of the data elements

            MetadataProperty mdp = _zeroMetadataProperty;
            MetadataMethod mdm = _zeroMetadataMethod;
            MetadataKey mdk = _zeroMetadataKey;

            // prime the temporary objects.
            KeyDesc keyDesc = null;
            PropertyDesc propDesc = null;
            MethodDesc methDesc;
            PropertyDesc keyProp = null;

            try
            {
                // Second call must happen in same process as first.
                int result;
                // The native metadata call is made while holding the process agent's synchronizer.
                using (new JomProcessAgent.Synchronizer(processAgent))
                {
                    result = NativeMethods.joobGetMetadata(ref cPtr, _jomSchemaName, _jomClassName, out metadata);
                }
                ExceptionHelper.CheckJomResult(result);
                // Temporary pointer used for marshalling unmanaged structures
                IntPtr index = metadata;
                // Read the class record.
                MetadataClass mdc = (MetadataClass)Marshal.PtrToStructure(index, typeof(MetadataClass));
                // The native buffer is one flat block that must be read in exactly this order: the
                // class record, then propertyCount property records, then methodCount method
                // records, then keyCount key records, each key followed at once by its own
                // keypathCount property records. Every read advances index by the marshalled size
                // of the record just read. For example, with 3 properties, 2 methods and 1 key
                // that has a 2-step keypath, the reads are: class, 3 properties, 2 methods, 1 key,
                // then 2 keypath properties. Changing the order of the loops or a record's struct
                // size shifts every later read.
                index = new IntPtr(index.ToInt64() + Marshal.SizeOf(typeof(MetadataClass)));

                // first set up the class attributes -- class number and key paths (if applicable)
                _jomClassNumber = mdc.classNo;
                _oid = mdc.oid;
                _allowDuplicates = Convert.ToBoolean(mdc.allowDuplicates);

                // now read in the properties just getting type and name (we will ignore the PAD record type -- since it is unusable at the moment)
                for (ushort propertyNumber = mdc.propertyCount; propertyNumber > 0; --propertyNumber)
                {
                    mdp = (MetadataProperty)Marshal.PtrToStructure(index, typeof(MetadataProperty));
                    index = new IntPtr(index.ToInt64() + Marshal.SizeOf(typeof(MetadataProperty)));
                    // Ignore PAD records
                    if (mdp.type != 44) // PAD record
                    {
                        // now setup our propDesc and place it in our in-memory definition
                        propDesc = new PropertyDesc(this, mdp.name, TypeFromJoobType(mdp), mdp);
                        // Dictionary.Add throws on a repeated name. The catch below turns that
                        // into a metadata exception like any other read failure.
                        _properties.Add(mdp.name, propDesc);
                    }
                }

                // now read our methods -- highly simplistic version
                for (ushort methodNumber = mdc.methodCount; methodNumber > 0; --methodNumber)
                {
                    mdm = (MetadataMethod)Marshal.PtrToStructure(index, typeof(MetadataMethod));
                    index = new IntPtr(index.ToInt64() + Marshal.SizeOf(typeof(MetadataMethod)));
                    methDesc = new MethodDesc(this, mdm.name, mdm.number, mdm.level);
                    _methods.Add(mdm.name, methDesc);
                }

                // now read the keys
                for (ushort keyNumber = mdc.keyCount; keyNumber > 0; --keyNumber)
                {
                    mdk = (MetadataKey)Marshal.PtrToStructure(index, typeof(MetadataKey));
                    index = new IntPtr(index.ToInt64() + Marshal.SizeOf(typeof(MetadataKey)));
                    // setup the desc -- if its external
                    // then only the fields of MetadataKey are relevant
                    // if it is a member, then take the keypath
                    Type keyType = TypeFromJoobType(mdk.key);
                    if (keyType == typeof(IJoobObject))
                    {
                        // This object id is built only to resolve the .NET type of the referenced
                        // class, from its class number with instance 1.
                        var oid = new DskObjectId(mdk.key.refClassNumber, 1);
                        keyType = processAgent.GetTypeFromObjectId(oid, typeof(IJoobObject));
                    }
                    keyDesc = new KeyDesc(this, mdk.key.name, keyType, mdk);
                    // set up the keypath if required
                    if (mdk.keypathCount > 0)
                    {
                        keyDesc.Keypath = new List<PropertyDesc>();
                        for (ushort pathcount = mdk.keypathCount; pathcount > 0; --pathcount)
                        {
                            // Keypath records sit between this key and the next key record, so
                            // they must be consumed here even if unused. Skipping them would make
                            // the next key be read from property data.
                            mdp = (MetadataProperty)Marshal.PtrToStructure(index, typeof(MetadataProperty));
                            index = new IntPtr(index.ToInt64() + Marshal.SizeOf(typeof(MetadataProperty)));
                            keyProp = new PropertyDesc(this, mdp.name, TypeFromJoobType(mdp), mdp);
                            keyDesc.Keypath.Add(keyProp);
                        }
                    }
                    // A second key with the same KeyName() also throws here and is reported
                    // through the catch.
                    _keys.Add(keyDesc.KeyName(), keyDesc);
                }
            }
            catch (Exception err)
            {
                var exInfo = new JoobMetadataException(Resources.Joob_ClassDescNoMetadata, err)
                {
                    ClassName = ClassName,
                    AllowDuplicates = AllowDuplicates.ToString()
                };

                // propDesc and keyDesc keep the most recently built descriptor rather than the
                // failing one. The details therefore point near where reading stopped. They stay
                // null if the failure came before any was built.
                if (propDesc != null)
                {
                    exInfo.PropertyName = propDesc.PropertyName;
                    exInfo.Length = propDesc.Length.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    exInfo.Precision = propDesc.Precision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    exInfo.Scale = propDesc.Scale.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (keyDesc != null)
                {
                    exInfo.KeyName = keyDesc.KeyName();
                    exInfo.KeyPath = keyDesc.KeypathString();
                    exInfo.SortOrder = keyDesc.SortOrder.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    exInfo.CaseInsensitive = keyDesc.CaseInsensitive.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    exInfo.Descending = keyDesc.Descending.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // A keypath property, when one was being read, replaces the property name set
                    // above, since it is the nearer context.
                    if (keyProp != null)
                    {
                        exInfo.PropertyName = keyProp.PropertyName;
                    }
                }

                throw exInfo;
            }
            finally
            {
                // The buffer is freed whether reading succeeded or threw. If the free call itself
                // reports a failure, that exception replaces any metadata exception already in
                // flight.
                if (metadata != IntPtr.Zero)
                {
                    int joobResult = NativeMethods.joobFreeMetadata(metadata);
                    ExceptionHelper.CheckJomResult(joobResult);
                }
            }
            // Any failure throws, so this method only ever returns true, and Valid is true on
            // every ClassDesc that gets constructed.
            return true;
        }

        // Function to convert Jade type to the .NET Marshalling Type.
        private static Type TypeFromJoobType(MetadataProperty mdp)
        {
            // Several formats share a .NET type: date-time and timestamp both map to DateTime, and
            // time and time span both map to TimeSpan. Any format not listed throws, which aborts
            // loading the whole class.
            switch ((PFormat)mdp.type)
            {
                case PFormat.longPrim:
                    return typeof(int);
                case PFormat.raw:
                    return typeof(byte);
                case PFormat.point:
                    return typeof(Point);
                case PFormat.smallint:
                    return typeof(long);
                case PFormat.characterPrim:
                    return typeof(char);
                case PFormat.decimalPrim:
                    return typeof(decimal);
                case PFormat.dateTimePrim:
                    return typeof(System.DateTime);
                case PFormat.timePrim:
                    return typeof(TimeSpan);
                case PFormat.timeStampPrim:
                    return typeof(DateTime);
                case PFormat.timeStampOffsetPrim:
                    return typeof(DateTimeOffset);
                case PFormat.timeSpanPrim:
                    return typeof(TimeSpan);
                case PFormat.floatPrim:
                    return typeof(double);
                case PFormat.booleanPrim:
                    return typeof(bool);
                case PFormat.stringPrim:
                case PFormat.textData:
                    return typeof(string);
                case PFormat.rawStream:
                case PFormat.characterStream:
                    return typeof(byte[]);
                // Object references map to IJoobObject. For keys, the caller then narrows this to
                // the concrete referenced class.
                case PFormat.objectPrim:
                    return typeof(IJoobObject);
                default:
                    throw new JoobMetadataException(Resources.Joob_ClassDescUnknownJoobDataType.FormatCurrentCulture(mdp.type));
            }
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        "{0}ClassName={1}, ClassNumber={2}{3}",
                        "{", ClassName, ClassNumber, "}");
        }
    }
}
