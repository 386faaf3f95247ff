using SelroVel.Joob;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Metadata;
using SelroVel.Joob.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime;
using System.ComponentModel.DataAnnotations;
using System.Security;
using System.Threading;
using Attribute = SelroVel.Joob.MetaSchema.Attribute;

namespace SelroVel.Joob.MetaSchema
{
    /// <summary>
    /// Metadata information for Class type
    /// </summary>
    public class Class_Metadata : SelroVel.Joob.IDomainMetadata
    {
        internal SelroVel.Joob.ClassMetadata metaClass;
        internal SelroVel.Joob.PropertyMetadata superclassMeta;
        internal SelroVel.Joob.PropertyMetadata propertiesMeta;
        internal SelroVel.Joob.PropertyMetadata subclassesMeta;
        internal SelroVel.Joob.PropertyMetadata instancesMeta;
        internal SelroVel.Joob.PropertyMetadata transientMeta;
        internal SelroVel.Joob.PropertyMetadata classMapRefsMeta;
        internal SelroVel.Joob.PropertyMetadata dynamicPropertyClustersMeta;
        internal SelroVel.Joob.MethodMetadata allInstancesMeta;
        internal SelroVel.Joob.MethodMetadata allPropertiesMeta;
        internal SelroVel.Joob.MethodMetadata allPropertiesUpToMeta;
        internal SelroVel.Joob.MethodMetadata countPersistentInstancesMeta;
        internal SelroVel.Joob.MethodMetadata countPersistentInstancesLimitMeta;
        internal SelroVel.Joob.MethodMetadata createInstanceMeta;
        internal SelroVel.Joob.MethodMetadata getDbFileMeta;
        internal SelroVel.Joob.MethodMetadata deleteAllInstancesMeta;
        internal SelroVel.Joob.MethodMetadata subclassesUpToSchemaVersionMeta;
        internal SelroVel.Joob.MethodMetadata addUserSubclassMeta;
        internal SelroVel.Joob.MethodMetadata deleteUserSubclassMeta;
        internal SelroVel.Joob.MethodMetadata addDynamicPropertyMeta;
        internal SelroVel.Joob.MethodMetadata addDynamicPropertyClusterMeta;
        internal SelroVel.Joob.MethodMetadata findDynamicPropertyClusterMeta;
        internal SelroVel.Joob.MethodMetadata deleteDynamicPropertyMeta;
        internal SelroVel.Joob.MethodMetadata deleteDynamicPropertyClusterMeta;
        internal SelroVel.Joob.MethodMetadata _getAcquisitionsMeta;

        private Class_Metadata()
        {
        }

        public Class_Metadata(IJoobConnection connection)
        {
            // The class metadata must exist before InitializeProperties runs, because every
            // property and method check is made against it.
            this.metaClass = new SelroVel.Joob.ClassMetadata(connection, typeof(Class), "Class", "RootSchema");

            this.InitializeProperties(connection);
        }

        private void InitializeProperties(IJoobConnection connection)
        {
            // Each property is checked by name together with the client type expected for it;
            // collections are checked as ObjectId because only their reference is stored on the
            // class.
            this.superclassMeta = this.metaClass.CheckProperty("superclass", typeof(Class));
            this.propertiesMeta = this.metaClass.CheckProperty("properties", typeof(ObjectId));
            this.subclassesMeta = this.metaClass.CheckProperty("subclasses", typeof(ObjectId));
            this.instancesMeta = this.metaClass.CheckProperty("instances", typeof(ObjectId));
            this.transientMeta = this.metaClass.CheckProperty("transient", typeof(System.Boolean));
            this.classMapRefsMeta = this.metaClass.CheckProperty("classMapRefs", typeof(ObjectId));
            this.dynamicPropertyClustersMeta = this.metaClass.CheckProperty("dynamicPropertyClusters", typeof(ObjectId));
            // Methods are checked against this same class metadata, so every one of these names
            // must be defined on Class in RootSchema.
            this.allInstancesMeta = this.metaClass.CheckMethod(this.metaClass, "allInstances");
            this.allPropertiesMeta = this.metaClass.CheckMethod(this.metaClass, "allProperties");
            this.allPropertiesUpToMeta = this.metaClass.CheckMethod(this.metaClass, "allPropertiesUpTo");
            this.countPersistentInstancesMeta = this.metaClass.CheckMethod(this.metaClass, "countPersistentInstances");
            this.countPersistentInstancesLimitMeta = this.metaClass.CheckMethod(this.metaClass, "countPersistentInstancesLimit");
            this.createInstanceMeta = this.metaClass.CheckMethod(this.metaClass, "createInstance");
            this.deleteAllInstancesMeta = this.metaClass.CheckMethod(this.metaClass, "deleteAllInstances");
            this.getDbFileMeta = this.metaClass.CheckMethod(this.metaClass, "getDbFile");
            // The server method name differs from the field name; the field is read by
            // SubclassesUpToSchemaVersion.
            this.subclassesUpToSchemaVersionMeta = this.metaClass.CheckMethod(this.metaClass, "_getSubclassesUpToSchemaVer");
            this.addUserSubclassMeta = this.metaClass.CheckMethod(this.metaClass, "addUserSubclass");
            this.deleteUserSubclassMeta = this.metaClass.CheckMethod(this.metaClass, "deleteUserSubclass");
            this.addDynamicPropertyMeta = this.metaClass.CheckMethod(this.metaClass, "addDynamicProperty");
            this.addDynamicPropertyClusterMeta = this.metaClass.CheckMethod(this.metaClass, "addDynamicPropertyCluster");
            this.findDynamicPropertyClusterMeta = this.metaClass.CheckMethod(this.metaClass, "findDynamicPropertyCluster");
            this.deleteDynamicPropertyMeta = this.metaClass.CheckMethod(this.metaClass, "deleteDynamicProperty");
            this.deleteDynamicPropertyClusterMeta = this.metaClass.CheckMethod(this.metaClass, "deleteDynamicPropertyCluster");
            this._getAcquisitionsMeta = this.metaClass.CheckMethod(this.metaClass, "_getAcquisitions");
        }
    }

