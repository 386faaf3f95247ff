using SelroVel.Joob.Internals;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SelroVel.Joob
{
    /// <summary>
    /// Interface for enumerable
    /// </summary>
    public interface IJoobEnumerable : IEnumerable
    {
        /// <summary>
        /// Gets an untyped iterator for the collection
        /// </summary>
        /// <returns>An untyped enumerator for the collection</returns>
        new IJoobEnumerator GetEnumerator();
    }

    /// <summary>
    /// Interface for typed enumerable
    /// </summary>
    /// <typeparam name="T">Type to enumerate as</typeparam>
    public interface IJoobEnumerable<out T> : IEnumerable<T> where T : JoobObject
    {
        /// <summary>
        /// Gets a typed iterator for the collection
        /// </summary>
        /// <returns>A typed enumerator for the collection</returns>
        new IJoobEnumerator<T> GetEnumerator();
    }
}
