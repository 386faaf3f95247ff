using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using System;

namespace SelroVel.Joob;

/// <summary>
/// Metadata class for <see cref="MultiDimensionalObject{T, TEnvelope}"/>.
/// </summary>
public class MultiDimensionalObjectMetadata : IDomainMetadata {
    #region Class-Level Members
	internal ClassMetadata metaClass;

	internal PropertyMetadata DimensionMeta;
	internal MethodMetadata GetEnvelopeMeta;
	internal MethodMetadata SetEnvelopeMeta;
    #endregion
    /// <summary>
    /// Initializes a new JadeMultiDimensionalObject class metadata object for the supplied connection.
    /// </summary>
    /// <param name="connection">The <see cref="JoobConnection"/> for which the metadata is required.</param>
    public MultiDimensionalObjectMetadata(IJoobConnection connection) {
		// The server class name differs from the client type name. It is bound to the open generic
		// type for all closed types.
		this.metaClass = new ClassMetadata(connection, typeof(MultiDimensionalObject<,>), "JadeMultiDimensionalObject",
             "RootSchema" );
         this.InitializeProperties();
     }

    private void InitializeProperties() {
		// Backs the Dimension property as a 32-bit integer.
		this.DimensionMeta = this.metaClass.CheckProperty("dimension", typeof(Int32));
        // The envelope is read and written through server methods, not through a property.
        this.GetEnvelopeMeta = this.metaClass.CheckMethod(metaClass, "getEnvelope");
        this.SetEnvelopeMeta = this.metaClass.CheckMethod(metaClass, "setEnvelope");
    }
}
