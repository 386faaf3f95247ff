using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
  /// <summary>
  /// Domain class LightIteratorMetadata
  /// </summary>
  /// <remarks>
  /// Metaproperties for the <see cref="LightIterator"/> class.
  /// </remarks>
  public class LightIteratorMetadata : IDomainMetadata
  {
    /// <summary>
    /// Carries only the class mapping; no schema methods are looked up for this type.
    /// </summary>
    internal ClassMetadata metaClass;

    private LightIteratorMetadata()
    {
    }

    /// <summary>
    /// Constructor for the LightIteratorMetadata class.
    /// </summary>
    /// <param name="connection">An open <see cref="IJoobConnection"/> to the database.</param>
    public LightIteratorMetadata(IJoobConnection connection)
    {
      // Maps the open generic LightIterator to the schema class "LightIterator".
      metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.Client.LightIterator<>), "LightIterator", "RootSchema");
    }
  }
}
