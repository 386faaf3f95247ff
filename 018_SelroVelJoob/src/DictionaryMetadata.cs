/*
 * Resolves the server-side method handles that dictionary operations dispatch through. The public
 * constructor builds one ClassMetadata for the open generic JoobDictionary<,> under the class name
 * "Dictionary" in "RootSchema", then looks up each handle by method name through CheckMethod.
 * JoobDictionary and its enumerator read these internal fields whenever they ask the process agent
 * for a call descriptor.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
	public class DictionaryMetadata : IDomainMetadata
	{
		/// <summary>
		/// Every lookup below goes through this one object and passes it as the class to search, so
		/// all handles belong to the same class.
		/// </summary>
		internal ClassMetadata metaClass;
		internal MethodMetadata getAtKey;
		internal MethodMetadata getAtKeyGeq;
		internal MethodMetadata getAtKeyGtr;
		internal MethodMetadata getAtKeyLeq;
		internal MethodMetadata getAtKeyLss;
		internal MethodMetadata getIteratorKeys;
		internal MethodMetadata includesKey;
		internal MethodMetadata putAtKey;
		internal MethodMetadata removeKey;
		internal MethodMetadata removeKeyEntry;
		internal MethodMetadata startKeyGeq;
		internal MethodMetadata startKeyGtr;
		internal MethodMetadata startKeyLeq;
		internal MethodMetadata startKeyLss;
		internal MethodMetadata tryPutAtKey;
		internal MethodMetadata tryPutAtKeyDeferred;
		internal MethodMetadata tryRemoveKey;
		internal MethodMetadata tryRemoveKeyEntry;
		internal MethodMetadata tryRemoveKeyEntryDeferred;

		/// <summary>
		/// Leaves metaClass and every handle null, so an instance built this way can't serve any
		/// dictionary call.
		/// </summary>
		private DictionaryMetadata()
		{
		}

		public DictionaryMetadata(IJoobConnection connection)
		{
			metaClass = new ClassMetadata(connection, typeof(JoobDictionary<,>), "Dictionary", "RootSchema");
			// Must run after metaClass is assigned, because every lookup reads metaClass.
			InitializeProperties(connection);
		}

		private void InitializeProperties(IJoobConnection connection)
		{
			// Each string must match the server's method name exactly, and each field keeps
			// whatever CheckMethod returns for that name.
			getAtKey = metaClass.CheckMethod(metaClass, "getAtKey");
			getAtKeyGeq = metaClass.CheckMethod(metaClass, "getAtKeyGeq");
			getAtKeyGtr = metaClass.CheckMethod(metaClass, "getAtKeyGtr");
			getAtKeyLeq = metaClass.CheckMethod(metaClass, "getAtKeyLeq");
			getAtKeyLss = metaClass.CheckMethod(metaClass, "getAtKeyLss");
			getIteratorKeys = metaClass.CheckMethod(metaClass, "getIteratorKeys");
			includesKey = metaClass.CheckMethod(metaClass, "includesKey");
			putAtKey = metaClass.CheckMethod(metaClass, "putAtKey");
			removeKey = metaClass.CheckMethod(metaClass, "removeKey");
			removeKeyEntry = metaClass.CheckMethod(metaClass, "removeKeyEntry");
			startKeyGeq = metaClass.CheckMethod(metaClass, "startKeyGeq");
			startKeyGtr = metaClass.CheckMethod(metaClass, "startKeyGtr");
			startKeyLeq = metaClass.CheckMethod(metaClass, "startKeyLeq");
			startKeyLss = metaClass.CheckMethod(metaClass, "startKeyLss");
			tryPutAtKey = metaClass.CheckMethod(metaClass, "tryPutAtKey");
			tryPutAtKeyDeferred = metaClass.CheckMethod(metaClass, "tryPutAtKeyDeferred");
			tryRemoveKey = metaClass.CheckMethod(metaClass, "tryRemoveKey");
			tryRemoveKeyEntry = metaClass.CheckMethod(metaClass, "tryRemoveKeyEntry");
			tryRemoveKeyEntryDeferred = metaClass.CheckMethod(metaClass, "tryRemoveKeyEntryDeferred");
		}
	}
}
