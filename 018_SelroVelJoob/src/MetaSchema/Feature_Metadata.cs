/*
 * Resolves the "Feature" class descriptor together with the two property descriptors and the one
 * method descriptor that Feature's members use.
 */
namespace SelroVel.Joob.MetaSchema
{
  using SelroVel.Joob.Client;
  using SelroVel.Joob.MetaSchema;

  public class Feature_Metadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    internal PropertyMetadata schemaTypeMeta;
    internal PropertyMetadata typeMeta;
    internal MethodMetadata isDynamicPropertyMeta;

    #region Constructors

    private Feature_Metadata()
    {}

    public Feature_Metadata(IJoobConnection connection)
    {
      metaClass = new ClassMetadata(connection,
        typeof(Feature),
        "Feature",
        "RootSchema");

      InitializeProperties();
    }

    #endregion

    #region Initialization

    private void InitializeProperties()
    {
      // Both references are checked with typeof(JomType) rather than ObjectId.
      schemaTypeMeta = metaClass.CheckProperty("schemaType", typeof(JomType));
      typeMeta = metaClass.CheckProperty("type", typeof(JomType));

      // Looked up on metaClass and passed metaClass as well, as in the cluster metadata.
      isDynamicPropertyMeta = metaClass.CheckMethod(metaClass, "isDynamicProperty");
    }

    #endregion
  }
}
