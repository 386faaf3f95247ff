/*
 * Maps a .NET collection of UnknownJoobObject members onto the general JADE class Collection in
 * RootSchema. The static constructor loads UnknownJoobObjectCollection_Metadata once. The public
 * constructor passes that metadata's class metadata to the JoobCollection base. The metadata class
 * resolves only the class itself and looks up no properties or methods.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob.Management
{
	/// <summary>
	/// The known types name the JADE metaschema Class and CollClass, as well as UnknownJoobObject,
	/// for data contract serialization of the collection.
	/// </summary>
	[KnownType(typeof(SelroVel.Joob.MetaSchema.Class))]
	[KnownType(typeof(SelroVel.Joob.MetaSchema.CollClass))]
	[KnownType(typeof(UnknownJoobObject))]
	[JomlType(JomlTypeKind.MemberKeyDictionary, "UnknownJoobObjectCollection", typeof(JoobCollection<JoobObject>), MembershipType = typeof(JoobObject))]
	[JoobClass("Collection", "RootSchema")]
	[MetadataType(typeof(UnknownJoobObjectCollection_Metadata))]
	[CollectionDataContractAttribute(IsReference = true)]
	public class UnknownJoobObjectCollection : JoobCollection<UnknownJoobObject>
	{
		private static UnknownJoobObjectCollection_Metadata _metaModel;

		
		static UnknownJoobObjectCollection()
		{ 
			UnknownJoobObjectCollection._metaModel = MetadataCache<UnknownJoobObjectCollection_Metadata>.GetData();
		}
		
		private UnknownJoobObjectCollection() {}
		
		/// <summary>
		/// Uses the class metadata loaded by the static constructor, which always runs before this
		/// instance constructor.
		/// </summary>
		public UnknownJoobObjectCollection(ClassPersistence lifetime) : 
			base(lifetime, typeof(UnknownJoobObjectCollection), _metaModel.metaClass)
		{}	
	
		/// <summary>
		/// Lets a subclass supply its own type and class metadata instead of the ones fixed above.
		/// </summary>
		protected UnknownJoobObjectCollection(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{}	
	}

	public class UnknownJoobObjectCollection_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		
		/// <summary>
		/// Private default constructor - so that the JADE metamodel cannot be initialised without passing a Connection
		/// </summary>
		private UnknownJoobObjectCollection_Metadata()
		{}
		
		/// <summary>
		/// Initialise the metamodel with the Connection
		/// </summary>
		/// <param name="connection">current Connection</param>
		public UnknownJoobObjectCollection_Metadata(IJoobConnection connection)
		{
			// Bound to JADE's class Collection rather than to a class of its own.
			// InitializeProperties then has nothing further to resolve.
			this.metaClass = new ClassMetadata(connection, typeof(UnknownJoobObjectCollection), "Collection", "RootSchema");
			InitializeProperties();
		}
		
		/// <summary>
		/// Initialise all Joom Metamodel formal Properties and Methods
		/// </summary>
		private void InitializeProperties()
		{
		}
	}
}
