using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;

namespace SelroVel.Joob
{
	public static class IJoobDictionaryExtensions
	{
		/// <summary>
		/// Merges the current dictionary with the referenced dictionaries
		/// </summary>
		/// <typeparam name="TKey">IJoobDictionaryKey</typeparam>
		/// <typeparam name="TSource">JoobObject</typeparam>
		public static IMergedEnumerable<TKey,TSource> Merge<TKey, TSource>(this IJoobDictionary<TSource> dictionary, params IJoobDictionary<TSource>[] mergeWith)
			where TKey : IJoobDictionaryKey
			where TSource : JoobObject
		{
			// The receiver is appended after the mergeWith dictionaries, so it is always the last
			// source; an empty mergeWith yields a merge of just this dictionary, and a null array
			// throws from ToList.
			var list = mergeWith.ToList();
			list.Add(dictionary);
			// set ignore duplicates to true to make the merge more efficient
			return new JoobMergeEnumerable<TKey, TSource>(true, list.ToArray());
		}

        /// <summary>
        /// Merges the current dictionary with the referenced dictionaries with interface IJoobDictionaryKey as generics
        /// </summary>
        /// <typeparam name="TSource">JoobObject</typeparam>
        public static IMergedEnumerable<IJoobDictionaryKey, TSource> Merge<TSource>(this IJoobDictionary<TSource> dictionary, params IJoobDictionary<TSource>[] mergeWith)
            where TSource : JoobObject
		{
			// Same ordering as the generic overload: the receiver is added last, after every
			// dictionary in mergeWith.
			var list = mergeWith.ToList();
			list.Add(dictionary);
			// set ignore duplicates to true to make the merge more efficient
			return new JoobMergeEnumerable<IJoobDictionaryKey, TSource>(true, list.ToArray());
		}
	}
}
