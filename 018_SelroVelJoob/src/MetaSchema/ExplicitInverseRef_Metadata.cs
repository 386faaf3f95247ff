/*
 * Resolves the "ExplicitInverseRef" class descriptor and its kind and updateMode property
 * descriptors for the wrapper's getters.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;

  public class ExplicitInverseRef_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal PropertyMetadata kindMeta;
    internal PropertyMetadata updateModeMeta;

    #region Constructors

    private ExplicitInverseRef_Metadata()
    {}

    public ExplicitInverseRef_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(ExplicitInverseRef),
        "ExplicitInverseRef",
        "RootSchema");

      // Runs after metaClass is assigned, because both checks are made on it.
      InitializeProperties(connection);
    }

    #endregion

    #region Initialization

    private void InitializeProperties(IJoobConnection connection)
    {
          // Both are checked as char because the wrapper reads them with GetPropertyCharacter
          // before casting them to enums.
          kindMeta = metaClass.CheckProperty("kind", typeof(char));
          updateModeMeta = metaClass.CheckProperty("updateMode", typeof(char));
    }

    #endregion
  }
}
