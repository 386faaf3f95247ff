/*
 * Holds the connection-bound descriptor for CompAttribute in RootSchema; no property or method
 * descriptors are registered, so InitializeProperties has nothing to do.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema
{
    public class CompAttribute_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        private CompAttribute_Metadata()
        {

        }

        public CompAttribute_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(CompAttribute), "CompAttribute", "RootSchema");

            InitializeProperties();
        }

        private void InitializeProperties()
        {
        }
    }
}
