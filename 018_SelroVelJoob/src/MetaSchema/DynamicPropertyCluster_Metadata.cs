/*
 * Resolves the class descriptor for "JadeDynamicPropertyCluster" and, on it, five property
 * descriptors for the wrapper's getters and four method descriptors for its remote calls. All
 * checks run inside the constructor, so once a connection-built instance returns, every descriptor
 * has been assigned.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class DynamicPropertyCluster_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal PropertyMetadata highestOrdinalMeta;
    internal PropertyMetadata nameMeta;
    internal PropertyMetadata numberMeta;
    internal PropertyMetadata propertiesMeta;
    internal PropertyMetadata schemaTypeMeta;
    /// <summary>
    /// Method descriptors that DynamicPropertyCluster passes to SendMsg.
    /// </summary>
    internal MethodMetadata addDynamicPropertyMeta;
    internal MethodMetadata addExclusiveDynamicPropertyMeta;
    internal MethodMetadata deleteDynamicPropertyMeta;
    internal MethodMetadata findDynamicPropertyMeta;

    #region Constructors

    private DynamicPropertyCluster_Metadata()
    {}

    public DynamicPropertyCluster_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(DynamicPropertyCluster),
        "JadeDynamicPropertyCluster",
        "RootSchema");

      // Unlike most sibling metadata classes, this InitializeProperties takes no connection
      // argument.
      InitializeProperties();
    }

    #endregion

    #region Initialization

    private void InitializeProperties()
    {
      highestOrdinalMeta = metaClass.CheckProperty("highestOrdinal", typeof(int));
      // The extra 100 gives the name's length, the same limit that the dictionary key declares.
      nameMeta = metaClass.CheckProperty("name", typeof(string), 100);
      numberMeta = metaClass.CheckProperty("number", typeof(int));
      // The collection and reference properties are both checked as ObjectId.
      propertiesMeta = metaClass.CheckProperty("properties", typeof(ObjectId));
      schemaTypeMeta = metaClass.CheckProperty("schemaType", typeof(ObjectId));

      // Each method lookup passes metaClass as its first argument as well as being called on it.
      addDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "addDynamicProperty");
      addExclusiveDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "addExclusiveDynamicProperty");
      deleteDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "deleteDynamicProperty");
      findDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "findDynamicProperty");
    }

    #endregion
  }
}
