using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Disables compiler-generated reflection for a type.
    /// </summary>
    /// <remarks>
    /// https://msdn.microsoft.com/en-us/library/dn634647(v=vs.110).aspx
    /// </remarks>
    [AttributeUsage(AttributeTargets.All)]
    class __BlockReflectionAttribute : System.Attribute
    {
        /// <summary>
        /// Takes no arguments and holds no state. Applying it is the only information it carries.
        /// </summary>
        public __BlockReflectionAttribute() { }
    }
}
