/*
 * Keyed collection of JoobSession-derived objects built on MemberKeyDictionary and keyed by
 * JoobSessionDictKey. Its class metadata is fetched once from MetadataCache and handed to the base
 * constructor.
 */
namespace SelroVel.Joob.Management {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using SelroVel.Joob;
    using SelroVel.Joob.Client;
    using SelroVel.Joob.Exceptions;
    using SelroVel.Joob.Metadata;
    using SelroVel.Joob.Internals;
    
    /// <summary>Dictionary of <see cref='JoobSession'/> instances keyed by user code.</summary>
    [KnownType(typeof(JoobSessionDictKey))]
    [JoobClassAttribute("ProcessDict", "RootSchema", DuplicatesAllowed=true)]
    [MetadataType(typeof(JoobSessionDict_Metadata))]
    [JomlType((JomlTypeKind.Dictionary), "JoobSessionDict", typeof(MemberKeyDictionary<JoobSessionDictKey, JoobSession>), MembershipType=typeof(JoobSession))]
    [CollectionDataContract(IsReference=true)]
    public class JoobSessionDict<T> : MemberKeyDictionary<JoobSessionDictKey, T> where T : JoobSession {
        /// <summary>
        /// Each closed generic type gets its own copy of this field, and the static constructor
        /// assigns it before any instance constructor reads it.
        /// </summary>
        private static JoobSessionDict_Metadata _metaModel;
        
        static JoobSessionDict() {
            _metaModel = MetadataCache<JoobSessionDict_Metadata>.GetData(null);
        }
        
        /// <summary>
        /// Passes the open generic type JoobSessionDict&lt;&gt; with the cached metaClass, so every
        /// closed type registers under the same type and metadata.
        /// </summary>
        public JoobSessionDict(ClassPersistence lifetime) : 
                base(lifetime, typeof(JoobSessionDict<>), _metaModel.metaClass) {
        }
        
        protected JoobSessionDict(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
                base(lifetime, type, metaClass) {
        }
    }
}
