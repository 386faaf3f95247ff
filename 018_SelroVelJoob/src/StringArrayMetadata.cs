/*
 * Binds StringArray to the server class StringArray in RootSchema, and looks up no property or
 * method. The private parameterless constructor leaves creation to the connection constructor.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
#pragma warning disable 1591

    public class StringArrayMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        private StringArrayMetadata() { }

        public StringArrayMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(StringArray), 
                                               "StringArray",
                                               "RootSchema");
        }
    }
}
