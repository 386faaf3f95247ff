using System;
using System.Runtime.InteropServices;

namespace SelroVel.Joob.Metadata
{
    /// <summary>
    /// Specifies that the module refers to a Joob type.
    /// </summary>
    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class JomlTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JomlTypeAttribute"/> class.
        /// </summary>
        /// <param name="kind">The kind of JomL type to which this refers.</param>
        /// <param name="typeName">Name of the Joob class (<c>null</c> if same as the current type).</param>
        /// <param name="superType">The supertype of this type (<c>null</c> if there is no supertype.</param>
        public JomlTypeAttribute(JomlTypeKind kind, string typeName, Type superType)
        {
            // JomlAttributeHelper matches this attribute by its simple class name and reads
            // constructor arguments by position as kind, type name, then supertype. Renaming the
            // class or reordering these parameters changes what it reports.
            Kind = kind;
            TypeName = typeName;
            // MembershipType, MembershipDatabaseType and Keys are read as named arguments by
            // property name, so renaming those properties also stops the helper from seeing them.
            SuperType = superType;
        }

        /// <summary>
        /// Constructor without <see cref="TypeName"/> and <see cref="SuperType"/> specified. 
        /// </summary>
        /// <param name="kind">The kind of JomL type to which this refers.</param>
        public JomlTypeAttribute(JomlTypeKind kind) :
            this(kind, null, null)
        {
        }

        /// <summary>
        /// Constructor with all default values.
        /// </summary>
        public JomlTypeAttribute() :
            this(JomlTypeKind.Class, null, null)
        {
        }

        /// <summary>
        /// Gets the kind of JomL type.
        /// </summary>
        /// <value>The kind.</value>
        public JomlTypeKind Kind { get; private set; }

        /// <summary>
        /// Gets the name of the JomL Type (<c>null</c> if same as the current type).
        /// </summary>
        /// <value>The name of the type.</value>
        public string TypeName { get; private set; }

        /// <summary>
        /// Gets the supertype of this type (<c>null</c> if there is no supertype).
        /// </summary>
        /// <value>The type of the super.</value>
        public Type SuperType { get; private set; }

        /// <summary>
        /// Gets or sets the type of the membership. (Collection only)
        /// </summary>
        /// <value>The type of the membership.</value>
        public Type MembershipType { get; set; }

        /// <summary>
        /// Gets or sets the type of the membership database. (Collection only)
        /// </summary>
        /// <value>The type of the membership database.</value>
        public string MembershipDatabaseType { get; set; }

        /// <summary>
        /// Gets or sets the keys (for dynamic dictionaries).
        /// </summary>
        /// <value>The keys.</value>
        public string Keys { get; set; }
    }
}
