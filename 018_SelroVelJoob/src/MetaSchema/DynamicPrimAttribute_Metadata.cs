/*
 * Builds the descriptors that DynamicPrimAttribute reads: the "JadeDynamicPrimAttribute" class in
 * "RootSchema" and, on it, its dynamicDefinition and dynamicPropertyCluster properties.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class DynamicPrimAttribute_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal PropertyMetadata dynamicDefinitionMeta;
    internal PropertyMetadata dynamicPropertyClusterMeta;

    #region Constructors

    private DynamicPrimAttribute_Metadata()
    {}

    /// <summary>
    /// The class descriptor must exist before InitializeProperties runs, because its checks are
    /// made on it.
    /// </summary>
    public DynamicPrimAttribute_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(DynamicPrimAttribute),
        "JadeDynamicPrimAttribute",
        "RootSchema");

      InitializeProperties(connection);
    }

    #endregion

    #region Initialization

    private void InitializeProperties(IJoobConnection connection)
    {
          dynamicDefinitionMeta = metaClass.CheckProperty("dynamicDefinition", typeof(bool));
          // Checked as ObjectId because the value is a reference to a cluster.
          dynamicPropertyClusterMeta = metaClass.CheckProperty("dynamicPropertyCluster", typeof(ObjectId));
    }

    #endregion
  }
}
