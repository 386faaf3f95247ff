/*
 * Defines a sealed set of DatabaseClassMap objects mapped to the schema class "UserDbClassMapSet"
 * in "RootSchema". The metadata comes from MetadataCache when the type initializes. The public
 * constructor passes its ClassMetadata to the base set. The internal constructor lets callers pass
 * their own type and metadata instead.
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
	[SelroVel.Joob.Metadata.JomlType(JomlTypeKind.Collection, "UserDbClassMapSet", typeof(ObjectSet<DatabaseClassMap>), MembershipType=typeof(DatabaseClassMap))]
	[JoobClass("UserDbClassMapSet", "RootSchema")]
	#pragma warning disable CS0618
	[System.Runtime.Serialization.CollectionDataContract(IsReference = true)]
	[MetadataType(typeof(UserDatabaseClassMapSet_Metadata))]
	#pragma warning restore CS0618
	public sealed class UserDatabaseClassMapSet : ObjectSet<DatabaseClassMap>
	{
		private static UserDatabaseClassMapSet_Metadata _metaModel = MetadataCache<UserDatabaseClassMapSet_Metadata>.GetData();
	
		static UserDatabaseClassMapSet()
		{
		}
	
		public UserDatabaseClassMapSet(ClassPersistence lifetime) : 
				base(lifetime, typeof(UserDatabaseClassMapSet), _metaModel.metaClass)
		{
		}

		internal UserDatabaseClassMapSet(ClassPersistence lifetime, Type type, ClassMetadata metaClass) :
			base(lifetime, type, metaClass)
		{
		}

	}
	
	public class UserDatabaseClassMapSet_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;

		private UserDatabaseClassMapSet_Metadata () {}

		public UserDatabaseClassMapSet_Metadata(IJoobConnection connection)
		{
			// The class and schema names here match the JoobClass attribute on
			// UserDatabaseClassMapSet. Change both together so the metadata and the attribute stay
			// aligned.
			metaClass = new ClassMetadata(connection, typeof(UserDatabaseClassMapSet), "UserDbClassMapSet", "RootSchema");

			InitializeProperties();
		}

		private void InitializeProperties()
		{
		}

	}
}
