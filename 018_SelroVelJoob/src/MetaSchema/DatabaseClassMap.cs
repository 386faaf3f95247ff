/*
 * Typed client wrapper for the DbClassMap schema class, which links a Database, a disk Class and a
 * DatabaseFile and records two mode characters. The five properties are internal and read through
 * the inherited accessors, using descriptors from DatabaseClassMap_Metadata fetched once by the
 * static constructor. GetName and IsSystemBasic call server methods through SendMsg and return the
 * output parameter.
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
    [JomlType(JomlTypeKind.DomSubclass, "DbClassMap", typeof(JoobObject))]
    [JoobClass("DbClassMap", "RootSchema")]  
    [MetadataType(typeof(DatabaseClassMap_Metadata))]
    [DataContract(IsReference=true)]
    public class DatabaseClassMap : JoobObject
    {

		private static DatabaseClassMap_Metadata _metaModel;

        static DatabaseClassMap()
        {
            _metaModel = MetadataCache<DatabaseClassMap_Metadata>.GetData();
        }

        /// <summary>
        /// The parameterless constructor creates a transient instance; the next overload lets the
        /// caller choose the persistence.
        /// </summary>
        public DatabaseClassMap() : base(ClassPersistence.Transient, typeof(DatabaseClassMap), _metaModel.metaClass)
        {
        }

        public DatabaseClassMap(ClassPersistence lifetime) : base(lifetime, typeof(DatabaseClassMap), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// For subclasses, which supply their own runtime type and class metadata.
        /// </summary>
        protected DatabaseClassMap(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

		internal Database Database
		{
		    get
            {
            	return GetPropertyReference<Database>(_metaModel.metaClass, _metaModel.databaseMeta);
            }
		}

		internal Class DiskClass
		{
		    get
            {
            	return GetPropertyReference<Class>(_metaModel.metaClass, _metaModel.diskClassMeta);
            }
		}

		internal DatabaseFile DiskFile
		{
		    get
            {
            	return GetPropertyReference<DatabaseFile>(_metaModel.metaClass, _metaModel.diskFileMeta);
            }
		}

		internal Char Mode
		{
		    get
            {
            	// Returned as the raw stored character; RemapMode is read the same way.
            	return GetPropertyCharacter(_metaModel.metaClass, _metaModel.modeMeta);
            }
		}

		internal Char RemapMode
		{
		    get
            {
            	return GetPropertyCharacter(_metaModel.metaClass, _metaModel.remapModeMeta);
            }
		}

        public String GetName()
        {
            using (var param1 = new JadeParamString(Usage.Out))
            {
                SendMsg(_metaModel.getNameMeta, param1, null);
                return param1.Value;
            }
        }

        public bool IsSystemBasic()
        {
            // The boolean output is read inside the using block, before the parameter is disposed;
            // no input is sent, hence the null argument.
            using (var param1 = new JadeParamBoolean(Usage.Out))
            {
                SendMsg(_metaModel.isSystemBasicMeta, param1, null);
                return param1.Value;
            }
        }
    }
}
