/*
 * Wraps a "JadeDynamicPropertyCluster" schema object, exposing its stored values and remote
 * methods that add, find and delete dynamic properties by name. Each method packs its arguments
 * into disposable parameter objects and sends a message through a method descriptor from the
 * cached metadata. Where a result exists, it reads an object id from the return parameter and
 * looks the Property up in the context. The Type-based add methods first map the requested type to
 * a type object id: a class id for IJoobObject types, otherwise a RootSchema primitive id.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.Interop;
  using SelroVel.Joob.Internals;
  using SelroVel.Joob.Metadata;
  using SelroVel.Joob.MetaSchema;
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.Runtime.Serialization;
  using System.Security;
  
  [JomlType(JomlTypeKind.Class, "JadeDynamicPropertyCluster", typeof(JoobObject))]
  [JoobClass("JadeDynamicPropertyCluster", "RootSchema")]
  [MetadataType(typeof(DynamicPropertyCluster_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Property))]
  [KnownType(typeof(Attribute))]
  [KnownType(typeof(Reference))]
  [KnownType(typeof(ImplicitInverseRef))]
  [KnownType(typeof(ExplicitInverseRef))]
  [KnownType(typeof(CollClass))]
  [KnownType(typeof(PrimAttribute))]
  [KnownType(typeof(CompAttribute))]
  [KnownType(typeof(DynamicPrimAttribute))]
  [KnownType(typeof(DynamicImplicitInverseRef))]
  public class DynamicPropertyCluster : JoobObject
  {
    /// <summary>
    /// Cached once with a null argument; every getter and remote call uses its descriptors.
    /// </summary>
    private static DynamicPropertyCluster_Metadata _metaModel = MetadataCache<DynamicPropertyCluster_Metadata>.GetData(null);
    
    #region Constructors

    /// <summary>
    /// Supplies this class's own runtime type and metadata.
    /// </summary>
    public DynamicPropertyCluster(ClassPersistence lifetime)
      : base(lifetime, typeof(DynamicPropertyCluster), _metaModel.metaClass)
    {}
    
    protected DynamicPropertyCluster(ClassPersistence lifetime, Type type, ClassMetadata metaDynamicPropertyCluster)
      : base(lifetime, type, metaDynamicPropertyCluster)
    {}

    #endregion
    
    #region Properties

    public int HighestOrdinal
    {      
      get
      {
        return GetPropertyInt32(_metaModel.metaClass, _metaModel.highestOrdinalMeta);
      }
    }

    public string Name
    {      
      get
      {
        return GetPropertyString(_metaModel.metaClass, _metaModel.nameMeta);
      }
    }

    public int Number
    {      
      get
      {
        return GetPropertyInt32(_metaModel.metaClass, _metaModel.numberMeta);
      }
    }

    /// <summary>
    /// Returns the properties collection as a PropertyNDict whose members are Property objects.
    /// </summary>
    public PropertyNDict Properties
    {      
      get
      {
        return GetPropertyCollection<PropertyNDict, Property>(_metaModel.metaClass, _metaModel.propertiesMeta);
      }
    }

    public JomType SchemaType
    {      
      get
      {
        // Resolves the schemaType reference into a JomType.
        return GetPropertyReference<JomType>(_metaModel.metaClass, _metaModel.schemaTypeMeta);
      }
    }

    #endregion

    #region Methods
    
    /// <summary>
    /// Maps propertyType to a type object id, then sends addDynamicProperty with the name, type id,
    /// length and scale factor. For example, a type that implements IJoobObject takes the
    /// class-instance branch and sends that class's ObjectId, while any other type goes through
    /// GetNativePrimitiveTypeFromType to a RootSchema primitive id.
    /// </summary>
    [SecuritySafeCritical]
    public Property AddDynamicProperty(string propertyName, Type propertyType, int length = 0, byte scaleFactor = 0)
    {
      // Return slot for the remote call; like every parameter here, it is disposed when the method
      // exits.
      using var propR = new JadeParamJadeObject(Usage.Return);
      using var _p1 = new JadeParamString(propertyName, Usage.In);
      DskObjectId rtti;
      // Types assignable to IJoobObject are identified by their class instance's object id rather
      // than by a primitive id.
      if (typeof(IJoobObject).IsAssignableFrom(propertyType))
      {
        //Get the class reference for the propertyType
        var classDec = Context.ProcessAgent.GetJoobClassInstance(propertyType);
        rtti = classDec.ObjectId;
      }
      else
      {
        // We have a primitive type, get the RootSchema type object
        var rootSchemaDesc = Context.NodeAgent.GetRootSchemaDesc();
        // Converts the CLR type to a native primitive enum value, then to the RootSchema object id
        // for that primitive.
        rtti = (DskObjectId)rootSchemaDesc.GetPrimOidForType(RootSchemaDesc.GetNativePrimitiveTypeFromType(propertyType));
      }
      using var _p2 = new JadeParamObjectId(rtti, Usage.In);
      using var _p3 = new JadeParamInteger(length, Usage.In);
      using var _p4 = new JadeParamByte(scaleFactor, Usage.In);
      // After the return slot, the arguments go in the order name, type id, length, scale factor.
      SendMsg(_metaModel.addDynamicPropertyMeta, propR, _p1, _p2, _p3, _p4);
      // Reads the returned object id from the return slot and resolves it to a Property in this
      // context.
      return Context.FindInstance<Property>((ObjectId)(propR as JadeParamObjectId).Value);
    }

    /// <summary>
    /// Sends the same remote call, but takes the type as the name of a NativePrimitiveType member,
    /// so only primitive types can be requested this way.
    /// </summary>
    [SecuritySafeCritical]
    public Property AddDynamicProperty(string propertyName, string jadePrimitiveType, int length = 0, byte scaleFactor = 0)
    {
      RootSchemaDesc.NativePrimitiveType typeEnum;
      // Rejects null, blank or unparsable text before anything is sent. This TryParse overload is
      // case-sensitive and also accepts numeric text, so a string such as "7" passes the check.
      if (string.IsNullOrWhiteSpace(jadePrimitiveType) || !Enum.TryParse(jadePrimitiveType, out typeEnum))
      {
        // The parameter's name is passed as the exception message text.
        throw new ArgumentException(nameof(jadePrimitiveType));
      }

      // The type id is resolved before any parameter object is created, so a failed lookup leaves
      // no parameters to dispose.
      var rootSchemaDesc = Context.NodeAgent.GetRootSchemaDesc();
      var rtti = (DskObjectId)rootSchemaDesc.GetPrimOidForType(typeEnum);

      using var propR = new JadeParamJadeObject(Usage.Return);
      using var _p1 = new JadeParamString(propertyName, Usage.In);
      using var _p2 = new JadeParamObjectId(rtti, Usage.In);
      using var _p3 = new JadeParamInteger(length, Usage.In);
      using var _p4 = new JadeParamByte(scaleFactor, Usage.In);
      // Arguments are in the same order as in the Type-based overload.
      SendMsg(_metaModel.addDynamicPropertyMeta, propR, _p1, _p2, _p3, _p4);
      return Context.FindInstance<Property>((ObjectId)(propR as JadeParamObjectId).Value);
    }

    /// <summary>
    /// Works like the Type-based AddDynamicProperty but sends addExclusiveDynamicProperty with only
    /// the name and type id, passing no length or scale factor.
    /// </summary>
    [SecuritySafeCritical]
    public Property AddExclusiveDynamicProperty(string propertyName, Type propertyType)
    {
      using var propR = new JadeParamJadeObject(Usage.Return);
      using var _p1 = new JadeParamString(propertyName, Usage.In);
      DskObjectId rtti;
      if (typeof(IJoobObject).IsAssignableFrom(propertyType))
      {
        //Get the class reference for the propertyType
        var classDec = Context.ProcessAgent.GetJoobClassInstance(propertyType);
        rtti = classDec.ObjectId;
      }
      else
      {
        // We have a primitive type, get the RootSchema type object
        var rootSchemaDesc = Context.NodeAgent.GetRootSchemaDesc();
        rtti = (DskObjectId)rootSchemaDesc.GetPrimOidForType(RootSchemaDesc.GetNativePrimitiveTypeFromType(propertyType));
      }
      using var _p2 = new JadeParamObjectId(rtti, Usage.In);
      // Only two arguments follow the return slot.
      SendMsg(_metaModel.addExclusiveDynamicPropertyMeta, propR, _p1, _p2);
      return Context.FindInstance<Property>((ObjectId)(propR as JadeParamObjectId).Value);
    }

    /// <summary>
    /// Sends findDynamicProperty with the name and resolves the returned object id to a Property.
    /// </summary>
    public Property FindDynamicProperty(string propertyName)
    {
      using var propR = new JadeParamJadeObject(Usage.Return);
      using var _p1 = new JadeParamString(propertyName, Usage.In);
      SendMsg(_metaModel.findDynamicPropertyMeta, propR, _p1);
      return Context.FindInstance<Property>((ObjectId)(propR as JadeParamObjectId).Value);
    }

    /// <summary>
    /// Passes no return slot, so nothing is read back after the delete message.
    /// </summary>
    public void DeleteDynamicProperty(string propertyName)
    {
      using var _p1 = new JadeParamString(propertyName, Usage.In);
      SendMsg(_metaModel.deleteDynamicPropertyMeta, null, _p1);
    }
    
    #endregion
  }
}
