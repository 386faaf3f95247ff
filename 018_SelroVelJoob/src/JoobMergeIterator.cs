/*
 * Enumerates several dictionaries as one merged sequence by driving a transient MergeIterator
 * object through messages. The constructor stores the duplicate flag and registers each dictionary
 * through Merge. MoveNext and MoveBack send next or back and turn the returned object id into the
 * current value, while the positioning methods send a start message and reset local state to not
 * started. _currentPosition and _current are the only local record of progress: Current reads
 * them, and each move, reset or positioning call rewrites both.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security;

namespace SelroVel.Joob;

/// <summary>
/// A .NET enumerator for <see cref="JadeMergeDictionary{T}" />.
/// </summary>
[MetadataType(typeof(JoobMergeIteratorMetadata))]
#pragma warning disable CS1591
#pragma warning disable CA1001
internal class JoobMergeIterator<TKey, TValue> : JoobObject,
#pragma warning restore CA1001
#pragma warning restore CS1591
    IJoobDictionaryEnumerator<TKey, TValue>, IJoobEnumerator, IPLinqEnumerator where
    TKey : IJoobDictionaryKey where
    TValue : JoobObject {

    /// <summary>
    /// Metadata object for this class
    /// </summary>
    protected static JoobMergeIteratorMetadata _metaModel =
        MetadataCache<JoobMergeIteratorMetadata>.GetData(null);

    /// <summary>
    /// Initializes a new instance of <see cref="JadeMergeIterator{T}"/>.
    /// </summary>
    /// <param name="list">List of <see cref="JadeDictionary{T}"/> objects to iterate.</param>
    internal JoobMergeIterator(params IJoobDictionary<TValue>[] list)
        : this(true, list) {
    }
    /// <summary>
    /// Keeps the merged dictionaries in the order they were added; an entry is added only after
    /// addCollection has been sent for it.
    /// </summary>
    private readonly List<IJoobDictionary<TValue>> _collOids = [];
    /// <summary>
    /// Initializes a new instance of <see cref="JadeMergeIterator{T}"/>.
    /// </summary>
    /// <param name="allowDuplicates"></param>
    /// <param name="list">List of <see cref="JadeDictionary{T}"/> objects to iterate.</param>
    [SecuritySafeCritical]
    internal JoobMergeIterator(bool allowDuplicates, params IJoobDictionary<TValue>[] list)
        : base(ClassPersistence.Transient, typeof(JoobMergeIterator<TKey, TValue>),
        _metaModel.metaClass
#pragma warning disable CA1062
        ) {
        this.SetContext(JoobContext.CurrentContext);
        // The allowDuplicates argument is stored in the ignoreDuplicates property of the
        // metaclass; the one-argument constructor passes true.
        this.SetPropertyBoolean(_metaModel.metaClass, _metaModel.ignoreDuplicates, allowDuplicates);
        foreach (var collection in list) {
            // Each dictionary goes through Merge, so a member type that does not fit TValue throws
            // here and stops construction part way through the list.
            Merge(collection);
        }
    }
#pragma warning restore CA1062
    /// <summary>
    /// Merge the given dictionary into the merge collection.
    /// </summary>
    /// <param name="dict"></param>
    [SecuritySafeCritical]
    internal void Merge(IJoobDictionary<TValue> dict) {
        // Example: with TValue as a base class, a dictionary whose MemberType is a subclass
        // passes, while a dictionary of a base class of TValue is rejected.
        if (!typeof(TValue).IsAssignableFrom(dict.MemberType)) {
            throw new NotSupportedException(
                string.Format(CultureInfo.CurrentCulture,
                "The dictionary type {0} is not compatible with the declared iterator type {1}.",
                dict.MemberType.FullName, typeof(TValue).FullName));
        }
        // The explicit cast throws InvalidCastException if dict is not a JoobObject; the parameter
        // is disposed when the method returns, after the message has been sent.
        using var paramDicOid = new JadeParamObjectId(((JoobObject)dict).DiskObjectId, Usage.InOut);
        var pars = new JadeParamObjectId[] { paramDicOid };
        this.SendMsg("addCollection", null, pars);
        // Added only after the send, so if SendMsg throws the list is left unchanged.
        this._collOids.Add(dict);
    }
    #region IJoobDictionaryEnumerator<TKey,TValue> Implementation
    /// <summary>
    /// Gets the value at the current position of the enumerator.
    /// </summary>
    public TValue Current {
#pragma warning disable CS8603
        get {
            // Active returns the value, NotStarted and Completed throw, and any other value falls
            // through to returning _current.
            if (this._currentPosition == IteratorPosition.Active) {
                return this._current;
            } else if (this._currentPosition == IteratorPosition.NotStarted) {
                throw new InvalidOperationException("Enumeration has not started.");
            } else if (this._currentPosition == IteratorPosition.Completed) {
                throw new InvalidOperationException("Enumeration already finished.");
            } else {
                return this._current;
            }
        }
#pragma warning restore CS8603
    }

    #endregion
    #region IPLinqEnumerator Implementation

    [SecuritySafeCritical]
    bool IPLinqEnumerator.MoveNextOid(out ObjectId dskOid) {

        using var oidSlot = new JadeParamObjectId(Usage.InOut);
        // Reads the next object id into oidSlot without fetching the object; _current and
        // _currentPosition are left as they are.
        bool success = this.SendMsgBoolean("next", oidSlot);
        // A false result or an id whose ClassId is 0 both mean there is no further element.
        if (!success || oidSlot.Value.ClassId == 0) {
            dskOid = default;
            return false;
        } else {
            dskOid = (ObjectId)oidSlot.Value;
            return true;
        }
    }

    #endregion
    #region IJoobEnumerator<TValue> Members

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IteratorPosition _currentPosition;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TValue _current;

    [SecurityCritical]
    private bool MoveCurrent(bool moveBack) {

        using var oidSlot = new JadeParamObjectId(Usage.InOut);
        string methodName = moveBack ? "back" : "next";
        // The same slot carries the id back for both directions; only the message name differs.
        bool success = this.SendMsgBoolean(methodName, oidSlot);
        if (!success || oidSlot.Value.ClassId == 0) {
            this._current = null;
            // Running off either end marks the enumeration Completed, so Current throws until
            // Reset or a positioning call.
            this._currentPosition = IteratorPosition.Completed;
            return false;
        } else {
            // The id is resolved to a TValue through the context; a null result still leaves the
            // position Active, so Current can return null.
            this._current = this.Context.GetObject<TValue>(oidSlot.Value);
            this._currentPosition = IteratorPosition.Active;
            if (this._current != null) {
                // Applies _includePaths to each object as it becomes current.
                this._current.AddIncludeReferences(this._includePaths);
            }
        }

        return true;
    }

    /// <summary>
    /// Advance the enumerator to the next element.
    /// </summary>
    /// <returns></returns>
    [SecuritySafeCritical]
    public bool MoveNext() {
        return this.MoveCurrent(false);
    }

    /// <summary>
    /// Move the enumerator back one element.
    /// </summary>
    /// <returns></returns>
    [SecuritySafeCritical]
    public bool MoveBack() {
        return this.MoveCurrent(true);
    }

    /// <summary>
    /// Set the enumerator to an invalid position, prior to the first element.
    /// </summary>
    public void Reset() {
        // Sends reset before clearing local state; afterwards Current throws until a move
        // succeeds.
        this.SendMsgVoid("reset", null);
        this._currentPosition = IteratorPosition.NotStarted;
        this._current = null;
    }

    /// <summary>
    /// Positions the iterator at the given object
    /// </summary>
    /// <param name="positionAt"></param>
    [SecuritySafeCritical]
    public void PositionAtObject(ObjectId positionAt) {
        // The ObjectId is converted to DskObjectId for the parameter, which is disposed as soon as
        // startAtObject has been sent.
        using (JadeParamObjectId oc = new JadeParamObjectId((DskObjectId)positionAt)) {
            this.SendMsgVoid("startAtObject", oc);
        }
        // Positioning loads no element; the element at the new position is only read by a later
        // MoveNext or MoveBack.
        this._currentPosition = IteratorPosition.NotStarted;
        this._current = null;
    }

    public void PositionAtIndex(long index) {
        throw new NotSupportedException("Positioning at an index is not supported for merged enumerations.");
    }

    #endregion
    #region IEnumerator<TValue> Members
#pragma warning disable CS8603
    TValue IJoobEnumerator<TValue>.Current {
        get {
            return this.Current;
        }
    }

    #endregion
    #region IEnumerator<TValue> Members

    TValue IEnumerator<TValue>.Current {
        get {
            return this.Current;
        }
    }
#pragma warning restore CS8603
    #endregion
    #region IDisposable Members

    /// <summary>
    /// The finalizer calls Dispose(false); the explicit Dispose calls Dispose(true) and then
    /// suppresses finalization so the finalizer does not run for an object already disposed.
    /// </summary>
    ~JoobMergeIterator() { this.Dispose(false); }
    void IDisposable.Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
    #region IEnumerator Members

    object IEnumerator.Current {
        get {
            return this.Current;
        }
    }

    #endregion
    #region IJoobEnumerator Members

    JoobObject IJoobEnumerator.Current {
        get {
            return this.Current;
        }
    }
    #endregion

    #region IJoobDictionaryEnumerator<TKey,TValue> Members
    /// <summary>
    /// Set the enumerator to position at the specified key.
    /// </summary>
    /// <param name="key"></param>
    public void PositionAtKey(TKey key) {
        // Defaults to FirstGreaterOrEqual, the same method the default branch below selects.
        this.PositionAtKey(key, SearchStrategy.FirstGreaterOrEqual);
    }
    /// <summary>
    /// Set the enumerator to position at the specified key.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="strategy"></param>
    [SecuritySafeCritical]
    public void PositionAtKey(TKey key, SearchStrategy strategy) {
        MethodMetadata metaMethod;
        // Maps each strategy to one of four start methods: ExactOrNextLowest shares startKeyLeq
        // with FirstLessOrEqual, and any unlisted value falls back to startKeyGeq.
        switch (strategy) {
            case SearchStrategy.FirstGreaterOrEqual:
                metaMethod = _metaModel.startKeyGeq;
                break;
            case SearchStrategy.FirstGreater:
                metaMethod = _metaModel.startKeyGtr;
                break;
            case SearchStrategy.FirstLess:
                metaMethod = _metaModel.startKeyLss;
                break;
            case SearchStrategy.FirstLessOrEqual:
            case SearchStrategy.ExactOrNextLowest:
                metaMethod = _metaModel.startKeyLeq;
                break;
            default:
                metaMethod = _metaModel.startKeyGeq;
                break;
            }
        // The method descriptor is resolved for the context's process agent, then StartKey is
        // called with this iterator's DiskObjectId and the key.
        var md = _metaModel.metaClass.GetMethodDesc(this.Context.ProcessAgent, metaMethod);
        this.Context.ProcessAgent.StartKey<TValue>(md, this.DiskObjectId, key);
        this._currentPosition = IteratorPosition.NotStarted;
        this._current = null;
    }
    [SecuritySafeCritical]
    public void AssignCurrentKeyInfo(TKey key) {
        // Reads getCurrentKeys from the metadata cached for this context's connection, unlike the
        // rest of the class, which uses the static _metaModel fetched with a null connection.
        var methodName = MetadataCache<JoobMergeIteratorMetadata>.GetData(
            Context.Connection).getCurrentKeys;
        var md = _metaModel.metaClass.GetMethodDesc(Context.ProcessAgent, methodName);
        // Passes key together with this iterator's DiskObjectId to GetCurrentKeys; position and
        // current value are not changed.
        this.Context.ProcessAgent.GetCurrentKeys<TValue>(md, this.DiskObjectId, key);
    }

    #endregion
}
