/*
 * Wraps a remote "Node" object from "RootSchema". Property getters read values through the
 * inherited GetProperty helpers, and methods wrap their arguments in JadeParam objects and send
 * them with SendMsg. JoobNode_Metadata looks up every property and method handle by its remote
 * name when it is built. Each class's static members fetch that metadata from MetadataCache with a
 * null connection before any instance is made. NodeDictKey and NodeDict build a member-key
 * dictionary of nodes keyed by a case-sensitive name, and NodeDict_Metadata supplies the key
 * metadata both of them use.
 */
using System;
using System.Security;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Client;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;
using SelroVel.Joob;
using SelroVel.Joob.Management;
namespace SelroVel.Joob.Management
{
	[SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.Class, "Node", typeof(SelroVel.Joob.Management.JoobNode))]
	[SelroVel.Joob.Client.JoobClassAttribute("Node", "RootSchema")]
	[MetadataType(typeof(JoobNode_Metadata))]
	[DataContract(IsReference=true)]
	public class JoobNode : JoobObject
	{
		/// <summary>
		/// Shared by every instance. Each property getter and remote call reads its ClassMetadata
		/// and its member handle from here, so it must be set before the first constructor runs.
		/// </summary>
		private static JoobNode_Metadata _metaModel;
		
		/// <summary>
		/// The static constructor runs once, before the first instance is created or a static
		/// member is used. This guarantees _metaModel is filled before the public constructor reads
		/// _metaModel.metaClass.
		/// </summary>
		static JoobNode()
		{
			_metaModel = MetadataCache<JoobNode_Metadata>.GetData(null);
		}
		
		/// <summary>
		/// Fixes the runtime type to JoobNode and takes the class metadata from the cache. Only the
		/// lifetime is chosen by the caller.
		/// </summary>
		public JoobNode(ClassPersistence lifetime) : 
				base(lifetime, typeof(JoobNode), _metaModel.metaClass)
		{
		}
		
		/// <summary>
		/// For derived classes, which pass their own type and class metadata instead of the cached
		/// Node ones.
		/// </summary>
		protected JoobNode(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
				base(lifetime, type, metaClass)
		{
		}
		
		public string Name
		{
			get
			{
				return this.GetPropertyString(_metaModel.metaClass, _metaModel.nameMeta);
			}
		}
		
		public int OsID
		{
			get
			{
				return this.GetPropertyInt32(_metaModel.metaClass, _metaModel.osIDMeta);
			}
		}
		
		/// <summary>
		/// Bound to sessionsMeta, which InitializeProperties resolves from the remote property
		/// "processes", not "sessions".
		/// </summary>
		public JoobSessionDict<JoobSession> JoobSessions
		{
			get
			{
				return this.GetPropertyCollection<JoobSessionDict<JoobSession>, JoobSession>(_metaModel.metaClass, _metaModel.sessionsMeta);
			}
		}
		
		public JoobSystem JoobSystem
		{
			get
			{
				return this.GetPropertyReference<JoobSystem>(_metaModel.metaClass, _metaModel.systemMeta);
			}
		}
		
		/// <summary>
		/// Scans JoobSessions in order and returns the first session whose DiskObjectId equals the
		/// context's ProcessAgent.ProcessOid. It returns null when the collection is empty or
		/// nothing matches. Each call reads the collection property again and compares one by one,
		/// so the cost grows with the number of sessions.
		/// </summary>
		[System.Security.SecuritySafeCritical()]
		public JoobSession GetJoobSession(JoobContext context)
		{
			foreach (JoobSession result in JoobSessions)
			{
				if (result.DiskObjectId.Equals(context.ProcessAgent.ProcessOid))
				{
					return result;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Passes eight values in positional order p1 to p8, with a null result slot because
		/// nothing comes back. The nested using blocks dispose the wrappers in reverse order once
		/// SendMsg returns or throws.
		/// </summary>
		public void BeginIndividualRequestsLogging(int samplingHandle, bool localRequests, bool remoteRequests, bool persistentCacheBuffers, bool transientCacheBuffers, bool remoteTransientCacheBuffers, int userNumber, string userText)
		{
			using (JadeParam p1 = new JadeParamInteger(samplingHandle))
			{
				using (JadeParam p2 = new JadeParamBoolean(localRequests))
				{
					using (JadeParam p3 = new JadeParamBoolean(remoteRequests))
					{
						using (JadeParam p4 = new JadeParamBoolean(persistentCacheBuffers))
						{
							using (JadeParam p5 = new JadeParamBoolean(transientCacheBuffers))
							{
								using (JadeParam p6 = new JadeParamBoolean(remoteTransientCacheBuffers))
								{
									using (JadeParam p7 = new JadeParamInteger(userNumber))
									{
										using (JadeParam p8 = new JadeParamJadeString(userText))
										{
											this.SendMsg(_metaModel.beginIndividualRequestsLoggingMeta, null, p1, p2, p3, p4, p5, p6, p7, p8);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		public int BeginSample(string libraryName, string initializationParameter)
		{
			// An Out-only integer wrapper. It carries no input; SendMsg receives it as the result
			// slot.
			using (JadeParam r = new JadeParamInteger(Usage.Out))
			{
				using (JadeParam p1 = new JadeParamJadeString(libraryName))
				{
					using (JadeParam p2 = new JadeParamJadeString(initializationParameter))
					{
						this.SendMsg(_metaModel.beginSampleMeta, r, p1, p2);
						// The value is read inside the using block, before r is disposed.
						return ((JadeParamInteger)r).Value;
					}
				}
			}
		}
		
		public void EndIndividualRequestsLogging(int samplingHandle, int userNumber, string userText)
		{
			using (JadeParam p1 = new JadeParamInteger(samplingHandle))
			{
				using (JadeParam p2 = new JadeParamInteger(userNumber))
				{
					using (JadeParam p3 = new JadeParamJadeString(userText))
					{
						this.SendMsg(_metaModel.endIndividualRequestsLoggingMeta, null, p1, p2, p3);
					}
				}
			}
		}
		
		public void EndSample(int samplingHandle)
		{
			using (JadeParam p1 = new JadeParamInteger(samplingHandle))
			{
				this.SendMsg(_metaModel.endSampleMeta, null, p1);
			}
		}
		
		/// <summary>
		/// Bound to the remote method "getCacheSizes64". Three Int64 Out wrappers receive the
		/// results, which are copied to the out arguments in the same p1, p2, p3 order.
		/// </summary>
		public void GetCacheSizes(out long persistentCache, out long transientCache, out long remoteTransientCache)
		{
			using (JadeParam p1 = new JadeParamInteger64(Usage.Out))
			{
				using (JadeParam p2 = new JadeParamInteger64(Usage.Out))
				{
					using (JadeParam p3 = new JadeParamInteger64(Usage.Out))
					{
						this.SendMsg(_metaModel.getCacheSizesMeta, null, p1, p2, p3);
						persistentCache = ((JadeParamInteger64)p1).Value;
						transientCache = ((JadeParamInteger64)p2).Value;
						remoteTransientCache = ((JadeParamInteger64)p3).Value;
					}
				}
			}
		}
		
		public string GetCommandLine()
		{
			using (JadeParam r = new JadeParamJadeString(Usage.Out))
			{
				this.SendMsg(_metaModel.getCommandLineMeta, r);
				return ((JadeParamJadeString)r).Value;
			}
		}
		
		public string GetComputerName()
		{
			using (JadeParam r = new JadeParamJadeString(Usage.Out))
			{
				this.SendMsg(_metaModel.getComputerNameMeta, r);
				return ((JadeParamJadeString)r).Value;
			}
		}
		
		/// <summary>
		/// Uses getJadeWorkDirectoryMeta. The other directory and ini-file handles resolved in
		/// JoobNode_Metadata have no wrapper method in this class.
		/// </summary>
		public string GetWorkDirectory()
		{
			using (JadeParam r = new JadeParamJadeString(Usage.Out))
			{
				this.SendMsg(_metaModel.getJadeWorkDirectoryMeta, r);
				return ((JadeParamJadeString)r).Value;
			}
		}
		
		/// <summary>
		/// Creates a transient JoobDynamicObject and passes it as an object argument with no result
		/// slot. Whatever the remote method writes into it is what the caller gets back. r is
		/// returned only after its wrapper has been disposed.
		/// </summary>
		public JoobDynamicObject GetMutexCounts(bool includeZeroContentions)
		{
			JoobDynamicObject r = new JoobDynamicObject(ClassPersistence.Transient);
			using (JadeParam p1 = new JadeParamJadeObject(r))
			{
				using (JadeParam p2 = new JadeParamBoolean(includeZeroContentions))
				{
					this.SendMsg(_metaModel.getMutexCountsMeta, null, p1, p2);
				}
			}

			return r;
		}
		
		public JoobDynamicObject GetOSDetails()
		{
			JoobDynamicObject r = new JoobDynamicObject(ClassPersistence.Transient);
			using (JadeParam p1 = new JadeParamJadeObject(r))
			{
				this.SendMsg(_metaModel.getOSDetailsMeta, null, p1);
			}

			return r;
		}
		
		/// <summary>
		/// The CacheType value is sent as its underlying int.
		/// </summary>
		public JoobDynamicObject GetObjectCaches(CacheType cacheType)
		{
			JoobDynamicObject r = new JoobDynamicObject(ClassPersistence.Transient);
			using (JadeParam p1 = new JadeParamJadeObject(r))
			{
				using (JadeParam p2 = new JadeParamInteger((int)cacheType))
				{
					this.SendMsg(_metaModel.getObjectCachesMeta, null, p1, p2);
				}
			}

			return r;
		}
		
		/// <summary>
		/// The remote call returns an object id, not an object. Context.FindInstance resolves that
		/// id into a LockArray&lt;Lock&gt;, and maxEntries is sent unchanged.
		/// </summary>
		public LockArray<Lock> GetQueuedLocks(int maxEntries)
		{
			using (JadeParam r = new JadeParamObjectId(Usage.Out))
			{
				using (JadeParam p1 = new JadeParamInteger(maxEntries))
				{
					this.SendMsg(_metaModel.getQueuedLocksMeta, r, p1);
					return this.Context.FindInstance<LockArray<Lock>>((ObjectId)((JadeParamObjectId)r).Value);
				}
			}
		}
		
		/// <summary>
		/// Unlike GetMutexCounts, the caller supplies the dynamic object that is passed to the
		/// remote method, so the caller chooses its lifetime.
		/// </summary>
		public void GetRequestStatistics(JoobDynamicObject jdo)
		{
			using (JadeParam p1 = new JadeParamJadeObject(jdo))
			{
				this.SendMsg(_metaModel.getRequestStatsMeta, null, p1);
			}
		}
		
		/// <summary>
		/// Sends the caller's dynamic object with the detailed flag. There is no result slot, so
		/// any output can only come back through jdo.
		/// </summary>
		public void GetRpcServerStatistics(JoobDynamicObject jdo, bool detailed)
		{
			using (JadeParam p1 = new JadeParamJadeObject(jdo))
			{
				using (JadeParam p2 = new JadeParamBoolean(detailed))
				{
					this.SendMsg(_metaModel.getRpcServerStatisticsMeta, null, p1, p2);
				}
			}
		}
		
		public bool IsServerNode()
		{
			using (JadeParam r = new JadeParamBoolean(Usage.Out))
			{
				this.SendMsg(_metaModel.isServerNodeMeta, r);
				return ((JadeParamBoolean)r).Value;
			}
		}
		
		/// <summary>
		/// Sends nine values in order: the sampling handle, six flags, the user number, then the
		/// text. Their order in the SendMsg call must stay in step with this signature.
		/// </summary>
		public void LogObjectCaches(int samplingHandle, bool persistentCacheStats, bool persistentCacheBuffers, bool transientCacheStats, bool transientCacheBuffers, bool remoteTransientCacheStats, bool remoteTransientCacheBuffers, int userNumber, string userText)
		{
			using (JadeParam p1 = new JadeParamInteger(samplingHandle))
			{
				using (JadeParam p2 = new JadeParamBoolean(persistentCacheStats))
				{
					using (JadeParam p3 = new JadeParamBoolean(persistentCacheBuffers))
					{
						using (JadeParam p4 = new JadeParamBoolean(transientCacheStats))
						{
							using (JadeParam p5 = new JadeParamBoolean(transientCacheBuffers))
							{
								using (JadeParam p6 = new JadeParamBoolean(remoteTransientCacheStats))
								{
									using (JadeParam p7 = new JadeParamBoolean(remoteTransientCacheBuffers))
									{
										using (JadeParam p8 = new JadeParamInteger(userNumber))
										{
											using (JadeParam p9 = new JadeParamJadeString(userText))
											{
												this.SendMsg(_metaModel.logObjectCachesMeta, null, p1, p2, p3, p4, p5, p6, p7, p8, p9);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern as the other logging calls: a handle, two flags, a number and text, sent in
		/// that order.
		/// </summary>
		public void LogRequestStatistics(int samplingHandle, bool local, bool remote, int userNumber, string userText)
		{
			using (JadeParam p1 = new JadeParamInteger(samplingHandle))
			{
				using (JadeParam p2 = new JadeParamBoolean(local))
				{
					using (JadeParam p3 = new JadeParamBoolean(remote))
					{
						using (JadeParam p4 = new JadeParamInteger(userNumber))
						{
							using (JadeParam p5 = new JadeParamJadeString(userText))
							{
								this.SendMsg(_metaModel.logRequestStatisticsMeta, null, p1, p2, p3, p4, p5);
							}
						}
					}
				}
			}
		}
		
		public void LogUserCommand(int samplingHandle, string command, int userNumber, string userText)
		{
			using (JadeParam p1 = new JadeParamInteger(samplingHandle))
			{
				using (JadeParam p2 = new JadeParamJadeString(command))
				{
					using (JadeParam p3 = new JadeParamInteger(userNumber))
					{
						using (JadeParam p4 = new JadeParamJadeString(userText))
						{
							this.SendMsg(_metaModel.logUserCommandMeta, null, p1, p2, p3, p4);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The remote int is cast straight to NodeSDSRole. C# does not check casts to an enum, so a
		/// number with no named member still comes back as that raw value.
		/// </summary>
		public NodeSDSRole NodeRole()
		{
			using (JadeParam r = new JadeParamInteger(Usage.Out))
			{
				this.SendMsg(_metaModel.nodeRoleMeta, r);
				return (NodeSDSRole)(((JadeParamInteger)r).Value);
			}
		}
		
		/// <summary>
		/// Same cast as NodeRole, into NodeType.
		/// </summary>
		public NodeType NodeType()
		{
			using (JadeParam r = new JadeParamInteger(Usage.Out))
			{
				this.SendMsg(_metaModel.nodeTypeMeta, r);
				return (NodeType)(((JadeParamInteger)r).Value);
			}
		}
		
		/// <summary>
		/// Sends the message with no arguments and no result slot.
		/// </summary>
		public void ProcessDump()
		{
			this.SendMsg(_metaModel.processDumpMeta, null);
		}
		
		/// <summary>
		/// InOut wrappers send the caller's values, then overwrite the ref arguments with whatever
		/// the remote call leaves in them. For example, a caller passing 100 for persistentCache
		/// gets 80 back if the call leaves 80. If SendMsg throws, the assignments are skipped and
		/// the caller's variables keep their inputs.
		/// </summary>
		public void SetCacheSizes(ref long persistentCache, ref long transientCache, ref long remoteTransientCache)
		{
			using (JadeParam p1 = new JadeParamInteger64(persistentCache, Usage.InOut))
			{
				using (JadeParam p2 = new JadeParamInteger64(transientCache, Usage.InOut))
				{
					using (JadeParam p3 = new JadeParamInteger64(remoteTransientCache, Usage.InOut))
					{
						this.SendMsg(_metaModel.setCacheSizesMeta, null, p1, p2, p3);
						persistentCache = ((JadeParamInteger64)p1).Value;
						transientCache = ((JadeParamInteger64)p2).Value;
						remoteTransientCache = ((JadeParamInteger64)p3).Value;
					}
				}
			}
		}
		
		/// <summary>
		/// Bound to "_joobStartApp". Its strings use JadeParamString, while the public methods use
		/// JadeParamJadeString. The returned object id is resolved to a JoobSession through
		/// Context.FindInstance.
		/// </summary>
		internal JoobSession StartApplication(string schemaName, string applicationName)
		{
			using (JadeParam r = new JadeParamObjectId(Usage.Out))
			{
				using (JadeParam p1 = new JadeParamString(schemaName))
				{
					using (JadeParam p2 = new JadeParamString(applicationName))
					{
						this.SendMsg(_metaModel.startApplicationMeta, r, p1, p2);
						return this.Context.FindInstance<JoobSession>((ObjectId)((JadeParamObjectId)r).Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Overload mapped to "_joobStartAppWithObject". The initializer goes as an object argument
		/// after the schema and application names.
		/// </summary>
		internal JoobSession StartApplication(string schemaName, string applicationName, JoobObject initializeParameter)
		{
			using (JadeParam r = new JadeParamObjectId(Usage.Out))
			{
				using (JadeParam p1 = new JadeParamString(schemaName))
				{
					using (JadeParam p2 = new JadeParamString(applicationName))
					{
						using (JadeParam p3 = new JadeParamJadeObject(initializeParameter))
						{
							this.SendMsg(_metaModel.startApplicationWithParameterMeta, r, p1, p2, p3);
							return this.Context.FindInstance<JoobSession>((ObjectId)((JadeParamObjectId)r).Value);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Overload mapped to "_joobStartAppWithString". Here the initializer is sent as a third
		/// JadeParamString.
		/// </summary>
		internal JoobSession StartApplication(string schemaName, string applicationName, string initializeParameter)
		{
			using (JadeParam r = new JadeParamObjectId(Usage.Out))
			{
				using (JadeParam p1 = new JadeParamString(schemaName))
				{
					using (JadeParam p2 = new JadeParamString(applicationName))
					{
						using (JadeParam p3 = new JadeParamString(initializeParameter))
						{
							this.SendMsg(_metaModel.startApplicationWithStringMeta, r, p1, p2, p3);
							return this.Context.FindInstance<JoobSession>((ObjectId)((JadeParamObjectId)r).Value);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the remote integer result unchanged.
		/// </summary>
		internal int CountBackgroundNotifications()
		{
			using (JadeParam r = new JadeParamInteger(Usage.Out))
			{
				this.SendMsg(_metaModel.countBackgroundNotificationsMeta, r);
				return ((JadeParamInteger)r).Value;
			}
		}
	}
	
	/// <summary>
	/// Holds one metadata handle per remote property or method that JoobNode uses. The private
	/// constructor leaves every field null. The public one builds the "Node"/"RootSchema" class
	/// metadata first, because InitializeProperties resolves everything through metaClass.
	/// </summary>
	public class JoobNode_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		internal PropertyMetadata nameMeta;
		
		internal PropertyMetadata osIDMeta;
		
		internal PropertyMetadata sessionsMeta;
		
		internal PropertyMetadata systemMeta;
		
		internal MethodMetadata beginIndividualRequestsLoggingMeta;
		
		internal MethodMetadata beginSampleMeta;
		
		internal MethodMetadata endIndividualRequestsLoggingMeta;
		
		internal MethodMetadata endSampleMeta;
		
		internal MethodMetadata getCacheSizesMeta;
		
		internal MethodMetadata getCommandLineMeta;
		
		internal MethodMetadata getComputerNameMeta;
		
		internal MethodMetadata getMutexCountsMeta;
		
		internal MethodMetadata getOSDetailsMeta;
		
		internal MethodMetadata getObjectCachesMeta;
		
		internal MethodMetadata getQueuedLocksMeta;
		
		internal MethodMetadata getRequestStatsMeta;
		
		internal MethodMetadata getRpcServerStatisticsMeta;
		
		internal MethodMetadata isServerNodeMeta;
		
		internal MethodMetadata logObjectCachesMeta;
		
		internal MethodMetadata logRequestStatisticsMeta;
		
		internal MethodMetadata logUserCommandMeta;
		
		internal MethodMetadata nodeTypeMeta;
		
		internal MethodMetadata nodeRoleMeta;
		
		internal MethodMetadata setCacheSizesMeta;
		
		internal MethodMetadata startApplicationMeta;
		
		internal MethodMetadata startApplicationWithParameterMeta;
		
		internal MethodMetadata startApplicationWithStringMeta;
		
		internal MethodMetadata processDumpMeta;
		
		internal MethodMetadata getIniFileNameMeta;
		
		internal MethodMetadata getJadeHomeDirectoryMeta;
		
		internal MethodMetadata getJadeInstallDirectoryMeta;
		
		internal MethodMetadata getJadeWorkDirectoryMeta;
		
		internal MethodMetadata getUserDataDirectoryMeta;
		
		internal MethodMetadata countBackgroundNotificationsMeta;
		
		private JoobNode_Metadata()
		{
		}
		
		public JoobNode_Metadata(SelroVel.Joob.Client.IJoobConnection connection)
		{
			metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.Management.JoobNode), "Node", "RootSchema");
			InitializeProperties();
		}
		
		/// <summary>
		/// Each handle is looked up by its remote name, and several remote names differ from the
		/// field names. sessionsMeta reads "processes". The cache-size handles use the "64"
		/// variants. The three start-application handles use the "_joobStart" names.
		/// </summary>
		private void InitializeProperties()
		{
			// The name property is declared as a string of length 255, the same length used for
			// the NodeDict key.
			this.nameMeta = metaClass.CheckProperty("name", typeof(string), 255);
			this.osIDMeta = metaClass.CheckProperty("osID", typeof(int));
			this.sessionsMeta = metaClass.CheckProperty("processes", typeof(ObjectId));
			this.systemMeta = metaClass.CheckProperty("system", typeof(ObjectId));
			this.beginIndividualRequestsLoggingMeta = metaClass.CheckMethod(metaClass, "beginIndividualRequestsLogging");
			this.beginSampleMeta = metaClass.CheckMethod(metaClass, "beginSample");
			this.endIndividualRequestsLoggingMeta = metaClass.CheckMethod(metaClass, "endIndividualRequestsLogging");
			this.endSampleMeta = metaClass.CheckMethod(metaClass, "endSample");
			this.getCacheSizesMeta = metaClass.CheckMethod(metaClass, "getCacheSizes64");
			this.getCommandLineMeta = metaClass.CheckMethod(metaClass, "getCommandLine");
			this.getComputerNameMeta = metaClass.CheckMethod(metaClass, "getComputerName");
			this.getMutexCountsMeta = metaClass.CheckMethod(metaClass, "getMutexCounts");
			this.getOSDetailsMeta = metaClass.CheckMethod(metaClass, "getOSDetails");
			this.getObjectCachesMeta = metaClass.CheckMethod(metaClass, "getObjectCaches");
			this.getQueuedLocksMeta = metaClass.CheckMethod(metaClass, "getQueuedLocks");
			this.getRequestStatsMeta = metaClass.CheckMethod(metaClass, "getRequestStats");
			this.getRpcServerStatisticsMeta = metaClass.CheckMethod(metaClass, "getRpcServerStatistics");
			this.isServerNodeMeta = metaClass.CheckMethod(metaClass, "isServerNode");
			this.logObjectCachesMeta = metaClass.CheckMethod(metaClass, "logObjectCaches");
			this.logRequestStatisticsMeta = metaClass.CheckMethod(metaClass, "logRequestStatistics");
			this.logUserCommandMeta = metaClass.CheckMethod(metaClass, "logUserCommand");
			this.nodeTypeMeta = metaClass.CheckMethod(metaClass, "nodeType");
			this.nodeRoleMeta = metaClass.CheckMethod(metaClass, "nodeRole");
			this.processDumpMeta = metaClass.CheckMethod(metaClass, "processDump");
			this.setCacheSizesMeta = metaClass.CheckMethod(metaClass, "setCacheSizes64");
			this.startApplicationMeta = metaClass.CheckMethod(metaClass, "_joobStartApp");
			this.startApplicationWithParameterMeta = metaClass.CheckMethod(metaClass, "_joobStartAppWithObject");
			this.startApplicationWithStringMeta = metaClass.CheckMethod(metaClass, "_joobStartAppWithString");
			this.getIniFileNameMeta = metaClass.CheckMethod(metaClass, "getIniFileName");
			this.getJadeHomeDirectoryMeta = metaClass.CheckMethod(metaClass, "getJadeHomeDirectory");
			this.getJadeInstallDirectoryMeta = metaClass.CheckMethod(metaClass, "getJadeInstallDirectory");
			this.getJadeWorkDirectoryMeta = metaClass.CheckMethod(metaClass, "getJadeWorkDirectory");
			this.getUserDataDirectoryMeta = metaClass.CheckMethod(metaClass, "getUserDataDirectory");
			this.countBackgroundNotificationsMeta = metaClass.CheckMethod(metaClass, "countBackgroundNotifications");
		}
	}

	/// <summary>
	/// Key type for NodeDict, with a single component, the node name, kept in Keys[0].
	/// </summary>
	[SelroVel.Joob.Client.JoobDictionaryKeyClassAttribute(typeof(SelroVel.Joob.Management.NodeDict<>))]
	public class NodeDictKey : JoobDictionaryKey
	{
		/// <summary>
		/// This static initializer also fills _name as a side effect of InitializeProperties. _name
		/// has no initializer of its own, so nothing overwrites that assignment. Adding "= null" to
		/// _name would run after this initializer and clear it.
		/// </summary>
		protected static ClassMetadata memberClass = 
				InitializeProperties(null);
		private static KeyMetadata _name;
		
		/// <summary>
		/// Builds the key array from _name. Reading that static field triggers the static
		/// initialization, so _name is set before it is used.
		/// </summary>
		public NodeDictKey() : 
				base(new KeyMetadata[] {
						_name})
		{
		}
		
		/// <summary>
		/// Runs the parameterless constructor first, so Keys exists before Name is assigned into
		/// slot 0.
		/// </summary>
		public NodeDictKey(string name) : 
		this()
		{
			Name = name;
		}
		
		/// <summary>
		/// The attribute describes the key as case sensitive, ascending and 255 long, matching the
		/// key built in NodeDict_Metadata.InitializeProperties.
		/// </summary>
		[SelroVel.Joob.Client.JoobDictionaryKeyAttribute("name", 0, typeof(string), Length=255, Ascending=true, CaseSensitive=true, SortOrder=0)]
		public string Name
		{
			get
			{
				return ((string)(this.Keys[0]));
			}
			set
			{
				this.Keys[0] = value;
			}
		}
		
		/// <summary>
		/// Takes the key handle from the cached NodeDict_Metadata, then creates a new ClassMetadata
		/// for the member class, Node. That object is separate from the one held by
		/// JoobNode_Metadata.
		/// </summary>
		private static ClassMetadata InitializeProperties(SelroVel.Joob.Client.IJoobConnection connection)
		{
			_name = MetadataCache<SelroVel.Joob.Management.NodeDict_Metadata>.GetData(connection).nameMeta;
			return new ClassMetadata(connection, typeof(JoobNode), "Node", "RootSchema");
		}
	}

	/// <summary>
	/// A member-key dictionary of JoobNode members, keyed by NodeDictKey.
	/// </summary>
	[SelroVel.Joob.Metadata.JomlTypeAttribute(SelroVel.Joob.Metadata.JomlTypeKind.MemberKeyDictionary, "NodeDict", typeof(MemberKeyDictionary<SelroVel.Joob.Management.NodeDictKey, JoobNode>), MembershipType=typeof(JoobNode))]
	[SelroVel.Joob.Client.JoobClassAttribute("NodeDict", "RootSchema")]
	[MetadataType(typeof(NodeDict_Metadata))]
	[DataContract(IsReference=true)]
	[KnownType(typeof(NodeDictKey))]
	public class NodeDict<T> : MemberKeyDictionary<NodeDictKey, T>
			where T : JoobNode
	{
		/// <summary>
		/// C# gives each constructed NodeDict&lt;T&gt; its own copy of this static field and runs
		/// the static constructor once per T. Every copy is fetched from the same
		/// MetadataCache&lt;NodeDict_Metadata&gt;.
		/// </summary>
		private static NodeDict_Metadata _metaModel;
		
		static NodeDict()
		{
			_metaModel = MetadataCache<NodeDict_Metadata>.GetData(null);
		}
		
		/// <summary>
		/// Passes the open generic typeof(NodeDict&lt;&gt;), whatever T is.
		/// </summary>
		public NodeDict(ClassPersistence lifetime) : 
				base(lifetime, typeof(NodeDict<>), _metaModel.metaClass)
		{
		}
		
		protected NodeDict(ClassPersistence lifetime, System.Type type, ClassMetadata metaClass) : 
				base(lifetime, type, metaClass)
		{
		}
	}
	
	/// <summary>
	/// The class metadata is built against the closed type NodeDict&lt;JoobNode&gt;, so every
	/// NodeDict&lt;T&gt; shares this one description.
	/// </summary>
	public class NodeDict_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		internal KeyMetadata nameMeta;
		
		private NodeDict_Metadata()
		{
		}
		
		public NodeDict_Metadata(SelroVel.Joob.Client.IJoobConnection connection)
		{
			metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.Management.NodeDict<SelroVel.Joob.Management.JoobNode>), "NodeDict", "RootSchema");
			InitializeProperties(connection);
		}
		
		private void InitializeProperties(SelroVel.Joob.Client.IJoobConnection connection)
		{
			// Declares "name" as a case-sensitive, ascending string key of length 255. It must
			// match the JoobDictionaryKeyAttribute on NodeDictKey.Name.
			nameMeta = metaClass.CheckMemberKey(typeof(SelroVel.Joob.Management.NodeDict<SelroVel.Joob.Management.JoobNode>), typeof(SelroVel.Joob.Management.JoobNode), "name", typeof(string), 255, CaseSensitivityOption.CaseSensitive, KeyOrderOption.Ascend);
		}
	}
}
