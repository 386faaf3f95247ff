/*
 * Binds Attribute to the server class Attribute in RootSchema and checks that the class has an
 * Int32 property named length. Attribute.Length reads it through lengthMeta.
 */
using System;

using SelroVel.Joob.Client;

namespace SelroVel.Joob.MetaSchema {
#pragma warning disable 1591

    public class Attribute_Metadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        internal PropertyMetadata lengthMeta;
        /// <summary>
        /// The parameterless constructor is private, so instances come only from the connection
        /// constructor.
        /// </summary>
        private Attribute_Metadata() { }

        public Attribute_Metadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(Attribute), 
                                               "Attribute",
                                               "RootSchema");
            this.InitializeProperties();
        }

        private void InitializeProperties() {
            this.lengthMeta = this.metaClass.CheckProperty("length", typeof(Int32));
        }
    }
}
