/*
 * Binds the generic VirtualCollection type to the server class VirtualColl in RootSchema. It
 * registers the open generic type, so one metadata entry serves every closed VirtualCollection<T>.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
    /// <summary>
    /// <inheritdoc cref="RootSchema.VirtualCollection" path="/summary" />
    ///</summary>
    public class VirtualCollectionMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        /// <summary>
        /// Private, so the connection constructor is the only way to create this metadata.
        /// </summary>
        private VirtualCollectionMetadata() { }

        public VirtualCollectionMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(VirtualCollection<>), 
                                               "VirtualColl", 
                                               "RootSchema");
        }
    }
}
