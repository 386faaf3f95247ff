/*
 * Holds the class metadata for ExtKeyDictionary in RootSchema and the single method handle that
 * ExtKeyDictionary.TryRemoveDeferred passes to GetMethodDesc.
 */
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
	public class ExternalKeyDictionaryMetadata : IDomainMetadata
	{
		public ExternalKeyDictionaryMetadata(IJoobConnection connection)
		{
			metaClass = new ClassMetadata(connection, typeof(ExtKeyDictionary<,>), "ExtKeyDictionary", "RootSchema");
			InitializeProperties(connection);
		}

		private ExternalKeyDictionaryMetadata()
		{
		}

		internal MethodMetadata tryRemoveKeyDeferred;
		internal ClassMetadata metaClass;

		private void InitializeProperties(IJoobConnection connection)
		{
			// Runs after the constructor assigns metaClass, since the lookup is made on it.
			tryRemoveKeyDeferred = metaClass.CheckMethod(metaClass, "tryRemoveKeyDeferred");
		}
	}
}
