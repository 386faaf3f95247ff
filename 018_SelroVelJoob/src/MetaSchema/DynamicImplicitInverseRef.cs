/*
 * Wraps a "JadeDynamicImplicitInverseRef" schema object as an ImplicitInverseRef subtype with two
 * read-only values and three overrides. The getters hand the cached class metadata and one
 * property descriptor to a base-class accessor. The overrides forward their arguments unchanged to
 * base internal methods. Unlike DynamicExplicitInverseRef, it has no removal override.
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
  
  [JomlType(JomlTypeKind.Class, "JadeDynamicImplicitInverseRef", typeof(ImplicitInverseRef))]
  [JoobClass("JadeDynamicImplicitInverseRef", "RootSchema")]
  [MetadataType(typeof(DynamicImplicitInverseRef_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Reference))]
  public class DynamicImplicitInverseRef : ImplicitInverseRef
  {
    /// <summary>
    /// Shared by all instances; each getter dereferences its descriptors, so it must be resolved
    /// before any getter runs.
    /// </summary>
    private static DynamicImplicitInverseRef_Metadata _metaModel = MetadataCache<DynamicImplicitInverseRef_Metadata>.GetData(null);
    
    #region Constructors

    /// <summary>
    /// Passes typeof(DynamicImplicitInverseRef) as the runtime type with this class's own metadata.
    /// </summary>
    public DynamicImplicitInverseRef(ClassPersistence lifetime)
      : base(lifetime, typeof(DynamicImplicitInverseRef), _metaModel.metaClass)
    {}
    
    /// <summary>
    /// Lets subclasses pass their own runtime type and metadata up the chain.
    /// </summary>
    protected DynamicImplicitInverseRef(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
    
    #region Properties

    public bool DynamicDefinition
    {      
      get
      {
        // Reads the stored boolean through the dynamicDefinition descriptor.
        return GetPropertyBoolean(_metaModel.metaClass, _metaModel.dynamicDefinitionMeta);
      }
    }

    public DynamicPropertyCluster DynamicPropertyCluster
    {      
      get
      {
        // Resolves the reference stored under dynamicPropertyCluster into a DynamicPropertyCluster
        // instance.
        return GetPropertyReference<DynamicPropertyCluster>(_metaModel.metaClass, _metaModel.dynamicPropertyClusterMeta);
      }
    }

    #endregion

    #region Methods
    
    /// <summary>
    /// Returns the Property that the base method produces from the given mode and kind.
    /// </summary>
    public override Property AddDynamicInverse(Property property, InverseUpdateMode mode, InverseReferenceKind kind)
    {
      return AddDynamicInverseInternal(property, mode, kind);
    }
    
    /// <summary>
    /// Omitted length and scale factor arrive as zero and are forwarded unchanged.
    /// </summary>
    public override void ChangeDynamicProperty(string propertyName, Type type, int length = 0, byte scaleFactor = 0)
    {
      ChangeDynamicPropertyInternal(propertyName, type, length, scaleFactor);
    }
    
    /// <summary>
    /// Forwards only the property name to the base internal method.
    /// </summary>
    public override void ChangeExclusiveDynamicProperty(string propertyName)
    {
      ChangeExclusiveDynamicPropertyInternal(propertyName);
    }
    
    #endregion
  }
}
