using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Management;
using SelroVel.Joob.MetaSchema;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Collections.Generic;

namespace SelroVel.Joob.MetaSchema
{
	#region --- DatabaseFile management extension methods
	/// <summary>
	/// Extension methods that read the partitions of a DatabaseFile.
	/// </summary>
	public static class DatabaseFile_Management
	{
		/// <summary>
		/// Returns the open partitions of the database file, up to maxEntries entries.
		/// </summary>
		public static DatabaseFilePartitionArray<DatabaseFilePartition> GetOpenPartitions(this DatabaseFile self, int maxEntries)
		{
			// The caller receives a transient array that the server call fills in; it is passed as
			// an argument rather than returned, so on failure the caller gets back whatever was
			// added before the error.
			DatabaseFilePartitionArray<DatabaseFilePartition> result = new DatabaseFilePartitionArray<DatabaseFilePartition>(ClassPersistence.Transient);
			DatabaseFile_Metadata metadata = DatabaseFile.getDatabaseMetaData();
			using (JadeParam partitionsParam = new JadeParamJadeObject(result))
			using (JadeParam maxEntriesParam = new JadeParamInteger(maxEntries))
			{
				// The send happens inside both using blocks, so the parameter wrappers are
				// disposed only after the server has written into the array. The array itself is
				// returned outside the block and stays valid after that disposal.
				self.SendMsg(metadata.getOpenPartitionsMeta, null, new JadeParam[] { partitionsParam, maxEntriesParam });
			}
			return result;
		}

		/// <summary>
		/// Returns the partition of the database file with the given partition id.
		/// </summary>
		public static DatabaseFilePartition GetPartition(this DatabaseFile self, long partitionId)
		{
			DatabaseFile_Metadata metadata = DatabaseFile.getDatabaseMetaData();
			// The server returns only an object id. That id is turned into an instance through
			// this file's own context, so a partition id the server does not match may yield no
			// instance.
			using (JadeParamObjectId resultParam = new JadeParamObjectId(Usage.Return))
			using (JadeParam partitionIdParam = new JadeParamInteger64(partitionId))
			{
				self.SendMsg(metadata.getPartitionMeta, resultParam, new JadeParam[] { partitionIdParam });
				// The cast and the lookup must run before resultParam is disposed, because the
				// value is read from the parameter.
				return self.Context.FindInstance<DatabaseFilePartition>((ObjectId)resultParam.Value);
			}
		}

		/// <summary>
		/// Returns the partitions of the database file, up to maxEntries entries.
		/// </summary>
		public static DatabaseFilePartitionArray<DatabaseFilePartition> GetPartitions(this DatabaseFile self, int maxEntries)
		{
			// This is the same pattern as GetOpenPartitions. The server fills this transient
			// array, up to maxEntries entries, with every partition of the file, open or not.
			DatabaseFilePartitionArray<DatabaseFilePartition> result = new DatabaseFilePartitionArray<DatabaseFilePartition>(ClassPersistence.Transient);
			DatabaseFile_Metadata metadata = DatabaseFile.getDatabaseMetaData();
			using (JadeParam partitionsParam = new JadeParamJadeObject(result))
			using (JadeParam maxEntriesParam = new JadeParamInteger(maxEntries))
			{
				self.SendMsg(metadata.getPartitionsMeta, null, new JadeParam[] { partitionsParam, maxEntriesParam });
			}
			return result;
		}
	}
	#endregion // DatabaseFile management extension methods

