/*
 * Removes the first occurrence of item only when the list contains it, and reports whether it did.
 */
using System.Collections.Generic;

namespace SelroVel.Joob.Internals
{
    internal static class ListExtensions
    {
        internal static bool RemoveExisting<T>(this List<T> list, T item)
        {
            if (!list.Contains(item)) return false;
            list.Remove(item);
            return true;
        }
    }
}
