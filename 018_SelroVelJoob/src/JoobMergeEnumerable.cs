using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SelroVel.Joob;
/// <summary>
/// Enumerable type to enumerate multiple IJoobDictionaries sequentially.
/// </summary>
/// <typeparam name="TKey"></typeparam>
/// <typeparam name="TValue"></typeparam>
#pragma warning disable CA1001
internal class JoobMergeEnumerable<TKey, TValue> :
#pragma warning restore CA1001
    IMergedEnumerable<TKey, TValue>, IJoobEnumerable where
    TKey : IJoobDictionaryKey where
    TValue : JoobObject {
    /// <summary>
    /// Indicates that this enumeration may return inherited objects.
    /// </summary>
    private bool _allowDuplicates;

    /// <summary>
    /// Dictionaries in enumeration order. Each new enumerator is built from this list as it stands
    /// at that moment.
    /// </summary>
    private readonly List<IJoobDictionary<TValue>> _collOids = [];

    /// <summary>
    /// Initializes a new instance
    /// </summary>
    /// <param name="allowDuplicates">Flag indicating that this enumeration may return inherited objects</param>
    /// <param name="list"></param>
    internal JoobMergeEnumerable(bool allowDuplicates, params IJoobDictionary<TValue>[] list) {
        // Copied into every enumerable returned by StartingAtKey and StartingAtObject.
        _allowDuplicates = allowDuplicates;
        _collOids.AddRange(list);
    }
#nullable disable annotations
    /// <summary>
    /// Sets the object and key values the iteration must start at.
    /// </summary>
    /// <param name="index"></param>
    internal void StartAtIndex(long index) {
        // Always throws. A merged enumeration can start only at a key or at an object.
        throw new NotSupportedException("Starting at an index is not supported for merged enumerations.");
    }
    /// <summary>
    /// Null means enumeration starts from the beginning. It is set only on the copies returned by
    /// the StartingAt methods.
    /// </summary>
    private IteratorStartParams _startParams;

    private enum IteratorStartMethod {
        Key,
        Object
    }
    /// <summary>
    /// Holds the chosen start method. Only the fields for that method are set; the others keep
    /// their defaults.
    /// </summary>
    private class IteratorStartParams {
        public ObjectId Oid { get; set; }
        public IteratorStartMethod Method { get; private set; }
        public TKey Key { get; set; }
        public SearchStrategy Strategy { get; set; }
        internal IteratorStartParams(TKey key, SearchStrategy strategy) {
            this.Key = key;
            this.Strategy = strategy;
            this.Method = IteratorStartMethod.Key;
        }
        internal IteratorStartParams(ObjectId oid) {
            this.Oid = oid;
            this.Method = IteratorStartMethod.Object;
        }
    }
    /// <summary>
    /// Sets the key value the iteration must start at.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="strategy"></param>
    public IMergedEnumerable<TKey, TValue> StartingAtKey(TKey key, SearchStrategy strategy) {
        // Returns a new enumerable over a copy of the dictionary list. This instance keeps no
        // start position, and a later Merge on either one does not affect the other.
        var merge = new JoobMergeEnumerable<TKey, TValue>(
            this._allowDuplicates, this._collOids.ToArray<IJoobDictionary<TValue>>()
            );
        merge._startParams = new IteratorStartParams(key, strategy);
        return merge;
    }
    /// <summary>
    /// Sets the key value the iteration must start at.
    /// </summary>
    /// <param name="key"></param>
    public IMergedEnumerable<TKey, TValue> StartingAtKey(TKey key) {
        // FirstGreaterOrEqual is the default strategy when none is given.
        return this.StartingAtKey(key, SearchStrategy.FirstGreaterOrEqual);
    }

    /// <summary>
    /// Sets the object the iteration must start at.
    /// </summary>
    /// <param name="startingAt"></param>
    public IMergedEnumerable<TKey, TValue> StartingAtObject(ObjectId startingAt) {
        var merge = new JoobMergeEnumerable<TKey, TValue>(
            this._allowDuplicates, this._collOids.ToArray<IJoobDictionary<TValue>>()
            );
        merge._startParams = new IteratorStartParams(startingAt);
        return merge;
    }
#nullable restore
    /// <summary>
    /// Creates a JadeScript merge dictionary iterator.
    /// </summary>
    /// <returns></returns>
    private JoobMergeIterator<TKey, TValue> CreateEnumerator() {
        // Each enumeration gets a new server iterator, so two enumerations never share a position.
        var iter = new JoobMergeIterator<TKey, TValue>(this._allowDuplicates, this._collOids.ToArray());
        // Positioning happens before the caller's first move. Afterwards the iterator is in the
        // not-started state, so Current throws until MoveNext is called.
        if (this._startParams != null) {
            if (this._startParams.Method == IteratorStartMethod.Key) {
                iter.PositionAtKey(this._startParams.Key, this._startParams.Strategy);
            } else if (_startParams.Method == IteratorStartMethod.Object) {
                iter.PositionAtObject(this._startParams.Oid);
            }
        }
        return iter;
    }
    #region IJoobDictionaryEnumerable<TKey, TValue> Members

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A JadeScript dictionary iterator.</returns>
    IJoobDictionaryEnumerator<TKey, TValue> IJoobDictionaryEnumerable<TKey, TValue>.GetEnumerator() {
        return this.CreateEnumerator();
    }

    #endregion
    #region IEnumerable<TValue> Members

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>JadeScript dictionary iterator cast to a generic IEnumerator type.</returns>
    IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator() {
        return this.CreateEnumerator();
    }

    #endregion
    #region IEnumerable Members

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>JadeScript dictionary iterator cast to IEnumerator.</returns>
    IEnumerator IEnumerable.GetEnumerator() {
        return this.CreateEnumerator();
    }

    #endregion
    #region IJoobEnumerable Members

    IJoobEnumerator IJoobEnumerable.GetEnumerator() {
        return this.CreateEnumerator();
    }

    #endregion
    #region IMergedEnumerable<TKey,TValue> Members
    /// <summary>
    /// Merges the current dictionary with the dictionary from the specified object.
    /// </summary>
    /// <param name="mergeWith">Either a <see cref="JadeDictionary{T}"/> or a <see cref="JadeDictionary{TKey, TValue}"/>.</param>
    /// <returns></returns>
    public IMergedEnumerable<TKey, TValue> Merge(params IJoobDictionary<TValue>[] mergeWith) {
        // Unlike the StartingAt methods, this changes and returns the same instance. Copies made
        // earlier are unaffected, but enumerators created later include the added dictionaries.
        this._collOids.AddRange(mergeWith);
        return this;
    }

    #endregion
}
