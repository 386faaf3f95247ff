/*
 * Represents a primitive type in the root schema and maps it to the matching .NET type. It adds no
 * properties of its own. PrimType_Metadata only resolves the "PrimType" class, which the public
 * constructor hands on to JomType.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace SelroVel.Joob.MetaSchema {
    [KnownType(typeof(JomType))]
    [DataContract(IsReference = true)]
    [MetadataType(typeof(PrimType_Metadata))]
    [SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Class,"PrimType",typeof(SelroVel.Joob.MetaSchema.JomType))]
    [SelroVel.Joob.Client.JoobClassAttribute("PrimType", "RootSchema")]
    public class PrimType : JomType {
        private static PrimType_Metadata _metaModel;
        
        static PrimType() {
            _metaModel = MetadataCache<PrimType_Metadata>.GetData();
        }

        public PrimType(ClassPersistence lifetime) : base(lifetime, typeof(PrimType), _metaModel.metaClass) { }

        protected PrimType(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }

        /// <summary>
        /// Asks the node agent's root schema descriptor which native primitive this type's own
        /// object id maps to.
        /// </summary>
        public override Type GetDotNetType() {
            var rootSchema = Context.NodeAgent.GetRootSchemaDesc();
            return rootSchema.GetTypeForNativePrimitive(ObjectId);
        }
    }

    public class PrimType_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        
        private PrimType_Metadata() { }

        public PrimType_Metadata(IJoobConnection connection) {
            metaClass = new ClassMetadata(connection, typeof(PrimType), "PrimType", "RootSchema");

            InitializeProperties();
        }

        private void InitializeProperties() {
        }
    }
}
