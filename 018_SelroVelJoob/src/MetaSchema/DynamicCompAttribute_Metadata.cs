/*
 * Holds the metadata handles behind DynamicCompAttribute's getters. These are one class descriptor
 * for "JadeDynamicCompAttribute" in "RootSchema" and one descriptor for each of its two
 * properties.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class DynamicCompAttribute_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal PropertyMetadata dynamicDefinitionMeta;
    internal PropertyMetadata dynamicPropertyClusterMeta;

    #region Constructors

    private DynamicCompAttribute_Metadata()
    {}

    /// <summary>
    /// The class descriptor is built first because both property checks below are made on it.
    /// </summary>
    public DynamicCompAttribute_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(DynamicCompAttribute),
        "JadeDynamicCompAttribute",
        "RootSchema");

      InitializeProperties(connection);
    }

    #endregion

    #region Initialization

    private void InitializeProperties(IJoobConnection connection)
    {
          dynamicDefinitionMeta = metaClass.CheckProperty("dynamicDefinition", typeof(bool));
          // Checked as an ObjectId, not as the DynamicPropertyCluster type that the wrapper's
          // getter returns.
          dynamicPropertyClusterMeta = metaClass.CheckProperty("dynamicPropertyCluster", typeof(ObjectId));
    }

    #endregion
  }
}
