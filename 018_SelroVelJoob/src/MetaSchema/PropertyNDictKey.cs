/*
 * Key for PropertyNDict that holds one string, the property name, in slot 0 of the base key array.
 * Its static initializer fetches the dictionary's "name" key descriptor into _name before any key
 * is built. It also builds the member class descriptor for Property.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema {
    [SelroVel.Joob.Client.JoobDictionaryKeyClassAttribute(typeof(PropertyNDict))]
    public class PropertyNDictKey : JoobDictionaryKey {
        private static KeyMetadata _name;

        public PropertyNDictKey() : base(new KeyMetadata[] {
            _name }) { }
        
        public PropertyNDictKey(string name) : this() {
            Name = name;
        }
        
		[SelroVel.Joob.Client.JoobDictionaryKeyAttribute("name", 0, typeof(string),Length=100,Ascending=true,CaseSensitive=true,SortOrder=0)]
        public string Name {
            get => (string)Keys[0];
            set => Keys[0] = value;
        }

        private static SelroVel.Joob.ClassMetadata InitializeProperties(IJoobConnection connection) {
            _name = MetadataCache<PropertyNDict_Metadata>.GetData(connection).nameMeta;
            return new SelroVel.Joob.ClassMetadata(connection, typeof(Property), "Property", "RootSchema");
        }

        /// <summary>
        /// Runs InitializeProperties during static initialization, which fills _name as a side
        /// effect. The constructor's key array depends on that value.
        /// </summary>
        protected static SelroVel.Joob.ClassMetadata memberClass = InitializeProperties(null);
    }
}
