/*
 * Wraps a "JadeDynamicPrimAttribute" schema object as a PrimAttribute subtype. Its two getters
 * read values through descriptors in the cached metadata. Its single override forwards a property
 * change to the base internal method. It overrides none of the dynamic inverse operations that the
 * reference wrappers expose.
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
  
  [JomlType(JomlTypeKind.Class, "JadeDynamicPrimAttribute", typeof(PrimAttribute))]
  [JoobClass("JadeDynamicPrimAttribute", "RootSchema")]
  [MetadataType(typeof(DynamicPrimAttribute_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Attribute))]
  public class DynamicPrimAttribute : PrimAttribute
  {
    /// <summary>
    /// Resolved once per type; the public constructor and both getters depend on it.
    /// </summary>
    private static DynamicPrimAttribute_Metadata _metaModel = MetadataCache<DynamicPrimAttribute_Metadata>.GetData(null);
    
    #region Constructors

    /// <summary>
    /// Passes typeof(DynamicPrimAttribute) as the runtime type together with this class's own metadata.
    /// </summary>
    public DynamicPrimAttribute(ClassPersistence lifetime)
      : base(lifetime, typeof(DynamicPrimAttribute), _metaModel.metaClass)
    {}
    
    /// <summary>
    /// Lets subclasses bind their own runtime type and class metadata.
    /// </summary>
    protected DynamicPrimAttribute(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
    
    #region Properties

    public bool DynamicDefinition
    {      
      get
      {
        return GetPropertyBoolean(_metaModel.metaClass, _metaModel.dynamicDefinitionMeta);
      }
    }

    public DynamicPropertyCluster DynamicPropertyCluster
    {      
      get
      {
        // Returns the cluster referenced by this attribute, typed as DynamicPropertyCluster.
        return GetPropertyReference<DynamicPropertyCluster>(_metaModel.metaClass, _metaModel.dynamicPropertyClusterMeta);
      }
    }

    #endregion

    #region Methods
    
    /// <summary>
    /// The only override here; length and scale factor default to zero and pass through unchanged.
    /// </summary>
    public override void ChangeDynamicProperty(string propertyName, Type type, int length = 0, byte scaleFactor = 0)
    {
      ChangeDynamicPropertyInternal(propertyName, type, length, scaleFactor);
    }
    
    #endregion
  }
}
