/*
 * Fluent wrappers that pass one include path, or a collection of them, to the object and return
 * the result cast back to T, which gives null if that result is not a T.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop.QueryProvider;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace SelroVel.Joob.Serialization
{
    public static class JoobObjectExtensions
    {
        public static T Include<T>(this T objectRoot, string path) where T : JoobObject
        {
            return objectRoot.IncludedReferences(path) as T;
        }

        public static T Include<T>(this T objectRoot, Collection<string> paths) where T : JoobObject
        {
            return objectRoot.AddIncludeReferences(paths) as T;
        }
    }
}
