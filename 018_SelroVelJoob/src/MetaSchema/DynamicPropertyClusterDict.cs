/*
 * Wraps the "JadeDynamicPropertyClusterDict" collection as a member-key dictionary of clusters
 * keyed by DynamicPropertyClusterDictKey. T is limited to DynamicPropertyCluster or a subtype.
 * Every closed form fetches its metadata from MetadataCache with the same metadata type.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.Metadata;
  using SelroVel.Joob.MetaSchema;
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.Runtime.Serialization;
  
  [JomlType(JomlTypeKind.Collection, "JadeDynamicPropertyClusterDict", typeof(MemberKeyDictionary<DynamicPropertyClusterDictKey, DynamicPropertyCluster>), MembershipType = typeof(DynamicPropertyCluster))]
  [JoobClass("JadeDynamicPropertyClusterDict", "RootSchema")]
  [MetadataType(typeof(DynamicPropertyClusterDict_Metadata))]
  [CollectionDataContract(IsReference = true)]
  [KnownType(typeof(DynamicPropertyClusterDictKey))]
  public class DynamicPropertyClusterDict<T> : MemberKeyDictionary<DynamicPropertyClusterDictKey,T>
    where T : DynamicPropertyCluster
  {
    /// <summary>
    /// Being static in a generic class, this field exists separately in each closed form, and all
    /// of them are filled from the same metadata type.
    /// </summary>
    private static readonly DynamicPropertyClusterDict_Metadata _metaModel = MetadataCache<DynamicPropertyClusterDict_Metadata>.GetData(null);
    
    #region Constructors

    /// <summary>
    /// Passes the open generic type DynamicPropertyClusterDict&lt;&gt;, not the closed one, as the
    /// runtime type.
    /// </summary>
    public DynamicPropertyClusterDict(ClassPersistence lifetime)
      : base(lifetime, typeof(DynamicPropertyClusterDict<>), _metaModel.metaClass)
    {}
    
    /// <summary>
    /// Lets subclasses bind their own runtime type and metadata.
    /// </summary>
    protected DynamicPropertyClusterDict(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
      : base(lifetime, type, metaClass)
    {}

    #endregion
  }
}