	#region --- DatabaseFileArray collection class
	/// <summary>
	///		<para>A collection class for DatabaseFile objects <see cref="DatabaseFile"/>. It inherits both
	///		type-safe and non-type safe access.</para>
	/// </summary>
	[MetadataType(typeof(DatabaseFileArray_Metadata))]
	[KnownType(typeof(DatabaseFile))]
	[CollectionDataContract(IsReference=true)]
	[JomlType(JomlTypeKind.CollectionClass, "DbFileArray", typeof(ObjectArray<DatabaseFile>), MembershipType = typeof(DatabaseFile))]
	[JoobClass("DbFileArray", "RootSchema")]
	public class DatabaseFileArray<T> : ObjectArray<T> where T : DatabaseFile
	{
		// Type resolution metamodel
		static private DatabaseFileArray_Metadata _metaModel;
		static DatabaseFileArray()
		{
			// The metadata is resolved once per closed generic type, with a null connection,
			// before any instance is built. The public constructor depends on metaClass being set
			// here.
			_metaModel = MetadataCache<DatabaseFileArray_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public DatabaseFileArray(ClassPersistence lifetime): 
				base(lifetime, typeof(DatabaseFileArray<>), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		protected DatabaseFileArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
				base(lifetime, type, metaClass)
		{
		}		
	}  //End Class
	#endregion // DatabaseFileArray collection class

	#region --- DatabaseFileArray_Metadata metamodel class

	public class DatabaseFileArray_Metadata: IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		/// <summary>
		/// The private parameterless constructor is never called in the code shown; real instances
		/// are built with a connection.
		/// </summary>
		private DatabaseFileArray_Metadata() { }

		/// <summary>
		/// Constructor of the DatabaseFileArray_Metadata class.
		/// </summary>
		public DatabaseFileArray_Metadata(IJoobConnection connection)
		{	
			// The open generic type is registered, so every DatabaseFileArray<T> maps to the one
			// DbFileArray class.
			metaClass = new ClassMetadata(connection, typeof(DatabaseFileArray<>), "DbFileArray", "RootSchema");
			InitializeProperties();
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties()
		{
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // DatabaseFileArray_Metadata metamodel class

	#region --- DatabaseServer persistent class
	/// <summary>
	///<para>This is the persistent DatabaseServer class, mapped to the DbServer class
	///of the RootSchema. Its instances are kept in the DbServerNDict dictionary,
	///which is keyed by name.</para>
	/// </summary>
	[MetadataType(typeof(DatabaseServer_Metadata))]
	[KnownType(typeof(SchemaEntity))]
	[DataContract(IsReference=true)]
	[JomlType(JomlTypeKind.Class, "DbServer", typeof(DatabaseServer))]
	[JoobClass("DbServer", "RootSchema")]
	public class DatabaseServer : SchemaEntity
	{
		// Type resolution metamodel
		static private DatabaseServer_Metadata _metaModel;
		static DatabaseServer()
		{
			// The metadata is cached once for the type. The public constructor reads metaClass
			// from it.
			_metaModel = MetadataCache<DatabaseServer_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public DatabaseServer(ClassPersistence lifetime): 
				base(lifetime, typeof(DatabaseServer), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		protected DatabaseServer(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
				base(lifetime, type, metaClass)
		{
		}		
	}  //End Class
	#endregion // DatabaseServer persistent class

	#region --- DatabaseServer_Metadata metamodel class

	public class DatabaseServer_Metadata: IDomainMetadata
	{
		internal SelroVel.Joob.ClassMetadata metaClass;
		
		private DatabaseServer_Metadata() { }

		/// <summary>
		/// Constructor of the DatabaseServer_Metadata class.
		/// </summary>
		public DatabaseServer_Metadata(IJoobConnection connection)
		{	
			metaClass = new ClassMetadata(connection, typeof(DatabaseServer), "DbServer", "RootSchema");
			InitializeProperties();
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties()
		{
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // DatabaseServer_Metadata metamodel class
	#region --- Multiton key class

	/// <summary>
	/// <para>The DbServerNDict has a named key. The DbServerNDictKey is as convenient
	/// way to build keys for the DbServerNDict. This class is a purely client-side class.
	/// You do not have to use it, since the multiton dictionary classes use lists of objects as keys.
	/// It is provided here merely to allow dictionary keys to be supplied in a manner
	/// that is more readable, strongly typed and less prone to errors.</para>
	/// 
	/// <para>The DbServerNDictKey was created from the data available in the DatabaseServer schema at the 
	/// time of its generation. Any changes to the DatabaseServer schema (for instance, changes to the 
	/// size of the keys, or addition of new keys) will not be reflected in the generated class.</para>
	/// </summary>
	[JoobDictionaryKeyClass(typeof(DbServerNDict))]
	public class DbServerNDictKey : JoobDictionaryKey
	{
		private static KeyMetadata _name;

		/// <summary>
		/// Blank constructor does not set any values in the key class
		/// </summary>
		public DbServerNDictKey() : 
			base(new KeyMetadata[] {_name})
		{
		}

		/// <summary>
		/// Constructor can be used to assign values to a key
		/// </summary>
		public DbServerNDictKey(String name)   : this()
		{
			// No length check is made here. The dictionary key is declared as 100 characters and
			// case-sensitive, so "Main" and "main" are different keys.
			this.Name = name;
		}
		/// <summary>
		/// <para>
		///	This is DbServerNDictKey 'name' class (read/write) key property that corresponds to the DatabaseServer property called 'name'.
		///	</para>
		///</summary>		
		[JoobDictionaryKey("name", 0, typeof(string), Length = 100, Ascending = true, CaseSensitive = true, SortOrder = 0)]
		public String Name
		{
			get
			{
				// The single key slot at index 0 holds the name. The cast assumes only strings are
				// stored there, as the Name setter does.
				return (string)Keys[0];
			}
			set
			{
				Keys[0] = value;	
			}
		}


		/// <summary>
		/// Sets up a metaclass based on the class it is placed into. This task is performed once when the class is first loaded. It is done this way so the class and its metadata are always in sync.
		/// </summary>
		private static ClassMetadata InitializeProperties(IJoobConnection connection)
		{
			// This reads the key metadata from the dictionary's metadata cache, so the key's shape
			// follows DbServerNDict_Metadata. It runs during static initialisation, through
			// memberClass, with a null connection.
			_name = MetadataCache<DbServerNDict_Metadata>.GetData(connection).nameMeta;
			return new ClassMetadata(connection, typeof ( DatabaseServer ), "DbServer", "RootSchema");
			
		}

		#region Schema definition
		/// <summary>
		/// Schema definition field
		/// </summary>
  		/// <remarks>
  		///	<para>
  		///	This corresponds to the definition of the class DbServerNDict in the RootSchema.
  		///	</para>
  		/// </remarks>
		protected static ClassMetadata memberClass = InitializeProperties(null);
		#endregion // Schema definition
	} // eof 'DbServerNDictKey' key class
	#endregion // Multiton key class
	#region --- Multiton dictionary class
	/// <summary>
	/// <para>
	///	The collection class for DbServerNDict objects in the RootSchema schema.
	///	 This type-safe collection accessor class gives convenient access 
	///	 to the multiton DatabaseServer objects.
	///	</para>
	/// </summary>
	[MetadataType(typeof(DbServerNDict_Metadata))]
	[KnownType(typeof(DbServerNDictKey))]
	[CollectionDataContract(IsReference=true)]
	[JomlType(JomlTypeKind.CollectionClass, "DbServerNDict", typeof(MemberKeyDictionary<DbServerNDictKey,DatabaseServer>),
	          MembershipType = typeof(DatabaseServer))]
	[JoobClass("DbServerNDict", "RootSchema")]
	public sealed class DbServerNDict : 
		MemberKeyDictionary<DbServerNDictKey,DatabaseServer>
	{
		// Type resolution metamodel
		static private DbServerNDict_Metadata _metaModel;
		static DbServerNDict()
		{
			// The static constructor runs before the public constructor, which needs
			// _metaModel.metaClass.
			_metaModel = MetadataCache<DbServerNDict_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public DbServerNDict(ClassPersistence lifetime) : 
				base(lifetime, typeof(DbServerNDict), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		internal DbServerNDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
			base(lifetime, type, metaClass)
		{
		}
	} // eof 'DbServerNDict' class

	#endregion // Multiton dictionary class

	#region --- DbServerNDict_Metadata metamodel class

	public class DbServerNDict_Metadata: IDomainMetadata
	{
		internal SelroVel.Joob.ClassMetadata metaClass;
		/// <summary>
		/// Metamodel of the key 'name' on 'DbServerNDict'.
		/// </summary>
		internal KeyMetadata nameMeta;
		
		private DbServerNDict_Metadata() { }

		/// <summary>
		/// Constructor of the DbServerNDict_Metadata class.
		/// </summary>
		public DbServerNDict_Metadata(IJoobConnection connection)
		{	
			metaClass = new ClassMetadata(connection, typeof(DbServerNDict), "DbServerNDict", "RootSchema");
			InitializeProperties(connection);
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties(IJoobConnection connection)
		{
			// This registers the name key as a string of at most 100 characters, case-sensitive
			// and ascending. It must match the JoobDictionaryKey attribute on
			// DbServerNDictKey.Name.
			nameMeta = metaClass.CheckMemberKey(typeof(DbServerNDict), typeof(DatabaseServer), "name", typeof(string), 100, CaseSensitivityOption.CaseSensitive, KeyOrderOption.Ascending);
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // DbServerNDict_Metadata metamodel class
	#region --- Multiton key class

	/// <summary>
	/// <para>The LockPolicyNDict has a named key. The LockPolicyKey is as convenient
	/// way to build keys for the LockPolicyNDict. This class is a purely client-side class.
	/// You do not have to use it, since the multiton dictionary classes use lists of objects as keys.
	/// It is provided here merely to allow dictionary keys to be supplied in a manner
	/// that is more readable, strongly typed and less prone to errors.</para>
	/// 
	/// <para>The LockPolicyKey was created from the data available in the LockPolicy schema at the 
	/// time of its generation. Any changes to the LockPolicy schema (for instance, changes to the 
	/// size of the keys, or addition of new keys) will not be reflected in the generated class.</para>
	/// </summary>
	[JoobDictionaryKeyClass(typeof(LockPolicyNDict))]
	public class LockPolicyKey : JoobDictionaryKey
	{
		private static KeyMetadata _name;

		/// <summary>
		/// Blank constructor does not set any values in the key class
		/// </summary>
		public LockPolicyKey() : 
			base(new KeyMetadata[] {_name})
		{
		}

		/// <summary>
		/// Constructor can be used to assign values to a key
		/// </summary>
		public LockPolicyKey(String name)   : this()
		{
			this.Name = name;
		}
		/// <summary>
		/// <para>
		///	This is LockPolicyKey 'name' class (read/write) key property that corresponds to the LockPolicy property called 'name'.
		///	</para>
		///</summary>		
		[JoobDictionaryKey("name", 0, typeof(string), Length = 100, Ascending = true, CaseSensitive = true, SortOrder = 0)]
		public String Name
		{
			get
			{
				return (string)Keys[0];
			}
			set
			{
				Keys[0] = value;	
			}
		}


		/// <summary>
		/// Sets up a metaclass based on the class it is placed into. This task is performed once when the class is first loaded. It is done this way so the class and its metadata are always in sync.
		/// </summary>
		private static ClassMetadata InitializeProperties(IJoobConnection connection)
		{
			// This works like the DbServerNDictKey setup, but the key metadata comes from
			// LockPolicyNDict_Metadata.
			_name = MetadataCache<LockPolicyNDict_Metadata>.GetData(connection).nameMeta;
			return new ClassMetadata(connection, typeof ( LockPolicy ), "LockPolicy", "RootSchema");
			
		}

		#region Schema definition
		/// <summary>
		/// Schema definition field
		/// </summary>
  		/// <remarks>
  		///	<para>
  		///	This corresponds to the definition of the class LockPolicyNDict in the RootSchema.
  		///	</para>
  		/// </remarks>
		protected static ClassMetadata memberClass = InitializeProperties(null);
		#endregion // Schema definition
	} // eof 'LockPolicyKey' key class
	#endregion // Multiton key class
	#region --- Multiton dictionary class
	/// <summary>
	/// <para>
	///	The collection class for LockPolicyNDict objects in the RootSchema schema.
	///	 This type-safe collection accessor class gives convenient access 
	///	 to the multiton LockPolicy objects.
	///	</para>
	/// </summary>
	[MetadataType(typeof(LockPolicyNDict_Metadata))]
	[KnownType(typeof(LockPolicyKey))]
	[JomlType(JomlTypeKind.CollectionClass, "LockPolicyNDict", typeof(MemberKeyDictionary<LockPolicyKey,LockPolicy>),
	          MembershipType = typeof(LockPolicy))]
	[JoobClass("LockPolicyNDict", "RootSchema")]
	[CollectionDataContract(IsReference=true)]
	public sealed class LockPolicyNDict : 
		MemberKeyDictionary<LockPolicyKey,LockPolicy>
	{
		// Type resolution metamodel
		static private LockPolicyNDict_Metadata _metaModel;
		static LockPolicyNDict()
		{
			// The static constructor runs before the public constructor, which needs
			// _metaModel.metaClass.
			_metaModel = MetadataCache<LockPolicyNDict_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public LockPolicyNDict(ClassPersistence lifetime) : 
				base(lifetime, typeof(LockPolicyNDict), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		internal LockPolicyNDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
			base(lifetime, type, metaClass)
		{
		}
	} // eof 'LockPolicyNDict' class

	#endregion // Multiton dictionary class

	#region --- LockPolicyNDict_Metadata metamodel class

	public class LockPolicyNDict_Metadata: IDomainMetadata
	{
		internal SelroVel.Joob.ClassMetadata metaClass;
		/// <summary>
		/// Metamodel of the key 'name' on 'LockPolicyNDict'.
		/// </summary>
		internal KeyMetadata nameMeta;
		
		private LockPolicyNDict_Metadata() { }

		/// <summary>
		/// Constructor of the LockPolicyNDict_Metadata class.
		/// </summary>
		public LockPolicyNDict_Metadata(IJoobConnection connection)
		{	
			metaClass = new ClassMetadata(connection, typeof(LockPolicyNDict), "LockPolicyNDict", "RootSchema");
			InitializeProperties(connection);
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties(IJoobConnection connection)
		{
			// This must match the 100-character, case-sensitive, ascending declaration on
			// LockPolicyKey.Name.
			nameMeta = metaClass.CheckMemberKey(typeof(LockPolicyNDict), typeof(LockPolicy), "name", typeof(string), 100, CaseSensitivityOption.CaseSensitive, KeyOrderOption.Ascending);
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // LockPolicyNDict_Metadata metamodel class
	#region --- Schema management extension methods
	/// <summary>
	/// A class to perform reorganisation and usage queries on the root Schema object.
	/// </summary>
	public static class Schema_Management
	{
		#region --- Extensions to the default generated code (by JOOB)
		#region --- Internal and Private Methods
		/// <summary>
		/// Every reorganisation helper acts on the root schema, not on a schema passed in by the
		/// caller.
		/// </summary>
		internal static SchemaColl ReorgGetRestartSchemas()
		{
			SchemaColl result = new SchemaColl(ClassPersistence.Transient);
			Schema.Rootschema()._reorgGetRestartSchemas(result);
			return result;
		}

		internal static bool ReorgInProgress()
		{
			return Schema.Rootschema()._reorgInProgress();
		}

		internal static bool ReorgIsReplayable()
		{
			return Schema.Rootschema()._reorgIsReplayable();
		}

		internal static bool ReorgIsRestartable()
		{
			return Schema.Rootschema()._reorgIsRestartable();
		}

		internal static bool ReorgRestartReorgRequired()
		{
			return Schema.Rootschema()._reorgRestartReorgRequired();
		}

		internal static bool ReorgIsWaitingForTransition()
		{
			return Schema.Rootschema()._reorgIsWaitingForTransition();
		}

		internal static bool ReorgAbort()
		{
			return Schema.Rootschema()._reorgAbort();
		}

		/// <summary>
		/// The integer comes straight from the server wait call; this code gives no meaning to its
		/// values.
		/// </summary>
		internal static int ReorgWaitForReorgToFinish(JoobSession session)
		{
			return Schema.Rootschema()._reorgWaitForReorgToFinish(session);
		}
		/// <summary>
		/// Arguments are forwarded to the server in the same order they are given here: schemas,
		/// allowUpdates, replayable, then the transition value.
		/// </summary>
		internal static JoobSession ReorgStartReorgApp(SchemaColl schemas, bool allowUpdates, bool replayable, int initiateTransition)
		{
			return Schema.Rootschema()._reorgStartReorgApp(schemas, allowUpdates, replayable, initiateTransition);
		}

		private static bool _reorgInProgress(this Schema self)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamBoolean resultParam = new JadeParamBoolean(Usage.Return))
			{
				self.SendMsg(metadata._reorgInProgressMeta, resultParam, new JadeParam[0]);
				return resultParam.Value;
			}
		}

		private static bool _reorgIsReplayable(this Schema self)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamBoolean resultParam = new JadeParamBoolean(Usage.Return))
			{
				self.SendMsg(metadata._reorgIsReplayableMeta, resultParam, new JadeParam[0]);
				return resultParam.Value;
			}
		}

		private static bool _reorgIsRestartable(this Schema self)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamBoolean resultParam = new JadeParamBoolean(Usage.Return))
			{
				self.SendMsg(metadata._reorgIsRestartableMeta, resultParam, new JadeParam[0]);
				return resultParam.Value;
			}
		}

		private static bool _reorgRestartReorgRequired(this Schema self)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamBoolean resultParam = new JadeParamBoolean(Usage.Return))
			{
				self.SendMsg(metadata._reorgRestartReorgRequiredMeta, resultParam, new JadeParam[0]);
				return resultParam.Value;
			}
		}

		private static bool _reorgIsWaitingForTransition(this Schema self)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamBoolean resultParam = new JadeParamBoolean(Usage.Return))
			{
				self.SendMsg(metadata._reorgIsWaitingForTransitionMeta, resultParam, new JadeParam[0]);
				return resultParam.Value;
			}
		}

		private static bool _reorgAbort(this Schema self)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamBoolean resultParam = new JadeParamBoolean(Usage.Return))
			{
				self.SendMsg(metadata._reorgAbortMeta, resultParam, new JadeParam[0]);
				return resultParam.Value;
			}
		}

		private static void _reorgGetRestartSchemas(this Schema self, SchemaColl schemas)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			// The collection is marked as an output parameter, so the server writes the
			// restartable schemas into it. ReorgGetRestartSchemas supplies a fresh transient
			// collection for this each time.
			using (JadeParam schemasParam = new JadeParamJadeObject(schemas, Usage.Output))
			{
				self.SendMsg(metadata._reorgGetRestartSchemasMeta, null, new JadeParam[] { schemasParam });
			}
		}

		private static int _reorgWaitForReorgToFinish(this Schema self, JoobSession session)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamInteger resultParam = new JadeParamInteger(Usage.Return))
			using (JadeParam sessionParam = new JadeParamJadeObject(session))
			{
				self.SendMsg(metadata._reorgWaitForReorgToFinishMeta, resultParam, new JadeParam[] { sessionParam });
				return resultParam.Value;
			}
		}

		private static JoobSession _reorgStartReorgApp(this Schema self, SchemaColl schemas, bool allowUpdates, bool replayable, int initiateTransition)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamObjectId resultParam = new JadeParamObjectId(Usage.Return))
			using (JadeParam schemasParam = new JadeParamJadeObject(schemas))
			using (JadeParam allowUpdatesParam = new JadeParamBoolean(allowUpdates))
			using (JadeParam replayableParam = new JadeParamBoolean(replayable))
			using (JadeParam transitionParam = new JadeParamInteger(initiateTransition))
			{
				self.SendMsg(metadata._reorgStartReorgAppMeta, resultParam, new JadeParam[] { schemasParam, allowUpdatesParam, replayableParam, transitionParam });
				// The result of starting the reorganisation is a session id, resolved in the
				// schema's context. Callers can pass that session to ReorgWaitForReorgToFinish.
				return self.Context.FindInstance<JoobSession>((ObjectId)resultParam.Value);
			}
		}
		#endregion
		#region --- Usage Queries
		internal static List<JoobSession> ProcessesWhoAreUsingWhat(string details)
		{
			List<JoobSession> result = new List<JoobSession>();
			// The server reply is read as lines separated by "\r\n"; empty lines are dropped, so
			// an empty reply yields an empty list rather than an error.
			foreach (string data in WhoIsUsingWhat(details).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
			    string[] token = data.Split('/');
				// Only lines whose first '/'-separated token is "process", compared
				// case-insensitively through ToLower, are used; every other line is skipped, as is
				// any line with fewer than two tokens.
				if ((token.Length >= 2) && (token[0].ToLower() == "process"))
				{
					ObjectId oid;
					// A second token that does not parse as an ObjectId is skipped without an
					// error, so malformed lines only shorten the result.
					if (ObjectId.TryParse(token[1], out oid))
					{
						// The lookup goes through the current context rather than the schema's own
						// context, so a session that context cannot resolve returns null and is
						// left out.
						JoobSession session = JoobContext.CurrentContext.FindInstance<JoobSession>(oid);
						if (session != null)
						{
							result.Add(session);
						}
					}
				}
			}
			return result;
		}


		internal static string WhoIsUsingWhat(string details)
		{
			return Schema.Rootschema()._whoIsUsingWhat(details);
		}

		/// <summary>
		/// The details string is sent unchanged, and the raw text reply is returned.
		/// ProcessesWhoAreUsingWhat depends on that text being made of "\r\n"-separated lines with
		/// '/'-separated tokens.
		/// </summary>
		internal static string _whoIsUsingWhat(this Schema self, string details)
		{
			Schema_Metadata metadata = Schema.getSchemaMetadata();
			using (JadeParamJadeString resultParam = new JadeParamJadeString(Usage.Return))
			using (JadeParam detailsParam = new JadeParamString(details))
			{
				self.SendMsg(metadata._whoIsUsingWhatMeta, resultParam, new JadeParam[] { detailsParam });
				return resultParam.Value;
			}
		}
		#endregion
		#endregion // Extensions to the default generated code (by JOOB)
	}
	#endregion // Schema management extension methods

	#region --- LockPolicy persistent class
	/// <summary>
	///<para>This is the persistent LockPolicy class, mapped to the LockPolicy class
	///of the RootSchema. It derives from <see cref="Routine"/>. Its instances are
	///kept in the LockPolicyNDict dictionary, which is keyed by name.</para>
	/// </summary>
	[MetadataType(typeof(LockPolicy_Metadata))]
	[KnownType(typeof(SchemaEntity))]
	[KnownType(typeof(Feature))]
	[KnownType(typeof(Script))]
	[KnownType(typeof(Routine))]
	[DataContract(IsReference=true)]
	[JomlType(JomlTypeKind.Class, "LockPolicy", typeof(LockPolicy))]
	[JoobClass("LockPolicy", "RootSchema")]
	public class LockPolicy : Routine
	{
		// Type resolution metamodel
		static private LockPolicy_Metadata _metaModel;
		static LockPolicy()
		{
			// The static constructor runs before the public constructor, which needs
			// _metaModel.metaClass.
			_metaModel = MetadataCache<LockPolicy_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public LockPolicy(ClassPersistence lifetime): 
				base(lifetime, typeof(LockPolicy), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		protected LockPolicy(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
				base(lifetime, type, metaClass)
		{
		}		
	}  //End Class
	#endregion // LockPolicy persistent class

	#region --- LockPolicy_Metadata metamodel class

	public class LockPolicy_Metadata: IDomainMetadata
	{
		internal SelroVel.Joob.ClassMetadata metaClass;
		
		private LockPolicy_Metadata() { }

		/// <summary>
		/// Constructor of the LockPolicy_Metadata class.
		/// </summary>
		public LockPolicy_Metadata(IJoobConnection connection)
		{	
			metaClass = new ClassMetadata(connection, typeof(LockPolicy), "LockPolicy", "RootSchema");
			InitializeProperties();
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties()
		{
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // LockPolicy_Metadata metamodel class

	#region --- Routine persistent class
	/// <summary>
	///<para>This is the persistent Routine class, mapped to the Routine class
	///of the RootSchema. It derives from <see cref="Script"/>.</para>
	/// </summary>
	[MetadataType(typeof(Routine_Metadata))]
	[KnownType(typeof(SchemaEntity))]
	[KnownType(typeof(Feature))]
	[KnownType(typeof(Script))]
	[DataContract(IsReference=true)]
	[JomlType(JomlTypeKind.Class, "Routine", typeof(Routine))]
	[JoobClass("Routine", "RootSchema")]
	public class Routine : Script
	{
		// Type resolution metamodel
		static private Routine_Metadata _metaModel;
		static Routine()
		{
			// The static constructor runs before the public constructor, which needs
			// _metaModel.metaClass.
			_metaModel = MetadataCache<Routine_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public Routine(ClassPersistence lifetime): 
				base(lifetime, typeof(Routine), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		protected Routine(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
				base(lifetime, type, metaClass)
		{
		}		
	}  //End Class
	#endregion // Routine persistent class

	#region --- Routine_Metadata metamodel class

	public class Routine_Metadata: IDomainMetadata
	{
		internal SelroVel.Joob.ClassMetadata metaClass;
		
		private Routine_Metadata() { }

		/// <summary>
		/// Constructor of the Routine_Metadata class.
		/// </summary>
		public Routine_Metadata(IJoobConnection connection)
		{	
			metaClass = new ClassMetadata(connection, typeof(Routine), "Routine", "RootSchema");
			InitializeProperties();
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties()
		{
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // Routine_Metadata metamodel class

	#region --- Script persistent class
	/// <summary>
	///<para>This is the persistent Script class, mapped to the Script class
	///of the RootSchema. It derives from <see cref="Feature"/>.</para>
	/// </summary>
	[MetadataType(typeof(Script_Metadata))]
	[KnownType(typeof(SchemaEntity))]
	[KnownType(typeof(Feature))]
	[DataContract(IsReference=true)]
	[JomlType(JomlTypeKind.Class, "Script", typeof(Script))]
	[JoobClass("Script", "RootSchema")]
	public class Script : Feature
	{
		// Type resolution metamodel
		static private Script_Metadata _metaModel;
		static Script()
		{
			// The static constructor runs before the public constructor, which needs
			// _metaModel.metaClass.
			_metaModel = MetadataCache<Script_Metadata>.GetData(null);
		}

		/// <summary>
		/// Class constructor 
		/// </summary> 
		public Script(ClassPersistence lifetime): 
				base(lifetime, typeof(Script), _metaModel.metaClass)
		{
		}

		/// <summary>
		/// Derived class constructor 
		/// </summary> 
		protected Script(ClassPersistence lifetime, Type type, ClassMetadata metaClass): 
				base(lifetime, type, metaClass)
		{
		}		
	}  //End Class
	#endregion // Script persistent class

	#region --- Script_Metadata metamodel class

	public class Script_Metadata: IDomainMetadata
	{
		internal SelroVel.Joob.ClassMetadata metaClass;
		
		private Script_Metadata() { }

		/// <summary>
		/// Constructor of the Script_Metadata class.
		/// </summary>
		public Script_Metadata(IJoobConnection connection)
		{	
			metaClass = new ClassMetadata(connection, typeof(Script), "Script", "RootSchema");
			InitializeProperties();
		}
				
		/// <summary>
		/// InitializeProperties method
		/// </summary> 
		private void InitializeProperties()
		{
		}  // end of InitializeProperties method
				
	} //End Class
	#endregion // Script_Metadata metamodel class
}
