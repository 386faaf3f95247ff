/*
 * Resolves the class descriptor for "JadeDynamicImplicitInverseRef" and, on it, the two property
 * descriptors that DynamicImplicitInverseRef's getters use.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class DynamicImplicitInverseRef_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal PropertyMetadata dynamicDefinitionMeta;
    internal PropertyMetadata dynamicPropertyClusterMeta;

    #region Constructors

    private DynamicImplicitInverseRef_Metadata()
    {}

    public DynamicImplicitInverseRef_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(DynamicImplicitInverseRef),
        "JadeDynamicImplicitInverseRef",
        "RootSchema");

      // Runs after metaClass is set, because both checks are made on it.
      InitializeProperties(connection);
    }

    #endregion

    #region Initialization

    private void InitializeProperties(IJoobConnection connection)
    {
          // Checked as bool to match the GetPropertyBoolean read in the wrapper.
          dynamicDefinitionMeta = metaClass.CheckProperty("dynamicDefinition", typeof(bool));
          // Held as an ObjectId; the wrapper turns it into a DynamicPropertyCluster when read.
          dynamicPropertyClusterMeta = metaClass.CheckProperty("dynamicPropertyCluster", typeof(ObjectId));
    }

    #endregion
  }
}
