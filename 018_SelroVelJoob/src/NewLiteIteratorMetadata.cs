using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob;

/// <summary>
/// Metadata class for <see cref="NewLiteIterator{T}"/>.
/// </summary>
[System.ComponentModel.Browsable(false)]
[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
public class NewLiteIteratorMetadata : IDomainMetadata {
    #region Class-Level Members
    /// <summary>
    /// Only the class is bound. This metadata has no property or method entries.
    /// </summary>
    internal ClassMetadata metaClass;

    #endregion
    #region Methods
    private NewLiteIteratorMetadata() { }
    /// <summary>
    /// Initializes a new NewLiteIterator class metadata object for the supplied connection.
    /// </summary>
    /// <param name="connection">The <see cref="JoobConnection"/> for which the metadata is required.</param>
    public NewLiteIteratorMetadata(IJoobConnection connection) {
        // Bound to the open generic type, so one metadata object serves every closed
        // NewLiteIterator type.
        this.metaClass = new ClassMetadata(connection, typeof(NewLiteIterator<>), "NewLiteIterator",
             "RootSchema");
    }

}
#endregion
