using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
        /// <summary>
        /// Abstract data type representing the Jade built-in Set class
        /// </summary>
        /// <remarks>
        /// This is similar to the standard Dictionary class, but hold a unique set (no duplicates) of objects,
        /// rather than pairs of objects.
        /// Note that this class does not inherit from IDictionary&lt;TKey, TValue&gt;, etc; it inherits from JoobCollection&lt;T&gt;.
        /// </remarks>
        [CollectionDataContract(IsReference=true)]
        [MetadataType(typeof(SetMetadata))]
        [JomlType(JomlTypeKind.Set, "Set", typeof(JoobCollection<>), MembershipType = typeof(object))]
        [JoobClass("Set", "RootSchema")]
        public abstract class Set<T> : JoobCollection<T> where T : JoobObject
        {
            static SetMetadata _metaModel;

            static Set()
            {
                // One metadata instance is shared across all closed Set types.
                _metaModel = MetadataCache<SetMetadata>.GetData(null);
            }

        #region Constructors and initializers

        /// <summary>
        /// Constructor with type and metadata parameters
        /// </summary>
        /// <param name="lifetime">Lifetime of this instance</param>
        /// <param name="type">This type's Type</param>
        /// <param name="metaClass">Metadata about this class</param>
        protected Set(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) { }

        #endregion
    }

    /// <summary>
    /// Container class for Set meta info
    /// </summary>
    public class SetMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        SetMetadata() { }

        /// <summary>
        /// Create meta data for Set
        /// </summary>
        /// <param name="connection">The active Joob connection to JADE</param>
        public SetMetadata(IJoobConnection connection)
        {
            // The open generic type maps every Set of any element type to JADE's single Set class
            // in RootSchema.
            this.metaClass = new ClassMetadata(connection, typeof(Set<>), "Set", "RootSchema");
        }
    }
}
