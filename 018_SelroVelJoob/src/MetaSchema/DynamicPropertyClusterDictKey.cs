/*
 * Builds the one-part key for the cluster dictionary: an ascending, case-sensitive string name of
 * up to 100 characters, held in Keys[0]. Static initialisation fills the key descriptor before any
 * constructor can read it.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  [JoobDictionaryKeyClass(typeof(DynamicPropertyClusterDict<>))]
  public class DynamicPropertyClusterDictKey : JoobDictionaryKey
  {
    private static KeyMetadata _name;

    /// <summary>
    /// Initialising this field runs InitializeProperties, which also sets _name, so the descriptor
    /// array built in the constructor never sees an unset field.
    /// </summary>
    protected static ClassMetadata memberClass = InitializeProperties(null);

    #region Constructors

    /// <summary>
    /// Passes a single-element descriptor array, so Keys has exactly one slot.
    /// </summary>
    public DynamicPropertyClusterDictKey() : 
      base(new KeyMetadata[]{ _name })
    {}

    public DynamicPropertyClusterDictKey(string name) : this()
    {
      Name = name;
    }

    #endregion
    
    #region Properties
    
    [JoobDictionaryKey("name", 0, typeof(string), Ascending = true, CaseSensitive = true, Length = 100, SortOrder = 0)]
    public string Name
    {
      get
      {
        // Index 0 matches the key position 0 declared in the attribute above.
        return ((string)(Keys[0]));
      }
      set
      {
        Keys[0] = value;
      }
    }
    
    #endregion

    #region Initialization

    private static ClassMetadata InitializeProperties(IJoobConnection connection) 
    {
      // Takes the name key descriptor from the dictionary's metadata rather than defining its own.
      _name = (MetadataCache<DynamicPropertyClusterDict_Metadata>.GetData(connection)).nameMeta;

      // The returned descriptor is for the member class, DynamicPropertyCluster, not for the
      // dictionary.
      return new ClassMetadata(connection,
        typeof(DynamicPropertyCluster),
        "JadeDynamicPropertyCluster",
        "RootSchema");
    }
    
    #endregion
  }
}
