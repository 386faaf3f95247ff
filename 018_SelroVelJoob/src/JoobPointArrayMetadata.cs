using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
namespace SelroVel.Joob;

/// <summary>
/// Metadata class for <see cref="PointArray"/>.
/// </summary>
public class PointArrayMetadata : IDomainMetadata {
    #region Class-Level Members
    internal ClassMetadata metaClass;
    #endregion
    #region Methods
    /// <summary>
    /// Instances are created only through the connection constructor.
    /// </summary>
    private PointArrayMetadata() { }
    /// <summary>
    /// Initializes a new PointArray class metadata object for the supplied connection.
    /// </summary>
    /// <param name="connection">The connection for which the metadata is required.</param>
    public PointArrayMetadata(IJoobConnection connection) {
        // PointArray is not generic, so this binds the concrete type to the server class
        // PointArray.
        this.metaClass = new ClassMetadata(connection, typeof(PointArray), "PointArray",
             "RootSchema");
    }
}
#endregion
