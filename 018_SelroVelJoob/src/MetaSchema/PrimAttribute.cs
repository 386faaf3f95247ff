/*
 * Exposes the precision and scaleFactor of a primitive attribute in the database's schema as
 * read-only character values. PrimAttribute_Metadata resolves both property descriptors against
 * the "PrimAttribute" class once. The static constructor caches it, so each getter can hand the
 * class and property descriptor to GetPropertyCharacter.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace SelroVel.Joob.MetaSchema {
    [KnownType(typeof(Attribute))]
    [DataContract(IsReference = true)]
    [MetadataType(typeof(PrimAttribute_Metadata))]
    [SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Class,"PrimAttribute",typeof(SelroVel.Joob.MetaSchema.Attribute))]
    [SelroVel.Joob.Client.JoobClassAttribute("PrimAttribute", "RootSchema")]
    public class PrimAttribute : Attribute {
        private static PrimAttribute_Metadata _metaModel;
        
        static PrimAttribute() {
            _metaModel = MetadataCache<PrimAttribute_Metadata>.GetData();
        }

        public PrimAttribute(ClassPersistence lifetime) : base(lifetime, typeof(PrimAttribute), _metaModel.metaClass) { }

        protected PrimAttribute(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }

        /// <summary>
        /// Stored as a character-typed property, so the value comes back as a char and not as a
        /// number.
        /// </summary>
        public char Precision {
            get => GetPropertyCharacter(_metaModel.metaClass, _metaModel.precisionMeta);
        }

        public char ScaleFactor {
            get => GetPropertyCharacter(_metaModel.metaClass, _metaModel.scaleFactorMeta);
        }
    }

    public class PrimAttribute_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        internal PropertyMetadata precisionMeta;
        internal PropertyMetadata scaleFactorMeta;

        private PrimAttribute_Metadata() { }

        /// <summary>
        /// metaClass must exist before InitializeProperties runs, since both CheckProperty calls
        /// resolve against it by name and expected type.
        /// </summary>
        public PrimAttribute_Metadata(IJoobConnection connection) {
            metaClass = new ClassMetadata(connection, typeof(PrimAttribute), "PrimAttribute", "RootSchema");

            InitializeProperties();
        }

        private void InitializeProperties() {
            precisionMeta = metaClass.CheckProperty("precision", typeof(char));
            scaleFactorMeta = metaClass.CheckProperty("scaleFactor", typeof(char));
        }
    }
}