    /// <summary>
    /// The known types list every subclass of Class and of Property that can appear in a serialized
    /// graph, so the data contract serializer can resolve them; IsReference keeps shared and cyclic
    /// references, such as a class and its superclass, as references.
    /// </summary>
    [KnownType(typeof(Property))]
    [KnownType(typeof(Attribute))]
    [KnownType(typeof(CompAttribute))]
    [KnownType(typeof(PrimAttribute))]
    [KnownType(typeof(DynamicPrimAttribute))]
    [KnownType(typeof(Reference))]
    [KnownType(typeof(ImplicitInverseRef))]
    [KnownType(typeof(DynamicImplicitInverseRef))]
    [KnownType(typeof(ExplicitInverseRef))]
    [KnownType(typeof(DynamicPropertyCluster))]
    [KnownType(typeof(CollClass))]
    [KnownType(typeof(UserClass))]
    [JomlType(JomlTypeKind.Class, "Class", typeof(JomType))]
    [JoobClass("Class", "RootSchema")]
    [MetadataType(typeof(Class_Metadata))]
    [DataContract(IsReference=true)]
    [DebuggerDisplay("Name={Name}, Number={Number}, Transient={Transient}")]
    public class Class : JomType
    {
        private static Class_Metadata _metaModel;

        /// <summary>
        /// The metadata is loaded once per type, before the first instance or static member is
        /// used, and is shared by every instance.
        /// </summary>
        static Class()
        {
            // Passing null means no specific connection is given to the cache lookup.
            _metaModel = MetadataCache<Class_Metadata>.GetData(null);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Class"/> class with the given lifetime.
        /// </summary>
        public Class(ClassPersistence lifetime) : base(lifetime, typeof(Class), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Allows derived classes to specify the type
        /// </summary>
        protected Class(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

        /// <summary>
        /// Returns the superclass of the input class.
        /// </summary>
        /// <remarks>
        /// This method returns null if the input class is the RootClass class.
        /// </remarks>
        public Class Superclass
        {
            get
            {
                // Returns null for the root class, which has no superclass.
                return this.GetPropertyReference<Class>(_metaModel.metaClass, _metaModel.superclassMeta);
            }
        }

        public PropertyNDict Properties
        {
            get
            {
                return this.GetPropertyCollection<PropertyNDict, Property>(_metaModel.metaClass, _metaModel.propertiesMeta);
            }
        }

        public ClassNDict Subclasses
        {
            get
            {
                return this.GetPropertyCollection<ClassNDict, Class>(_metaModel.metaClass, _metaModel.subclassesMeta);
            }
        }

        /// <summary>
        /// This property is <b>true</b> if instances of the associated class are stored in the transient database, otherwise the value is <b>false</b>.
        /// </summary>
        public bool Transient
        {
            get { return this.GetPropertyBoolean(_metaModel.metaClass, _metaModel.transientMeta); }
        }

        /// <summary>
        /// Collection of all instances of the Class.
        /// </summary>
        /// <seealso cref="Class.AllInstances"/>
        /// <seealso cref="Class.Subclasses"/>
        public VirtualCollection<JoobObject> Instances
        {
            get
            {
                // Instances and InstancesOfType read the same property; only the member type of
                // the returned collection differs.
                return this.GetPropertyCollection<VirtualCollection<JoobObject>, JoobObject>(_metaModel.metaClass, _metaModel.instancesMeta);
            }
        }

        /// <summary>
        /// Provides access to dynamic property clusters that are defined for this class.
        /// </summary>
        public DynamicPropertyClusterDict<DynamicPropertyCluster> DynamicPropertyClusters
        {
            get
            {
                return this.GetPropertyCollection<DynamicPropertyClusterDict<DynamicPropertyCluster>, DynamicPropertyCluster>(_metaModel.metaClass, _metaModel.dynamicPropertyClustersMeta);
            }
        }

        /// <summary>
        /// Collection of DatabaseClassMaps that point back to this class. Not usually required by client side .Net programming.
        /// </summary>
        internal DatabaseClassMapSet ClassMapReferences
        {
            get
            {
                return this.GetPropertyCollection<DatabaseClassMapSet, DatabaseClassMap>(_metaModel.metaClass, _metaModel.classMapRefsMeta);
            }
        }

        /// <summary>
        /// Collection of all instances of the specified Class. 
        /// </summary>
        /// <seealso cref="Class.AllInstances"/>
        /// <seealso cref="Class.Subclasses"/>
        public VirtualCollection<T> InstancesOfType<T>() where T : JoobObject
        {
            // The type argument only sets the collection's member type; it does not filter the
            // instances held by the property.
            return this.GetPropertyCollection<VirtualCollection<T>, T>(_metaModel.metaClass, _metaModel.instancesMeta);
        }

        /// <summary>
        /// Returns an <see cref="ObjectArray"/> containing all instances of the input class.
        /// </summary>
        /// <param name="maxInstances">
        /// Specifies the maximum number of instances in the returned <see cref="ObjectArray"/>. 
        /// A fatal error occurs if more instances are found in the database than this limit.
        /// </param>
        /// <param name="includeSubclasses"><b>true</b> if instances of the subclasses of the input class are to be returned. <b>false</b> if only instances of the input class (and not its subclasses) are to be returned.</param>
        /// <returns><see cref="ObjectArray"/> containing instances of the input class</returns>
        /// <remarks>
        /// The allInstances method is a powerful operation. Because its result is an ObjectArray, any JOB program that uses this method must include the ObjectArray class. 
        /// In addition, programs intending to access the objects in the returned array must also declare any types that may be encountered in the array.
        /// </remarks>
        /// <seealso cref="Class.Subclasses"/>
        /// <seealso cref="Class.Instances"/>
        public ObjectArray<T> AllInstances<T>(long maxInstances, bool includeSubclasses) where T : JoobObject
        {
            // The array is created transient, so passing it as an output parameter adds no
            // persistent object.
            ObjectArray<T> retVal = new ObjectArray<T>(ClassPersistence.Transient);	// array of instances
            using (JadeParam __p__param1 = new JadeParamJadeObject(retVal, Usage.Output),
                             __p__param2 = new JadeParamInteger64(maxInstances),
                             __p__param3 = new JadeParamBoolean(includeSubclasses))
            {
                this.SendMsg(_metaModel.allInstancesMeta, null, __p__param1, __p__param2, __p__param3);

                // The output parameter carries the id of the resulting array, so retVal is
                // replaced by the instance found for that id rather than keeping the array created
                // above.
                retVal = this.Context.FindInstance<ObjectArray<T>>(((JadeParamObjectId)__p__param1).Value);
            }
            return retVal;
        }

        /// <summary>
        /// Returns an <see cref="ObjectArray"/> containing all properties of the input class.
        /// </summary>
        /// <returns>An <see cref="ObjectArray"/> containing all properties of the input class.</returns>
        /// <remarks>This method returns all <see cref="Property"/> dependent metaobjects for the input class. This includes all instance <see cref="Attribute">attributes</see>, <see cref="CompAttribute">components</see>, and <see cref="Reference">references</see>.</remarks>
        /// <seealso cref="Property"/>
        public ObjectArray<Property> AllProperties()
        {
            using (JadeParam __p__param1 = new JadeParamObjectId(Usage.Results))
            {
                this.SendMsg(_metaModel.allPropertiesMeta, __p__param1, null);

                return this.Context.FindInstance<ObjectArray<Property>>(((JadeParamObjectId)__p__param1).Value);
            }
        }

        /// <summary>
        /// Returns an <see cref="ObjectArray"/> containing the properties of the input class and its ancestor classes.
        /// </summary>
        /// <remarks>
        /// The route from the input class to its superclasses is followed until the <paramref name="cls"/> class or the RootClass class is found.
        /// </remarks>
        /// <seealso cref="Property"/>
        public ObjectArray<Property> AllPropertiesUpTo(Class cls)
        {
            using (JadeParam __p__param1 = new JadeParamObjectId(Usage.Results),
                             __p__param2 = new JadeParamJadeObject(cls))
            {
                this.SendMsg(_metaModel.allPropertiesUpToMeta, __p__param1, __p__param2);

                return this.Context.FindInstance<ObjectArray<Property>>(((JadeParamObjectId)__p__param1).Value);
            }
        }

        /// <summary>
        /// Returns the number of persistent instances of the input class.
        /// </summary>
        /// <returns>Number of persistent instances of the input class.</returns>
        /// <remarks>
        /// The returned count includes deleted and common system objects, but does not include instances of subclasses, classes mapped into a slot of the input class, or instances stored in transient databases.
        /// This method should not be used to determine if any instances of the input class are persistent; use the <see cref="Class.CountPersistentInstancesLimit(int)"/> method in this instance. 
        /// </remarks>
        public ulong CountPersistentInstances()
        {
            using (JadeParamInteger __p__param1 = new JadeParamInteger(Usage.Results))
            {
                this.SendMsg(_metaModel.countPersistentInstancesMeta, __p__param1);

                // The integer result is cast straight to ulong, so the count is returned as
                // whatever value the server put in the result parameter.
                return (ulong)__p__param1.Value;
            }
        }

        /// <summary>
        /// Deletes all explicitly added persistent instances of the input class and all dynamically added persistent instances of its subclasses.
        /// </summary>
        /// <remarks>
        /// Instances of subclasses that were defined in the .jml are not deleted. No additional deleted objects are created by this method.
        /// The class cannot have references (derived inverse references) to objects not being deleted.
        /// </remarks>
        public void DeleteAllInstances()
        {
            this.SendMsg(_metaModel.deleteAllInstancesMeta, null, null);
        }

        /// <summary>
        /// Returns the number of persistent instances of the input class.
        /// </summary>
        /// <param name="limit">The limit on the count of persistent instances.</param>
        /// <returns>Actual count of persistent instances, or the limit if there are more than 'limit' instances.</returns>
        /// <remarks>
        /// The returned count includes deleted and common system objects, but does not include instances of subclasses, classes mapped into a slot of the input class, or instances stored in transient databases.
        /// Default implementation of <see cref="CountPersistentInstances"/> has the same result as calling this method with <paramref name="limit"/> set to -1.
        /// </remarks>
        public ulong CountPersistentInstancesLimit(int limit)
        {
            using (JadeParam __p__param1 = new JadeParamInteger(Usage.Results),
                             __p__param2 = new JadeParamInteger(limit))
            {
                this.SendMsg(_metaModel.countPersistentInstancesLimitMeta, __p__param1, __p__param2);

                // The result parameter is cast back to JadeParamInteger because it was declared as
                // the base JadeParam in the using statement.
                return (ulong)((JadeParamInteger)__p__param1).Value;
            }
        }

        internal T CreateInstance<T>(bool transient) where T : JoobObject
        {
            using (JadeParam __p__param1 = new JadeParamJadeObject(Usage.Results),
                             __p__param2 = new JadeParamBoolean(transient))
            {
                this.SendMsg(_metaModel.createInstanceMeta, __p__param1, __p__param2);

                // The result parameter holds only an object id; the returned instance is whatever
                // the context finds for that id.
                return this.Context.FindInstance<T>(((JadeParamObjectId)__p__param1).Value);
            }
        }

        public ClassColl SubclassesUpToSchemaVersion(Schema topSchema, bool latest)
        {
            ClassColl retVal = new ClassColl();
            using (JadeParam __p__param1 = new JadeParamJadeObject(retVal, Usage.Output),
                             __p__param2 = new JadeParamJadeObject(topSchema),
                             __p__param3 = new JadeParamBoolean(latest))
            {
                // The schema parameter is passed before the output collection, so the order in
                // this call, not the order of the using declarations, sets the order the server
                // receives. The local retVal is returned as filled by the call and is not looked
                // up again.
                this.SendMsg(_metaModel.subclassesUpToSchemaVersionMeta, null, __p__param2, __p__param1, __p__param3);

                return retVal;
            }
        }

        /// <summary>
        /// Add a dynamic property to a cluster.
        /// </summary>
        /// <param name="cluster">Reference to the cluster to which the property is to be added.</param>
        /// <param name="propertyName">Unique name of the property to be added to the cluster.</param>
        /// <param name="propertyType">The type of the property to be added.</param>
        /// <param name="length">Optional. Default 0. Nominal maximum length of string. 0 means one segment.</param>
        /// <param name="scaleFactor">Optional. Default 0. Scale factor for decimal type.</param>
        /// <returns>Returns a Property instance that describes the property that was added and can be used to get and set the property's value.</returns>
        /// <remarks>
        /// Throws a <see cref="ArgumentNullException"/> if the <paramref name="cluster"/> is null. Throws a <see cref="DynamicPropertyException"/> if the cluster is from a different class or a property with the same name already exists in this class.
        /// </remarks>
        public Property AddDynamicProperty(DynamicPropertyCluster cluster, String propertyName, Type propertyType, Int32 length = 0, Byte scaleFactor = 0)
        {
            // The null check runs before any delegation so that a missing cluster is reported on
            // the client without a server round trip.
            if (cluster == null)
            {
                throw new ArgumentNullException("cluster");
            }

            return cluster.AddDynamicProperty(propertyName, propertyType, length, scaleFactor);
        }

        /// <summary>
        /// Add a dynamic property to a cluster.
        /// </summary>
        /// <param name="clusterName">Unique name of the cluster to which the property is to be added.</param>
        /// <param name="propertyName">Unique name of the property to be added to the cluster.</param>
        /// <param name="propertyType">The type of the property to be added.</param>
        /// <param name="length">Optional. Default 0. Nominal maximum length of string. 0 means one segment.</param>
        /// <param name="scaleFactor">Optional. Default 0. Scale factor for decimal type.</param>
        /// <returns>Returns a Property instance that describes the property that was added and can be used to get and set the property's value.</returns>
        /// <remarks>
        /// Throws a <see cref="ArgumentNullException"/> if the <paramref name="clusterName"/> is null or the cluster name is not found. Throws a <see cref="DynamicPropertyException"/> if the cluster is from a different class or a property with the same name already exists in this class.
        /// </remarks>
        public Property AddDynamicProperty(String clusterName, String propertyName, Type propertyType, Int32 length = 0, Byte scaleFactor = 0)
        {
            // Looking up the name first lets the cluster overload do the null check, so a name
            // that yields no cluster ends as an ArgumentNullException for "cluster".
            DynamicPropertyCluster cluster = this.FindDynamicPropertyCluster(clusterName);
            return this.AddDynamicProperty(cluster, propertyName, propertyType, length, scaleFactor);
        }

        /// <summary>
        /// Add a dynamic property cluster to a class.
        /// </summary>
        /// <param name="clusterName">The unique name of the cluster to be added.</param>
        /// <returns>Dynamic property cluster added to a class.</returns>
        /// <remarks> Returns a <see cref="DynamicPropertyCluster"/> instance that describes the cluster that has been added and can be used to add dynamic properties.
        /// Throws a <see cref="ArgumentNullException"/> if <paramref name="clusterName"/> is empty or starts with $. Throws a <see cref="DynamicPropertyException"/> if the class is displayed or cluster with the same name already exists in this class.
        /// </remarks>
        public DynamicPropertyCluster AddDynamicPropertyCluster(String clusterName)
        {
            // The name is sent as an Output parameter and the new cluster comes back as an object
            // id in the result.
            using (JadeParam __p__param1 = new JadeParamJadeObject(Usage.Results),
                             __p__param2 = new JadeParamString(clusterName, Usage.Output))
            {
                this.SendMsg(_metaModel.addDynamicPropertyClusterMeta, __p__param1, __p__param2);

                return this.Context.FindInstance<DynamicPropertyCluster>(((JadeParamObjectId)__p__param1).Value);
            }
        }

        /// <summary>
        /// Delete a property previously added dynamically to this class.
        /// </summary>
        /// <param name="propertyName">The name of the dynamic property to be deleted.</param>
        /// <remarks>Throws an exception if the property was compiled into the class, or there is an index on the specified property.
        /// Any objects that have a non-zero value for the specified attribute have that value destroyed.
        /// </remarks>
        public void DeleteDynamicProperty(String propertyName)
        {
            // No result is read; any failure, such as a compiled-in or indexed property, surfaces
            // from SendMsg.
            using (JadeParam __p__param1 = new JadeParamString(propertyName, Usage.Output))
            {
                this.SendMsg(_metaModel.deleteDynamicPropertyMeta, null, __p__param1);
            }
        }

        /// <summary>
        /// Delete a dynamic property cluster.
        /// </summary>
        /// <param name="clusterName">The name of the dynamic property cluster to be deleted.</param>
        /// <remarks>
        /// Throws an exception if the property cluster was compiled into the class, or there is an index on the specified property cluster.  Any dynamic properties in the cluster are deleted without warning.
        /// </remarks>
        public void DeleteDynamicPropertyCluster(String clusterName)
        {
            // Deleting a cluster also deletes the dynamic properties in it, with no further check
            // on the client.
            using (JadeParam __p__param1 = new JadeParamString(clusterName, Usage.Output))
            {
                this.SendMsg(_metaModel.deleteDynamicPropertyClusterMeta, null, __p__param1);
            }
        }

        /// <summary>
        ///	Finds a dynamic property cluster by name.
        /// </summary>
        /// <param name="clusterName">The name of the cluster to find.</param>
        /// <returns>Returns the Property Cluster instance corresponding to the specified property name.</returns>
        public DynamicPropertyCluster FindDynamicPropertyCluster(String clusterName)
        {
            using (JadeParam __p__param1 = new JadeParamJadeObject(Usage.Results),
                             __p__param2 = new JadeParamString(clusterName, Usage.Output))
            {
                // The returned cluster is whatever the context finds for the id the server returns
                // for this name.
                this.SendMsg(_metaModel.findDynamicPropertyClusterMeta, __p__param1, __p__param2);

                return this.Context.FindInstance<DynamicPropertyCluster>(((JadeParamObjectId)__p__param1).Value);
            }
        }

        /// <summary>
		/// Adds a user added subclass to the input class.
		/// </summary>
		/// <param name="className">The name of the new subclass.</param>
		/// <param name="mapFileName">The optional name of the transient version file that contains stored instances of input class.</param>
		/// <returns>Returns the newly added user class. This is returned as a UserClass, as a transient version file mapping must be added.</returns>
        [Obsolete("Use Schema.AddUserSubclass[superclass, className, mapFileName]")]
		public Class AddUserSubclass(String className, String mapFileName = null)
		{
            // Empty or whitespace-only names are rejected on the client before any message is
            // sent.
            if (String.IsNullOrWhiteSpace(className))
            {
                throw new ArgumentNullException("className");
            }

            using (JadeParam __p__param1 = new JadeParamJadeObject(Usage.Results),
                             __p__param2 = new JadeParamString(className, Usage.Output),
                             __p__param3 = new JadeParamString(mapFileName, Usage.Output))
            {
                // The new class is looked up from the returned id as Class, even though it is
                // documented as a user class.
                this.SendMsg(_metaModel.addUserSubclassMeta, __p__param1, __p__param2, __p__param3);

                return this.Context.FindInstance<Class>(((JadeParamObjectId)__p__param1).Value);
            }
		}

        /// <summary>
		/// Deletes an existing user added class from the input class.
		/// </summary>
		/// <param name="className">The name of the class to be deleted.</param>
		/// <remarks>
        /// Metaobject names must be case sensitive.
        /// </remarks>
        [SecuritySafeCritical]
        [Obsolete("Use Schema.DeleteUserSubclass[superclass, className]")]
		public void DeleteUserSubclass(String className)
		{
            // As in AddUserSubclass, empty or whitespace-only names fail here before the local
            // lookup.
            if (String.IsNullOrWhiteSpace(className))
            {
                throw new ArgumentNullException("className");
            }

            // find class locally first, because can only delete once
            Class dclass = this.Schema.GetClass(className);
            // A class that cannot be found locally returns without a server call, so deleting a
            // name that is already gone does nothing instead of raising an error.
            if (dclass == null)
            {
                return;
            }

            try
            {
                using (JadeParam __p__param1 = new JadeParamString(className, Usage.Output))
                {
                    this.SendMsg(_metaModel.deleteUserSubclassMeta, null, __p__param1);
                }
            }
            catch (JoobClassInUseException ex)
            {
                JomProcessAgent procAgent = JoobContext.CurrentContext.ProcessAgent;

                // The in-use error carries the blocking sessions as one comma-separated list of
                // object ids, so it is split on commas and each piece is parsed on its own.
                String[] sessions = ex.ExtendedErrorText.Split(new char[] { ',' });
                List<ObjectId> list = new List<ObjectId>();

                foreach (var sid in sessions)
                {
                    ObjectId id = new ObjectId();
                    // A piece that does not parse as an ObjectId, such as an empty piece left by a
                    // trailing comma, is skipped rather than failing the whole delete.
                    if (!ObjectId.TryParse(sid, out id))
                    {
                        continue;
                    }

                    // Only sessions that accepted the restart request are tracked, because only
                    // those are expected to let go of the class and are worth checking again after
                    // the wait.
                    if (procAgent.RequestSessionRestart(id))
                    {
                        list.Add(id);
                    }
                }

                // The pause and the check below happen only when at least one restart was
                // requested; with an empty list the second delete is attempted at once.
                if (list.Count > 0)
                {
                    // This gives the sessions that accepted the restart two seconds to drop their
                    // use of the class before it is checked and deleted again.
                    System.Threading.Thread.Sleep(new TimeSpan(0, 0, 2));  // 2 seconds

                    // add a message regarding sessions that are around, but didn't respond to the restart request
                    using (JomMsglog ml = new JomMsglog())
                    {
                        foreach (var sid in list)
                        {
                            ObjectId nodeId = new ObjectId();
                            int osProcess = 0;

                            try
                            {
                                // A false result means the session no longer exists, so it no
                                // longer blocks the delete and nothing is logged for it.
                                if (!procAgent.RequestSessionDetails(sid, out nodeId, out osProcess))
                                {
                                    // doesn't exist now, so are ok
                                    continue;
                                }

                                // Sessions still present are only logged at low level, with their
                                // node and O/S process id; the retry below runs whether or not any
                                // remain.
                                ml.Info(LoggingLevel.Low, "Session {0} on node {1} O/S process Id {2}, still appears to be using class '{3}'", sid, nodeId, osProcess, className);
                            }
                            catch (JoobObjectNotFoundException)
                            {
                                // doesn't exist now, so are ok
                            }
                        }
                    }
                }

                // try to delete the class again
                using (JadeParam __p__param1 = new JadeParamString(className, Usage.Output))
                {
                    // This second attempt is outside the try block, so if the class is still in
                    // use the exception now goes to the caller; there is no third attempt.
                    this.SendMsg(_metaModel.deleteUserSubclassMeta, null, __p__param1);
                }
            }
		}

        /// <summary>
		/// Creates a new persistent instance of the class that map to the class.
		/// </summary>
        /// <param name="lifetime">The lifetime of the instance to be created.</param>
		/// <remarks>
		/// Transient instances will also be created if the class is mapped to a transient database.
		/// </remarks>
        /// <exception cref="JoobClassNotFoundException"><typeparamref name="T"/> is not a mapped type
        ///     or it is a user subclass type or it is not in the class hierarchy</exception>
        /// <returns>Newly created instance</returns>
        public T CreateUserClassInstance<T>(ClassPersistence lifetime=ClassPersistence.Persistent) where T:JoobObject
        {
            Class cls = this.GetClassFromType(typeof(T));
            // The three checks run in order: the type must map to a class, must not be a
            // user-added class, and must inherit from this class; each failure throws
            // JoobClassNotFoundException with its own message.
            if (cls == null)
            {
                throw new JoobClassNotFoundException(string.Format("Unable to determine JOOB Class from Type '{0}'", typeof(T)));
            }
            if (cls is UserClass)
            {
                throw new JoobClassNotFoundException(string.Format("Type '{0}' must not be a user added soft class", typeof(T)));
            }
            if (!InheritsFrom(cls))
            {
                throw new JoobClassNotFoundException(string.Format("Type '{0}' is not in the class hierarchy", typeof(T)));
            }
            // Only ClassPersistence.Transient requests a transient instance; every other lifetime
            // value passes false.
            return this.CreateInstance<T>(lifetime==ClassPersistence.Transient);
        }

        /// <summary>
        /// GetClassFromType - needs to be called with permissions for the connection because it accesses ProcessAgent.NodeAgent
        /// </summary>
        [SecuritySafeCritical]
        internal Class GetClassFromType(Type type)
        {
            JomNodeAgent nodeAgent = this.Context.ProcessAgent.NodeAgent;
            Class dClass = null;
            ClassDesc desc;
            // When the type is not yet known to the node agent, its metadata is loaded and the
            // lookup is tried once more; if the second lookup also fails, desc stays null and the
            // method returns null.
            if (!nodeAgent.TryGetClassDefinition(type, out desc))
            {
                nodeAgent.GetMetadata(type);
                nodeAgent.TryGetClassDefinition(type, out desc);
            }
            // A null return here is what makes CreateUserClassInstance throw its "Unable to
            // determine JOOB Class" error.
            if (desc != null)
            {
                dClass =  this.Context.FindInstance<Class>(desc.ObjectId);
            }
            return dClass;
        }

        [SecuritySafeCritical]
        public override System.Type GetDotNetType()
        {
            JomProcessAgent agent = SelroVel.Joob.Client.JoobContext.CurrentContext.ProcessAgent;

            // The disk object id is built from this class's Number, cast to uint, with 1 as the
            // second part; a class numbered 2050 gives DskObjectId(2050, 1).
            return agent.GetTypeFromObjectId(new DskObjectId((uint)this.Number, 1), typeof(JoobObject));
        }

        internal DatabaseFile GetDatabaseFile()
        {
            using (JadeParamObjectId __p__param1 = new JadeParamObjectId(Usage.Results))
            {
                this.SendMsg(_metaModel.getDbFileMeta, __p__param1);

                // The file is fetched through the current context, not this object's Context.
                return JoobContext.CurrentContext.GetObject<DatabaseFile>(__p__param1.Value);
            }
        }

        internal String GetAcquisitions()
        {
            using (JadeParamString __p__param1 = new JadeParamString(Usage.Results))
            {
                this.SendMsg(_metaModel._getAcquisitionsMeta, __p__param1);

                return ((JadeParamCString)__p__param1).Value;
            }
        }

    }

    /// <summary>
    /// ClassColl is an ObjectArray of Class whose members may also be collection classes, as listed
    /// in the known types.
    /// </summary>
    [KnownType(typeof(Class))]
    [KnownType(typeof(CollClass))]
    [JomlType(JomlTypeKind.Collection, "ClassColl", typeof(ObjectArray<Class>), MembershipType=typeof(Class))]
    [JoobClass("ClassColl", "RootSchema")]
    [MetadataType(typeof(ClassColl_Metadata))]
    [CollectionDataContract(IsReference=true)]
    public sealed class ClassColl : ObjectArray<Class>
    {
        private static ClassColl_Metadata _metaModel;

        static ClassColl()
        {
            _metaModel = MetadataCache<ClassColl_Metadata>.GetData(null);
        }

        /// <summary>
        /// Creates a new transient instance of the <see cref="ClassColl"/> class.
        /// </summary>
        internal ClassColl() : this(ClassPersistence.Transient)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ClassColl"/> class with the given lifetime.
        /// </summary>
        public ClassColl(ClassPersistence lifetime) : base(lifetime, typeof(ClassColl), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Allows derived classes to specify the type
        /// </summary>
        internal ClassColl(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

        /// <summary>
        /// Returns the type of the member.
        /// </summary>
        /// <remarks>
        /// If the member type is a collection this method returns the type of the entries in and not the type of the collection.
        /// </remarks>
        public JomType MemberType
        {
            get
            {
                return this.GetPropertyReference<JomType>(_metaModel.metaClass, _metaModel.memberTypeMeta);
            }
        }

        public int MemberTypePrecision
        {
            // The precision is stored as a character and returned as its numeric value.
            get { return this.GetPropertyCharacter(_metaModel.metaClass, _metaModel.memberTypePrecisionMeta); }
        }

        public Byte MemberTypeSFactor
        {
            // The scale factor is stored as a character and narrowed to a byte, so only values 0
            // to 255 come through unchanged.
            get { return (Byte)this.GetPropertyCharacter(_metaModel.metaClass, _metaModel.memberTypeSFactorMeta); }
        }

        public Byte MemberTypeSize
        {
            get { return (Byte)this.GetPropertyInt32(_metaModel.metaClass, _metaModel.memberTypeSizeMeta); }
        }

    }

    /// <summary>
    /// Metadata information for ClassColl type
    /// </summary>
    public class ClassColl_Metadata : SelroVel.Joob.IDomainMetadata
    {
        internal SelroVel.Joob.ClassMetadata metaClass;
        internal SelroVel.Joob.PropertyMetadata memberTypeMeta;
        internal SelroVel.Joob.PropertyMetadata memberTypePrecisionMeta;
        internal SelroVel.Joob.PropertyMetadata memberTypeSFactorMeta;
        internal SelroVel.Joob.PropertyMetadata memberTypeSizeMeta;

        private ClassColl_Metadata()
        {
        }

        public ClassColl_Metadata(IJoobConnection connection)
        {
            this.metaClass = new SelroVel.Joob.ClassMetadata(connection, typeof(ClassColl), "ClassColl", "RootSchema");

            this.InitializeProperties(connection);
        }

        /// <summary>
        /// ClassColl exposes four member type properties, each checked by name with its stored
        /// type.
        /// </summary>
        private void InitializeProperties(IJoobConnection connection)
        {
            this.memberTypeMeta = this.metaClass.CheckProperty("memberType", typeof(JomType));
            this.memberTypePrecisionMeta = this.metaClass.CheckProperty("memberTypePrecision", typeof(System.Char));
            this.memberTypeSFactorMeta = this.metaClass.CheckProperty("memberTypeSFactor", typeof(System.Char));
            this.memberTypeSizeMeta = this.metaClass.CheckProperty("memberTypeSize", typeof(System.Int32));
        }

    }

    /// <summary>
    /// The key is a single string, the class name, matching the key checked in ClassNDict_Metadata.
    /// </summary>
    [JoobDictionaryKeyClass(typeof(ClassNDict))]
    public class ClassNDictKey : JoobDictionaryKey
    {
        private static KeyMetadata _name;

        #region Initialization

        /// <summary>
        /// The base receives the key metadata set by the static initializer below, which runs
        /// before the first instance is constructed, so _name is set by then.
        /// </summary>
        public ClassNDictKey() : base(new [] {_name})
        {
        }

        public ClassNDictKey(string name)
            : this()
        {
            Name = name;
        }

        #endregion Initialization

        #region Key Attribute Properties

        /// <summary>
        /// Names are compared case-sensitively, ascending, with a nominal length of 100, the same
        /// settings as the key check at line 818.
        /// </summary>
        [JoobDictionaryKey("name", 0, typeof(System.String), Length = 100, Ascending = true, CaseSensitive = true, SortOrder = 0)]
        public System.String Name
        {
            get {
                // Keys holds a single entry at index 0, so this cast and the setter both use
                // position 0.
                return (System.String)Keys[0];
            }
            set {
                Keys[0] = value;
            }
        }

        #endregion Key Attribute Properties

        #region Metadata
        private static ClassMetadata InitializeProperties(IJoobConnection connection)
        {
            // Setting _name here is a side effect of building the member class metadata, which
            // ties the key field to the static initialization of memberClass.
            _name = MetadataCache<ClassNDict_Metadata>.GetData(connection).nameMeta;
            return new SelroVel.Joob.ClassMetadata(connection, typeof(Class), "Class", "RootSchema");
        }

        /// <summary>
        /// This initializer runs InitializeProperties once per type, which both fills _name and
        /// creates the metadata for the member class Class.
        /// </summary>
        protected static ClassMetadata memberClass = InitializeProperties(null);

        #endregion Metadata
    }

    /// <summary>
    /// Metadata information for ClassNDict type
    /// </summary>
    public class ClassNDict_Metadata : SelroVel.Joob.IDomainMetadata
    {
        internal SelroVel.Joob.ClassMetadata metaClass;
        internal KeyMetadata nameMeta;

        private ClassNDict_Metadata()
        {
        }

        public ClassNDict_Metadata(IJoobConnection connection)
        {
            this.metaClass = new SelroVel.Joob.ClassMetadata(connection, typeof(ClassNDict), "ClassNDict", "RootSchema");

            this.InitializeProperties(connection);
        }

        private void InitializeProperties(IJoobConnection connection)
        {
            // The key is the member's name property: a string of nominal length 100,
            // case-sensitive, ascending.
            this.nameMeta = this.metaClass.CheckMemberKey(typeof(ClassNDict), typeof(Class), "name", typeof(System.String), 100, CaseSensitivityOption.Sensitive, KeyOrderOption.Ascending);
        }
    }

    /// <summary>
    /// ClassNDict holds classes keyed by name; its known types include user, collection and
    /// primitive classes so that any of them can be serialized as members.
    /// </summary>
    [KnownType(typeof(ClassNDictKey))]
    [KnownType(typeof(Class))]
    [KnownType(typeof(UserClass))]
    [KnownType(typeof(CollClass))]
    [KnownType(typeof(PrimType))]
    [JomlType(JomlTypeKind.Collection, "ClassNDict", typeof(MemberKeyDictionary<ClassNDictKey, Class>), MembershipType=typeof(Class))]
    [JoobClass("ClassNDict", "RootSchema")]
    [MetadataType(typeof(ClassNDict_Metadata))]
    [CollectionDataContract(IsReference=true)]
    public sealed class ClassNDict : MemberKeyDictionary<ClassNDictKey, Class>
    {
        private static ClassNDict_Metadata _metaModel;

        static ClassNDict()
        {
            _metaModel = MetadataCache<ClassNDict_Metadata>.GetData(null);
        }

        /// <summary>
        /// Creates a new transient instance of the <see cref="ClassNDict"/> class.
        /// </summary>
        internal ClassNDict() : this(ClassPersistence.Transient)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ClassNDict"/> class with the given lifetime.
        /// </summary>
        public ClassNDict(ClassPersistence lifetime) : base(lifetime, typeof(ClassNDict), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Allows derived classes to specify the type
        /// </summary>
        internal ClassNDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

    }

    /// <summary>
    /// The key is a single Int32, the class number, read from the member's number property.
    /// </summary>
    [JoobDictionaryKeyClass(typeof(ClassNumberDict))]
    public class ClassNumberDictKey : JoobDictionaryKey
    {
        private static KeyMetadata _number;

        #region Initialization

        /// <summary>
        /// As with ClassNDictKey, the static initializer below sets _number before the first
        /// instance is constructed.
        /// </summary>
        public ClassNumberDictKey() : base(new [] {_number})
        {
        }

        public ClassNumberDictKey(int number)
            : this()
        {
            Number = number;
        }

        #endregion Initialization

        #region Key Attribute Properties

        /// <summary>
        /// The number key is an ascending Int32 with length 4, the size of an Int32 in bytes.
        /// </summary>
        [JoobDictionaryKey("number", 0, typeof(System.Int32), Length = 4, Ascending = true, CaseSensitive = true, SortOrder = 0)]
        public System.Int32 Number
        {
            get {
                return (System.Int32)Keys[0];
            }
            set {
                Keys[0] = value;
            }
        }

        #endregion Key Attribute Properties

        #region Metadata
        private static ClassMetadata InitializeProperties(IJoobConnection connection)
        {
            // Setting _number here is a side effect of building the member class metadata for
            // Class.
            _number = MetadataCache<ClassNumberDict_Metadata>.GetData(connection).numberMeta;
            return new SelroVel.Joob.ClassMetadata(connection, typeof(Class), "Class", "RootSchema");
        }

        protected static ClassMetadata memberClass = InitializeProperties(null);

        #endregion Metadata
    }

    /// <summary>
    /// ClassNumberDict holds classes keyed by their number rather than by name.
    /// </summary>
    [KnownType(typeof(ClassNumberDictKey))]
    [JomlType(JomlTypeKind.Collection, "ClassNumberDict", typeof(MemberKeyDictionary<ClassNumberDictKey, Class>), MembershipType=typeof(Class))]
    [JoobClass("ClassNumberDict", "RootSchema")]
    [MetadataType(typeof(ClassNumberDict_Metadata))]
    [CollectionDataContract(IsReference=true)]
    public sealed class ClassNumberDict : MemberKeyDictionary<ClassNumberDictKey, Class>
    {
        private static ClassNumberDict_Metadata _metaModel;

        static ClassNumberDict()
        {
            _metaModel = MetadataCache<ClassNumberDict_Metadata>.GetData(null);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ClassNumberDict"/> class with the given lifetime.
        /// </summary>
        public ClassNumberDict(ClassPersistence lifetime) : base(lifetime, typeof(ClassNumberDict), _metaModel.metaClass)
        {
        }

        /// <summary>
        /// Allows derived classes to specify the type
        /// </summary>
        internal ClassNumberDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

    }
}
