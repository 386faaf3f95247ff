/*
 * Defines a single-int key and the generic member-key dictionary that indexes AuditAccessClass
 * members by number, mapped to the JADE class JadeAAClassDict. The key class takes its one
 * KeyMetadata from AuditAccessClassDict_Metadata during static field initialization and passes it
 * to its base on every construction. The dictionary's static constructor loads the same metadata
 * type for the class metadata it passes to its base.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.Management
{
	[JoobDictionaryKeyClass(typeof(AuditAccessClassDict<>))]
	public class AuditAccessClassDictKey : JoobDictionaryKey
	{
		/// <summary>
		/// Static initializers run in textual order, so _number is set here before any key is
		/// constructed. An initializer added to _number would overwrite it.
		/// </summary>
		protected static ClassMetadata memberClass = InitializeProperties(null);
		
		static private KeyMetadata _number;

		private static ClassMetadata InitializeProperties(IJoobConnection connection)
		{
			AuditAccessClassDictKey._number = MetadataCache<AuditAccessClassDict_Metadata>.GetData(connection).numberMeta;
			return new ClassMetadata(connection, typeof(AuditAccessClass), "JadeAAClass", "RootSchema");
		}
		

		public AuditAccessClassDictKey()
		: base(_number)
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor so the base holds the key definition before
		/// Number writes Keys[0].
		/// </summary>
		public AuditAccessClassDictKey(int number)
		: this()
		{
			this.Number = number;
		}
		

		/// <summary>
		/// Proxied accessors for each JADE Key
		/// </summary>
		[JoobDictionaryKey("number", 0, typeof(int), Length = 4, Ascending = true, CaseSensitive = true, SortOrder = 0)]
		public int Number 
		{ 
			get
			{ 
				return (int)this.Keys[0]; 
			} 
			set
			{  
				this.Keys[0] = value; 
			}
		}
	}
	
	[KnownType(typeof(AuditAccessClassDictKey))]
	[JomlType(JomlTypeKind.MemberKeyDictionary, "JadeAAClassDict", typeof(MemberKeyDictionary<AuditAccessClassDictKey, AuditAccessClass>), MembershipType = typeof(AuditAccessClass))]
	[JoobClass("JadeAAClassDict", "RootSchema")]
	[MetadataType(typeof(AuditAccessClassDict_Metadata))]
	[DataContractAttribute(IsReference = true)]
	public class AuditAccessClassDict<T> : MemberKeyDictionary<AuditAccessClassDictKey, T> where T : AuditAccessClass
	{
		private static AuditAccessClassDict_Metadata _metaModel;

		/// <summary>
		/// Runs once for each closed type T, and each run reads metadata for the same JADE class.
		/// </summary>
		static AuditAccessClassDict()
		{ 
			AuditAccessClassDict<T>._metaModel = MetadataCache<AuditAccessClassDict_Metadata>.GetData();
		}
		
		/// <summary>
		/// Passes the open generic definition, plus class metadata built for
		/// AuditAccessClassDict&lt;AuditAccessClass&gt;.
		/// </summary>
		public AuditAccessClassDict(ClassPersistence lifetime) : 
			base(lifetime, typeof(AuditAccessClassDict<>), AuditAccessClassDict<T>._metaModel.metaClass)
		{}	
	
		protected AuditAccessClassDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{}	
	}
	
	public class AuditAccessClassDict_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		//keys
		internal KeyMetadata numberMeta;

		
		/// <summary>
		/// Private default constructor - so that the JADE metamodel cannot be initialised without passing a Connection
		/// </summary>
		private AuditAccessClassDict_Metadata()
		{}
		
		/// <summary>
		/// Initialise the metamodel with the Connection
		/// </summary>
		/// <param name="connection">current Connection</param>
		public AuditAccessClassDict_Metadata(IJoobConnection connection)
		{
			this.metaClass = new ClassMetadata(connection, typeof(AuditAccessClassDict<AuditAccessClass>), "JadeAAClassDict", "RootSchema");
			this.InitializeProperties(connection);
		}
		
		private void InitializeProperties(IJoobConnection connection)
		{
			// The key is the int property number in ascending order. Unlike the by-name keys, no
			// length is passed.
			this.numberMeta = this.metaClass.CheckMemberKey(typeof(AuditAccessClassDict<AuditAccessClass>), typeof(AuditAccessClass), "number", typeof(int), CaseSensitivityOption.CaseInsensitive, KeyOrderOption.Ascending);
		}
	}
}
