/*
 * Resolves, for one connection, the Database class descriptor in RootSchema plus the five property
 * and two method descriptors used by Database.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema
{
    public class Database_Metadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        internal PropertyMetadata dbFilesMeta, defaultFileMeta, pathMeta, schemaMeta, serverNameMeta;

        internal MethodMetadata getFileMeta, getNameMeta;

        private Database_Metadata()
        {

        }

        public Database_Metadata(IJoobConnection connection)
        {
            metaClass = new ClassMetadata(connection, typeof(Database), "Database", "RootSchema");

            InitializeProperties();
        }

        /// <summary>
        /// Each string is the member name looked up on the class. dbFiles, defaultFile and schema
        /// are registered as ObjectId references, path and serverName as strings, and serverName
        /// alone passes an extra 30u argument.
        /// </summary>
        private void InitializeProperties()
        {
            dbFilesMeta = metaClass.CheckProperty("dbFiles", typeof(ObjectId));
            defaultFileMeta = metaClass.CheckProperty("defaultFile", typeof(ObjectId));
            pathMeta = metaClass.CheckProperty("path", typeof(string));
            schemaMeta = metaClass.CheckProperty("schema", typeof(ObjectId));
            serverNameMeta = metaClass.CheckProperty("serverName", typeof(string), 30u);

            // Both method descriptors are looked up on metaClass; Database passes them to SendMsg
            // in GetFile and GetName.
            getFileMeta = metaClass.CheckMethod(metaClass, "getFile");
            getNameMeta = metaClass.CheckMethod(metaClass, "getName");
        }
    }
}
