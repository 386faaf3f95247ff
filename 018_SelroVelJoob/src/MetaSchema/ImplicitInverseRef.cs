/*
 * Wraps the RootSchema "ImplicitInverseRef" class as a Reference subtype that adds no members of
 * its own. Its only work is binding instances to the cached class metadata.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.Metadata;
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.Runtime.Serialization;
  
  [JomlType(JomlTypeKind.Class, "ImplicitInverseRef", typeof(Reference))]
  [JoobClass("ImplicitInverseRef", "RootSchema")]
  [MetadataType(typeof(ImplicitInverseRef_Metadata))]
  [DataContract(IsReference = true)]
  [KnownType(typeof(Reference))]
  public class ImplicitInverseRef : Reference
  {
    /// <summary>
    /// Read by the public constructor for the class descriptor.
    /// </summary>
    private static ImplicitInverseRef_Metadata _metaModel = MetadataCache<ImplicitInverseRef_Metadata>.GetData(null);
    
    #region Constructors

    public ImplicitInverseRef(ClassPersistence lifetime)
      : base(lifetime, typeof(ImplicitInverseRef), _metaModel.metaClass)
    {}
    
    /// <summary>
    /// Used by DynamicImplicitInverseRef to bind its own type and metadata in place of these.
    /// </summary>
    protected ImplicitInverseRef(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
  }
}
