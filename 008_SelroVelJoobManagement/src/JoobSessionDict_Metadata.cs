/*
 * Builds, from a connection, the class metadata for the session dictionary and for its single
 * member key, userCode. JoobSessionDict reads metaClass and JoobSessionDictKey reads userCodeMeta,
 * both through MetadataCache.
 */
namespace SelroVel.Joob.Management {
    using System.ComponentModel.DataAnnotations;
    using SelroVel.Joob;
    using SelroVel.Joob.Client;
    using SelroVel.Joob.Exceptions;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Internals;
    
    /// <summary>Metadata for the <see cref='JoobSessionDict{T}'/> class.</summary>
    public class JoobSessionDict_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        internal KeyMetadata userCodeMeta;
        
        private JoobSessionDict_Metadata() {
        }
        
        public JoobSessionDict_Metadata(SelroVel.Joob.Client.IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, typeof(JoobSessionDict<JoobSession>), "ProcessDict", "RootSchema");
            // This call must follow the metaClass assignment, because the key check is made on
            // metaClass.
            this.InitializeProperties(connection);
        }
        
        private void InitializeProperties(SelroVel.Joob.Client.IJoobConnection connection) {
            // The key is a case-sensitive, ascending string of length 30, checked on JoobSession
            // members.
            this.userCodeMeta = this.metaClass.CheckMemberKey(typeof(JoobSessionDict<JoobSession>), typeof(JoobSession), "userCode", typeof(string), 30u, CaseSensitivityOption.CaseSensitive, KeyOrderOption.Ascending);
        }
    }
}
