/*
 * Defines a sealed set of DatabaseClassMap objects mapped to the schema class "SysDbClassMapSet"
 * in "RootSchema". When the type first initializes, it fetches a metadata object from
 * MetadataCache. The public constructor passes that object's ClassMetadata to the base set. The
 * metadata object builds its ClassMetadata from a connection.
 */
using System;
using SelroVel.Joob;
using SelroVel.Joob.Metadata;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.MetaSchema
{
	[KnownType(typeof(DatabaseClassMap))]
	[SelroVel.Joob.Metadata.JomlType(JomlTypeKind.Collection, "SysDbClassMapSet", typeof(ObjectSet<DatabaseClassMap>), MembershipType=typeof(DatabaseClassMap))]
	[JoobClass("SysDbClassMapSet", "RootSchema")]
	#pragma warning disable CS0618
	[System.Runtime.Serialization.CollectionDataContract(IsReference = true)]
	[MetadataType(typeof(SystemDatabaseClassMapSet_Metadata))]
	#pragma warning restore CS0618
	public sealed class SystemDatabaseClassMapSet : ObjectSet<DatabaseClassMap>
	{
		/// <summary>
		/// Every instance built through the public constructor shares this metaClass, so the cached
		/// metadata must already hold it before the first instance is made.
		/// </summary>
		private static SystemDatabaseClassMapSet_Metadata _metaModel = MetadataCache<SystemDatabaseClassMapSet_Metadata>.GetData();
	
		/// <summary>
		/// Because this static constructor is explicit, C# runs the field initializer above at
		/// first use of the type rather than at an earlier, unspecified time.
		/// </summary>
		static SystemDatabaseClassMapSet()
		{
		}
	
		public SystemDatabaseClassMapSet(ClassPersistence lifetime) : 
				base(lifetime, typeof(SystemDatabaseClassMapSet), _metaModel.metaClass)
		{
		}

		internal SystemDatabaseClassMapSet(ClassPersistence lifetime, Type type, ClassMetadata metaClass) :
			base(lifetime, type, metaClass)
		{
		}

	}
	
	public class SystemDatabaseClassMapSet_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;

		private SystemDatabaseClassMapSet_Metadata () {}

		public SystemDatabaseClassMapSet_Metadata(IJoobConnection connection)
		{
			metaClass = new ClassMetadata(connection, typeof(SystemDatabaseClassMapSet), "SysDbClassMapSet", "RootSchema");

			InitializeProperties();
		}

		private void InitializeProperties()
		{
		}

	}
}
