/*
 * Builds the metadata handles for the dynamic dictionary proxy. The constructor creates one
 * ClassMetadata that binds DynamicDictionary<JoobObject> to the class named DynaDictionary in
 * RootSchema. It then resolves two string properties and ten methods against that class by name.
 * The fields are internal, so other types in the assembly can read them when they need the
 * handles.
 */
namespace SelroVel.Joob
{
    public class DynamicDictionaryMetadata : IDomainMetadata
    {
        public DynamicDictionaryMetadata(Client.IJoobConnection connection)
        {
            // metaClass must be set before InitializeProperties runs, because every CheckProperty
            // and CheckMethod call there is made on it.
            metaClass = new ClassMetadata(connection, typeof(DynamicDictionary<JoobObject>), "DynaDictionary", "RootSchema");
            InitializeProperties(connection);
        }


        /// <summary>
        /// Leaves metaClass and every handle null; only the public constructor fills them.
        /// </summary>
        private DynamicDictionaryMetadata()
        {
        }

        internal PropertyMetadata _stringDescriptionMeta;     
internal PropertyMetadata _stringDescriptionProperMeta;     
internal MethodMetadata addExternalKeyMeta;     
internal MethodMetadata addExternalKeyWithSortOrderMeta;     
internal MethodMetadata addMemberKeyMeta;     
internal MethodMetadata addMemberKeyWithSortOrderMeta;     
internal MethodMetadata clearKeysMeta;     
internal MethodMetadata endKeysMeta;     
internal MethodMetadata isValidMeta;     
internal MethodMetadata setMembershipMeta;     
internal MethodMetadata getCollectionDescTextMeta;     
internal MethodMetadata tryRemoveKeyDeferred;     
internal ClassMetadata metaClass;     
/// <summary>
/// Each handle is looked up by the exact member name given here, so these strings must match the
/// member names in the target schema.
/// </summary>
private void InitializeProperties(Client.IJoobConnection connection) {         _stringDescriptionMeta = metaClass.CheckProperty("_stringDescription", typeof(string), 2);         _stringDescriptionProperMeta = metaClass.CheckProperty("_stringDescriptionProper", typeof(string));         addExternalKeyMeta = metaClass.CheckMethod(metaClass, "addExternalKey");         addExternalKeyWithSortOrderMeta = metaClass.CheckMethod(metaClass, "addExternalKeyWithSortOrder");         addMemberKeyMeta = metaClass.CheckMethod(metaClass, "addMemberKey");         addMemberKeyWithSortOrderMeta = metaClass.CheckMethod(metaClass, "addMemberKeyWithSortOrder");         clearKeysMeta = metaClass.CheckMethod(metaClass, "clearKeys");         endKeysMeta = metaClass.CheckMethod(metaClass, "endKeys");         isValidMeta = metaClass.CheckMethod(metaClass, "isValid");         setMembershipMeta = metaClass.CheckMethod(metaClass, "setMembership");         getCollectionDescTextMeta = metaClass.CheckMethod(metaClass, "getCollectionDescText");         tryRemoveKeyDeferred = metaClass.CheckMethod(metaClass, "tryRemoveKeyDeferred");     }
    }
}
