using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using SelroVel.Joob.Client;

namespace SelroVel.Joob
{
    /// <summary>
    /// JoobDynamicObject Metadata class
    /// </summary>
    public class JoobDynamicObjectMetadata : IDomainMetadata
    {
        /// <summary>
        /// MetaModel definition for the type.  Allows convenient access to type and metamodel aspects without repeated casting.
        /// </summary>
        internal ClassMetadata metaClass;
        /// <summary>
        /// Metamodel for the method AddProperty on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata addPropertyMeta;
        /// <summary>
        /// Metamodel for the method Clear on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata clearMeta;
        /// <summary>
        /// Metamodel for the method ClearValues on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata clearValuesMeta;
        /// <summary>
        /// Metamodel for the method Display on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata displayMeta;
        /// <summary>
        /// Metamodel for the method GetName on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata getNameMeta;
        /// <summary>
        /// Metamodel for the method GetPropertyName on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata getPropertyNameMeta;
        /// <summary>
        /// Metamodel for the method GetPropertyType on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata getPropertyTypeMeta;
        /// <summary>
        /// Metamodel for the method GetPropertyTypeByIndex on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata getPropertyTypeByIndexMeta;
        /// <summary>
        /// Metamodel for the method GetPropertyValue on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata getPropertyValueMeta;
        /// <summary>
        /// Metamodel for the method GetPropertyValueByIndex on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata getPropertyValueByIndexMeta;
        /// <summary>
        /// Metamodel for the method PropertyCount on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata propertyCountMeta;
        /// <summary>
        /// Metamodel for the method SetPropertyValue on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata setPropertyValueMeta;
        /// <summary>
        /// Metamodel for the method SetPropertyValueByIndex on type JoobDynamicObject.  Allows convenient access to metamodel aspects without repeated casting.
        /// </summary>
        internal MethodMetadata setPropertyValueByIndexMeta;

        /// <summary>
        /// Default constructor.  Made private to prevent creation of a partially initialized instance.
        /// </summary>
        private JoobDynamicObjectMetadata()
        {
        }

        /// <summary>
        /// Initialization constructor
        /// </summary>
        /// <param name="connection">Connection to use for retreiving missing information</param>
        public JoobDynamicObjectMetadata( IJoobConnection connection )
        {
            // Binds to "JadeDynamicObject" in "RootSchema"; the remote class name differs from the
            // C# type name.
            this.metaClass = new ClassMetadata( connection, typeof( JoobDynamicObject ), "JadeDynamicObject", "RootSchema" );
            // Runs after metaClass is assigned because each method check uses it.
            this.InitializeProperties();
        }

        /// <summary>
        /// Initializes the properties.
        /// </summary>
        private void InitializeProperties()
        {
            // Each remote method used by JoobDynamicObject is checked once here, so a missing
            // method is found at metadata load rather than on first call.
            this.addPropertyMeta = this.metaClass.CheckMethod( this.metaClass, "addProperty" );
            this.clearMeta = this.metaClass.CheckMethod( this.metaClass, "clear" );
            this.clearValuesMeta = this.metaClass.CheckMethod( this.metaClass, "clearValues" );
            this.displayMeta = this.metaClass.CheckMethod( this.metaClass, "display" );
            this.getNameMeta = this.metaClass.CheckMethod( this.metaClass, "getName" );
            this.getPropertyNameMeta = this.metaClass.CheckMethod( this.metaClass, "getPropertyName" );
            this.getPropertyTypeMeta = this.metaClass.CheckMethod( this.metaClass, "getPropertyType" );
            this.getPropertyTypeByIndexMeta = this.metaClass.CheckMethod( this.metaClass, "getPropertyTypeByIndex" );
            this.getPropertyValueMeta = this.metaClass.CheckMethod( this.metaClass, "getPropertyValue" );
            this.getPropertyValueByIndexMeta = this.metaClass.CheckMethod( this.metaClass, "getPropertyValueByIndex" );
            this.propertyCountMeta = this.metaClass.CheckMethod( this.metaClass, "propertyCount" );
            this.setPropertyValueMeta = this.metaClass.CheckMethod( this.metaClass, "setPropertyValue" );
            this.setPropertyValueByIndexMeta = this.metaClass.CheckMethod( this.metaClass, "setPropertyValueByIndex" );
        }
    }
}
