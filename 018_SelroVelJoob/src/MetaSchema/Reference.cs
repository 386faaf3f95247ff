/*
 * Represents a reference property in the root schema. It inherits all behaviour from Property and
 * adds no members. Reference_Metadata resolves only the "Reference" class, which the public
 * constructor passes up. Subclasses supply their own class through the protected constructor.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace SelroVel.Joob.MetaSchema {
    [KnownType(typeof(Property))]
    [KnownType(typeof(ImplicitInverseRef))]
    [KnownType(typeof(DynamicImplicitInverseRef))]
    [KnownType(typeof(ExplicitInverseRef))]
    [DataContract(IsReference = true)]
    [MetadataType(typeof(Reference_Metadata))]
    [SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Class,"Reference",typeof(SelroVel.Joob.MetaSchema.Property))]
    [SelroVel.Joob.Client.JoobClassAttribute("Reference", "RootSchema")]
    public class Reference : Property {
        private static Reference_Metadata _metaModel;
        
        /// <summary>
        /// Caches the metadata once, before the public constructor needs metaClass.
        /// </summary>
        static Reference() {
            _metaModel = MetadataCache<Reference_Metadata>.GetData();
        }

        public Reference(ClassPersistence lifetime) : base(lifetime, typeof(Reference), _metaModel.metaClass) { }

        protected Reference(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }
    }

    public class Reference_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        
        private Reference_Metadata() { }

        public Reference_Metadata(IJoobConnection connection) {
            metaClass = new ClassMetadata(connection, typeof(Reference), "Reference", "RootSchema");

            InitializeProperties();
        }

        /// <summary>
        /// Left empty: Reference has no properties or methods of its own to resolve.
        /// </summary>
        private void InitializeProperties() {
        }
    }
}
