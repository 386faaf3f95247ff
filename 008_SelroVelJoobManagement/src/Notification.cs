using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob.Management
{
	#region Notification type

	/// <summary>
	/// C# type generated from 'RootSchema::Notification' class.<br />
	/// </summary>
	[JomlType(JomlTypeKind.Class, "Notification", typeof(Notification))]
	[JoobClass("Notification", "RootSchema")]
	[MetadataType(typeof(Notification_Metadata))]
	[DataContract(IsReference=true)]
	public class Notification : JoobObject
	{
		#region Meta model	

		/// <summary>
		/// This is shared by all instances. It is assigned only in the static constructor and read
		/// by every getter and method wrapper.
		/// </summary>
		private static Notification_Metadata _metaModel;

		static Notification()
		{
			// This runs once, before the first use of Notification. Every instance and getter
			// below depends on _metaModel being filled here.
			_metaModel = MetadataCache<Notification_Metadata>.GetData();
		}

		#endregion // Meta model

		#region Constructors 

		/// <summary>
		/// Constructor for <c>Notification</c>.
		/// </summary>
		/// <param name="lifetime">Determines the lifetime of the instance.</param>
		public Notification(
			ClassPersistence lifetime) 
			: base(lifetime, typeof(Notification), _metaModel.metaClass)
		{
			// No additional initialization

		} // constructor
	    
		/// <summary>
		/// Constructor for subclasses of <c>Notification</c>.
		/// </summary>
		/// <param name="lifetime">Determines the lifetime of the instance.</param>
		/// <param name="type">The type of the instance.</param>
		/// <param name="metaClass">The meta data of the instance.</param>
		protected Notification(
			ClassPersistence lifetime,
			Type type,
			ClassMetadata metaClass) 
			: base(lifetime, type, metaClass)
		{
			// No additional initialization

		} // constructor

		#endregion // Constructors 

		#region Joob properties

		/// <summary>
		/// Property ElapsedTime.<br />
		/// Jomf Type: long.
		/// </summary>
		public TimeSpan ElapsedTime
		{
			// The getter only forwards to GetPropertyTime, using the metadata resolved in the
			// static constructor.
			[DebuggerStepThrough]
			get { return this.GetPropertyTime(_metaModel.metaClass, 
				_metaModel.elapsedTimeMeta); }
		}
		
		/// <summary>
		/// Property EventNo.<br />
		/// Jomf Type: int.
		/// </summary>
		public int EventNo
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.eventNoMeta); }
		}
		
		/// <summary>
		/// Property FeatureNumber.<br />
		/// Jomf Type: int.
		/// </summary>
		public int FeatureNumber
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.featureNumberMeta); }
		}
		
		/// <summary>
		/// Property IsInterface.<br />
		/// Jomf Type: boolean.
		/// </summary>
		public bool IsInterface
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyBoolean(_metaModel.metaClass, 
				_metaModel.isInterfaceMeta); }
		}
		
		/// <summary>
		/// Property RequestTime.<br />
		/// Jomf Type: System.DateTime.
		/// </summary>
		public DateTime RequestTime
		{
			// The value is read as a timestamp and returned as a DateTime.
			[DebuggerStepThrough]
			get { return this.GetPropertyTimestamp(_metaModel.metaClass, 
				_metaModel.requestTimeMeta); }
		}
		
		/// <summary>
		/// Property RequestedBy.<br />
		/// Jomf Type: System.Management.JoobSession.
		/// </summary>
		public JoobSession RequestedBy
		{
			// The stored object id is resolved into a JoobSession through GetPropertyReference.
			[DebuggerStepThrough]
			get { return this.GetPropertyReference<JoobSession>(_metaModel.metaClass, 
				_metaModel.requestedByMeta); }
		}
		
		/// <summary>
		/// Property ResponseType.<br />
		/// Jomf Type: int.
		/// </summary>
		public NotificationResponses ResponseType
		{
			// Casting an int to an enum never throws in C#. A server value with no matching
			// NotificationResponses member comes through as that raw number.
			[DebuggerStepThrough]
			get { return (NotificationResponses)this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.responseTypeMeta); }
		}
		
		/// <summary>
		/// Property SerialNumber.<br />
		/// Jomf Type: int.
		/// </summary>
		public int SerialNumber
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.serialNumberMeta); }
		}
		
		/// <summary>
		/// Property TypeNumber.<br />
		/// Jomf Type: int.
		/// </summary>
		public int TypeNumber
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.typeNumberMeta); }
		}
		
		/// <summary>
		/// Property UserTag.<br />
		/// Jomf Type: int.
		/// </summary>
		public int UserTag
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.userTagMeta); }
		}
		
		#endregion // Joob properties

		#region Methods

		/// <summary>
		/// Method Subscriber.<br />
		/// Return Jomf Type: RootSchema::Joob.
		/// </summary>
		public JoobObject Subscriber
		{
			[DebuggerStepThrough]
			get
			{
				// An Out parameter starts with no value and is filled by SendMsg. Read it only
				// after the call and before the using block disposes it.
				using (JadeParam returnValue = new JadeParamObjectId(Usage.Out))
				{
					SendMsg(_metaModel.subscriberMeta, returnValue, null);

					// The returned object id is resolved in this object's Context. The static type
					// is JoobObject, so callers must cast to the actual class.
					return this.Context.FindInstance<JoobObject>((ObjectId)((JadeParamObjectId)returnValue).Value);
				}
			}
		}
		
		/// <summary>
		/// Method Target.<br />
		/// Return Jomf Type: RootSchema::Joob.
		/// </summary>
		public JoobObject Target
		{
			[DebuggerStepThrough]
			get
			{
				using (JadeParam returnValue = new JadeParamObjectId(Usage.Out))
				{
					SendMsg(_metaModel.targetMeta, returnValue, null);

					// As with Subscriber, the object id that comes back is turned into an instance
					// through the same Context.
					return this.Context.FindInstance<JoobObject>((ObjectId)((JadeParamObjectId)returnValue).Value);
				}
			}
		}
	

		#endregion // Methods
	} // class
	#endregion // Notification type

	#region Notification meta data type

	/// <summary>
	/// Metadata class for 'RootSchema::Notification' class.<br />
	/// </summary>
	public class Notification_Metadata : IDomainMetadata
	{
		#region Metadata fields

		internal ClassMetadata metaClass;
		internal PropertyMetadata elapsedTimeMeta;
		internal PropertyMetadata eventNoMeta;
		internal PropertyMetadata featureNumberMeta;
		internal PropertyMetadata isInterfaceMeta;
		internal PropertyMetadata requestTimeMeta;
		internal PropertyMetadata requestedByMeta;
		internal PropertyMetadata responseTypeMeta;
		internal PropertyMetadata serialNumberMeta;
		internal PropertyMetadata typeNumberMeta;
		internal PropertyMetadata userTagMeta;
		internal MethodMetadata subscriberMeta;
		internal MethodMetadata targetMeta;

		#endregion // Metadata fields

		#region Metadata constructors
	
		// For use by cache
		private Notification_Metadata()
		{
		}
	
		/// <summary>
		/// Creates meta model for <c>Notification</c> class.
		/// </summary>
		public Notification_Metadata(IJoobConnection connection)
		{
			// metaClass must be created before InitializeProperties runs, because every
			// CheckProperty and CheckMethod call goes through it.
			this.metaClass = new ClassMetadata(connection, typeof(Notification), "Notification", "RootSchema");
			InitializeProperties();

		} // constructor

		#endregion // Metadata constructors

		/// <summary>
		/// Initializes the meta data for the properties and relationships of <c>Notification</c>.
		/// </summary>
		private void InitializeProperties()
		{
			this.elapsedTimeMeta = this.metaClass.CheckProperty("elapsedTime", typeof(TimeSpan));
			// The public property is EventNo, but the server property it reads is "eventType". The
			// C# name and the server name are independent, so rename either side only together
			// with this string.
			this.eventNoMeta = this.metaClass.CheckProperty("eventType", typeof(int));
			this.featureNumberMeta = this.metaClass.CheckProperty("featureNumber", typeof(int));
			this.isInterfaceMeta = this.metaClass.CheckProperty("isInterface", typeof(bool));
			this.requestTimeMeta = this.metaClass.CheckProperty("requestTime", typeof(DateTime));
			// Resolve System.Management::JoobSession type
			this.requestedByMeta = this.metaClass.CheckProperty("requestedBy", typeof(ObjectId));
			this.responseTypeMeta = this.metaClass.CheckProperty("responseType", typeof(int));
			this.serialNumberMeta = this.metaClass.CheckProperty("serialNumber", typeof(int));
			this.typeNumberMeta = this.metaClass.CheckProperty("typeNumber", typeof(int));
			this.userTagMeta = this.metaClass.CheckProperty("userTag", typeof(int));
			// This is resolved as a method, not a property. That is why Subscriber is fetched by
			// SendMsg rather than by a property getter.
			this.subscriberMeta = this.metaClass.CheckMethod(this.metaClass, "subscriber");
			// Target is a method call on the server, just like Subscriber.
			this.targetMeta = this.metaClass.CheckMethod(this.metaClass, "target");
		} // InitializeProperties
	} // class
	#endregion // Notification meta data type

	#region NotificationArray type

	/// <summary>
	/// C# type generated from 'RootSchema::NotificationArray' class.<br />
	/// </summary>
	[KnownType(typeof(Notification))]
	[JomlType(JomlTypeKind.ObjectArray, "NotificationArray", typeof(ObjectArray<Notification>), MembershipType=typeof(Notification))]
	[JoobClass("NotificationArray", "RootSchema")]
	[MetadataType(typeof(NotificationArray_Metadata))]
	[CollectionDataContract(IsReference=true)]
	public class NotificationArray<T> : ObjectArray<T>
		where T : Notification
	{
		#region Meta model	

		private static NotificationArray_Metadata _metaModel;

		static NotificationArray()
		{
			// In a generic class, a static constructor runs once per closed type. Each
			// NotificationArray<T> therefore fetches from the cache on its own first use.
			_metaModel = MetadataCache<NotificationArray_Metadata>.GetData();
		}

		#endregion // Meta model

		#region Constructors 

		/// <summary>
		/// Constructor for <c>NotificationArray</c>.
		/// </summary>
		/// <param name="lifetime">Determines the lifetime of the instance.</param>
		public NotificationArray(
			ClassPersistence lifetime) 
			: base(lifetime, typeof(NotificationArray<>), _metaModel.metaClass)
		{
			// No additional initialization

		} // constructor
	    
		/// <summary>
		/// Constructor for subclasses of <c>NotificationArray</c>.
		/// </summary>
		/// <param name="lifetime">Determines the lifetime of the instance.</param>
		/// <param name="type">The type of the instance.</param>
		/// <param name="metaClass">The meta data of the instance.</param>
		protected NotificationArray(
			ClassPersistence lifetime,
			Type type,
			ClassMetadata metaClass) 
			: base(lifetime, type, metaClass)
		{
			// No additional initialization

		} // constructor

		#endregion // Constructors 
	} // class
	#endregion // NotificationArray type

	#region NotificationArray meta data type

	/// <summary>
	/// Metadata class for 'RootSchema::NotificationArray' class.<br />
	/// </summary>
	public class NotificationArray_Metadata : IDomainMetadata
	{
		#region Metadata fields

		internal ClassMetadata metaClass;

		#endregion // Metadata fields

		#region Metadata constructors
	
		// For use by cache
		private NotificationArray_Metadata()
		{
		}
	
		/// <summary>
		/// Creates meta model for <c>NotificationArray</c> class.
		/// </summary>
		public NotificationArray_Metadata(IJoobConnection connection)
		{
			// The open generic type NotificationArray<> is registered, so one metadata entry
			// stands for every closed NotificationArray<T>.
			this.metaClass = new ClassMetadata(connection, typeof(NotificationArray<>), "NotificationArray", "RootSchema");
			InitializeProperties();

		} // constructor

		#endregion // Metadata constructors

		/// <summary>
		/// Initializes the meta data for the properties and relationships of <c>NotificationArray</c>.
		/// </summary>
		private void InitializeProperties()
		{
		} // InitializeProperties
	} // class
	#endregion // NotificationArray meta data type

	#region JoobSession type

	/// <summary>
	/// C# type generated from 'RootSchema::Process' class.<br />
	/// Instances will respond to messages if current application has access
	/// privilege for the associated JADE method.
	/// </summary>
	[JomlType(JomlTypeKind.Class, "Process", typeof(JoobSession))]
	[JoobClass("Process", "RootSchema")]
	[MetadataType(typeof(JoobSession_Metadata))]
	[DataContract(IsReference=true)]
	public partial class JoobSession : JoobObject
	{
		#region Meta model	

		private static JoobSession_Metadata _metaModel;

		static JoobSession()
		{
			// This runs once, before any JoobSession member is used. All property and method
			// metadata used below comes from this cached object.
			_metaModel = MetadataCache<JoobSession_Metadata>.GetData();
		}

		#endregion // Meta model

		#region Constructors 

		/// <summary>
		/// Constructor for <c>JoobSession</c>.
		/// </summary>
		/// <param name="lifetime">Determines the lifetime of the instance.</param>
		public JoobSession(
			ClassPersistence lifetime) 
			: base(lifetime, typeof(JoobSession), _metaModel.metaClass)
		{
			// No additional initialization

		} // constructor
	    
		/// <summary>
		/// Constructor for subclasses of <c>JoobSession</c>.
		/// </summary>
		/// <param name="lifetime">Determines the lifetime of the instance.</param>
		/// <param name="type">The type of the instance.</param>
		/// <param name="metaClass">The meta data of the instance.</param>
		protected JoobSession(
			ClassPersistence lifetime,
			Type type,
			ClassMetadata metaClass) 
			: base(lifetime, type, metaClass)
		{
			// No additional initialization

		} // constructor

		#endregion // Constructors 

		#region Joob properties

		/// <summary>
		/// Property AdminInfo.<br />
		/// Jomf Type: string.
		/// </summary>
		public string AdminInfo
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyString(_metaModel.metaClass, 
				_metaModel.adminInfoMeta); }
			// The setter writes through the same property metadata the getter reads. There is no
			// other check here.
			[DebuggerStepThrough]
			set { this.SetPropertyString(_metaModel.metaClass, 
				_metaModel.adminInfoMeta, value); }
		}
		
		/// <summary>
		/// Property JoobNode.<br />
		/// Jomf Type: RootSchema::JoobNode::JomfClass.
		/// </summary>
		public JoobNode JoobNode
		{
			// The stored ObjectId is resolved to a JoobNode instance through GetPropertyReference.
			[DebuggerStepThrough]
			get { return this.GetPropertyReference<JoobNode>(_metaModel.metaClass, 
				_metaModel.nodeMeta); }
		}
		
		/// <summary>
		/// Property Number.<br />
		/// Jomf Type: int.
		/// </summary>
		public int Number
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.numberMeta); }
		}
		
		/// <summary>
		/// Property Schema.<br />
		/// Jomf Type: RootSchema::MetaSchema::Schema::JomfClass.
		/// </summary>
		public Schema Schema
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyReference<Schema>(_metaModel.metaClass, 
				_metaModel.schemaMeta); }
		}
		
		/// <summary>
		/// Property SignOnTime.<br />
		/// Jomf Type: System.DateTime.
		/// </summary>
		public DateTime SignOnTime
		{
			// The value comes from the server property "signOnDate", read as a timestamp.
			[DebuggerStepThrough]
			get { return this.GetPropertyTimestamp(_metaModel.metaClass, 
				_metaModel.signOnTimeMeta); }
		}
		
		/// <summary>
		/// Property SignOnUserCode.<br />
		/// Jomf Type: string.
		/// </summary>
		public string SignOnUserCode
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyString(_metaModel.metaClass, 
				_metaModel.signOnUserCodeMeta); }
		}
		
		/// <summary>
		/// Property Status.<br />
		/// Jomf Type: int.
		/// </summary>
		public int Status
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyInt32(_metaModel.metaClass, 
				_metaModel.statusMeta); }
		}
		
		/// <summary>
		/// Property Type.<br />
		/// Jomf Type: char.
		/// </summary>
		public JoobSessionType SessionType
		{
			// The character code is cast straight to the enum. A code with no matching
			// JoobSessionType member is kept as its numeric value and does not throw.
			[DebuggerStepThrough]
			get { return (JoobSessionType)this.GetPropertyCharacter(_metaModel.metaClass, 
				_metaModel.typeMeta); }
		}
		
		/// <summary>
		/// Property UserCode.<br />
		/// Jomf Type: string.
		/// </summary>
		public string UserCode
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyString(_metaModel.metaClass, 
				_metaModel.userCodeMeta); }
		}
		
		/// <summary>
		/// Property UserInfo.<br />
		/// Jomf Type: string.
		/// </summary>
		public string UserInfo
		{
			[DebuggerStepThrough]
			get { return this.GetPropertyString(_metaModel.metaClass, 
				_metaModel.userInfoMeta); }
			// Only AdminInfo and UserInfo have setters. Every other JoobSession property is
			// read-only in this wrapper.
			[DebuggerStepThrough]
			set { this.SetPropertyString(_metaModel.metaClass, 
				_metaModel.userInfoMeta, value); }
		}
		
		#endregion // Joob properties

		#region Methods

		/// <summary>
		/// Method AdjustObjectCachePriority.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		/// <param name="obj">Jomf Type: RootSchema::Joob::JomfClass.</param>
		/// <param name="delta">Jomf Type: int.</param>
		public bool AdjustObjectCachePriority(JoobObject obj, int delta)
		{
			// The return slot is created first but is still passed positionally to SendMsg. Its
			// place in the call, not its creation order, decides its role.
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			using (JadeParam j1 = new JadeParamJadeObject(obj))
			using (JadeParam j2 = new JadeParamInteger(delta))
			{
				// obj and delta are passed in that order. The server reads them by position.
				SendMsg(_metaModel.adjustObjectCachePriorityMeta, returnValue, j1, j2);

				// The boolean is read inside the using block, before the parameter is disposed.
				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method AllTransientInstances.
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="oa">Jomf Type: RootSchema::Joob::ObjectArray::JomfClass.</param>
		/// <param name="maxEntries">Jomf Type: int.</param>
		public void AllTransientInstances(ObjectArray<JoobObject> oa, int maxEntries)
		{
			// oa is passed as an object reference. Entries it receives are filled by the server
			// call, not by this wrapper.
			using (JadeParam j1 = new JadeParamJadeObject(oa))
			using (JadeParam j2 = new JadeParamInteger(maxEntries))
			{
				// There is no return value, so null fills the return slot. The results go into oa
				// on the server side, limited by maxEntries as passed.
				SendMsg(_metaModel.allTransientInstancesMeta, null, j1, j2);

				return;
			}
		}
		
		/// <summary>
		/// Method UseDeferredInverseMaintenance.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		/// <param name="enable">Jomf Type: boolean.</param>
		public bool UseDeferredInverseMaintenance(bool enable)
		{
			// The input parameter is declared before the return slot. SendMsg still takes the
			// return slot first, so declaration order does not matter.
			using (JadeParamBoolean j1 = new JadeParamBoolean(enable))
			using (JadeParamBoolean returnValue = new JadeParamBoolean(Usage.Out))
			{
				// The field is referenced without the "Meta" suffix, to match its declaration in
				// JoobSession_Metadata.
				SendMsg(_metaModel.useDeferredInverseMaintenance, returnValue, j1);

				return returnValue.Value;
			}
		}
		
		/// <summary>
		/// Method OverrideDeferredInverseMaintenance.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		/// <param name="disable">Jomf Type: boolean.</param>
		public bool OverrideDeferredInverseMaintenance(bool disable)
		{
			using (JadeParamBoolean j1 = new JadeParamBoolean(disable))
			using (JadeParamBoolean returnValue = new JadeParamBoolean(Usage.Out))
			{
				// The flag passed is "disable". The returned boolean is what the server reports,
				// taken as is.
				SendMsg(_metaModel.overrideDeferredInverseMaintenance, returnValue, j1);

				return returnValue.Value;
			}
		}
		
		/// <summary>
		/// Method AnalyzeTransientFileUsage.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: string.
		/// </summary>
		public string AnalyzeTransientFileUsage()
		{
			// The string is read from the Out parameter inside the using block, before disposal.
			using (JadeParam returnValue = new JadeParamJadeString(Usage.Out))
			{
				SendMsg(_metaModel.analyzeTransientFileUsageMeta, returnValue);

				return ((JadeParamJadeString)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method ChangeUserCode.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="userCode">Jomf Type: string.</param>
		public void ChangeUserCode(string userCode)
		{
			// No return value is expected, so null fills the return slot.
			using (JadeParamJadeString j1 = new JadeParamJadeString(userCode))
			{
				SendMsg(_metaModel.changeUserCodeMeta, null, j1);

				return;
			}
		}
		
		/// <summary>
		/// Method CountQueuedNotifications.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: int.
		/// </summary>
		public int CountQueuedNotifications()
		{
			using (JadeParam returnValue = new JadeParamInteger(Usage.Out))
			{
				// A trailing null is passed after the return slot, here and in several other
				// zero-argument calls. Other wrappers pass only the return slot.
				SendMsg(_metaModel.countQueuedNotificationsMeta, returnValue, null);

				return ((JadeParamInteger)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method ExtractRequestStatistics.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: System.Management::JoobSession::JomfClass.
		/// </summary>
		/// <param name="jdo">Jomf Type: RootSchema::JoobDynamicObject::JomfClass.</param>
		/// <param name="localOrRemote">Jomf Type: uint.</param>
		/// <param name="any">Jomf Type: any.</param>
		public JoobSession ExtractRequestStatistics(JoobDynamicObject jdo, LocalOrRemote localOrRemote, 
			object any)
		{
			// Four parameters are created and disposed together. The order in which they are
			// passed to SendMsg is the positional order the server method sees.
			using (JadeParam returnValue = new JadeParamObjectId(Usage.Out))
			using (JadeParam j1 = new JadeParamJadeObject(jdo))
			using (JadeParam j2 = new JadeParamInteger((int)localOrRemote))
			using (JadeParam j3 = new JadeParamAny(any))
			{
				// Arguments are positional. The sequence returnValue, j1, j2, j3 fixes which
				// slot each value occupies.
				SendMsg(_metaModel.extractRequestStatisticsMeta, returnValue, j1, j2, j3);

				// The object id that comes back is resolved as a JoobSession in this object's
				// Context.
				return this.Context.FindInstance<JoobSession>((ObjectId)((JadeParamObjectId)returnValue).Value);
			}
		}
		
		/// <summary>
		/// Method GetBufferStatistics.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		/// <param name="obj">Jomf Type: RootSchema::Joob::JomfClass.</param>
		/// <param name="jdo">Jomf Type: RootSchema::JoobDynamicObject::JomfClass.</param>
		public bool GetBufferStatistics(JoobObject obj, JoobDynamicObject jdo)
		{
			// Both obj and jdo are passed as object references. Results written into jdo come from
			// the server side.
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			using (JadeParam j1 = new JadeParamJadeObject(obj))
			using (JadeParam j2 = new JadeParamJadeObject(jdo))
			{
				SendMsg(_metaModel.getBufferStatisticsMeta, returnValue, j1, j2);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetDateTimeDelta.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		public void GetDateTimeDelta(out int deltaDate, out int deltaTime)
		{
			using (JadeParamInteger j1 = new JadeParamInteger(Usage.Out))
			using (JadeParamInteger j2 = new JadeParamInteger(Usage.Out))
			{
				SendMsg(_metaModel.getDateTimeDeltaMeta, null, j1, j2);

				// Both out values are copied before the using blocks dispose the parameters.
				// Reading them after disposal would mean reading a disposed parameter.
				deltaDate = j1.Value;
				deltaTime = j2.Value;
				return;
			}
		}
		
		/// <summary>
		/// Method GetErrorText.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: string.
		/// </summary>
		/// <param name="errorCode">Jomf Type: int.</param>
		public string GetErrorText(int errorCode)
		{
			// errorCode is sent as an integer. Whatever the server returns for an unknown code is
			// returned unchanged.
			using (JadeParam returnValue = new JadeParamJadeString(Usage.Out))
			using (JadeParam j1 = new JadeParamInteger(errorCode))
			{
				SendMsg(_metaModel.getErrorTextMeta, returnValue, j1);

				return ((JadeParamJadeString)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetOSDetails.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="jdo">Jomf Type: RootSchema::JoobDynamicObject::JomfClass.</param>
		public void GetOSDetails(JoobDynamicObject jdo)
		{
			// jdo receives the details on the server side. This wrapper returns nothing itself.
			using (JadeParamJadeObject j1 = new JadeParamJadeObject(jdo))
			{
				SendMsg(_metaModel.getOSDetailsMeta, null, j1);

				return;
			}
		}
		
		/// <summary>
		/// Method GetPersistentDeadlockPriority.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: int.
		/// </summary>
		public int GetDeadlockPriority()
		{
			using (JadeParam returnValue = new JadeParamInteger(Usage.Out))
			{
				SendMsg(_metaModel.getPersistentDeadlockPriorityMeta, returnValue);

				return ((JadeParamInteger)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetRequestStatistics.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="jdo">Jomf Type: RootSchema::JoobDynamicObject::JomfClass.</param>
		/// <param name="localOrRemote">Jomf Type: uint.</param>
		public void GetRequestStatistics(JoobDynamicObject jdo, LocalOrRemote localOrRemote)
		{
			// jdo is filled by the server, and localOrRemote picks which statistics are gathered.
			using (JadeParamJadeObject j1 = new JadeParamJadeObject(jdo))
			using (JadeParamInteger j2 = new JadeParamInteger((int)localOrRemote))
			{
				SendMsg(_metaModel.getRequestStatisticsMeta, null, j1, j2);

				return;
			}
		}
		
		/// <summary>
		/// Method GetRpcServerStatistics.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="jdo">Jomf Type: RootSchema::JoobDynamicObject::JomfClass.</param>
		/// <param name="detailed">Jomf Type: boolean.</param>
		public void GetRpcServerStatistics(JoobDynamicObject jdo, bool detailed)
		{
			// The detailed flag is passed straight through as a boolean.
			using (JadeParamJadeObject j1 = new JadeParamJadeObject(jdo))
			using (JadeParamBoolean j2 = new JadeParamBoolean(detailed))
			{
				SendMsg(_metaModel.getRpcServerStatisticsMeta, null, j1, j2);

				return;
			}
		}
		
		/// <summary>
		/// Method GetSignOnUsage.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: int.
		/// </summary>
		public DatabaseUsage GetSignOnUsage()
		{
			using (JadeParam returnValue = new JadeParamInteger(Usage.Out))
			{
				SendMsg(_metaModel.getSignOnUsageMeta, returnValue, null);

				// An integer the server returns that has no DatabaseUsage member still casts
				// without error and keeps its numeric value.
				return (DatabaseUsage)((JadeParamInteger)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetTimers.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		public void GetTimers(JoobDynamicObjectArray<JoobDynamicObject> jdoa, out int count)
		{
			using (JadeParam j1 = new JadeParamJadeObject(jdoa))
			using (JadeParamInteger j2 = new JadeParamInteger(Usage.Out))
			{
				SendMsg(_metaModel.getTimersMeta, null, j1, j2);

				// count is assigned from the Out parameter while it is still inside the using
				// scope, before disposal.
				count = j2.Value;
				return;
			}
		}
		
		/// <summary>
		/// Method GetTransactionId.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: long.
		/// </summary>
		public long GetTransactionId()
		{
			// A 64-bit Out parameter is used so the long result is not narrowed.
			using (JadeParam returnValue = new JadeParamInteger64(Usage.Out))
			{
				SendMsg(_metaModel.getTransactionIdMeta, returnValue, null);

				return ((JadeParamInteger64)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetTransientFileLength.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: long.
		/// </summary>
		public long GetTransientFileLength()
		{
			// A 64-bit parameter keeps file lengths above the int range intact.
			using (JadeParam returnValue = new JadeParamInteger64(Usage.Out))
			{
				SendMsg(_metaModel.getTransientFileLengthMeta, returnValue);

				return ((JadeParamInteger64)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetTransientFileName.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: string.
		/// </summary>
		public string GetTransientFileName()
		{
			using (JadeParam returnValue = new JadeParamJadeString(Usage.Out))
			{
				SendMsg(_metaModel.getTransientFileNameMeta, returnValue);

				return ((JadeParamJadeString)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method GetTransientOnlyClassesUsed.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: int.
		/// </summary>
		public int GetTransientOnlyClassesUsed()
		{
			using (JadeParam returnValue = new JadeParamInteger(Usage.Out))
			{
				SendMsg(_metaModel.getTransientOnlyClassesUsedMeta, returnValue);

				return ((JadeParamInteger)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method IsCommitting.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		public bool IsCommitting()
		{
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			{
				SendMsg(_metaModel.isCommittingMeta, returnValue);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method IsInExceptionState.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		public bool IsInExceptionState()
		{
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			{
				SendMsg(_metaModel.isInExceptionStateMeta, returnValue);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method IsInLoadState.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		public bool IsInLoadState()
		{
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			{
				SendMsg(_metaModel.isInLoadStateMeta, returnValue);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method IsInLockState.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		public bool IsInLockState()
		{
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			{
				SendMsg(_metaModel.isInLockStateMeta, returnValue);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method IsInTransactionState.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		public bool IsInTransactionState()
		{
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			{
				SendMsg(_metaModel.isInTransactionStateMeta, returnValue);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
		
		/// <summary>
		/// Method ProhibitBeginTransaction.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		/// <param name="prohibited">Jomf Type: boolean.</param>
		public bool ProhibitBeginTransaction(bool prohibited)
		{
			// prohibited is sent as given. The returned boolean is whatever the server method
			// reports.
			using (JadeParamBoolean returnValue = new JadeParamBoolean(Usage.Out))
			using (JadeParamBoolean j1 = new JadeParamBoolean(prohibited))
			{
				SendMsg(_metaModel.prohibitBeginTransactionMeta, returnValue, j1);

				return returnValue.Value;
			}
		}
		
		/// <summary>
		/// Method ProhibitPersistentUpdates.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// Return Jomf Type: boolean.
		/// </summary>
		/// <param name="prohibited">Jomf Type: boolean.</param>
		public bool ProhibitPersistentUpdates(bool prohibited)
		{
			// The same pattern as ProhibitBeginTransaction, but sent to prohibitPersistentUpdates.
			using (JadeParamBoolean returnValue = new JadeParamBoolean(Usage.Out))
			using (JadeParamBoolean j1 = new JadeParamBoolean(prohibited))
			{
				SendMsg(_metaModel.prohibitPersistentUpdatesMeta, returnValue, j1);

				return returnValue.Value;
			}
		}
		
		/// <summary>
		/// Method ResumeTimers.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		public void ResumeTimers()
		{
			// There are no parameters, so there is nothing to dispose and no using block is
			// needed.
			SendMsg(_metaModel.resumeTimersMeta, null);
		}
		
		/// <summary>
		/// Method SendRequestStatistics.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="localOrRemote">Jomf Type: uint.</param>
		public void SendRequestStatistics(LocalOrRemote localOrRemote)
		{
			// LocalOrRemote is sent as a plain int, so its numeric values must match what the
			// server method expects.
			using (JadeParamInteger j1 = new JadeParamInteger((int)localOrRemote))
			{
				SendMsg(_metaModel.sendRequestStatisticsMeta, null, j1);

				return;
			}
		}
		
		/// <summary>
		/// Method SendTransientFileAnalysis.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		public void SendTransientFileAnalysis()
		{
			// There are no arguments and no result. Only the message is sent.
			SendMsg(_metaModel.sendTransientFileAnalysisMeta, null);
		}
		
		/// <summary>
		/// Method SendTransientFileInfo.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		public void SendTransientFileInfo()
		{
			// Only the message is sent, with no arguments.
			SendMsg(_metaModel.sendTransientFileInfoMeta, null);
		}
		
		/// <summary>
		/// Method SetDateTimeDelta.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="deltaDate">Jomf Type: int.</param>
		/// <param name="deltaTime">Jomf Type: int.</param>
		public void SetDateTimeDelta(int deltaDate, int deltaTime)
		{
			// deltaDate and deltaTime are sent in that order, the same order GetDateTimeDelta
			// returns them.
			using (JadeParamInteger j1 = new JadeParamInteger(deltaDate))
			using (JadeParamInteger j2 = new JadeParamInteger(deltaTime))
			{
				SendMsg(_metaModel.setDateTimeDeltaMeta, null, j1, j2);

				return;
			}
		}
		
		/// <summary>
		/// Method SetObjectCachePriority.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="obj">Jomf Type: RootSchema::Joob::JomfClass.</param>
		/// <param name="priority">Jomf Type: int.</param>
		public void SetObjectCachePriority(JoobObject obj, int priority)
		{
			// obj and priority are passed by position. Swapping them changes which value the
			// server reads as which.
			using (JadeParamJadeObject j1 = new JadeParamJadeObject(obj))
			using (JadeParamInteger j2 = new JadeParamInteger(priority))
			{
				SendMsg(_metaModel.setObjectCachePriorityMeta, null, j1, j2);

				return;
			}
		}
		
		/// <summary>
		/// Method SetPersistentDeadlockPriority.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="priority">Jomf Type: int.</param>
		public void SetDeadlockPriority(int priority)
		{
			// The value is sent to the persistent deadlock priority method, whatever the shorter
			// C# name suggests.
			using (JadeParamInteger j1 = new JadeParamInteger(priority))
			{
				SendMsg(_metaModel.setPersistentDeadlockPriorityMeta, null, j1);

				return;
			}
		}
		
		/// <summary>
		/// Method SuspendTimers.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		public void SuspendTimers()
		{
			// There are no arguments, and the call mirrors ResumeTimers.
			SendMsg(_metaModel.suspendTimersMeta, null);
		}
		
		/// <summary>
		/// Method UseUpdateLocks.<br />
		/// May throw <see cref="T:SelroVel.Joob.Client.JoobApplicationException" />
		/// if called by a different thread than the one owning the Jadeb binding.<br />
		/// </summary>
		/// <param name="b">Jomf Type: boolean.</param>
		public void UseUpdateLocks(bool b)
		{
			// The flag is passed straight through.
			using (JadeParamBoolean j1 = new JadeParamBoolean(b))
			{
				SendMsg(_metaModel.useUpdateLocksMeta, null, j1);

				return;
			}
		}
		

		#endregion // Methods
	} // class
	#endregion // JoobSession type

#if JOOBSESSION_METADATA_COPY // left out of the build: the fuller copy is JoobSession_Metadata.cs
	#region JoobSession meta data type

	/// <summary>
	/// Metadata class for 'RootSchema::Process' class.<br />
	/// Instances will respond to messages if current application has access
	/// privilege for the associated JADE method.
	/// </summary>
	public class JoobSession_Metadata : IDomainMetadata
	{
		#region Metadata fields

		internal ClassMetadata metaClass;
		internal PropertyMetadata adminInfoMeta;
		internal PropertyMetadata nodeMeta;
		internal PropertyMetadata numberMeta;
		internal PropertyMetadata schemaMeta;
		internal PropertyMetadata signOnTimeMeta;
		internal PropertyMetadata signOnUserCodeMeta;
		internal PropertyMetadata statusMeta;
		internal PropertyMetadata typeMeta;
		internal PropertyMetadata userCodeMeta;
		internal PropertyMetadata userInfoMeta;
		internal MethodMetadata adjustObjectCachePriorityMeta;
		internal MethodMetadata allTransientInstancesMeta;
		internal MethodMetadata useDeferredInverseMaintenance;
		internal MethodMetadata overrideDeferredInverseMaintenance;
		internal MethodMetadata analyzeTransientFileUsageMeta;
		internal MethodMetadata changeUserCodeMeta;
		internal MethodMetadata countQueuedNotificationsMeta;
		internal MethodMetadata extractRequestStatisticsMeta;
		internal MethodMetadata getBufferStatisticsMeta;
		internal MethodMetadata getDateTimeDeltaMeta;
		internal MethodMetadata getErrorTextMeta;
		internal MethodMetadata getOSDetailsMeta;
		internal MethodMetadata getPersistentDeadlockPriorityMeta;
		internal MethodMetadata getRequestStatisticsMeta;
		internal MethodMetadata getRpcServerStatisticsMeta;
		internal MethodMetadata getSignOnUsageMeta;
		internal MethodMetadata getTimersMeta;
		internal MethodMetadata getTransactionIdMeta;
		internal MethodMetadata getTransientFileLengthMeta;
		internal MethodMetadata getTransientFileNameMeta;
		internal MethodMetadata getTransientOnlyClassesUsedMeta;
		internal MethodMetadata isCommittingMeta;
		internal MethodMetadata isInExceptionStateMeta;
		internal MethodMetadata isInLoadStateMeta;
		internal MethodMetadata isInLockStateMeta;
		internal MethodMetadata isInTransactionStateMeta;
		internal MethodMetadata prohibitBeginTransactionMeta;
		internal MethodMetadata prohibitPersistentUpdatesMeta;
		internal MethodMetadata resumeTimersMeta;
		internal MethodMetadata sendRequestStatisticsMeta;
		internal MethodMetadata sendTransientFileAnalysisMeta;
		internal MethodMetadata sendTransientFileInfoMeta;
		internal MethodMetadata setDateTimeDeltaMeta;
		internal MethodMetadata setObjectCachePriorityMeta;
		internal MethodMetadata setPersistentDeadlockPriorityMeta;
		internal MethodMetadata suspendTimersMeta;
		internal MethodMetadata useUpdateLocksMeta;
		/// <summary>
		/// The leading underscore marks metadata used only by hand-written internal members, not by
		/// generated public wrappers.
		/// </summary>
		internal MethodMetadata _checkSystemObjectsMeta;
		internal MethodMetadata _setReorgUserMeta;

		#endregion // Metadata fields

		#region Metadata constructors
	
		// For use by cache
		private JoobSession_Metadata()
		{
		}
	
		/// <summary>
		/// Creates meta model for <c>JoobSession</c> class.
		/// </summary>
		public JoobSession_Metadata(IJoobConnection connection)
		{
			// The C# JoobSession maps to the server class "Process" in "RootSchema". The server
			// name, not the C# name, is what gets resolved.
			this.metaClass = new ClassMetadata(connection, typeof(JoobSession), "Process", "RootSchema");
			InitializeProperties();

		} // constructor

		#endregion // Metadata constructors

		/// <summary>
		/// Initializes the meta data for the properties and relationships of <c>JoobSession</c>.
		/// </summary>
		private void InitializeProperties()
		{
			this.adminInfoMeta = this.metaClass.CheckProperty("adminInfo", typeof(string));
			// Resolve RootSchema::JoobNode::JomfClass type
			this.nodeMeta = this.metaClass.CheckProperty("node", typeof(ObjectId));
			this.numberMeta = this.metaClass.CheckProperty("number", typeof(int));
			// Resolve RootSchema::MetaSchema::Schema::JomfClass type
			this.schemaMeta = this.metaClass.CheckProperty("schema", typeof(ObjectId));
			// SignOnTime reads the server property "signOnDate", not a property named after the C#
			// member. Keep this string in step with the server class.
			this.signOnTimeMeta = this.metaClass.CheckProperty("signOnDate", typeof(DateTime));
			// SignOnUserCode reads the server property "signOnName". Renaming the C# property does
			// not change which server field is read.
			this.signOnUserCodeMeta = this.metaClass.CheckProperty("signOnName", typeof(string));
			this.statusMeta = this.metaClass.CheckProperty("status", typeof(int));
			// The server property is "type", and it is exposed in C# as SessionType. It is
			// declared here as char, because the getter reads a character and casts it to
			// JoobSessionType.
			this.typeMeta = this.metaClass.CheckProperty("type", typeof(char));
			this.userCodeMeta = this.metaClass.CheckProperty("userCode", typeof(string));
			this.userInfoMeta = this.metaClass.CheckProperty("userInfo", typeof(string));
			this.adjustObjectCachePriorityMeta = this.metaClass.CheckMethod(this.metaClass, "adjustObjectCachePriority");
			this.allTransientInstancesMeta = this.metaClass.CheckMethod(this.metaClass, "allTransientInstances");
			// This field has no "Meta" suffix, unlike its neighbours.
			// UseDeferredInverseMaintenance refers to it by exactly this name.
			this.useDeferredInverseMaintenance = this.metaClass.CheckMethod(this.metaClass, "useDeferredInverseMaintenance");
			// This field also lacks the "Meta" suffix. OverrideDeferredInverseMaintenance refers
			// to it by this name.
			this.overrideDeferredInverseMaintenance = this.metaClass.CheckMethod(this.metaClass, "overrideDeferredInverseMaintenance");
			this.analyzeTransientFileUsageMeta = this.metaClass.CheckMethod(this.metaClass, "analyzeTransientFileUsage");
			this.changeUserCodeMeta = this.metaClass.CheckMethod(this.metaClass, "changeUserCode");
			this.countQueuedNotificationsMeta = this.metaClass.CheckMethod(this.metaClass, "countQueuedNotifications");
			this.extractRequestStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "extractRequestStatistics");
			this.getBufferStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getBufferStatistics");
			this.getDateTimeDeltaMeta = this.metaClass.CheckMethod(this.metaClass, "getDateTimeDelta");
			this.getErrorTextMeta = this.metaClass.CheckMethod(this.metaClass, "getErrorText");
			this.getOSDetailsMeta = this.metaClass.CheckMethod(this.metaClass, "getOSDetails");
			// GetDeadlockPriority in C# calls the server method "getPersistentDeadlockPriority".
			// The shorter public name does not change which method is sent.
			this.getPersistentDeadlockPriorityMeta = this.metaClass.CheckMethod(this.metaClass, "getPersistentDeadlockPriority");
			this.getRequestStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getRequestStatistics");
			this.getRpcServerStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "getRpcServerStatistics");
			this.getSignOnUsageMeta = this.metaClass.CheckMethod(this.metaClass, "getSignOnUsage");
			this.getTimersMeta = this.metaClass.CheckMethod(this.metaClass, "getTimers");
			this.getTransactionIdMeta = this.metaClass.CheckMethod(this.metaClass, "getTransactionId");
			this.getTransientFileLengthMeta = this.metaClass.CheckMethod(this.metaClass, "getTransientFileLength");
			this.getTransientFileNameMeta = this.metaClass.CheckMethod(this.metaClass, "getTransientFileName");
			this.getTransientOnlyClassesUsedMeta = this.metaClass.CheckMethod(this.metaClass, "getTransientOnlyClassesUsed");
			this.isCommittingMeta = this.metaClass.CheckMethod(this.metaClass, "isCommitting");
			this.isInExceptionStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInExceptionState");
			this.isInLoadStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInLoadState");
			this.isInLockStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInLockState");
			this.isInTransactionStateMeta = this.metaClass.CheckMethod(this.metaClass, "isInTransactionState");
			this.prohibitBeginTransactionMeta = this.metaClass.CheckMethod(this.metaClass, "prohibitBeginTransaction");
			this.prohibitPersistentUpdatesMeta = this.metaClass.CheckMethod(this.metaClass, "prohibitPersistentUpdates");
			this.resumeTimersMeta = this.metaClass.CheckMethod(this.metaClass, "resumeTimers");
			this.sendRequestStatisticsMeta = this.metaClass.CheckMethod(this.metaClass, "sendRequestStatistics");
			this.sendTransientFileAnalysisMeta = this.metaClass.CheckMethod(this.metaClass, "sendTransientFileAnalysis");
			this.sendTransientFileInfoMeta = this.metaClass.CheckMethod(this.metaClass, "sendTransientFileInfo");
			this.setDateTimeDeltaMeta = this.metaClass.CheckMethod(this.metaClass, "setDateTimeDelta");
			this.setObjectCachePriorityMeta = this.metaClass.CheckMethod(this.metaClass, "setObjectCachePriority");
			// SetDeadlockPriority in C# calls the server method "setPersistentDeadlockPriority".
			this.setPersistentDeadlockPriorityMeta = this.metaClass.CheckMethod(this.metaClass, "setPersistentDeadlockPriority");
			this.suspendTimersMeta = this.metaClass.CheckMethod(this.metaClass, "suspendTimers");
			this.useUpdateLocksMeta = this.metaClass.CheckMethod(this.metaClass, "useUpdateLocks");
			// This method is resolved here but has no generated wrapper. Only the internal
			// CheckSystemObjects member in the manual partial class below uses it.
			this._checkSystemObjectsMeta = this.metaClass.CheckMethod(this.metaClass, "checkSystemObjects");
			// This method is resolved here for the internal SetReorgUser member in the manual
			// partial class. No public wrapper uses it.
			this._setReorgUserMeta = this.metaClass.CheckMethod(this.metaClass, "setReorgUser");
		} // InitializeProperties
	} // class
	#endregion // JoobSession meta data type
#endif

	// Manual static methods
	partial class JoobSession
	{
		/// <summary>
		/// This member is marked SecuritySafeCritical, so transparent callers can invoke it under
		/// the .NET Framework security model.
		/// </summary>
		[SecuritySafeCritical]
		internal static JoobSession CurrentJoobSession(JoobContext context)
		{
			// The current session is found from the process agent's ProcessOid. The result is
			// whatever FindInstance returns for that object id in this context.
			return context.FindInstance<JoobSession>((ObjectId)context.ProcessAgent.ProcessOid);
		}
	} // manual methods

	// Manual class members
	partial class JoobSession
	{
		internal bool CheckSystemObjects(bool flag, int value)
		{
			// The return slot is passed first, then flag and value in order. This matches the
			// positional signature of "checkSystemObjects".
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			using (JadeParam j_flag = new JadeParamBoolean(flag))
			using (JadeParam j_value = new JadeParamInteger(value))
			{
				SendMsg(_metaModel._checkSystemObjectsMeta, returnValue, j_flag, j_value);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}

		internal bool SetReorgUser(bool flag)
		{
			// The return slot comes first, then flag. The result is read before disposal.
			using (JadeParam returnValue = new JadeParamBoolean(Usage.Out))
			using (JadeParam j_flag = new JadeParamBoolean(flag))
			{
				SendMsg(_metaModel._setReorgUserMeta, returnValue, j_flag);

				return ((JadeParamBoolean)returnValue).Value;
			}
		}
	}
} // namespace
