/*
 * Supplies only the class descriptor for "ImplicitInverseRef" in "RootSchema".
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;

  public class ImplicitInverseRef_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;


    #region Constructors

    private ImplicitInverseRef_Metadata()
    {}

    public ImplicitInverseRef_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(ImplicitInverseRef),
        "ImplicitInverseRef",
        "RootSchema");

      InitializeProperties();
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Empty, because the wrapper reads no properties or methods, so metaClass is the only field
    /// that gets set.
    /// </summary>
    private void InitializeProperties()
    {
        }

    #endregion
  }
}
