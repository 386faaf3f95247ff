/*
 * Wraps a schema object of the "JadeDynamicCompAttribute" class in "RootSchema" as a CompAttribute
 * subtype. Its values are read through metadata that is fetched once into a static field. Each
 * getter passes the class metadata and one property's metadata to a base-class accessor, so that
 * metadata must be resolved before any getter runs. The single override forwards its argument
 * unchanged to a base-class internal method.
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
  
  [JomlType(JomlTypeKind.Class, "JadeDynamicCompAttribute", typeof(CompAttribute))]
  [JoobClass("JadeDynamicCompAttribute", "RootSchema")]
  [MetadataType(typeof(DynamicCompAttribute_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Attribute))]
  [KnownType(typeof(CompAttribute))]
  [KnownType(typeof(Reference))]
  [KnownType(typeof(ExplicitInverseRef))]
  [KnownType(typeof(ImplicitInverseRef))]
  [KnownType(typeof(CollClass))]
  [KnownType(typeof(PrimAttribute))]
  [KnownType(typeof(Property))]
  [KnownType(typeof(DynamicImplicitInverseRef))]
  [KnownType(typeof(DynamicExplicitInverseRef))]
  [KnownType(typeof(DynamicPrimAttribute))]
  public partial class DynamicCompAttribute : CompAttribute
  {
    /// <summary>
    /// Fetched from MetadataCache with a null argument when the type is first initialised, and
    /// shared by every instance, constructor and getter here.
    /// </summary>
    private static DynamicCompAttribute_Metadata _metaModel = MetadataCache<DynamicCompAttribute_Metadata>.GetData(null);
    
    #region Constructors

    /// <summary>
    /// Supplies this class's own runtime type and metadata, so callers choose only the persistence
    /// lifetime.
    /// </summary>
    public DynamicCompAttribute(ClassPersistence lifetime)
      : base(lifetime, typeof(DynamicCompAttribute), _metaModel.metaClass)
    {}
    
    /// <summary>
    /// Lets subclasses pass their own runtime type and metadata up the chain.
    /// </summary>
    protected DynamicCompAttribute(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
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
        // Resolves the stored reference into a DynamicPropertyCluster through the
        // dynamicPropertyCluster descriptor.
        return GetPropertyReference<DynamicPropertyCluster>(_metaModel.metaClass, _metaModel.dynamicPropertyClusterMeta);
      }
    }

    #endregion

    public override void ChangeExclusiveDynamicProperty(string propertyName)
    {
      ChangeExclusiveDynamicPropertyInternal(propertyName);
    }
  }
}
