using System;
using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.MetaSchema;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Data;
using System.Security;
using System.Threading;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace SelroVel.Joob.MetaSchema
{
	/// <summary>
	/// Meta-Model dealing with Root.Schema in the object schemas
	/// </summary>
	[JomlType(JomlTypeKind.User, "Schema", typeof(JoobObject))]
	[JoobClass("Schema", "RootSchema")]
	[MetadataType(typeof(Schema_Metadata))]
	[DataContract(IsReference=true)]
	[DebuggerDisplay("Name={Name}, Superschema={Superschema.Name}")]
	public class Schema : JoobObject
	{

		// Essential roots

		/// <summary>
		/// Holds the meta-model meta-data for CLIPPER and Dynamic statics.
		/// </summary>
		private static Schema_Metadata _metaModel;

		/// <summary>
		/// Holds the meta-model meta-data for JOOB.
		/// </summary>
		private static JoobObjectMetadata _metaModel_joobObject;


		/// <summary>
		/// Static constructor.
		/// </summary>
		static Schema()
		{
			// Both metadata lookups run once per process with a null connection; every property
			// getter and message send below depends on these fields being set.
			_metaModel = MetadataCache<Schema_Metadata>.GetData(null);
			// Separate metadata for the JoobObject-level messages used by IsVersioned,
			// GetCurrentVersion and GetLatestVersion.
			_metaModel_joobObject = MetadataCache<JoobObjectMetadata>.GetData(null);
		}


		/// <summary>
		/// Constructs a new JADE object of type Schema
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <returns>A newly constructed JADE object</returns>
		public Schema(ClassPersistence lifetime):
			base(lifetime, typeof(Schema), _metaModel.metaClass)
		{
		}
		/// <summary>
		///     Constructs a new JADE object of the specified type and ties it to the JOOB class.
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <param name="type">The concrete type for the object (for subclassing support)</param>
		/// <param name="metaClass">The class meta-data for the targeted JADE class</param>
		/// <returns></returns>
		protected Schema(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{
		}

		/// <summary>
		/// Returns the meta-data for the class
		/// </summary>
		internal static Schema_Metadata getSchemaMetadata()
		{
			return _metaModel;
		}


		// Property Definitions		
		
		
		/// <summary>
		/// Gets the valued of the jomVersion stored property.
		/// Used to keep the joml & schema files in sync
		/// </summary>
		public string JomVersion
		{
			get 
			{
				return GetPropertyString(
					_metaModel.metaClass,
					_metaModel.jomVersionMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the name stored property.
		/// primary dictionary key for schemas
		/// </summary>
		public string Name
		{
			get 
			{
				return GetPropertyString(
					_metaModel.metaClass,
					_metaModel.nameMeta);
			}
		}

		/// <summary>
		/// Gets a reference to the collection value of the _classesByNumber collection.
		/// dictionary that allows for efficient lookup of classes by classNo, usernos & subschema classes
		/// </summary>
		public ClassNumberDict ClassesByNumber
		{
			get 
			{
				return GetPropertyCollection<ClassNumberDict, Class>(
					_metaModel.metaClass,
					_metaModel.classesByNumberMeta);
			}
		}

		/// <summary>
		/// Gets a reference to the reference value of the superschema reference.
		/// for subschemas - their super schema
		/// </summary>
		public Schema Superschema
		{
			get 
			{
				return this.GetPropertyReference<Schema>(
					_metaModel.metaClass,
					_metaModel.superschemaMeta);
			}
		}

		/// <summary>
		/// Gets a reference to the collection value of the classes collection.
		/// dictionary of classes for the schema - used for efficient lookup
		/// </summary>
		public ClassNDict Classes
		{
			get 
			{
				return GetPropertyCollection<ClassNDict, Class>(
					_metaModel.metaClass,
					_metaModel.classesMeta);
			}
		}

		/// <summary>
		/// Gets a reference to the collection value of the databases collection.
		/// dictionary of databases for the schema - used for efficient lookup
		/// </summary>
		public DatabaseNDict Databases
		{
			get 
			{
				return GetPropertyCollection<DatabaseNDict, Database>(
					_metaModel.metaClass,
					_metaModel.databasesMeta);
			}
		}

		/// <summary>
		/// Gets a reference to the collection value of the subschemas collection.
		/// dictionary of immediate subschemas
		/// </summary>
		public SchemaNDict Subschemas
		{
			get 
			{
				return GetPropertyCollection<SchemaNDict, Schema>(
					_metaModel.metaClass,
					_metaModel.subschemasMeta);
			}
		}

		/// <summary>
		/// Gets the valued of the needsReorg stored property.
		/// 
		/// </summary>
		public bool NeedsReorg
		{
			get 
			{
				return GetPropertyBoolean(
					_metaModel.metaClass,
					_metaModel.needsReorgMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the number stored property.
		/// number of the schema - only set when the schema is made current
		/// </summary>
		public int Number
		{
			get 
			{
				return GetPropertyInt32(
					_metaModel.metaClass,
					_metaModel.numberMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the text stored property.
		/// text to go with the number to show its relevance
		/// </summary>
		public string Text
		{
			get 
			{
				return GetPropertyString(
					_metaModel.metaClass,
					_metaModel.textMeta);
			}
		}

		#region Method Implementation - specified
		
		/// <summary>
		/// Permission Checks: 
		///  CLIPPER/DYNAMIC: read/update on [Root.Schema::addClass]
		/// </summary>
		/// <param name="className"></param>
		/// <param name="superclassName"></param>
		/// <param name="mapFileName"></param>
		/// <param name="classAccess"></param>
		/// <param name="classAbstract"></param>
		/// <param name="classTransient"></param>
		/// <param name="createTransient"></param>
		/// <param name="classCollection"></param>
		/// <returns></returns>
		internal Class AddClass(string className, string superclassName, string mapFileName, string classAccess, bool classAbstract, bool classTransient, bool createTransient, bool classCollection)
		{
			// return value type: Root.JadeUserClass
			using (JadeParam retVal = 
					   new JadeParamJadeObject(Usage.Output))
			using (JadeParam @className_ = 
					   new JadeParamString(className))
			using (JadeParam @superclassName_ = 
					   new JadeParamString(superclassName))
			using (JadeParam @mapFileName_ = 
					   new JadeParamString(mapFileName))
			using (JadeParam @classAccess_ = 
					   new JadeParamString(classAccess))
			using (JadeParam @classAbstract_ = 
					   new JadeParamBoolean(classAbstract))
			using (JadeParam @classTransient_ = 
					   new JadeParamBoolean(classTransient))
			using (JadeParam @createTransient_ = 
					   new JadeParamBoolean(createTransient))
			using (JadeParam @classCollection_ = 
					   new JadeParamBoolean(classCollection))
			{

				// The eight inputs are sent in this fixed order, which must match the _addClass
				// parameter list on the server.
				SendMsg(_metaModel._addClassMeta,
						retVal,
						new []{@className_, @superclassName_, @mapFileName_, @classAccess_, @classAbstract_, @classTransient_, @createTransient_, @classCollection_});

				// return the result
				return Context.FindInstance<Class>(((JadeParamObjectId)retVal).Value);
			}			
		}

		/// <summary>
		/// Permission Checks: 
		///  CLIPPER/DYNAMIC: read on [Root.Schema::delClass]
		/// </summary>
		/// <param name="cls"></param>
		internal void DeleteClass(Class cls)
		{
			using (JadeParam @cls_ = 
					   new JadeParamJadeObject(cls, Usage.Input))
			{

				// No result is expected from delClass; any server failure surfaces as an exception
				// from SendMsg.
				SendMsg(_metaModel.delClassMeta,
						null,
						new []{@cls_});

			}			
		}

		#endregion
		


		#region Methods from Interface JoobObject
		
		
		/// <summary>
		/// Returns a boolean value indicating if the object has any versioned characteristics.
		/// </summary>
		public bool IsVersioned
		{
			get => SendMsgBoolean(_metaModel_joobObject._isVersionedMeta);
		}


		#endregion
		
		#region Method Implementations
		
		/// <summary>
		/// Return the root schema
		/// </summary>
		/// <returns></returns>
		public static Schema Rootschema()
		{
			// return value type: Root.Schema
			return (JoobContext.CurrentContext.FindInstance<Schema>(new ObjectId(1,1)));
		}
		
		
		public static Schema CurrentSchema()
		{
			// The schema name comes from the connection string, so the result depends on the
			// connection of the current context, not on any schema object.
			string schemaName = JoobContext.CurrentContext.Connection.ConnectionString.Schema;
			// GetSchema is sent to the root schema, so only schemas reachable from it by name are
			// found.
			return (Rootschema().GetSchema(schemaName));
		}

		/// <summary>
		/// Returns all the sub-schemas of the RootSchema (excluding schema 1 - default).
		/// 
		/// They are returned in subschemaNo order.
		/// </summary>
		internal static void AllSubschemasVer(SchemaColl subs, bool latest)
		{
			// The caller owns subs and it is filled in place; nothing is returned. The latest flag
			// is passed through unchanged.
			Rootschema()._allSubschemasVer(subs, latest);
		}

		/// <summary>
		/// Returns from the current schema the class with the specified name. Returns null if the class is not defined.
		/// </summary>
		/// <param name="className"></param>
		/// <returns></returns>
		public Class GetClass(string className)
		{
			// return value type: Root.JadeUserClass
			if (string.IsNullOrWhiteSpace(className)) throw new ArgumentNullException("className");

			using (JadeParam retVal = 
					   new JadeParamObjectId(Usage.Output))
			using (JadeParam @className_ = 
					   new JadeParamString(className))
			{

				// A null or whitespace className is rejected above before any message is sent.
				SendMsg(_metaModel.getClassMeta,
						retVal,
						new []{@className_});

				// return the result
				return Context.FindInstance<Class>(((JadeParamObjectId)retVal).Value);
			}			
		}
		
		public Schema GetSchema(string schemaName)
		{
			// schemaName: Type string, Nullable False, 
			// return value type: Root.Schema
			using (JadeParam retVal = 
					   new JadeParamObjectId(Usage.Output))
			using (JadeParam @schemaName_ = 
					   new JadeParamString(schemaName))
			{

				// schemaName is sent without a blank check, unlike GetClass, so a blank name goes
				// to the server as is.
				SendMsg(_metaModel.getSchemaMeta,
						retVal,
						new []{@schemaName_});

				// return the result
				return Context.FindInstance<Schema>(((JadeParamObjectId)retVal).Value);
			}			
		}

		/// <summary>
		/// Returns a SchemaColl of all the immediate and indirect subschemas of RootSchema (excluding schema 1 - default).
		/// 
		/// They are returned in subschemaNo order.
		/// </summary>
		public SchemaColl WithAllSubschemas()
		{
			// return value type: Root.SchemaColl
			var retVal = new SchemaColl(ClassPersistence.Transient);
			// The transient collection is passed as an input parameter and filled by the server;
			// the method then returns that same instance.
			using (JadeParam @coll_ = 
					   new JadeParamJadeObject(retVal, Usage.Input))
			{

				SendMsg(_metaModel.withAllSubschemasMeta,
						null,
						new []{@coll_});

				// return the result
				return retVal;
			}			
		}

		public Class GetClassByNumber(int classNo)
		{
			// classNo: Type int, Nullable False, 
			using (JadeParam retVal = 
					   new JadeParamObjectId(Usage.Output))
			using (JadeParam @classNo_ = 
					   new JadeParamInteger(classNo))
			{

				SendMsg(_metaModel.getClassByNumberMeta,
						retVal,
						new []{@classNo_});

				// return the result
				if (retVal.Value != null)
					return Context.FindInstance<Class>(((JadeParamObjectId)retVal).Value);
				// Reached when the server returns no class for classNo.
				return null;
			}			
		}

		public Class AddUserSubclass(Class superclass, string className, string mapFileName = null)
		{
			// superclass: Type Root.JadeUserClass, Nullable False, 
			// className: Type string, Nullable False, 
			// mapFileName: Type string, Nullable False, 
			// return value type: Root.JadeUserClass

			if (string.IsNullOrWhiteSpace(className)) throw new ArgumentNullException("className");

			using (JadeParam retVal = 
					   new JadeParamJadeObject(Usage.Output))
			using (JadeParam @superclass_ = 
					   new JadeParamJadeObject(superclass, Usage.Input))
			using (JadeParam @className_ = 
					   new JadeParamString(className, Usage.Input))
			using (JadeParam @mapFileName_ = 
					   new JadeParamString(mapFileName, Usage.Input))
			{

				// Parameter order superclass, className, mapFileName must match addUserSubclass on
				// the server.
				SendMsg(_metaModel.addUserSubclassMeta,
						retVal,
						new []{@superclass_, @className_, @mapFileName_});

				// return the result
				return Context.FindInstance<Class>(((JadeParamObjectId)retVal).Value);
			}			
		}
	
		[SecuritySafeCritical()]
		public void DeleteUserSubclass(Class superclass, string className)
		{
			// superclass: Type Root.JadeUserClass, Nullable False, 
			// className: Type string, Nullable False, 

			if (string.IsNullOrWhiteSpace(className)) throw new ArgumentNullException("className");

			// The lookup runs before any delete so that a name not in this schema returns quietly;
			// GetClass throws ArgumentNullException for blank names, which the check above already
			// covers.
			var cls = GetClass(className);

			// if it is not in this schema, there is nothing to delete;
			if (cls == null) return;

			// Only JoobClassInUseException leads to the restart-and-retry path; any other failure
			// from the delete reaches the caller unchanged.
			try
			{
				using (JadeParam @superclass_ = new JadeParamJadeObject(superclass, Usage.Input))
				using (JadeParam @className_ = new JadeParamString(className, Usage.Input))
				{
					// The first attempt sends both superclass and className.
					SendMsg(_metaModel.deleteUserSubclassMeta,
						null,
						new[] { @superclass_, @className_ });
				}
			}
			catch (JoobClassInUseException ex)
			{
				// ask the sessions that are using the class to restart...

				var jpa = JoobContext.CurrentContext.ProcessAgent;
				// ExtendedErrorText is read as a comma-separated list of session object ids;
				// entries that ObjectId.TryParse rejects are skipped instead of failing the
				// delete.
				var sessions = ex.ExtendedErrorText.Split(',');

				ObjectId sid = default;

				List<ObjectId> restarts = new List<ObjectId>();

				foreach (var s in sessions)
				{
					// A session is only tracked for follow-up when its id parses and the process
					// agent accepts the restart request; a refused request leaves the session out
					// of restarts.
					if (ObjectId.TryParse(s, out sid) && jpa.RequestSessionRestart(sid))
						restarts.Add(sid);
				}

				// With no session accepting a restart there is nothing to wait for, so the retry
				// follows at once without the two-second pause.
				if (restarts.Count > 0)
				{

					// give the sessions two seconds to process the restart - and if they can they will...

					System.Threading.Thread.Sleep(new TimeSpan(0, 0, 2));

					ObjectId node;
					int pid;

					using var log = new JomMsglog();

					// Each session that accepted a restart is checked once after the pause; one
					// that still reports details is logged at V4 and the retry goes ahead
					// regardless.
					foreach (var session in restarts)
					{
						try
						{
							// Node and process id are only logged when the agent returns true; a
							// false result logs nothing for that session.
							if (jpa.RequestSessionDetails(session, out node, out pid))
								log.Info(LoggingLevel.V4, "Session {0} on node {1} O/S process Id {2}, still appears to be using class '{3}'", session, node, pid, className);
						}
                        catch (JoobObjectNotFoundException)
                        {
							// fine - this means that the session has finished
                        }
					}
				}

				// retry the delete
				using (JadeParam @superclass_ = new JadeParamJadeObject(superclass, Usage.Input))
				using (JadeParam @className_ = new JadeParamString(className, Usage.Input))
				{
					// The retry sends the same superclass and class name as the first attempt.
					// If this call throws JoobClassInUseException again it is not caught here and
					// reaches the caller, so there is at most one restart round per call.
					SendMsg(_metaModel.deleteUserSubclassMeta, null, new[] { @superclass_, @className_ });
				}
			}
		}

		#endregion





		/// <summary>
		/// Returns the current schema entity based on what the current version of the schema is
		/// </summary>
		/// <returns></returns>
		public SchemaEntity GetCurrentVersion() 
		{
			using (JadeParam retVal = 
					   new JadeParamJadeObject(Usage.Output))
			{
				// The result is resolved as SchemaEntity, not Schema, while GetLatestVersion
				// resolves its result as Schema.
				SendMsg(_metaModel_joobObject._getCurrentVersionMeta,
						retVal);
				return (Context.FindInstance<SchemaEntity>((retVal as JadeParamJadeObject).Value));
			}
		}

		/// <summary>
		/// Returns the latest version, not the versionState, of the current version
		/// </summary>
		/// <returns></returns>
		public Schema GetLatestVersion() 
		{
			using (JadeParam retVal = 
					   new JadeParamJadeObject(Usage.Output))
			{
				SendMsg(_metaModel_joobObject._getLatestVersionMeta,
						retVal);
				return (Context.FindInstance<Schema>((retVal as JadeParamJadeObject).Value));
			}
		}

		#region Method Implementation - generated
		
		/// <summary>
		/// Permission Checks: 
		///  CLIPPER/DYNAMIC: read on [Root.Schema::_allSubschemasVer]
		/// </summary>
		/// <param name="subs"></param>
		/// <param name="latest"></param>
		private void _allSubschemasVer(SchemaColl subs, bool latest)
		{
			// subs is passed without an explicit usage, unlike the other object parameters here
			// which state Usage.Input or Usage.Output.
			using (JadeParam @subs_ = 
					   new JadeParamJadeObject(subs))
			using (JadeParam @latest_ = 
					   new JadeParamBoolean(latest))
			{

				SendMsg(_metaModel._allSubschemasVerMeta,
						null,
						new []{@subs_, @latest_});

			}			
		}

		#endregion

	}
	
	/// <summary>
	/// Contains meta-data for the class 'Schema'.
	/// </summary>
	public class Schema_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		internal PropertyMetadata nameMeta;
		internal PropertyMetadata superschemaMeta;
		internal PropertyMetadata classesByNumberMeta;
		internal PropertyMetadata classesMeta;
		internal PropertyMetadata databasesMeta;
		internal PropertyMetadata subschemasMeta;
		internal PropertyMetadata needsReorgMeta;
		internal PropertyMetadata numberMeta;
		internal PropertyMetadata textMeta;
		internal PropertyMetadata jomVersionMeta;
		internal MethodMetadata _addClassMeta;
		internal MethodMetadata _reorgInProgressMeta;
		internal MethodMetadata _reorgIsReplayableMeta;
		internal MethodMetadata _reorgIsRestartableMeta;
		internal MethodMetadata _reorgRestartReorgRequiredMeta;
		internal MethodMetadata _reorgIsWaitingForTransitionMeta;
		internal MethodMetadata _reorgAbortMeta;
		internal MethodMetadata _reorgWaitForReorgToFinishMeta;
		internal MethodMetadata _reorgStartReorgAppMeta;
		internal MethodMetadata _reorgGetRestartSchemasMeta;
		internal MethodMetadata _whoIsUsingWhatMeta;
		internal MethodMetadata _allSubschemasVerMeta;
		internal MethodMetadata delClassMeta;
		internal MethodMetadata getClassMeta;
		internal MethodMetadata getClassByNumberMeta;
		internal MethodMetadata getSchemaMeta;
		internal MethodMetadata withAllSubschemasMeta;
		internal MethodMetadata addUserSubclassMeta;
		internal MethodMetadata deleteUserSubclassMeta;

		/// <summary>
		/// Hide default constructor.
		/// </summary>
		private Schema_Metadata()
		{
		}

		/// <summary>
		/// Constructs a new meta-data object
		/// </summary>
		/// <param name="connection">Connection to use when metadata is missing</param>
		public Schema_Metadata(IJoobConnection connection)
		{
			// Validate the JADE meta-model to ensure that all the types, Joob classes, properties
			//  and methods are available and have correct characteristics as expressed via JOOB.
			//
			// Each check will find the corresponding model construct and throw InvalidJadeMetaModelExceptions
			//  if it does not exist or has the wrong characteristics.
			
			metaClass = new ClassMetadata(
				connection,
				typeof(Schema),
				"Schema",
				"RootSchema");
			
			this.InitializeProperties();
		}

		/// <summary>
		/// Checks the rest of the JADE meta-model.
		/// </summary>
		private void InitializeProperties()
		{
			// Name is checked as a string of length 100, matching the 100 on the SchemaNDictKey
			// name key.
			nameMeta = metaClass.CheckProperty(
				"name",
				typeof(System.String),
				100);
			superschemaMeta = metaClass.CheckProperty(
				"superschema",
				typeof(Schema));
			// Collection-valued properties are checked as ObjectId, since the stored value is a
			// reference to the collection object.
			classesByNumberMeta = metaClass.CheckProperty(
				"_classesByNumber",
				typeof(ObjectId));
			classesMeta = metaClass.CheckProperty(
				"classes",
				typeof(ObjectId));
			databasesMeta = metaClass.CheckProperty(
				"databases",
				typeof(ObjectId));
			subschemasMeta = metaClass.CheckProperty(
				"subschemas",
				typeof(ObjectId));
			needsReorgMeta = metaClass.CheckProperty(
				"needsReorg",
				typeof(Boolean));
			numberMeta = metaClass.CheckProperty(
				"number",
				typeof(Int32));
			textMeta = metaClass.CheckProperty(
				"text",
				typeof(System.String));
			// jomVersion is checked with length 9.
			jomVersionMeta = metaClass.CheckProperty(
				"jomVersion",
				typeof(System.String),
				9);
			_addClassMeta = metaClass.CheckMethod(
				metaClass,
				"_addClass");
			_reorgInProgressMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgInProgress");
			_reorgIsReplayableMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgIsReplayable");
			_reorgIsRestartableMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgIsRestartable");
			_reorgRestartReorgRequiredMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgRestartReorgRequired");
			_reorgIsWaitingForTransitionMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgIsWaitingForTransition");
			_reorgAbortMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgAbort");
			_reorgWaitForReorgToFinishMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgWaitForReorgToFinish");
			_reorgStartReorgAppMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgStartReorgApp");
			_reorgGetRestartSchemasMeta = metaClass.CheckMethod(
				metaClass,
				"_reorgGetRestartSchemas");
			_whoIsUsingWhatMeta = metaClass.CheckMethod(
				metaClass,
				"_whoIsUsingWhat");
			_allSubschemasVerMeta = metaClass.CheckMethod(
				metaClass,
				"_allSubschemasVer");
			delClassMeta = metaClass.CheckMethod(
				metaClass,
				"delClass");
			getClassMeta = metaClass.CheckMethod(
				metaClass,
				"getClass");
			getClassByNumberMeta = metaClass.CheckMethod(
				metaClass,
				"getClassByNumber");
			getSchemaMeta = metaClass.CheckMethod(
				metaClass,
				"getSchema");
			withAllSubschemasMeta = metaClass.CheckMethod(
				metaClass,
				"withAllSubschemas");
			addUserSubclassMeta = metaClass.CheckMethod(
				metaClass,
				"addUserSubclass");
			deleteUserSubclassMeta = metaClass.CheckMethod(
				metaClass,
				"deleteUserSubclass");
		}
	}

	/// <summary>
	/// Meta-Model dealing with collections of Root.Schema in the object schemas
	/// </summary>
	[KnownType(typeof(SelroVel.Joob.MetaSchema.Schema))]
	[JomlType(JomlTypeKind.UserCollection, "SchemaColl", typeof(ObjectArray<Schema>), MembershipType=typeof(Schema))]
	[JoobClass("SchemaColl", "RootSchema")]
	[MetadataType(typeof(SchemaColl_Metadata))]
	[CollectionDataContract(IsReference=true)]
	public sealed class SchemaColl : ObjectArray<Schema>
	{

		// Essential roots

		/// <summary>
		/// Holds the meta-model meta-data for CLIPPER and Dynamic statics.
		/// </summary>
		private static SchemaColl_Metadata _metaModel;


		/// <summary>
		/// Static constructor.
		/// </summary>
		static SchemaColl()
		{
			// Set once per process; the public constructor reads metaClass from it.
			_metaModel = MetadataCache<SchemaColl_Metadata>.GetData(null);
		}


		/// <summary>
		///     Supports Xml serialisation default constructor.
		/// </summary>
		internal SchemaColl():
			this(ClassPersistence.Transient)
		{
		}
		/// <summary>
		/// Constructs a new JADE object of type SchemaColl
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <returns>A newly constructed JADE object</returns>
		public SchemaColl(ClassPersistence lifetime):
			base(lifetime, typeof(SchemaColl), _metaModel.metaClass)
		{
		}
		/// <summary>
		/// Constructs a new JADE object of the specified type and ties it to the JOOB class.
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <param name="type">The concrete type for the object (for subclassing support)</param>
		/// <param name="metaClass">The class meta-data for the targeted JADE class</param>
		/// <returns></returns>
		internal SchemaColl(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{
		}

	}
	
	/// <summary>
	/// Contains meta-data for the class 'SchemaColl'.
	/// </summary>
	public class SchemaColl_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;

		/// <summary>
		/// Hide default constructor.
		/// </summary>
		private SchemaColl_Metadata()
		{
		}

		/// <summary>
		/// Constructs a new meta-data object
		/// </summary>
		/// <param name="connection">Connection to use when metadata is missing</param>
		public SchemaColl_Metadata(IJoobConnection connection)
		{
			// Validate the JADE meta-model to ensure that all the types, Joob classes, properties
			//  and methods are available and have correct characteristics as expressed via JOOB.
			//
			// Each check will find the corresponding model construct and throw InvalidJadeMetaModelExceptions
			//  if it does not exist or has the wrong characteristics.
			
			metaClass = new ClassMetadata(
				connection,
				typeof(SchemaColl),
				"SchemaColl",
				"RootSchema");
			
			this.InitializeProperties();
		}

		/// <summary>
		/// Checks the rest of the JADE meta-model.
		/// </summary>
		private void InitializeProperties()
		{
		}
	}

	/// <summary>
	/// Meta-Model dealing with Root.SchemaEntity in the object schemas
	/// </summary>
	[JomlType(JomlTypeKind.User, "SchemaEntity", typeof(JoobObject))]
	[JoobClass("SchemaEntity", "RootSchema")]
	[MetadataType(typeof(SchemaEntity_Metadata))]
	[DataContract(IsReference=true)]
	public class SchemaEntity : JoobObject
	{

		// Essential roots

		/// <summary>
		/// Holds the meta-model meta-data for CLIPPER and Dynamic statics.
		/// </summary>
		private static SchemaEntity_Metadata _metaModel;

		/// <summary>
		/// Holds the meta-model meta-data for JOOB.
		/// </summary>
		private static JoobObjectMetadata _metaModel_joobObject;


		/// <summary>
		/// Static constructor.
		/// </summary>
		static SchemaEntity()
		{
			_metaModel = MetadataCache<SchemaEntity_Metadata>.GetData(null);
			_metaModel_joobObject = MetadataCache<JoobObjectMetadata>.GetData(null);
		}


		/// <summary>
		/// Constructs a new JADE object of type SchemaEntity
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <returns>A newly constructed JADE object</returns>
		public SchemaEntity(ClassPersistence lifetime):
			base(lifetime, typeof(SchemaEntity), _metaModel.metaClass)
		{
		}
		/// <summary>
		///     Constructs a new JADE object of the specified type and ties it to the JOOB class.
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <param name="type">The concrete type for the object (for subclassing support)</param>
		/// <param name="metaClass">The class meta-data for the targeted JADE class</param>
		/// <returns></returns>
		protected SchemaEntity(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{
		}


		// Property Definitions		
		
		
		/// <summary>
		/// Gets the valued of the abstract stored property.
		/// is the class abstract
		/// </summary>
		public bool Abstract
		{
			get 
			{
				return GetPropertyBoolean(
					_metaModel.metaClass,
					_metaModel.abstractMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the access stored property.
		/// simple or compound
		/// </summary>
		public Access Access
		{
			get 
			{
				// The stored character is cast straight to Access; a character with no matching
				// enum value still casts without error.
				return (Access)GetPropertyCharacter(
					_metaModel.metaClass,
					_metaModel.accessMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the name stored property.
		/// name of the item, e.g. Employee
		/// </summary>
		public string Name
		{
			get 
			{
				return GetPropertyString(
					_metaModel.metaClass,
					_metaModel.nameMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the number stored property.
		/// JADE oid for the schema item
		/// </summary>
		public int Number
		{
			get 
			{
				return GetPropertyInt32(
					_metaModel.metaClass,
					_metaModel.numberMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the subAccess stored property.
		/// how to access subordinate objects: 'R' – via a reference, 'C' as a copy object, 'S' – as a primitive so not touchable
		/// </summary>
		public SubAccess SubAccess
		{
			get 
			{
				// Same direct character-to-enum cast as Access, here to SubAccess.
				return (SubAccess)GetPropertyCharacter(
					_metaModel.metaClass,
					_metaModel.subAccessMeta);
			}
		}
		
		/// <summary>
		/// Gets the valued of the text stored property.
		/// comment about the schema item
		/// </summary>
		public string Text
		{
			get 
			{
				return GetPropertyString(
					_metaModel.metaClass,
					_metaModel.textMeta);
			}
		}


		#region Methods from Interface JoobObject
		
		
		/// <summary>
		/// Returns a boolean value indicating if the object has any versioned characteristics.
		/// </summary>
		public bool IsVersioned
		{
			get => SendMsgBoolean(_metaModel_joobObject._isVersionedMeta);
		}


		#endregion




		/// <summary>
		/// Returns the current version, if it does not have versioned characteristics just return itself
		/// </summary>
		/// <returns></returns>
		public SchemaEntity GetCurrentVersion() 
		{
			using (JadeParam retVal = 
					   new JadeParamJadeObject(Usage.Output))
			{
				SendMsg(_metaModel_joobObject._getCurrentVersionMeta,
						retVal);
				return (Context.FindInstance<SchemaEntity>((retVal as JadeParamJadeObject).Value));
			}
		}
	
		/// <summary>
		/// Returns the latest version, not the versionState, of the current version
		/// </summary>
		/// <returns></returns>
		public SchemaEntity GetLatestVersion() 
		{
			using (JadeParam retVal = 
					   new JadeParamJadeObject(Usage.Output))
			{
				SendMsg(_metaModel_joobObject._getLatestVersionMeta,
						retVal);
				return (Context.FindInstance<SchemaEntity>((retVal as JadeParamJadeObject).Value));
			}
		}

		/// <summary>
		/// Returns the dot net type corresponding to the instance
		/// 
		/// NOTE: called cf GetInstType - as you do not pass an instance
		/// 
		/// NOTE: need to override on byName properties (and compAttributes and prims collections)
		///		  attached to the class or its subordinates
		/// </summary>
		public virtual System.Type GetDotNetType()
		{
			// Base behaviour always throws; only subclasses that override this give a type.
			throw new System.NotImplementedException(
				"Currently only implemented on; Class, PrimType, Property, UserClass");

		}


		

	}
	
	/// <summary>
	/// Contains meta-data for the class 'SchemaEntity'.
	/// </summary>
	public class SchemaEntity_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		internal PropertyMetadata abstractMeta;
		internal PropertyMetadata accessMeta;
		internal PropertyMetadata nameMeta;
		internal PropertyMetadata numberMeta;
		internal PropertyMetadata subAccessMeta;
		internal PropertyMetadata textMeta;

		/// <summary>
		/// Hide default constructor.
		/// </summary>
		private SchemaEntity_Metadata()
		{
		}

		/// <summary>
		/// Constructs a new meta-data object
		/// </summary>
		/// <param name="connection">Connection to use when metadata is missing</param>
		public SchemaEntity_Metadata(IJoobConnection connection)
		{
			// Validate the JADE meta-model to ensure that all the types, Joob classes, properties
			//  and methods are available and have correct characteristics as expressed via JOOB.
			//
			// Each check will find the corresponding model construct and throw InvalidJadeMetaModelExceptions
			//  if it does not exist or has the wrong characteristics.
			
			metaClass = new ClassMetadata(
				connection,
				typeof(SchemaEntity),
				"SchemaEntity",
				"RootSchema");
			
			this.InitializeProperties();
		}

		/// <summary>
		/// Checks the rest of the JADE meta-model.
		/// </summary>
		private void InitializeProperties()
		{
			abstractMeta = metaClass.CheckProperty(
				"abstract",
				typeof(System.Boolean));
			accessMeta = metaClass.CheckProperty(
				"access",
				typeof(System.Char));
			nameMeta = metaClass.CheckProperty(
				"name",
				typeof(System.String),
				100);
			numberMeta = metaClass.CheckProperty(
				"number",
				typeof(System.Int32));
			subAccessMeta = metaClass.CheckProperty(
				"subAccess",
				typeof(System.Char));
			textMeta = metaClass.CheckProperty(
				"text",
				typeof(System.String));
		}
	}

	/// <summary>
	/// Meta-data for the member key for SchemaNDict
	/// </summary>
	[JoobDictionaryKeyClass(typeof(SchemaNDict))]
	public class SchemaNDictKey : JoobDictionaryKey
	{
		/// <summary>
		/// Key meta-data for the 'name' key.
		/// </summary>
		private static KeyMetadata _name;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SchemaNDictKey():
			base(new KeyMetadata[] { _name })
		{
		}

		/// <summary>
		/// Constructor allowing initialisation of key fields.
		/// </summary>
		public SchemaNDictKey(string name):
			this()
		{
			this.Name = name;
		}

		
		/// <summary>
		/// The 'name' property.
		/// </summary>
		[JoobDictionaryKey("name", 0, typeof(System.String), Length=100, Ascending=true, CaseSensitive=true, SortOrder=0)]
		public string Name
		{
			// Keys[0] holds the single name key; the index matches position 0 in the attribute.
			get { return (System.String)Keys[0]; }
			set { Keys[0] = value; }
		}

		/// <summary>
		/// Initializes the JadePropertyMetadata and JadeClassMetadata for this class.
		/// </summary>
		private static ClassMetadata InitializeProperties(IJoobConnection connection)
		{
			// This runs from the static field initializer below with a null connection, filling
			// _name before any key instance is built; the default constructor passes _name to the
			// base.
			_name = MetadataCache<SchemaNDict_Metadata>.GetData(connection).nameMeta;
			// The member class for the key is Schema, not SchemaNDict, since keys are taken from
			// member objects.
			return new ClassMetadata(
				connection,
				typeof(Schema),
				"Schema",
				"RootSchema");
		}

		/// <summary>
		/// <see cref="ClassMetadata" /> for this class.
		/// </summary>
		protected static ClassMetadata memberClass = InitializeProperties(null);
	}

	/// <summary>
	/// Meta-Model dealing with Root.SchemaNDict in the object schemas
	/// </summary>
	[KnownType(typeof(SelroVel.Joob.MetaSchema.SchemaNDictKey))]
	[JomlType(JomlTypeKind.UserCollection, "SchemaNDict", typeof(MemberKeyDictionary<SchemaNDictKey, Schema>), MembershipType=typeof(Schema))]
	[JoobClass("SchemaNDict", "RootSchema")]
	[MetadataType(typeof(SchemaNDict_Metadata))]
	[CollectionDataContract(IsReference=true)]
	public sealed class SchemaNDict : MemberKeyDictionary<SchemaNDictKey, Schema>
	{

		// Essential roots

		/// <summary>
		/// Holds the meta-model meta-data for CLIPPER and Dynamic statics.
		/// </summary>
		private static SchemaNDict_Metadata _metaModel;


		/// <summary>
		/// Static constructor.
		/// </summary>
		static SchemaNDict()
		{
			// Set once per process; the public constructor reads metaClass from it.
			_metaModel = MetadataCache<SchemaNDict_Metadata>.GetData(null);
		}


		/// <summary>
		///     Supports Xml serialisation default constructor.
		/// </summary>
		internal SchemaNDict():
			this(ClassPersistence.Transient)
		{
		}
		/// <summary>
		/// Constructs a new JADE object of type SchemaNDict
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <returns>A newly constructed JADE object</returns>
		public SchemaNDict(ClassPersistence lifetime):
			base(lifetime, typeof(SchemaNDict), _metaModel.metaClass)
		{
		}
		/// <summary>
		/// Constructs a new JADE object of the specified type and ties it to the JOOB class.
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <param name="type">The concrete type for the object (for subclassing support)</param>
		/// <param name="metaClass">The class meta-data for the targeted JADE class</param>
		/// <returns></returns>
		internal SchemaNDict(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{
		}

	}
	
	/// <summary>
	/// Contains meta-data for the class 'SchemaNDict'.
	/// </summary>
	public class SchemaNDict_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		internal KeyMetadata nameMeta;

		/// <summary>
		/// Hide default constructor.
		/// </summary>
		private SchemaNDict_Metadata()
		{
		}

		/// <summary>
		/// Constructs a new meta-data object
		/// </summary>
		/// <param name="connection">Connection to use when metadata is missing</param>
		public SchemaNDict_Metadata(IJoobConnection connection)
		{
			// Validate the JADE meta-model to ensure that all the types, Joob classes, properties
			//  and methods are available and have correct characteristics as expressed via JOOB.
			//
			// Each check will find the corresponding model construct and throw InvalidJadeMetaModelExceptions
			//  if it does not exist or has the wrong characteristics.
			
			metaClass = new ClassMetadata(
				connection,
				typeof(SchemaNDict),
				"SchemaNDict",
				"RootSchema");
			
			this.InitializeProperties(connection);
		}

		/// <summary>
		/// Checks the rest of the JADE meta-model.
		/// </summary>
		private void InitializeProperties(IJoobConnection connection)
		{
			// Key settings here (length 100, case sensitive, ascending) must agree with the
			// JoobDictionaryKey attribute on SchemaNDictKey.Name.
			nameMeta = metaClass.CheckMemberKey(
				typeof(SchemaNDict),
				typeof(Schema),
				"name",
				typeof(System.String),
				100,
				CaseSensitivityOption.Sensitive,
				KeyOrderOption.Ascending);
		}
	}

	/// <summary>
	/// Meta-Model dealing with Root.JadeUserClass in the object schemas
	/// </summary>
	[KnownType(typeof(SelroVel.Joob.MetaSchema.Property))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.Attribute))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.CompAttribute))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.PrimAttribute))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.DynamicPrimAttribute))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.Reference))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.ImplicitInverseRef))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.DynamicImplicitInverseRef))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.ExplicitInverseRef))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.DynamicPropertyCluster))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.CollClass))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.Class))]
	[JomlType(JomlTypeKind.User, "JadeUserClass", typeof(Class))]
	[JoobClass("JadeUserClass", "RootSchema")]
	[MetadataType(typeof(UserClass_Metadata))]
	[DataContract(IsReference=true)]
	public class UserClass : Class
	{

		// Essential roots

		/// <summary>
		/// Holds the meta-model meta-data for CLIPPER and Dynamic statics.
		/// </summary>
		private static UserClass_Metadata _metaModel;


		/// <summary>
		/// Static constructor.
		/// </summary>
		static UserClass()
		{
			// Set once per process; the public constructor reads metaClass from it.
			_metaModel = MetadataCache<UserClass_Metadata>.GetData(null);
		}


		/// <summary>
		/// Constructs a new JADE object of type UserClass
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <returns>A newly constructed JADE object</returns>
		public UserClass(ClassPersistence lifetime):
			base(lifetime, typeof(UserClass), _metaModel.metaClass)
		{
		}
		/// <summary>
		///     Constructs a new JADE object of the specified type and ties it to the JOOB class.
		/// </summary>
		/// <param name="lifetime">The lifetime for the new object</param>
		/// <param name="type">The concrete type for the object (for subclassing support)</param>
		/// <param name="metaClass">The class meta-data for the targeted JADE class</param>
		/// <returns></returns>
		protected UserClass(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{
		}

	}
	
	/// <summary>
	/// Contains meta-data for the class 'UserClass'.
	/// </summary>
	public class UserClass_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;

		/// <summary>
		/// Hide default constructor.
		/// </summary>
		private UserClass_Metadata()
		{
		}

		/// <summary>
		/// Constructs a new meta-data object
		/// </summary>
		/// <param name="connection">Connection to use when metadata is missing</param>
		public UserClass_Metadata(IJoobConnection connection)
		{
			// Validate the JADE meta-model to ensure that all the types, Joob classes, properties
			//  and methods are available and have correct characteristics as expressed via JOOB.
			//
			// Each check will find the corresponding model construct and throw InvalidJadeMetaModelExceptions
			//  if it does not exist or has the wrong characteristics.
			
			metaClass = new ClassMetadata(
				connection,
				typeof(UserClass),
				"JadeUserClass",
				"RootSchema");
			
			this.InitializeProperties(connection);
		}

		/// <summary>
		/// Checks the rest of the JADE meta-model.
		/// </summary>
		private void InitializeProperties(IJoobConnection connection)
		{
		}
	}
}
