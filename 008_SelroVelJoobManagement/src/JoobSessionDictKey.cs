namespace SelroVel.Joob.Management {
    using System.ComponentModel.DataAnnotations;
    using SelroVel.Joob;
    using SelroVel.Joob.Client;
    using SelroVel.Joob.Exceptions;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Internals;

    /// <summary>Scoping dictionary key for the <see cref='JoobSession'/> class.</summary>
    [JoobDictionaryKeyClassAttribute(typeof(JoobSessionDict<>))]
    public class JoobSessionDictKey : JoobDictionaryKey {
        /// <summary>
        /// Shared by every key instance; it is assigned by the static initializer of memberClass
        /// before any constructor reads it.
        /// </summary>
        private static KeyMetadata _userCode;
        
        /// <summary>
        /// Initializes a new instance of the <see cref='JoobSessionDictKey'/> class.
        /// </summary>
        public JoobSessionDictKey() : 
                base( new KeyMetadata[] {
                      _userCode
                          }) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref='JoobSessionDictKey'/> class.
        /// </summary>
        public JoobSessionDictKey(string userCode) : 
                this() {
            // Stored in slot 0, the only slot, which matches position 0 in the attribute on
            // UserCode.
            this.UserCode = userCode;
        }
        
        /// <summary>
        /// Gets/sets the value of the member key for the userCode member key.
        /// </summary>
        [JoobDictionaryKeyAttribute("userCode", 0, typeof(string), Length=30, Ascending=true, CaseSensitive=true, SortOrder=0)]
        public string UserCode {
            get {
                // Slot 0 holds the single userCode key part; the cast assumes only strings are
                // stored there.
                return ((string)(this.Keys[0]));
            }
            set {
                this.Keys[0] = value;
            }
        }
        
        private static ClassMetadata InitializeProperties(SelroVel.Joob.Client.IJoobConnection connection) {
            // Side effect: fills the static _userCode from the dictionary metadata, so key
            // construction depends on this running first.
            _userCode = MetadataCache<JoobSessionDict_Metadata>.GetData(connection).userCodeMeta;
            return new ClassMetadata(connection, typeof(JoobSession), "Process", "RootSchema");
        }
        
        /// <summary>
        /// Static field initializer running InitializeProperties with a null connection; the member
        /// key metadata is resolved once per type, not per connection.
        /// </summary>
        protected static ClassMetadata memberClass = InitializeProperties(null);
    }
}
