using System.Diagnostics.CodeAnalysis;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
	/// <summary>
	/// METADATA for <see cref="ExtKeyRTree{TMdo,TValue}"/>.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection")]
	public class ExtKeyRTreeMetadata : IDomainMetadata
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExtKeyRTreeMetadata"/> class.
		/// </summary>
		/// <param name="connection">Instance connection for which this metadata applies.</param>
        public ExtKeyRTreeMetadata(IJoobConnection connection)
		{
			// The schema class name is JadeExternalKeyRTree, not the .NET name. Lookups use this
			// string.
			metaClass = new ClassMetadata(connection, typeof(ExtKeyRTree<,>), "JadeExternalKeyRTree", "RootSchema");
			InitializeProperties();
		}

		internal MethodMetadata AddMeta;     
internal MethodMetadata RemoveMeta;     
internal MethodMetadata AddCountDuplicatesMeta;     
internal ClassMetadata metaClass;     
/// <summary>
/// Add, Remove and AddCountDuplicates map to the server methods addObject, removeObject and
/// addObjectCountDuplicates. metaClass must already be set when this runs.
/// </summary>
private void InitializeProperties() {         AddMeta = metaClass.CheckMethod(metaClass, "addObject");         RemoveMeta = metaClass.CheckMethod(metaClass, "removeObject");         AddCountDuplicatesMeta = metaClass.CheckMethod(metaClass, "addObjectCountDuplicates");     }
	}
}
