/*
 * Resolves the persistence metadata JoobGeometry uses: its class entry, plus the srid and geoData
 * properties with their CLR types.
 */
namespace SelroVel.Joob
{
    using SelroVel.Joob.Client;

    public sealed class JoobGeometryMetadata : IDomainMetadata
    {
            internal ClassMetadata metaClass;
            internal PropertyMetadata SridMeta;
            internal PropertyMetadata GeoDataMeta;

            // constructor
            public JoobGeometryMetadata(IJoobConnection connection)
            {
                // Names are matched exactly as written, so they must agree with the stored schema.
                this.metaClass = new ClassMetadata(connection, typeof(JoobGeometry), "JadeGeometry", "RootSchema");
                this.InitializeProperties();
            }

            // methods
            private void InitializeProperties()
            {
                this.SridMeta = this.metaClass.CheckProperty("srid", typeof(System.Int32));
                this.GeoDataMeta = this.metaClass.CheckProperty("geoData", typeof(System.Byte[]));
            }

    }
}
