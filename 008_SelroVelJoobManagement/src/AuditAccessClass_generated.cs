/*
 * Maps the .NET type AuditAccessClass onto the JADE class JadeAAClass in RootSchema and exposes
 * its seven properties as typed accessors. Each getter and setter forwards to the JoobObject
 * base's typed GetProperty or SetProperty call. It passes the class metadata and that property's
 * metadata, both taken from the single AuditAccessClass_Metadata instance that the static
 * constructor loads. That metadata class first builds the class metadata, then resolves each
 * property by its JADE name and type through CheckProperty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.Management
{
	[JomlType(JomlTypeKind.Class, "JadeAAClass", typeof(AuditAccessClass))]
	[JoobClass("JadeAAClass", "RootSchema")]
	[MetadataType(typeof(AuditAccessClass_Metadata))]
	[DataContractAttribute(IsReference = true)]
	public class AuditAccessClass : JoobObject
	{
		/// <summary>
		/// Shared by every instance, and filled once from MetadataCache when the type is first
		/// used.
		/// </summary>
		private static AuditAccessClass_Metadata _metaModel;

		static AuditAccessClass()
		{ 
			AuditAccessClass._metaModel = MetadataCache<AuditAccessClass_Metadata>.GetData();
		}

		/// <summary>
		/// Reads _metaModel, which is already set because the static constructor runs before the
		/// first instance constructor.
		/// </summary>
		public AuditAccessClass(ClassPersistence lifetime) : 
			base(lifetime, typeof(AuditAccessClass), _metaModel.metaClass)
		{}	
		
		protected AuditAccessClass(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{}	

		public int Length
		{
			get 
			{
				return this.GetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.lengthMeta);
			}
			set
			{
				this.SetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.lengthMeta, value);
			}
		}

		public string Name
		{
			get 
			{
				return this.GetPropertyString(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.nameMeta);
			}
			set
			{
				this.SetPropertyString(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.nameMeta, value);
			}
		}

		public int Number
		{
			get 
			{
				return this.GetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.numberMeta);
			}
			set
			{
				this.SetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.numberMeta, value);
			}
		}

		/// <summary>
		/// The value is read and written as a single binary through GetPropertyBinary and
		/// SetPropertyBinary.
		/// </summary>
		public byte[] PropertyBin
		{
			get 
			{
				return this.GetPropertyBinary(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.propertyBinMeta);
			}
			set
			{
				this.SetPropertyBinary(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.propertyBinMeta, value);
			}
		}

		public string Schema
		{
			get 
			{
				return this.GetPropertyString(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.schemaMeta);
			}
			set
			{
				this.SetPropertyString(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.schemaMeta, value);
			}
		}

		public int SuperClass
		{
			get 
			{
				return this.GetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.superClassMeta);
			}
			set
			{
				this.SetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.superClassMeta, value);
			}
		}

		/// <summary>
		/// Backed by the metadata registered under the JADE name verson, held in the versonMeta
		/// field.
		/// </summary>
		public int Version
		{
			get 
			{
				return this.GetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.versonMeta);
			}
			set
			{
				this.SetPropertyInt32(AuditAccessClass._metaModel.metaClass, AuditAccessClass._metaModel.versonMeta, value);
			}
		}
	}

	public class AuditAccessClass_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		internal PropertyMetadata lengthMeta;
		internal PropertyMetadata nameMeta;
		internal PropertyMetadata numberMeta;
		internal PropertyMetadata propertyBinMeta;
		internal PropertyMetadata schemaMeta;
		internal PropertyMetadata superClassMeta;
		internal PropertyMetadata versonMeta;
		
		/// <summary>
		/// Private default constructor - so that the JADE metamodel cannot be initialised without passing a Connection
		/// </summary>
		private AuditAccessClass_Metadata()
		{
		}
		
		/// <summary>
		/// Initialise the metamodel with the Connection
		/// </summary>
		/// <param name="connection">current Connection</param>
		public AuditAccessClass_Metadata(IJoobConnection connection)
		{
			// Built first, because every CheckProperty call in InitializeProperties goes through
			// this class metadata.
			this.metaClass = new ClassMetadata(connection, typeof(AuditAccessClass), "JadeAAClass", "RootSchema");
			InitializeProperties();
		}
		
		/// <summary>
		/// Initialise all Joom Metamodel formal Properties and Methods
		/// </summary>
		private void InitializeProperties()
		{
			this.lengthMeta = this.metaClass.CheckProperty("length", typeof(int));
			// Name and schema are checked as 100-character strings, the same length the by-name
			// dictionary uses for its schema and name keys. The int properties are checked without
			// a length.
			this.nameMeta = this.metaClass.CheckProperty("name", typeof(string), 100);
			// number is also the single key of AuditAccessClassDict.
			this.numberMeta = this.metaClass.CheckProperty("number", typeof(int));
			this.propertyBinMeta = this.metaClass.CheckProperty("propertyBin", typeof(byte));
			this.schemaMeta = this.metaClass.CheckProperty("schema", typeof(string), 100);
			this.superClassMeta = this.metaClass.CheckProperty("superClass", typeof(int));
			this.versonMeta = this.metaClass.CheckProperty("verson", typeof(int));
		}
	}

}
