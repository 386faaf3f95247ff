using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
	/// <summary>
	/// METADATA for <see cref="HugeStringArray"/>
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection")]
	public class HugeStringArrayMetadata : IDomainMetadata
	{
		/// <summary>
		/// Initializes a new instance of the HugeStringArrayMetadata class. This will
		/// construct a model of meta data for the JADE system's use of a HugeStringArray in the root
		/// schema.
		/// </summary>
		/// <param name="connection">
		/// The instance connection for this model of metadata.
		/// </param>
        public HugeStringArrayMetadata(IJoobConnection connection)
		{
			// Binds HugeStringArray to the HugeStringArray class in RootSchema. No method handles
			// are resolved here; reads use the base class's AtMetadata.
			metaClass = new ClassMetadata(connection, typeof(HugeStringArray), "HugeStringArray", "RootSchema");
		}

		/// <summary>
		/// This constructor leaves metaClass null; only the connection constructor sets it.
		/// </summary>
		private HugeStringArrayMetadata()
		{
		}

		internal ClassMetadata metaClass;
	}
}
