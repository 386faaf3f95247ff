/*
 * Wraps a "JadeDynamicExplicitInverseRef" schema object as an ExplicitInverseRef subtype. It adds
 * no properties of its own. Its four overrides pass their arguments unchanged to the matching
 * base-class internal methods and return their results where there are any. Its constructors bind
 * each instance to metadata cached in a static field.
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
  
  [JomlType(JomlTypeKind.Class, "JadeDynamicExplicitInverseRef", typeof(ExplicitInverseRef))]
  [JoobClass("JadeDynamicExplicitInverseRef", "RootSchema")]
  [MetadataType(typeof(DynamicExplicitInverseRef_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Reference))]
  [KnownType(typeof(ExplicitInverseRef))]
  public class DynamicExplicitInverseRef : ExplicitInverseRef
  {
    /// <summary>
    /// Cached once for this type; the public constructor reads its metaClass, so it must be
    /// resolved before any instance is built.
    /// </summary>
    private static DynamicExplicitInverseRef_Metadata _metaModel = MetadataCache<DynamicExplicitInverseRef_Metadata>.GetData(null);
    
    #region Constructors

    /// <summary>
    /// Passes typeof(DynamicExplicitInverseRef) as the runtime type along with this class's own metadata.
    /// </summary>
    public DynamicExplicitInverseRef(ClassPersistence lifetime)
      : base(lifetime, typeof(DynamicExplicitInverseRef), _metaModel.metaClass)
    {}
    
    /// <summary>
    /// Lets subclasses supply their own runtime type and class metadata.
    /// </summary>
    protected DynamicExplicitInverseRef(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
    
    #region Methods
    
    /// <summary>
    /// Returns whatever Property the base internal method produces for the given update mode and
    /// inverse kind.
    /// </summary>
    public override Property AddDynamicInverse(Property property, InverseUpdateMode mode, InverseReferenceKind kind)
    {
      return AddDynamicInverseInternal(property, mode, kind);
    }
    
    /// <summary>
    /// Length and scale factor arrive as zero when omitted and are passed on exactly as given.
    /// </summary>
    public override void ChangeDynamicProperty(string propertyName, Type type, int length = 0, byte scaleFactor = 0)
    {
      ChangeDynamicPropertyInternal(propertyName, type, length, scaleFactor);
    }
    
    /// <summary>
    /// Forwards only the property name.
    /// </summary>
    public override void ChangeExclusiveDynamicProperty(string propertyName)
    {
      ChangeExclusiveDynamicPropertyInternal(propertyName);
    }
    
    /// <summary>
    /// Returns the Property produced by the base internal removal.
    /// </summary>
    public override Property RemoveDynamicInverse(Property property)
    {
      return RemoveDynamicInverseInternal(property);
    }
    
    #endregion
  }
}
