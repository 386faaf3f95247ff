/*
 * Binds JoobRegion to the server class JadeRegion in RootSchema and looks up its getBounds,
 * setBounds and _appendBounds methods once, for JoobRegion to resolve method descriptors from.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob {
#pragma warning disable 1591

    public class JoobRegionMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        internal MethodMetadata GetBoundsMeta;
        internal MethodMetadata SetBoundsMeta;
        internal MethodMetadata AppendBoundsMeta;

        public JoobRegionMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(JoobRegion), 
                                               "JadeRegion",
                                               "RootSchema");
            this.InitializeProperties();
        }

        private void InitializeProperties() {
            // JoobRegion needs all three entries: getBounds for reading bounds, and setBounds and
            // _appendBounds for writing them.
            this.GetBoundsMeta    = this.metaClass.CheckMethod(this.metaClass, "getBounds");
            this.SetBoundsMeta    = this.metaClass.CheckMethod(this.metaClass, "setBounds");
            this.AppendBoundsMeta = this.metaClass.CheckMethod(this.metaClass, "_appendBounds");
        }
    }
}
