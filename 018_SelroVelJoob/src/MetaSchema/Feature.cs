/*
 * Wraps the RootSchema "Feature" class as a SchemaEntity subtype with two type references and one
 * remote query. The query sends a message with no arguments and reads a boolean from a return
 * parameter after the send.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.Interop;
  using SelroVel.Joob.Metadata;
  using SelroVel.Joob.MetaSchema;
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.Runtime.Serialization;
  
  [JomlType(JomlTypeKind.Class, "Feature", typeof(SchemaEntity))]
  [JoobClass("Feature", "RootSchema")]
  [MetadataType(typeof(Feature_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(SchemaEntity))]
  [KnownType(typeof(PrimType))]
  [KnownType(typeof(Class))]
  [KnownType(typeof(CollClass))]
  public class Feature : SchemaEntity
  {
    /// <summary>
    /// Shared descriptors for both getters and the remote query.
    /// </summary>
    private static Feature_Metadata _metaModel = MetadataCache<Feature_Metadata>.GetData(null);
    
    #region Constructors

    public Feature(ClassPersistence lifetime)
      : base(lifetime, typeof(Feature), _metaModel.metaClass)
    {}
    
    protected Feature(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
    
    #region Properties

    /// <summary>
    /// Both getters return JomType references, each read through its own descriptor.
    /// </summary>
    public JomType SchemaType
    {      
      get
      {
        return GetPropertyReference<JomType>(_metaModel.metaClass, _metaModel.schemaTypeMeta);
      }
    }

    public JomType Type
    {      
      get
      {
        return GetPropertyReference<JomType>(_metaModel.metaClass, _metaModel.typeMeta);
      }
    }

    #endregion

    #region Methods
    
    public bool IsDynamicProperty()
    {
      using var propR = new JadeParamBoolean(Usage.Return);
      // Passes null in place of arguments, since no input parameters are sent.
      SendMsg(_metaModel.isDynamicPropertyMeta, propR, null);
      // Read after SendMsg has filled the return slot; the slot is disposed as the method exits.
      return propR.Value;
    }
    
    #endregion
  }
}
