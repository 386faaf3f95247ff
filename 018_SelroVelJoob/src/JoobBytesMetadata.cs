using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
    /// <summary>
    /// JoobBytes Metadata class
    /// </summary>
    public class JoobBytesMetadata : IDomainMetadata
    {
        /// <summary>
        /// MetaModel definition for the type.  Allows convenient access to type and metamodel aspects without repeated casting.
        /// </summary>
        internal ClassMetadata metaClass;
        /// <summary>
        /// Metamodel for the property DedicatedFile on type JoobBytes.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal PropertyMetadata dedicatedFile;
        /// <summary>
        /// Metamodel for the property ReadOnly on type JoobBytes.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal PropertyMetadata readOnly;

        /// <summary>
        /// Default constructor.  Made private to prevent creation of a partially initialized instance.
        /// </summary>
        private JoobBytesMetadata()
        {
        }

        /// <summary>
        /// Initialization constructor
        /// </summary>
        /// <param name="connection">Connection to use for retreiving missing information</param>
        public JoobBytesMetadata( IJoobConnection connection )
        {
            // Binds to the remote class "JadeBytes" in "RootSchema", the same names given in the
            // JoobClass attribute on JoobBytes; the two must stay in step.
            this.metaClass = new ClassMetadata( connection, typeof( JoobBytes ), "JadeBytes", "RootSchema" );
            // The remote name "singleFile" differs from the C# name DedicatedFile; CheckProperty
            // also checks the declared type is bool.
            this.dedicatedFile = metaClass.CheckProperty( "singleFile", typeof( bool ) );
            this.readOnly = metaClass.CheckProperty( "readOnly", typeof( bool ) );
        }
    }
}
