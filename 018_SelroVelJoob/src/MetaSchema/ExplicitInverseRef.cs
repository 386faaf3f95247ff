/*
 * Wraps the RootSchema "ExplicitInverseRef" class as a Reference subtype with two read-only
 * settings, kind and update mode. Both are stored as characters and cast to enums when read. The
 * protected constructor lets subclasses such as DynamicExplicitInverseRef bind their own metadata.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.Metadata;
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.Runtime.Serialization;
  
  [JomlType(JomlTypeKind.Class, "ExplicitInverseRef", typeof(Reference))]
  [JoobClass("ExplicitInverseRef", "RootSchema")]
  [MetadataType(typeof(ExplicitInverseRef_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Reference))]
  public class ExplicitInverseRef : Reference
  {
    /// <summary>
    /// Cached once per type; the public constructor and both getters read it.
    /// </summary>
    private static ExplicitInverseRef_Metadata _metaModel = MetadataCache<ExplicitInverseRef_Metadata>.GetData(null);
    
    #region Constructors

    public ExplicitInverseRef(ClassPersistence lifetime)
      : base(lifetime, typeof(ExplicitInverseRef), _metaModel.metaClass)
    {}
    
    protected ExplicitInverseRef(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
    
    #region Properties

    public InverseReferenceKind Kind
    {      
      get
      {
        // The stored character is cast straight to InverseReferenceKind; enum casts do not check
        // that a matching member exists.
        return (InverseReferenceKind)GetPropertyCharacter(_metaModel.metaClass, _metaModel.kindMeta);
      }
    }

    public InverseUpdateMode UpdateMode
    {      
      get
      {
        // The same character-to-enum cast, here for InverseUpdateMode.
        return (InverseUpdateMode)GetPropertyCharacter(_metaModel.metaClass, _metaModel.updateModeMeta);
      }
    }

    #endregion
  }
}
