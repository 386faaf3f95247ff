/*
 * Binds the DbClassMapSet class descriptor in RootSchema to the DatabaseClassMapSet type for one
 * connection; no property or method descriptors are registered, so InitializeProperties is empty.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema
{
    public class DatabaseClassMapSet_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        private DatabaseClassMapSet_Metadata()
        {

        }

        public DatabaseClassMapSet_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(DatabaseClassMapSet), "DbClassMapSet", "RootSchema");

            InitializeProperties();
        }

        private void InitializeProperties()
        {
        }
    }
}
