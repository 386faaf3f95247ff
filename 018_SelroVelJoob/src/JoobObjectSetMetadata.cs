using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob;

/// <summary>
/// Metadata class for <see cref="ObjectSet{T}"/>.
/// </summary>
public class ObjectSetMetadata : IDomainMetadata {
    #region Class-Level Members
    internal ClassMetadata metaClass;
    #endregion
    #region Methods
    /// <summary>
    /// Instances are created only through the connection constructor.
    /// </summary>
    private ObjectSetMetadata() { }
    /// <summary>
    /// Initializes a new ObjectSet class metadata object for the supplied connection.
    /// </summary>
    /// <param name="connection">The <see cref="JoobConnection"/> for which the metadata is required.</param>
    public ObjectSetMetadata(IJoobConnection connection) {
        // Bound to the open generic type, so generic and non-generic sets share the server class
        // ObjectSet.
        this.metaClass = new ClassMetadata(connection, typeof(ObjectSet<>), "ObjectSet",
             "RootSchema");
    }

}
	#endregion
