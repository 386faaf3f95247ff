/*
 * Resolves, for one connection, the DbClassMap class descriptor and the property and method
 * descriptors that DatabaseClassMap reads and calls.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema
{
    public class DatabaseClassMap_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        internal PropertyMetadata databaseMeta, diskClassMeta, diskFileMeta, modeMeta, remapModeMeta;

        internal MethodMetadata getNameMeta, isSystemBasicMeta;

        private DatabaseClassMap_Metadata()
        {

        }

        public DatabaseClassMap_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(DatabaseClassMap), "DbClassMap", "RootSchema");

            InitializeProperties();
        }

        /// <summary>
        /// The three references are registered as ObjectId and returned as typed objects by
        /// DatabaseClassMap's getters; mode and remapMode are registered as char. The method
        /// descriptors are looked up on metaClass itself and are what DatabaseClassMap passes to
        /// SendMsg.
        /// </summary>
        private void InitializeProperties()
        {
            databaseMeta = metaClass.CheckProperty("database", typeof(ObjectId));
            diskClassMeta = metaClass.CheckProperty("diskClass", typeof(ObjectId));
            diskFileMeta = metaClass.CheckProperty("diskFile", typeof(ObjectId));
            modeMeta = metaClass.CheckProperty("mode", typeof(char));
            remapModeMeta = metaClass.CheckProperty("remapMode", typeof(char));

            getNameMeta = metaClass.CheckMethod(metaClass, "getName");
            isSystemBasicMeta = metaClass.CheckMethod(metaClass, "isSystemBasic");
        }
    }
}
