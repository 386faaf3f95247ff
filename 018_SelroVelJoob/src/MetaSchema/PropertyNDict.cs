/*
 * A dictionary of Property members keyed by a single string name, matching the "PropertyNDict"
 * collection class of the root schema. PropertyNDict_Metadata declares the key as "name": up to
 * 100 characters, case-sensitive and in ascending order. PropertyNDictKey reads the same
 * descriptor, so the keys and the dictionary agree.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace SelroVel.Joob.MetaSchema {
    [KnownType(typeof(PropertyNDictKey))]
    [KnownType(typeof(Attribute))]
    [KnownType(typeof(CompAttribute))]
    [KnownType(typeof(PrimAttribute))]
    [KnownType(typeof(DynamicPrimAttribute))]
    [KnownType(typeof(Reference))]
    [KnownType(typeof(ImplicitInverseRef))]
    [KnownType(typeof(DynamicImplicitInverseRef))]
    [KnownType(typeof(ExplicitInverseRef))]
    [CollectionDataContract(IsReference = true)]
    [MetadataType(typeof(PropertyNDict_Metadata))]
    [SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Dictionary,"PropertyNDict",typeof(SelroVel.Joob.MemberKeyDictionary<SelroVel.Joob.MetaSchema.PropertyNDictKey, SelroVel.Joob.MetaSchema.Property>), MembershipType=typeof(SelroVel.Joob.MetaSchema.Property))]
    [SelroVel.Joob.Client.JoobClassAttribute("PropertyNDict", "RootSchema")]
    public sealed class PropertyNDict : SelroVel.Joob.MemberKeyDictionary<SelroVel.Joob.MetaSchema.PropertyNDictKey, SelroVel.Joob.MetaSchema.Property> {
        private static PropertyNDict_Metadata _metaModel;
        
        static PropertyNDict() {
            _metaModel = MetadataCache<PropertyNDict_Metadata>.GetData();
        }

        /// <summary>
        /// Without a lifetime argument, the dictionary is created as transient.
        /// </summary>
        internal PropertyNDict() : this(ClassPersistence.Transient) { }

        public PropertyNDict(ClassPersistence lifetime) : base(lifetime, typeof(PropertyNDict), _metaModel.metaClass) { }

        /// <summary>
        /// Internal, unlike the public constructor, so only this assembly can supply a different
        /// type and class descriptor.
        /// </summary>
        internal PropertyNDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }
    }

    public class PropertyNDict_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        internal KeyMetadata nameMeta;
        
        private PropertyNDict_Metadata() { }

        public PropertyNDict_Metadata(IJoobConnection connection) {
            metaClass = new ClassMetadata(connection, typeof(PropertyNDict), "PropertyNDict", "RootSchema");

            InitializeProperties(connection);
        }

        #pragma warning disable IDE0060
        /// <summary>
        /// The connection parameter is unused, which is why the IDE0060 warning is suppressed. The
        /// key is checked against the member type Property and its "name" field.
        /// </summary>
        private void InitializeProperties(IJoobConnection connection) {
            nameMeta = metaClass.CheckMemberKey(typeof(PropertyNDict), typeof(Property), "name", typeof(string), 100, CaseSensitivityOption.Sensitive, KeyOrderOption.Ascending);
        }
        #pragma warning restore IDE0060
    }
}
