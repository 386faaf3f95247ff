/*
 * Exposes the RootSchema class Attribute as a Property subtype. Its only member of its own,
 * Length, is a read-only integer fetched from the server through metadata that the static
 * constructor caches. The KnownType attributes let data-contract serialization recognise the
 * listed types wherever an Attribute is expected.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Runtime.Serialization;
using System.Security;

using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema {
    /// <summary>
    /// <inheritdoc path="/summary/node()[1]"/>
    /// <para>
    /// <inheritdoc cref="JadeMetaAttribute" path="/summary/node()[position()&gt;1]"/>
    /// </para>
    /// type <br /> Attribute <br />
    /// <inheritdoc cref="JadeMetaProperty" path="/remarks" />
    /// </summary>
    [MetadataType(typeof(Attribute_Metadata))]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Property))]
    [KnownType(typeof(CompAttribute))]
    [KnownType(typeof(PrimAttribute))]
    [KnownType(typeof(DynamicPrimAttribute))]
    [JomlType(JomlTypeKind.Joob, "Attribute", typeof(Property))]
    [JoobClass("Attribute", "RootSchema")]
    public class Attribute : Property {
        private static Attribute_Metadata _metaModel;
        /// <summary>
        /// Loads the metadata once per type, before any constructor passes metaClass to its base.
        /// </summary>
        static Attribute() {
            _metaModel = MetadataCache<Attribute_Metadata>.GetData();
        }
        public Attribute(ClassPersistence lifetime) : base(lifetime, typeof(Attribute), _metaModel.metaClass) {
        }
        protected Attribute(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass) {
        }

        // -----------------------
        // Database Properties
        // -----------------------

        /// <inheritdoc cref="JadeMetaAttribute.length" path="/summary"/>
        public int Length {
            // Each read asks the server through GetPropertyInt32, and nothing is cached here.
            get { return this.GetPropertyInt32(_metaModel.metaClass, _metaModel.lengthMeta); }
        }
    }
}
