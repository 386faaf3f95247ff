/*
 * Defines a two-part key of schema and name strings, and the generic member-key dictionary that
 * uses it to index AuditAccessClass members, mapped to the JADE class JadeAAClassByNameDict. The
 * metadata class resolves the dictionary class and both key definitions against a connection. The
 * key class takes its two KeyMetadata values from that metadata while its static fields
 * initialize, and every key instance hands them to its base. The dictionary's static constructor
 * loads the same metadata type for the class metadata it gives its base.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.Management
{
	[JoobDictionaryKeyClass(typeof(AuditAccessClassByNameDict<>))]
	public class AuditAccessClassByNameDictKey : JoobDictionaryKey
	{
		/// <summary>
		/// Static field initializers run in textual order, so this call, made with a null
		/// connection, fills _schema and _name before any constructor passes them to the base.
		/// Giving either field its own initializer would overwrite the values set here, because
		/// both are declared after this line.
		/// </summary>
		protected static ClassMetadata memberClass = InitializeProperties(null);
		
		static private KeyMetadata _schema;
		static private KeyMetadata _name;

		private static ClassMetadata InitializeProperties(IJoobConnection connection)
		{
			AuditAccessClassByNameDictKey._schema = MetadataCache<AuditAccessClassByNameDict_Metadata>.GetData(connection).schemaMeta;
			AuditAccessClassByNameDictKey._name = MetadataCache<AuditAccessClassByNameDict_Metadata>.GetData(connection).nameMeta;
			return new ClassMetadata(connection, typeof(AuditAccessClass), "JadeAAClass", "RootSchema");
		}
		

		/// <summary>
		/// Passes the key definitions in slot order, so Keys[0] is the schema and Keys[1] the name,
		/// matching positions 0 and 1 in the key attributes below.
		/// </summary>
		public AuditAccessClassByNameDictKey()
		: base(_schema, _name)
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor so the base holds the key definitions before the
		/// two setters write into Keys.
		/// </summary>
		public AuditAccessClassByNameDictKey(string schema, string name)
		: this()
		{
			this.Schema = schema;
			this.Name = name;
		}
		

		/// <summary>
		/// Proxied accessors for each JADE Key
		/// </summary>
		[JoobDictionaryKey("schema", 0, typeof(string), Length = 100, Ascending = true, CaseSensitive = true, SortOrder = 0)]
		public string Schema 
		{ 
			get
			{ 
				return (string)this.Keys[0]; 
			} 
			set
			{  
				this.Keys[0] = value; 
			}
		}

		/// <summary>
		/// Proxied accessors for each JADE Key
		/// </summary>
		[JoobDictionaryKey("name", 1, typeof(string), Length = 100, Ascending = true, CaseSensitive = true, SortOrder = 0)]
		public string Name 
		{ 
			get
			{ 
				return (string)this.Keys[1]; 
			} 
			set
			{  
				this.Keys[1] = value; 
			}
		}
	}
	
	[KnownType(typeof(AuditAccessClassByNameDictKey))]
	[JomlType(JomlTypeKind.MemberKeyDictionary, "JadeAAClassByNameDict", typeof(MemberKeyDictionary<AuditAccessClassByNameDictKey, AuditAccessClass>), MembershipType = typeof(AuditAccessClass))]
	[JoobClass("JadeAAClassByNameDict", "RootSchema")]
	[MetadataType(typeof(AuditAccessClassByNameDict_Metadata))]
	[DataContractAttribute(IsReference = true)]
	public class AuditAccessClassByNameDict<T> : MemberKeyDictionary<AuditAccessClassByNameDictKey, T> where T : AuditAccessClass
	{
		private static AuditAccessClassByNameDict_Metadata _metaModel;

		/// <summary>
		/// Runs once for each closed type T, so every T gets its own _metaModel reference to the
		/// same metadata type.
		/// </summary>
		static AuditAccessClassByNameDict()
		{ 
			AuditAccessClassByNameDict<T>._metaModel = MetadataCache<AuditAccessClassByNameDict_Metadata>.GetData();
		}
		
		/// <summary>
		/// Passes the open generic type definition, together with class metadata that was built for
		/// AuditAccessClassByNameDict&lt;AuditAccessClass&gt;.
		/// </summary>
		public AuditAccessClassByNameDict(ClassPersistence lifetime) : 
			base(lifetime, typeof(AuditAccessClassByNameDict<>), AuditAccessClassByNameDict<T>._metaModel.metaClass)
		{}	
	
		protected AuditAccessClassByNameDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{}	
	}
	
	public class AuditAccessClassByNameDict_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		//keys
		internal KeyMetadata schemaMeta;
		internal KeyMetadata nameMeta;

		
		/// <summary>
		/// Private default constructor - so that the JADE metamodel cannot be initialised without passing a Connection
		/// </summary>
		private AuditAccessClassByNameDict_Metadata()
		{}
		
		/// <summary>
		/// Initialise the metamodel with the Connection
		/// </summary>
		/// <param name="connection">current Connection</param>
		public AuditAccessClassByNameDict_Metadata(IJoobConnection connection)
		{
			// The class metadata must exist before InitializeProperties runs, because both key
			// lookups go through it.
			this.metaClass = new ClassMetadata(connection, typeof(AuditAccessClassByNameDict<AuditAccessClass>), "JadeAAClassByNameDict", "RootSchema");
			this.InitializeProperties(connection);
		}
		
		private void InitializeProperties(IJoobConnection connection)
		{
			// Both keys are case-sensitive, ascending, 100-character strings on AuditAccessClass
			// members, the same settings the key attributes carry. The length matches the one
			// checked for the schema and name properties of AuditAccessClass.
			this.schemaMeta = this.metaClass.CheckMemberKey(typeof(AuditAccessClassByNameDict<AuditAccessClass>), typeof(AuditAccessClass), "schema", typeof(string), 100, CaseSensitivityOption.CaseSensitive, KeyOrderOption.Ascending);
			this.nameMeta = this.metaClass.CheckMemberKey(typeof(AuditAccessClassByNameDict<AuditAccessClass>), typeof(AuditAccessClass), "name", typeof(string), 100, CaseSensitivityOption.CaseSensitive, KeyOrderOption.Ascending);
		}
	}
}
