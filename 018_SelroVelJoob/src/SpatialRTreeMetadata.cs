using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
	/// <summary>
	/// METADATA for <see cref="SpatialRTree"/>.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection")]
	public class SpatialRTreeMetadata : IDomainMetadata
	{
		/// <summary> Constructor for SpatialRTreeMetadata. This will construct a model of meta data
		/// for the JADE system's use of an Spatial R Tree to hold multidimensional objects.</summary>
		/// <param name="connection">Instance connection for this model of metadata.</param>
        public SpatialRTreeMetadata(IJoobConnection connection)
		{
			// Maps SpatialRTree to the JadeSpatialRTree class. No method handles are resolved
			// here; the base class's metadata supplies the add and remove handles.
			metaClass = new ClassMetadata(connection, typeof(SpatialRTree), "JadeSpatialRTree", "RootSchema");
		}

		/// <summary>
		/// This is the only handle. With no parameterless constructor, this type can be created
		/// only with a connection.
		/// </summary>
		internal ClassMetadata metaClass;
	}
}
