using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
namespace SelroVel.Joob;
/// <summary>
/// Metadata class for <see cref="ObjectArray{T}"/>.
/// </summary>
public class ObjectArrayMetadata : IDomainMetadata {
    #region Class-Level Members
    internal ClassMetadata metaClass;
    #endregion
    #region Methods
    /// <summary>
    /// Instances are created only through the connection constructor.
    /// </summary>
    private ObjectArrayMetadata() { }
    /// <summary>
    /// Initializes a new ObjectArray class metadata object for the supplied connection.
    /// </summary>
    /// <param name="connection">The <see cref="JoobConnection"/> for which the metadata is required.</param>
    public ObjectArrayMetadata(IJoobConnection connection) {
        // Bound to the open generic type, so generic and non-generic arrays share the server class
        // ObjectArray.
        this.metaClass = new ClassMetadata(connection, typeof(ObjectArray<>), "ObjectArray",
             "RootSchema");
    }
}
#endregion
