/*
 * Wraps a remote object of class "Object" in schema "RootSchema" so that .NET callers can call its
 * methods as messages sent through the base class. The static constructor gets one metadata
 * instance, and every proxy shares it. Class() sends the "class" message and looks up the object
 * id it returns. GetPropertyValue sends "getPropertyValue" by name and turns object-id results
 * into ObjectId.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Internals;
using SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob.Management
{
	[KnownType(typeof(Class))]
	[KnownType(typeof(CollClass))]

	[JomlType(JomlTypeKind.Datatype, nameof(UnknownJoobObject), typeof(UnknownJoobObject))]
	[JoobClass("Object", "RootSchema")]
	[MetadataType(typeof(UnknownJoobObject_Metadata))]
	[DataContract(IsReference = true)]
	public class UnknownJoobObject : JoobObject
	{
		private static UnknownJoobObject_Metadata _metaModel;
		static UnknownJoobObject()
		{
			// The fetch runs once per type; the public constructor then passes this metaClass to
			// the base class.
			_metaModel = MetadataCache<UnknownJoobObject_Metadata>.GetData((IJoobConnection)null);
		}
		public UnknownJoobObject(ClassPersistence lifetime) : base(lifetime, typeof(UnknownJoobObject), _metaModel.metaClass)
		{
		}
		
		/// <summary>
		/// Lets derived proxies give their own type and class metadata instead of the shared ones.
		/// </summary>
		protected UnknownJoobObject(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
		{
		}
		
		public Class Class()
		{
			using (JadeParam retVal_1 = new JadeParamObjectId(Usage.usRet))
			{
				base.SendMsg(_metaModel.classMeta, retVal_1, null);
				// The cast holds because retVal_1 was built as a JadeParamObjectId, which holds
				// the id returned by the call.
				return base.Context.FindInstance<Class>((ObjectId)(retVal_1 as JadeParamObjectId).Value);
			}
		}
		public object GetPropertyValue(string propertyName)
		{
			using (JadeParam propertyName_1 = new JadeParamCharBlockPointer(propertyName))
			{
				var ret = base.SendMsgAny("getPropertyValue", new JadeParam[]{propertyName_1});
				if (ret == null)
					return ret;
				
				// An exact type match, so subclasses of DskObjectId come back unconverted.
				if (ret.GetType() == typeof(DskObjectId))
					return (ObjectId)((DskObjectId)ret);
				
				return ret;
			}
		}
	}

	public class UnknownJoobObject_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		internal MethodMetadata classMeta;
		internal MethodMetadata getPropertyValueMeta;
		private UnknownJoobObject_Metadata()
		{
		}
		
		public UnknownJoobObject_Metadata(IJoobConnection connection)
		{
			this.metaClass = new ClassMetadata(connection, typeof(UnknownJoobObject), "Object", "RootSchema");
			InitializeProperties();
		}
		
		private void InitializeProperties()
		{
			// "class" is the remote method name that Class() sends through classMeta.
			this.classMeta = metaClass.CheckMethod(metaClass, "class");
			this.getPropertyValueMeta = metaClass.CheckMethod(metaClass, "getPropertyValue");
		}
	}
}
