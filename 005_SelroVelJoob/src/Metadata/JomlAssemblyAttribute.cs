using System;
using System.Runtime.InteropServices;

namespace SelroVel.Joob.Metadata
{
    /// <summary>
    /// Specifies the assembly as being a Joob JomL assembly (imported from a JomL schema), and provides additional information about the schema itself. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ComVisible(true)]
    public sealed class JomlAssemblyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JomlAssemblyAttribute"/> class.
        /// </summary>
        /// <param name="version">JomL version of the importing schema.</param>
        /// <param name="schemaName">Name of the schema.</param>
        public JomlAssemblyAttribute(string version, string schemaName)
        {
            // JomlAttributeHelper finds this attribute by its simple class name and reads the two
            // constructor arguments by position, version first. Renaming the class or reordering
            // these parameters changes what the helper reports.
            Version = version;
            SchemaName = schemaName;
        }

        /// <summary>
        /// Constructor without <see cref="JomlAssemblyAttribute.SchemaName"/> parameter.
        /// </summary>
        /// <param name="version">JomL version of the importing schema.</param>
        public JomlAssemblyAttribute(string version) :
            this(version, null)
        {
        }

        /// <summary>
        /// Constructor with all default values.
        /// </summary>
        public JomlAssemblyAttribute() :
            this("0.4", null)
        {
        }

        /// <summary>
        /// Gets the JomL version of the importing schema.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; private set; }

        /// <summary>
        /// Gets the name of the schema.
        /// </summary>
        /// <value>The name of the schema.</value>
        public string SchemaName { get; private set; }
    }
}
