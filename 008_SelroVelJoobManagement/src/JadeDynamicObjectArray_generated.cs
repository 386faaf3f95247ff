using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.Management
{
	/// <summary>
	/// The JomlTypeKind says ObjectArray, as the class is an ObjectArray of dynamic
	/// objects. The attributes map it to JadeDynamicObjectArray.
	/// </summary>
	[KnownType(typeof(JoobDynamicObject))]
	[JomlType(JomlTypeKind.ObjectArray, "JadeDynamicObjectArray", typeof(ObjectArray<JoobDynamicObject>), MembershipType = typeof(JoobDynamicObject))]
	[JoobClass("JadeDynamicObjectArray", "RootSchema")]
	[MetadataType(typeof(JoobDynamicObjectArray_Metadata))]
	[CollectionDataContractAttribute(IsReference = true)]
	public class JoobDynamicObjectArray<T> : ObjectArray<T> where T : JoobDynamicObject
	{
		private static JoobDynamicObjectArray_Metadata _metaModel;


		static JoobDynamicObjectArray()
		{ 
			// The metamodel is resolved once per closed generic type. Each T runs its own static
			// constructor against the same cache entry.
			JoobDynamicObjectArray<T>._metaModel = MetadataCache<JoobDynamicObjectArray_Metadata>.GetData();
		}
		
		public JoobDynamicObjectArray(ClassPersistence lifetime) : 
			base(lifetime, typeof(JoobDynamicObjectArray<>), JoobDynamicObjectArray<T>._metaModel.metaClass)
		{
		}	
	

		protected JoobDynamicObjectArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{
		}	
	}
	
	public class JoobDynamicObjectArray_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		/// <summary>
		/// Private default constructor - so that the JADE metamodel cannot be initialised without passing a Connection
		/// </summary>
		private JoobDynamicObjectArray_Metadata()
		{
		}
		
		/// <summary>
		/// Initialise the metamodel with the Connection
		/// </summary>
		/// <param name="connection">current Connection</param>
		public JoobDynamicObjectArray_Metadata(IJoobConnection connection)
		{
			// The open generic type is registered, so one server class serves every T.
			this.metaClass = new ClassMetadata(connection, typeof(JoobDynamicObjectArray<>), "JadeDynamicObjectArray", "RootSchema");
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
