/*
 * Binds StringUtf8Array to the server class StringUtf8Array in RootSchema and looks up no member.
 * Instances come only from the connection constructor.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
#pragma warning disable 1591

    public class StringUtf8ArrayMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        private StringUtf8ArrayMetadata() { }

        public StringUtf8ArrayMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(StringUtf8Array), 
                                               "StringUtf8Array",
                                               "RootSchema");
        }
    }
}
