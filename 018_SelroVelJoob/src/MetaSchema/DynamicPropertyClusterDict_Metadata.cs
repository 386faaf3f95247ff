/*
 * Resolves the dictionary's class descriptor and its single member key, which
 * DynamicPropertyClusterDictKey reads for its name slot.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class DynamicPropertyClusterDict_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal KeyMetadata nameMeta;

    #region Constructors

    private DynamicPropertyClusterDict_Metadata()
    {}

    public DynamicPropertyClusterDict_Metadata(IJoobConnection connection)
    {
      // Registered against the closed type DynamicPropertyClusterDict<DynamicPropertyCluster>,
      // while the dictionary's constructor passes the open generic type.
      metaClass = new ClassMetadata(connection,
        typeof(DynamicPropertyClusterDict<DynamicPropertyCluster>),
        "JadeDynamicPropertyClusterDict",
        "RootSchema");

      InitializeProperties(connection);
    }

    #endregion

    #region Initialization

    private void InitializeProperties(IJoobConnection connection)
    {
      // Length 100, case-sensitive and ascending match the JoobDictionaryKey attribute on the
      // key's Name property.
      nameMeta = metaClass.CheckMemberKey(typeof(DynamicPropertyClusterDict<DynamicPropertyCluster>), typeof(DynamicPropertyCluster), "name", typeof(string), 100, CaseSensitivityOption.Sensitive, KeyOrderOption.Ascending);
    }

    #endregion
  }
}
