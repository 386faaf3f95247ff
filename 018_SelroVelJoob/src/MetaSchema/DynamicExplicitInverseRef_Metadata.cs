/*
 * Supplies the class descriptor for "JadeDynamicExplicitInverseRef" in "RootSchema". It checks no
 * property or method descriptors, which matches a wrapper that reads none.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class DynamicExplicitInverseRef_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;


    #region Constructors

    private DynamicExplicitInverseRef_Metadata()
    {}

    /// <summary>
    /// Builds the class descriptor and then runs the empty initialisation step.
    /// </summary>
    public DynamicExplicitInverseRef_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(DynamicExplicitInverseRef),
        "JadeDynamicExplicitInverseRef",
        "RootSchema");

      InitializeProperties(connection);
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Empty, so construction ends once metaClass exists.
    /// </summary>
    private void InitializeProperties(IJoobConnection connection)
    {
        }

    #endregion
  }
}
