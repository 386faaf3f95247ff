/*
 * Contracts for enumerating a keyed dictionary: an enumerable returns an enumerator that yields
 * values and can be moved by key, and a merged enumerable adds merging with other dictionaries and
 * restarting at a key or object.
 */
using System.Collections.Generic;
using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    public interface IJoobDictionaryEnumerable<in TKey, TValue> : IEnumerable<TValue> where TKey : IJoobDictionaryKey
        where TValue : JoobObject
    {
        IJoobDictionaryEnumerator<TKey, TValue> GetEnumerator();
    }

    public interface IJoobDictionaryEnumerator<in TKey, TValue> : IJoobEnumerator<TValue> where TKey : IJoobDictionaryKey
        where TValue : JoobObject
    {
        void AssignCurrentKeyInfo(TKey key);

        void PositionAtKey(TKey key);

        /// <summary>
        /// Same as the one-argument form, but with an explicit SearchStrategy for the key lookup.
        /// </summary>
        void PositionAtKey(TKey key, SearchStrategy strategy);
    }

    public interface IMergedEnumerable<in TKey, TValue> : IJoobDictionaryEnumerable<TKey, TValue> where TKey : IJoobDictionaryKey
        where TValue : JoobObject
    {
        IMergedEnumerable<TKey, TValue> Merge(params IJoobDictionary<TValue>[] mergeWith);

        IMergedEnumerable<TKey, TValue> StartingAtKey(TKey key, SearchStrategy strategy);

        IMergedEnumerable<TKey, TValue> StartingAtObject(ObjectId startingAt);
    }
}
