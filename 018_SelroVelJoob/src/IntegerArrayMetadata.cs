using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
	/// <summary>
	/// METADATA for <see cref="IntegerArray"/>
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection")]
	public class IntegerArrayMetadata : IDomainMetadata
	{
		/// <summary>
		/// Initializes a new instance of the IntegerArrayMetadata class. This will
		/// construct a model of meta data for the JADE system's use of a
		/// IntegerArray in the root schema.
		/// </summary>
		/// <param name="connection">
		/// The instance connection for this model of metadata.
		/// </param>
        public IntegerArrayMetadata(IJoobConnection connection)
		{
			// Binds IntegerArray to the IntegerArray class in RootSchema. No method handles are
			// resolved here.
			metaClass = new ClassMetadata(connection, typeof(IntegerArray), "IntegerArray", "RootSchema");
		}

		/// <summary>
		/// This constructor leaves metaClass null; only the connection constructor sets it.
		/// </summary>
		private IntegerArrayMetadata()
		{
		}

		internal ClassMetadata metaClass;
	}
}
