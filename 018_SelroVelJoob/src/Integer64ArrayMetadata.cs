using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
	/// <summary>
	/// METADATA for <see cref="Integer64Array"/>
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection")]
	public class Integer64ArrayMetadata : IDomainMetadata
	{
		/// <summary>
		/// Initializes a new instance of the Integer64ArrayMetadata class. This will
		/// construct a model of meta data for the JADE system's use of a
		/// Integer64Array in the root schema.
		/// </summary>
		/// <param name="connection">
		/// Instance connection for this model of metadata.
		/// </param>
        public Integer64ArrayMetadata(IJoobConnection connection)
		{
			// Binds Integer64Array to the Integer64Array class in RootSchema. No method handles
			// are resolved here.
			metaClass = new ClassMetadata(connection, typeof(Integer64Array), "Integer64Array", "RootSchema");
		}

		/// <summary>
		/// This constructor leaves metaClass null; only the connection constructor sets it.
		/// </summary>
		private Integer64ArrayMetadata()
		{
		}

		internal ClassMetadata metaClass;
	}
}
