namespace SelroVel.Joob
{
    /// <summary>
    /// Extension methods for JoobObjects
    /// </summary>
    public static class JoobObjectExtensions
    {
        /// <summary>
        /// Performs a "clone" operation (<see cref="JoobObject.CloneSelf(ClassPersistence)"/>, 
        /// then casts the result to the <typeparamref name="TClone"/> type.
        /// </summary>
        /// <typeparam name="TClone">
        /// The type of the object returned.
        /// </typeparam>
        /// <param name="cloneable">The object to clone.</param>
        /// <param name="lifetime">The lifetime to seperate the clone into.</param>
        /// <returns>The clone of the original object.</returns>
        public static TClone Clone<TClone>( this TClone cloneable, ClassPersistence lifetime )
            where TClone : JoobObject
        {
            // Uses "as", so a clone of another type yields null rather than throwing.
            return cloneable.CloneSelf( lifetime ) as TClone;
        }
    }
}
