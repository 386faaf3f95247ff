using System;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.MetaSchema;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Metadata;
using SelroVel.Joob;


namespace SelroVel.Joob.Management
{
	[KnownType(typeof(Class))]
	[KnownType(typeof(CollClass))]
	[KnownType(typeof(UnknownJoobObject))]
	[SelroVel.Joob.Metadata.JomlType(JomlTypeKind.PrimitiveArray, "UnknownJoobPrimitiveArray", typeof(Array<JoobObject>), MembershipType=typeof(JoobObject))]
	[JoobClass("Array", "RootSchema")]
	#pragma warning disable CS0618
	[System.Runtime.Serialization.CollectionDataContract(IsReference = true)]
	[MetadataType(typeof(UnknownJoobPrimitiveArray_Metadata))]
	#pragma warning restore CS0618
	public class UnknownJoobPrimitiveArray : PrimitiveArray<object>
	{
		private static UnknownJoobPrimitiveArray_Metadata _metaModel = MetadataCache<UnknownJoobPrimitiveArray_Metadata>.GetData();
	
		static UnknownJoobPrimitiveArray()
		{
		}
	
		protected UnknownJoobPrimitiveArray()
		{
		}

		public UnknownJoobPrimitiveArray(ClassPersistence lifetime) : 
				base(lifetime, typeof(UnknownJoobPrimitiveArray), _metaModel.metaClass)
		{
		}

		protected UnknownJoobPrimitiveArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) :
			base(lifetime, type, metaClass)
		{
		}

		/// <summary>Warning: This method is not automatically generated. In the event that this is an array of primitives, the values of 'index' and 'value' will need to be changed to the appropriate type and then this change will need to be made in the managed class also. If the class is not primitive and reference is not permitted, Inject is needed to avoid an unwanted copy of the object.</summary>
		public override object GetValue(long index)
		{
			using (JadeParam param0 = new JadeParamAny(Usage.Out))
			using (JadeParam param1 = new JadeParamInteger64(index+1))
			{
				// The element comes back through the Out parameter param0, so the send must finish
				// before its Value is read; both parameters are disposed when the using blocks
				// end.
				SendMsg(_metaModel.atMeta, param0, param1);
				return ((JadeParamAny)param0).Value;
			}
		}

		internal override JadeParam GetParam(object value)
		{
			return new JadeParamAny(value);
		}

		public override void SetValue(long index, object value)
		{
			using (JadeParam param0 = new JadeParamInteger64(index+1))
			using (JadeParam param1 = GetParam(value))
			{
				SendMsg(_metaModel.atPutMeta, null, param0, param1);
			}
		}
	}
	
	public class UnknownJoobPrimitiveArray_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		internal MethodMetadata atPutMeta;
		internal MethodMetadata atMeta;

		private UnknownJoobPrimitiveArray_Metadata () {}

		public UnknownJoobPrimitiveArray_Metadata(IJoobConnection connection)
		{
			// The proxy maps onto the general "Array" class in "RootSchema", so it can stand for
			// an array of any element type.
			metaClass = new ClassMetadata(connection, typeof(UnknownJoobPrimitiveArray), "Array", "RootSchema");

			InitializeProperties();
		}

		private void InitializeProperties()
		{
			// Both method handles are resolved once, when the metadata is built, and GetValue
			// reuses atMeta on every call.
			atPutMeta = metaClass.CheckMethod(metaClass,"atPut");
			atMeta = metaClass.CheckMethod(metaClass,"at");
		}
	}
}
