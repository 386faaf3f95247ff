using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;

namespace SelroVel.Joob
{
	/// <summary>
	/// SpatialRTreeObject.
	/// </summary>
	[CollectionDataContract(IsReference = true)]
	[MetadataType(typeof(SpatialRTreeMetadata))]
	[JomlType(JomlTypeKind.ExternalKeyDictionary, "SpatialRTree", typeof(ExtKeyRTree<,>), MembershipType = typeof(JoobObject) )]	
    public sealed class SpatialRTree : ExtKeyRTree<JoobGeometry, JoobObject>
	{
        /// <summary>
        /// This is separate from the base class's _metaModel. The constructors pass this metaClass,
        /// not the base one, to the base constructor.
        /// </summary>
        private static readonly SpatialRTreeMetadata _metaModel;

        static SpatialRTree()
        {
			// The static constructor runs before the instance constructors read
			// _metaModel.metaClass.
			_metaModel = MetadataCache<SpatialRTreeMetadata>.GetData();
        }

		//---------------------------------------------------------------------
		// Construction Member Functions
		//---------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="SpatialRTree"/> class.
		/// </summary>
		public SpatialRTree()
			: base(ClassPersistence.Transient, typeof(SpatialRTree), _metaModel.metaClass)
		{
			//REQ: Default constructor
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpatialRTree"/> class with a specified lifetime.
		/// </summary>
		/// <param name="lifetime">The required lifetime of the new object as a <see cref="ClassPersistence"/></param>
		public SpatialRTree(ClassPersistence lifetime)
			: base(lifetime, typeof(SpatialRTree), _metaModel.metaClass)
		{
			//REQ: Constructor for instance in a given lifetime
		}
	}
}
