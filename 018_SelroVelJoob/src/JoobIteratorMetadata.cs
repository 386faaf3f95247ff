using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
	/// <summary>
	/// METADATA for <see cref="JoobIteratorEnumerator{T}"/>
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection")]
	public class JoobIteratorMetadata : IDomainMetadata
	{
		/// <summary>
		/// Initializes a new instance of the JoobIteratorMetadata class. This will
		/// construct a model of meta data for the JADE system's use of a
		/// Iterator in the root schema.
		/// </summary>
		/// <param name="connection">
		/// The instance connection for this model of metadata.
		/// </param>
        public JoobIteratorMetadata(IJoobConnection connection)
		{
			// Binds to the Iterator class in RootSchema. The enumerator's remote calls use literal
			// method names, not the two handles resolved here.
			metaClass = new ClassMetadata(connection, typeof(JoobIteratorEnumerator<>), "Iterator", "RootSchema");
			startAtIndex = metaClass.CheckMethod(metaClass, "startAtIndex");
			getCurrentKeys = metaClass.CheckMethod(metaClass, "getCurrentKeys");
		}

		/// <summary>
		/// This constructor leaves metaClass and both handles null.
		/// </summary>
		private JoobIteratorMetadata()
		{
		}

		internal MethodMetadata startAtIndex;
		internal MethodMetadata getCurrentKeys;
		internal ClassMetadata metaClass;
	}
}
