using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;

using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob {
    /// <summary>
    /// <inheritdoc cref="RootSchema.VirtualCollection" path="/summary"/>
    ///</summary>
    [CollectionDataContract(IsReference=true)]
    [MetadataType(typeof(VirtualCollectionMetadata))]
    public sealed class VirtualCollection<T> : JoobCollection<T> where T : JoobObject {
        /// <summary>
        /// A static field in a generic type is separate for each T, but every one loads the same
        /// VirtualCollectionMetadata from the cache.
        /// </summary>
        private static VirtualCollectionMetadata _metaModel;
        static VirtualCollection() {
            // Metadata is resolved once for each closed generic type.
            _metaModel = MetadataCache<VirtualCollectionMetadata>.GetData();
        }

        /// <summary>
        /// Create a transient VirtualCollection instance, including the volatile element references container.
        ///</summary>
        public VirtualCollection() : base(ClassPersistence.Transient, typeof(VirtualCollection<T>), _metaModel.metaClass) {
        }

        /// <summary>
        /// Create a non-transient VirtualCollection instance, including the volatile element references container.
        ///</summary>
        public VirtualCollection(ClassPersistence lifetime) : base(lifetime, typeof(VirtualCollection<T>), _metaModel.metaClass) {
        }
    }
}
