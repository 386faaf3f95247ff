/*
 * Maps MultiDimensionalPoint to the server class JadeMultiDimensionalPoint in RootSchema. It
 * resolves the values property as a RealArray, which holds the point's coordinates.
 */
using SelroVel.Joob.Client;

namespace SelroVel.Joob.RootSchema {
#pragma warning disable 1591

    public class MultiDimensionalPointMetadata : IDomainMetadata {
        internal ClassMetadata metaClass;
        internal PropertyMetadata ValuesMeta;

        /// <summary>
        /// Standard constructor.
        ///</summary>
        public MultiDimensionalPointMetadata(IJoobConnection connection) {
            this.metaClass = new ClassMetadata(connection, 
                                               typeof(MultiDimensionalPoint), 
                                               "JadeMultiDimensionalPoint", 
                                               "RootSchema");
        this.InitializeProperties();
        }

        private void InitializeProperties() {
              // ValuesMeta backs the point's InternalValues property, so every read or write of a
              // coordinate goes through this entry.
              this.ValuesMeta = this.metaClass.CheckProperty("values", typeof(RealArray));
        }
    }
}
