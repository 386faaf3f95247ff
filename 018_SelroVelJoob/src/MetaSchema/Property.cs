/*
 * Wraps a property definition from the database's schema and lets callers change dynamic
 * properties and add or remove dynamic inverses by sending messages to the server. The public
 * virtual entry points throw NotImplementedException. The two string-typed ChangeDynamicProperty
 * overloads build their message parameters themselves. The internal methods ending in Internal
 * hold the message-sending logic for the virtual ones. Before a type is sent, it is turned into an
 * object id: through the root schema descriptor for primitives, or through the process agent for
 * classes. Property_Metadata resolves the four method descriptors once, and the static constructor
 * caches it.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Serialization;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace SelroVel.Joob.MetaSchema {
    [KnownType(typeof(Feature))]
    [KnownType(typeof(Attribute))]
    [KnownType(typeof(CompAttribute))]
    [KnownType(typeof(PrimAttribute))]
    [KnownType(typeof(DynamicPrimAttribute))]
    [KnownType(typeof(Reference))]
    [KnownType(typeof(ImplicitInverseRef))]
    [KnownType(typeof(DynamicImplicitInverseRef))]
    [KnownType(typeof(ExplicitInverseRef))]
    [DataContract(IsReference = true)]
    [MetadataType(typeof(Property_Metadata))]
    [SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Class,"Property",typeof(SelroVel.Joob.MetaSchema.Feature))]
    [SelroVel.Joob.Client.JoobClassAttribute("Property", "RootSchema")]
    public class Property : Feature {
        private static Property_Metadata _metaModel;
        
        static Property() {
            _metaModel = MetadataCache<Property_Metadata>.GetData();
        }

        public Property(ClassPersistence lifetime) : base(lifetime, typeof(Property), _metaModel.metaClass) { }

        protected Property(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) { }

        /// <summary>
        /// Base default. The working logic is in AddDynamicInverseInternal, which is internal, so
        /// an override in a subclass is the public route to it.
        /// </summary>
        public virtual Property AddDynamicInverse(Property property, InverseUpdateMode mode, InverseReferenceKind kind) {
            throw new NotImplementedException("AddDynamicInverse, implemented on appropriate sub-classes");
        }

        /// <summary>
        /// Passes the type as an object reference, whereas the string overload below passes a
        /// primitive's object id looked up by name.
        /// </summary>
        [Obsolete]
        public void ChangeDynamicProperty(string propertyName, JomType propertyType, int length, byte scaleFactor) {
            // The parameters are nested so that each one is disposed, innermost first, only after
            // SendMsg has returned.
            using (var paramPropertyName = new JadeParamString(propertyName)) {
                using (var paramPropertyType = new JadeParamJadeObject(propertyType)) {
                    using (var paramLength = new JadeParamInteger(length)) {
                        using (var paramScaleFactor = new JadeParamByte(scaleFactor)) {
                            // Passing null as the response parameter means nothing is read back
                            // from changeDynamicProperty.
                            SendMsg(_metaModel.changeDynamicPropertyMeta, null, paramPropertyName, paramPropertyType, paramLength, paramScaleFactor);
                        }
                    }
                }
            }
        }

        public void ChangeDynamicProperty(string propertyName, string jadePrimitiveType, int length, byte scaleFactor) {
            // The name must exactly match a NativePrimitiveType member, because this TryParse
            // overload is case-sensitive. A null, empty or whitespace name fails before parsing is
            // tried.
            if (string.IsNullOrWhiteSpace(jadePrimitiveType) || !Enum.TryParse<RootSchemaDesc.NativePrimitiveType>(jadePrimitiveType, out var nativePrimitiveType)) {
                throw new ArgumentException(nameof(jadePrimitiveType));
            }
            var rootSchema = Context.NodeAgent.GetRootSchemaDesc();
            // The primitive's object id on the server stands for the type, so the server receives
            // an id and not a JomType object.
            var jadePrimType = (DskObjectId)rootSchema.GetPrimOidForType(nativePrimitiveType);
            using (var paramPropertyName = new JadeParamString(propertyName)) {
                using (var paramPropertyType = new JadeParamObjectId(jadePrimType)) {
                    using (var paramLength = new JadeParamInteger(length)) {
                        using (var paramScaleFactor = new JadeParamByte(scaleFactor)) {
                            SendMsg(_metaModel.changeDynamicPropertyMeta, null, paramPropertyName, paramPropertyType, paramLength, paramScaleFactor);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Base default. ChangeDynamicPropertyInternal holds the logic that maps a .NET type to the
        /// server's type object.
        /// </summary>
        public virtual void ChangeDynamicProperty(string propertyName, Type type, int length = 0, byte scaleFactor = 0) {
            throw new NotImplementedException("ChangeDynamicProperty, implemented on appropriate sub-classes");
        }

        public virtual void ChangeExclusiveDynamicProperty(string propertyName) {
            throw new NotImplementedException("ChangeExclusiveDynamicProperty, implemented on appropriate sub-classes");
        }

        public virtual Property RemoveDynamicInverse(Property property) {
            throw new NotImplementedException("RemoveDynamicInverse, implemented on appropriate sub-classes");
        }

        /// <summary>
        ///     Kept for compatibility. Dynamic properties are available once the transaction has committed, so this method always returns true.
        /// </summary>
        /// <param name="timeout">Not used.</param>
        [Obsolete("Calling this method is no longer required, properties are made available when the transaction committed")]
        public bool WaitForDynamicProperty(TimeSpan timeout) => true;

        /// <summary>
        /// Reads the "type" property as a raw object id and picks the lookup from that id's class.
        /// An id whose class is the root schema's primitive type class maps to a native .NET
        /// primitive. Any other id is resolved as a class through the process agent, with
        /// typeof(JoobObject) passed along.
        /// </summary>
        public override Type GetDotNetType() {
            var context = Context;
            var agent = context.NodeAgent;
            Type result;
            var type = GetPropertyValue<DskObjectId>("type");
            var rootSchema = agent.GetRootSchemaDesc();
            if (type.ClassId == rootSchema.JoobPrimTypeClassId) {
                result = rootSchema.GetTypeForNativePrimitive(type);
            } else {
                var processAgent = context.ProcessAgent;
                result = processAgent.GetTypeFromObjectId(type, typeof(JoobObject));
            }
            return result;
        }

        /// <summary>
        /// mode and kind are sent as single characters by casting the enums to char, so each enum's
        /// numeric value becomes the character sent. The property returned is found with
        /// FindInstance from the Out object id.
        /// </summary>
        internal Property AddDynamicInverseInternal(Property property, InverseUpdateMode mode, InverseReferenceKind kind) {
            using (var responseProperty = new JadeParamJadeObject(Usage.Out)) {
                using (var paramProperty = new JadeParamJadeObject(property)) {
                    using (var paramMode = new JadeParamCharacter((char)mode)) {
                        using (var paramKind = new JadeParamCharacter((char)kind)) {
                            SendMsg(_metaModel.addDynamicInverseMeta, responseProperty, paramProperty, paramMode, paramKind);
                            return Context.FindInstance<Property>(((JadeParamObjectId)responseProperty).Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A type that implements IJoobObject is sent as the object id of its class on the server.
        /// Any other type is treated as a primitive and mapped to a NativePrimitiveType first.
        /// length and scaleFactor default to 0.
        /// </summary>
        internal void ChangeDynamicPropertyInternal(string propertyName, Type type, int length = 0, byte scaleFactor = 0) {
            DskObjectId jadeTypeClass;
            if (typeof(IJoobObject).IsAssignableFrom(type)) {
                //if we have been sent a class, find the oid of the class on jade
                var typeClass = Context.ProcessAgent.GetJoobClassInstance(type);
                jadeTypeClass = typeClass.ObjectId;
            } else {
                //otherwise it is some kind of primitive type, so get the Jade type that matches
                var rootSchema = Context.NodeAgent.GetRootSchemaDesc();
                jadeTypeClass = (DskObjectId)rootSchema.GetPrimOidForType(RootSchemaDesc.GetNativePrimitiveTypeFromType(type));
            }
            using (var paramPropertyName = new JadeParamString(propertyName)) {
                using (var paramTypeClass = new JadeParamObjectId(jadeTypeClass)) {
                    using (var paramLength = new JadeParamInteger(length)) {
                        using (var paramScaleFactor = new JadeParamByte(scaleFactor)) {
                            SendMsg(_metaModel.changeDynamicPropertyMeta, null, paramPropertyName, paramTypeClass, paramLength, paramScaleFactor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends only the property name. Nothing is read back.
        /// </summary>
        internal void ChangeExclusiveDynamicPropertyInternal(string propertyName) {
            using (var paramPropertyName = new JadeParamString(propertyName)) {
                SendMsg(_metaModel.changeExclusiveDynamicPropertyMeta, null, paramPropertyName);
            }
        }

        /// <summary>
        /// Works like AddDynamicInverseInternal but without mode or kind. It returns the property
        /// found for the object id the server sends back.
        /// </summary>
        internal Property RemoveDynamicInverseInternal(Property property) {
            using (var responseProperty = new JadeParamJadeObject(Usage.Out)) {
                using (var paramProperty = new JadeParamJadeObject(property)) {
                    SendMsg(_metaModel.removeDynamicInverseMeta, responseProperty, paramProperty);
                    return Context.FindInstance<Property>(((JadeParamObjectId)responseProperty).Value);
                }
            }
        }
    }

    public class Property_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        
        internal MethodMetadata addDynamicInverseMeta;
        internal MethodMetadata changeDynamicPropertyMeta;
        internal MethodMetadata changeExclusiveDynamicPropertyMeta;
        internal MethodMetadata removeDynamicInverseMeta;

        private Property_Metadata() { }

        /// <summary>
        /// "Property" in "RootSchema" is resolved first, since each CheckMethod call looks up its
        /// method on metaClass.
        /// </summary>
        public Property_Metadata(IJoobConnection connection) {
            metaClass = new ClassMetadata(connection, typeof(Property), "Property", "RootSchema");

            InitializeProperties(connection);
        }

        private void InitializeProperties(IJoobConnection connection) {
            addDynamicInverseMeta = metaClass.CheckMethod(metaClass, "addDynamicInverse");
            changeDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "changeDynamicProperty");
            changeExclusiveDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "changeExclusiveDynamicProperty");
            removeDynamicInverseMeta = metaClass.CheckMethod(metaClass, "removeDynamicInverse");
        }
    }
}
