/*
 * Typed client wrapper for the Database schema class, exposing its files, path, default file,
 * schema and server name as read-only properties, plus two server methods. Descriptors come from
 * Database_Metadata, fetched once by the static constructor. Property getters read through the
 * inherited accessors. GetFile and GetName build parameter objects, send the method call with
 * SendMsg, then read the output parameter before it is disposed.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.MetaSchema 
{
    [KnownType(typeof(SchemaEntity))]
    [JomlType(JomlTypeKind.DomSubclass, "Database", typeof(SchemaEntity))]
    [JoobClass("Database", "RootSchema")]  
    [MetadataType(typeof(Database_Metadata))]
    [DataContract(IsReference=true)]
    public class Database : SchemaEntity
    {

		private static Database_Metadata _metaModel;

        static Database()
        {
            _metaModel = MetadataCache<Database_Metadata>.GetData();
        }

        public Database(ClassPersistence lifetime) : base(lifetime, typeof(Database), _metaModel.metaClass)
        {
        }

        protected Database(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

		public DatabaseFileNDict DatabaseFiles
		{
		    get
            {
            	// Returns the collection typed as DatabaseFileNDict with DatabaseFile members,
            	// read through the dbFiles descriptor, which is registered as an ObjectId.
            	return GetPropertyCollection<DatabaseFileNDict, DatabaseFile>(_metaModel.metaClass, _metaModel.dbFilesMeta);
            }
		}

		public String Path
		{
		    get
            {
            	return GetPropertyString(_metaModel.metaClass, _metaModel.pathMeta);
            }
		}

		public DatabaseFile DefaultFile
		{
		    get
            {
            	return GetPropertyReference<DatabaseFile>(_metaModel.metaClass, _metaModel.defaultFileMeta);
            }
		}

		public Schema Schema
		{
		    get
            {
            	return GetPropertyReference<Schema>(_metaModel.metaClass, _metaModel.schemaMeta);
            }
		}

		public String ServerName
		{
		    get
            {
            	return GetPropertyString(_metaModel.metaClass, _metaModel.serverNameMeta);
            }
		}

        /// <summary>
        ///Returns the database file instance which represents the named database file.
        /// </summary>
        public DatabaseFile GetFile(String name)
        {
            // Parameter order follows SendMsg's arguments: the output object first, then the name
            // as input; both are disposed when the using blocks end, so the result is read inside
            // them.
            using (JadeParam param1 = new JadeParamJadeObject(Usage.Out))
            using (JadeParam param2 = new JadeParamString(name))
            {
                SendMsg(_metaModel.getFileMeta, param1, param2);
                // The output carries an object identifier, which Context.FindInstance turns into a
                // DatabaseFile instance.
                return Context.FindInstance<DatabaseFile>((ObjectId)((JadeParamObjectId)param1).Value);
            }
        }

        /// <summary>
        ///Return the name of the database.
        /// </summary>
        public String GetName()
        {
            using (var param1 = new JadeParamString(Usage.Out))
            {
                // getName takes no input, so null is passed where GetFile passes its name; the
                // string output is read before disposal.
                SendMsg(_metaModel.getNameMeta, param1, null);
                return param1.Value;
            }
        }
    }
}
