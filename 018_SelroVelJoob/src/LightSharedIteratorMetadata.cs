using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
  /// <summary>
  /// Domain class LightSharedIteratorMetadata
  /// </summary>
  /// <remarks>
  /// Metaproperties for the <see cref="LightSharedIterator"/> class.
  /// </remarks>
  public class LightSharedIteratorMetadata : IDomainMetadata
  {
    internal ClassMetadata metaClass;

    private LightSharedIteratorMetadata()
    {
    }

    /// <summary>
    /// Constructor for the LightSharedIteratorMetadata class.
    /// </summary>
    /// <param name="connection">An open <see cref="IJoobConnection"/> to the database.</param>
    public LightSharedIteratorMetadata(IJoobConnection connection)
    {
      // Maps the open generic LightSharedIterator to the schema class of the same name; no method
      // metadata is needed.
      metaClass = new ClassMetadata(connection, typeof(SelroVel.Joob.Client.LightSharedIterator<>), "LightSharedIterator", "RootSchema");
    }
  }
}
