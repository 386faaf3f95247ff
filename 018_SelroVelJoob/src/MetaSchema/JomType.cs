/*
 * Wraps a schema type object held by the remote database. It exposes the type's superschema type
 * and owning schema as read-only references, and forwards RootType and InheritsFrom as messages to
 * the server. JomType_Metadata is built once per type through MetadataCache. It holds the class,
 * property and method descriptors that each getter and SendMsg call passes back to the base class.
 * Subclasses use the protected constructor to supply their own .NET type and class metadata.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
namespace SelroVel.Joob.MetaSchema {
    [KnownType(typeof(SchemaEntity))]
    [KnownType(typeof(PrimType))]
    [KnownType(typeof(Class))]
    [KnownType(typeof(CollClass))]
    [DataContract(IsReference = true)]
    [MetadataType(typeof(JomType_Metadata))]
    [DebuggerDisplay("Name={Name}, Schema={Schema.Name}")]
    [SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Class,"Type",typeof(SelroVel.Joob.MetaSchema.SchemaEntity))]
    [SelroVel.Joob.Client.JoobClassAttribute("Type", "RootSchema")]
    public class JomType : SchemaEntity {
        private static JomType_Metadata _metaModel;

        /// <summary>
        /// Runs before any instance is created, so _metaModel is filled by the time the public
        /// constructor reads _metaModel.metaClass.
        /// </summary>
        static JomType() {
            _metaModel = MetadataCache<JomType_Metadata>.GetData();
        }

        public JomType(ClassPersistence lifetime) : base(lifetime, typeof(JomType), _metaModel.metaClass) { }

        protected JomType(ClassPersistence lifetime, Type type, ClassMetadata metaJomType) : base(lifetime, type, metaJomType) { }

        public JomType SuperschemaType {
            get => GetPropertyReference<JomType>(_metaModel.metaClass, _metaModel.superschemaTypeMeta);
        }

        public Schema Schema {
            get => GetPropertyReference<Schema>(_metaModel.metaClass, _metaModel.schemaMeta);
        }

        /// <summary>
        /// Sends the rootType message with an Out object parameter, then turns the returned object
        /// id into a local object through the context. The value is read inside the using block,
        /// before the parameter is disposed.
        /// </summary>
        public JomType RootType() {
            using (var responseType = new JadeParamJadeObject(Usage.Out)) {
                SendMsg(_metaModel.rootTypeMeta, responseType);
                return Context.GetObject<JomType>(((JadeParamObjectId)responseType).Value);
            }
        }

        /// <summary>
        /// The argument goes as an object parameter and the answer comes back in an Out boolean.
        /// Both are disposed only after the result has been read.
        /// </summary>
        public bool InheritsFrom(JomType jomType) {
            using (var responseInherits = new JadeParamBoolean(Usage.Out)) {
                using (var paramJomType = new JadeParamJadeObject(jomType)) {
                    SendMsg(_metaModel.inheritsFromMeta, responseInherits, paramJomType);
                    return responseInherits.Value;
                }
            }
        }
    }

    public class JomType_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;

        internal PropertyMetadata superschemaTypeMeta;
        internal PropertyMetadata schemaMeta;
        internal MethodMetadata inheritsFromMeta;
        internal MethodMetadata rootTypeMeta;

        private JomType_Metadata() { }

        /// <summary>
        /// The "Type" class in "RootSchema" must be resolved first, because InitializeProperties
        /// looks up each property and method on metaClass.
        /// </summary>
        public JomType_Metadata(IJoobConnection connection) {
            metaClass = new ClassMetadata(connection, typeof(JomType), "Type", "RootSchema");

            InitializeProperties(connection);
        }

        private void InitializeProperties(IJoobConnection connection) {
            superschemaTypeMeta = metaClass.CheckProperty("superschemaType", typeof(JomType));
            schemaMeta = metaClass.CheckProperty("schema", typeof(Schema));
            inheritsFromMeta = metaClass.CheckMethod(metaClass, "inheritsFrom");
            rootTypeMeta = metaClass.CheckMethod(metaClass, "rootType");
        }
    }
}
