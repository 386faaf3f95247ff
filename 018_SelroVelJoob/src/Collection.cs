using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob {
#pragma warning disable CA1707

    /// <summary>
    /// Joob Object Model base abstract <see cref="JoobCollection{T}"/> class - Self-describing collection of variable size.  
    /// Provides a JOOB .NET strongly typed wrapper.
    /// </summary>
    /// <typeparam name="T">Generic type, used for stronger typing.</typeparam>
    [CollectionDataContract(IsReference = true)]
    [MetadataType(typeof(JoobCollectionMetadata))]
    [JomlType(JomlTypeKind.Collection, "Collection", typeof(JoobObject), MembershipType = typeof(object))]
    [JoobClass("Collection", "RootSchema")]
    #pragma warning disable CA1715
    public abstract class JoobCollection<T> : JoobObject, IJoobCollection<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IJoobCollection
        where T : JoobObject {
    #pragma warning restore CA1715
        /// JoobCollection metadata.
        private static JoobCollectionMetadata _metaModel;
    
        /// <summary>
        /// Default constructor.
        /// JoobCollection constructor.
        /// </summary>
        protected JoobCollection() {
        }

        /// <summary>
        /// One metadata instance per closed generic type, loaded with a null connection; every
        /// collection call below reads its method fields.
        /// </summary>
        static JoobCollection() {
            _metaModel = MetadataCache<JoobCollectionMetadata>.GetData(null);
        }

        /// <summary>
        /// JoobCollection constructor.
        /// </summary>
        /// <param name="lifetime">ClassPersistence for this instance.</param>
        /// <param name="type">Type of the collection.</param>
        /// <param name="metaClass">Metamodel ClassMetadata.</param>
        protected JoobCollection(ClassPersistence lifetime, Type type, ClassMetadata metaClass)
            : base(lifetime, type, metaClass) {
        }

        /// <summary>
        /// Indicates if the collection is read only.
        /// </summary>
        public bool IsReadOnly {
            // Always false, so ICollection callers may add and remove.
            get {
                return false;
            }
        }

        /// <summary>
        /// Copy a Collection to an array.
        /// </summary>
        /// <param name="array">Array.</param>
        /// <param name="arrayIndex">Zero-based index in the array at which copying starts.</param>
        public void CopyTo(T[] array, long arrayIndex) {
            // Both arguments are checked before any database traffic, range first.
            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex");

            if (array == null)
                throw new ArgumentNullException("array");

            // index counts items already copied; target slot is arrayIndex + index, e.g.
            // arrayIndex 2 puts the third item at slot 4.
            long index = 0;
            foreach (var item in this) {
                long j = index + arrayIndex;
                // Copying stops silently once the target is full instead of throwing; e.g. length
                // 5, arrayIndex 3 copies only two items.
                if (j > array.Length - 1) {
                    return;
                }
                array[j] = item;
                ++index;
            }
        }

        /// <summary>
        /// Copy a Collection to an array.
        /// </summary>
        /// <param name="array">Array.</param>
        /// <param name="arrayIndex">Zero-based index in the array at which copying starts.</param>
        public void CopyTo(T[] array, int arrayIndex) {
            // Widened to long so both overloads share one copy loop.
            CopyTo(array, (long)arrayIndex);
        }

        /// <summary>
        /// Adds member to collection.
        /// </summary>
        /// <param name="item">Provides access to collection item.</param>
        public void Add(T item) {
            // The boolean reply is discarded; TryAdd returns it. A null item throws on
            // DiskObjectId.
            SendMsgBoolean(_metaModel.addMeta, item.DiskObjectId);
        }

        /// <summary>
        /// Attempt to add a member to this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object to be added to this collection.</param>
        /// <returns>True if JOOM Object was added; false if it was not added.</returns>
        public bool TryAdd(T item) {
            return SendMsgBoolean(_metaModel.tryAddMeta, item.DiskObjectId);
        }

        /// <summary>
        /// Attempt to add a deferred member to this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object to be added to this collection.</param>
        /// <returns>True if JOOM Object was added; false if it was not added.</returns>
        public bool TryAddDeferred(T item) {
            return SendMsgBoolean(_metaModel.tryAddDeferredMeta, item.DiskObjectId);
        }

        /// <summary>
        /// Copy the contents of a collection to a target collection, and return the result.
        /// </summary>
        /// <param name="target">Database instance corresponding to JOOM Object to copy the contents of this collection to.</param>
        /// <returns>Database instance corresponding to JOOM Object representing the result of the copy.</returns>
        public JoobCollection<T> TryCopy(IJoobCollection<T> target) {
            // A target that is not a JoobObject becomes null via the cast and throws on
            // DiskObjectId.
            return SendMsgObject<JoobCollection<T>>(_metaModel.tryCopyMeta, (target as JoobObject).DiskObjectId);
        }

        /// <summary>
        /// Copy the contents of a collection to a target collection, and return the result.
        /// </summary>
        /// <typeparam name="TColl">Type of the collection to copy the contents to.</typeparam>
        /// <param name="target">Database instance corresponding to JOOM Object to copy the contents of this collection to.</param>
        /// <returns>Database instance corresponding to JOOM Object representing the result of the copy.</returns>
        public TColl TryCopy<TColl>(TColl target)
            where TColl : JoobCollection<T> {
            // The typed overload keeps the target's own collection type for the result.
            return SendMsgObject<TColl>(_metaModel.tryCopyMeta, target.DiskObjectId);
        }

        /// <summary>
        /// Add the members of a collection to this collection.
        /// </summary>
        /// <param name="source">Database instance corresponding to JOOM Object to copy the contents from to this collection.</param>
        public void TryCopyFrom(IJoobCollection<T> source) {
            // The returned count is discarded; a source that is not a JoobObject throws on the
            // null cast.
            SendMsgLong(_metaModel.tryCopyFromMeta, (source as JoobObject).DiskObjectId);
        }
        
        /// <summary>
        /// Attempt to remove a member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True if JOOM Object was removed; false if it was not removed.</returns>
        public bool TryRemove(T item) {
            return SendMsgBoolean(_metaModel.tryRemoveMeta, item.DiskObjectId);
        }

        /// <summary>
        /// Attempt to add (if not null) a member to this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object to be added to this collection.</param>
        /// <returns>True if not a null JOOM Object and JOOM Object was added; false if it was not added.</returns>
        public bool TryAddIfNotNull(T item) {
            // Short-circuit: a null item returns false without contacting the database.
            return (item != null) && SendMsgBoolean(_metaModel.tryAddIfNotNullMeta, item.DiskObjectId);
        }

        /// <summary>
        /// Attempt to remove (if not null) a member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True if JOOM Object is not null and was removed; false if it was not removed.</returns>
        public bool TryRemoveIfNotNull(T item) {
            // Short-circuit: a null item returns false without contacting the database.
            return (item != null) && SendMsgBoolean(_metaModel.tryRemoveIfNotNullMeta, item.DiskObjectId);
        }

        /// <summary>
        /// Attempt to remove a possibly deferred member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True if JOOM Object was removed; false if it was not removed.</returns>
        public bool TryRemoveDeferred(T item) {
            return SendMsgBoolean(_metaModel.tryRemoveDeferredMeta, item.DiskObjectId);
        }
        
        /// <summary>
        /// Clear the collection.
        /// </summary>
        public void Clear() {
            SendMsgVoid(_metaModel.clearMeta);
        }
        
        /// <summary>
        /// Copy all members of this collection to the target collection.
        /// </summary>
        /// <param name="target">Database instance corresponding to JOOM Object to be copied into.</param>
        public void CopyTo(IJoobCollection<T> target) {
            // The returned count is discarded; a target that is not a JoobObject throws on the
            // null cast.
            SendMsgLong(_metaModel.copyMeta, (target as JoobObject).DiskObjectId);
        }
        
        /// <summary>
        /// Return integer count of matches for specified item in collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Integer count of matches.</returns>
        public int CountOf(T item) {
            // Narrowed from long; counts above int.MaxValue wrap, so use LongCountOf for large
            // collections.
            return (int)LongCountOf(item);
        }

        /// <summary>
        /// Return long count of matches for specified item in collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Long count of matches.</returns>
        public long LongCountOf(T item) {
            return SendMsgLong(_metaModel.countOfMeta, item.DiskObjectId);
        }

        /// <summary>
        /// If this instance is empty, the instance is deleted.
        /// </summary>
        public void DeleteIfEmpty() {
            SendMsgVoid(_metaModel.deleteIfEmptyMeta);
        }
        
        /// <summary>
        /// Return the first item in the collection.
        /// </summary>
        /// <returns>Database instance corresponding to first JOOM Object in the collection.</returns>
        public T First() {
            return SendMsgObject<T>(_metaModel.firstMeta);
        }

        /// <summary>
        /// Get this instance's owner.
        /// </summary>
        /// <returns>Database instance corresponding to instance's owning JOOM Object.</returns>
        public JoobObject GetOwner() {
            return SendMsgObject<JoobObject>(_metaModel.getOwnerMeta);
        }

        /// <summary>
        /// Returns selected collection statistics.
        /// </summary>
        /// <param name="statsObject">Database instance corresponding to JOOM Object that receives the statistics.</param>
        public void GetStatistics(JoobObject statsObject) {
            SendMsgVoid(_metaModel.getStatisticsMeta, statsObject.DiskObjectId);
        }
        
        /// <summary>
        /// Return true if collection contains the item.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>True if collection contains the item.</returns>
        public bool Contains(T item) {
            return SendMsgBoolean(_metaModel.includesMeta, item.DiskObjectId);
        }
        
        /// <summary>
        /// Return the first instance of the specified item in the collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Zero-based index of the first instance of the JOOM Object
        /// in the collection; -1 if the JOOM Object is not in the collection.</returns>
        public int IndexOf(T item) {
            // The database reply is one-based with 0 for not found, so subtracting one gives -1
            // when absent and 0 for the first slot; the cast happens before the subtraction.
            return (int)SendMsgLong(_metaModel.indexOfMeta, item.DiskObjectId) - 1;
        }

        /// <summary>
        /// Return the first instance of the specified item in the collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Zero-based index of the first instance of the JOOM Object
        /// in the collection; -1 if the JOOM Object is not in the collection.</returns>
        public long LongIndexOf(T item) {
            // Same one-based to zero-based shift as IndexOf, without narrowing to int.
            return SendMsgLong(_metaModel.indexOfMeta, item.DiskObjectId) - 1;
        }

        /// <summary>
        /// Instantiate the database contents of the collection.
        /// </summary>
        public void Instantiate() {
            SendMsgVoid(_metaModel.instantiateMeta);
        }

        /// <summary>
        /// Return true if collection is empty.
        /// </summary>
        /// <returns>True if collection is empty.</returns>
        public bool IsEmpty() {
            return SendMsgBoolean(_metaModel.isEmptyMeta);
        }

        /// <summary>
        /// Return the last object in the collection.
        /// </summary>
        /// <returns>Database instance corresponding to last JOOM Object in the collection.</returns>
        public T Last() {
            return SendMsgObject<T>(_metaModel.lastMeta);
        }

        /// <summary>
        /// Return maximum size of collection.
        /// </summary>
        /// <returns>Integer count of maximum items of collection.</returns>
        public int MaxSize() {
            // Narrowed from long; a maximum above int.MaxValue wraps.
            return (int)LongMaxSize();
        }

        /// <summary>
        /// Return maximum size of collection.
        /// </summary>
        /// <returns>Long count of maximum items of collection.</returns>
        public long LongMaxSize() {
            return SendMsgLong(_metaModel.maxSizeMeta);
        }
        
        /// <summary>
        /// Purges the collection.
        /// </summary>
        public void Purge() {
            SendMsgVoid(_metaModel.purgeMeta);
        }
        
        /// <summary>
        /// Remove a member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True always.</returns>
        public bool Remove(T item) {
            // The database gives no result here, so true is returned even if the item was not a
            // member.
            SendMsgVoid(_metaModel.removeMeta, item.DiskObjectId);
            return true;
        }
        
        /// <summary>
        /// Gets the count of this collection as an int.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Count {
            get {
                // Every read is a database round trip; narrowed from long, so counts above
                // int.MaxValue wrap.
                return (int)LongCount;
            }
        }

        /// <summary>
        /// Gets the count of this collection as a long.
        /// </summary>
        public long LongCount {
            get {
                // Each read asks the database afresh; cache it when looping.
                return SendMsgLong(_metaModel.sizeMeta);
            }
        }
        
        /// <summary>
        /// Get an array of object identifiers, starting with the corresponding state dsk parameter.
        /// </summary>
        /// <param name="stateDskParam">State dsk parameter for where to start returning object identifiers from.</param>
        /// <param name="more">A value indicating whether there are potentially more objects to be retrieved.</param>
        /// <returns>An array of object identifiers.</returns>
        [SecurityCritical]
        internal DskObjectId[] _Values(IntPtr stateDskParam, ref bool more) {
            // Fetches object ids in batches starting from the given state; more reports whether
            // another batch may follow.
            return SendMsgShortOidArray(_metaModel._valuesMeta, stateDskParam, ref more);
        }

        /// <summary>
        /// Provides query facility for a collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerable.
        /// </para>
        /// </summary>
        /// <param name="startingAt">Database instance corresponding to JOOM Object to start enumerating at.</param>
        /// <returns>JOOM Query argument IEnumerator to use when enumerating this collection.</returns>
        public IJoobEnumerable<T> StartingAtObject(ObjectId startingAt) {
            // Starts enumeration at the given object rather than at the front.
            var result = new JoobIteratorEnumerable<T>(this);
            result.StartAtObject(startingAt);
            return result;
        }

        /// <summary>
        /// Provides query facility for a collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerable.
        /// </para>
        /// </summary>
        /// <param name="index">Index (0-based) to start enumerating at.</param>
        /// <returns>JOOM Query argument IEnumerator to use when enumerating this collection.</returns>
        public IJoobEnumerable<T> StartingAtIndex(long index) {
            // Starts enumeration at the given zero-based index.
            var result = new JoobIteratorEnumerable<T>(this);
            result.StartAtIndex(index);
            return result;
        }

        /// <summary>
        /// Provides iteration of all objects in collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerator.
        /// </para>
        /// </summary>
        /// <returns>Enumerator that iterates through the collection.</returns>
        public IJoobEnumerator<T> GetJoobEnumerator() {
            // Carries the collection's include paths so referenced objects load with each member.
            var jie = new JoobIteratorEnumerator<T>(this);
            jie.AddIncludeReferences(this._includePaths);
            return jie;
        }

        /// <summary>
        /// Provides iteration of all objects in collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerator.
        /// </para>
        /// </summary>
        /// <returns>Enumerator that iterates through the collection.</returns>
        public IEnumerator<T> GetEnumerator() {
            // foreach and LINQ use this enumerator, so include paths are attached here too.
            var jie = new LightIterator<T>(this, true);
            jie.AddIncludeReferences(this._includePaths);
            return jie;
        }

        /// <summary>
        /// This should not be called directly.
        /// </summary>
        /// <returns>Returns a Lite Iterator to enumerate the collection</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerator<T> GetLiteEnumerator() {
            // No include paths are attached here, unlike the other enumerators.
            return new NewLiteIterator<T>(this, true);
        }

        /// <summary>
        /// Provides iteration of all objects in collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerator.
        /// </para>
        /// </summary>
        /// <returns>Enumerator that iterates through the collection.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerator<T> GetSharedProxyEnumerator() {
            // Same include paths as GetEnumerator, using the shared iterator.
            var jie = new LightSharedIterator<T>(this, true);
            jie.AddIncludeReferences(this._includePaths);
            return jie;
        }

        /// <summary>
        /// Provides query facility for a collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerable.
        /// </para>
        /// </summary>
        /// <param name="startingAt">Database instance corresponding to JOOM Object to start enumerating at.</param>
        /// <returns>JOOM Query argument IEnumerator to use when enumerating this collection.</returns>
        IJoobEnumerable<T> IJoobCollection<T>.StartingAtObject(ObjectId startingAt) {
            // Explicit interface forms just forward to the public methods.
            return StartingAtObject(startingAt);
        }
    
        /// <summary>
        /// Provides query facility for a collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerable.
        /// </para>
        /// </summary>
        /// <param name="index">Index (0-based) to start enumerating at.</param>
        /// <returns>JOOM Query argument IEnumerator to use when enumerating this collection.</returns>
        IJoobEnumerable<T> IJoobCollection<T>.StartingAtIndex(long index) {
            return StartingAtIndex(index);
        }
        
        /// <summary>
        /// Provides iteration of all objects in collection.
        /// <para>
        /// Note that the list's contents should be <see langword="lock"/>ed while
        /// you use the IEnumerator.
        /// </para>
        /// </summary>
        /// <returns>Enumerator that iterates through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            // The non-generic form returns the same enumerator, include paths included.
            return GetEnumerator();
        }

    /// <summary>
    /// Provides query facility for a collection.
    /// <para>
    /// Note that the list's contents should be <see langword="lock"/>ed while
    /// you use the IEnumerable.
    /// </para>
    /// </summary>
    /// <param name="startingAt">Database instance corresponding to JOOM Object to start enumerating at.</param>
    /// <returns>JOOM Query argument IEnumerator to use when enumerating this collection.</returns>
    IJoobEnumerable IJoobCollection.StartingAtObject(ObjectId startingAt) {
        // Cast to the non-generic enumerable the interface requires.
        return (IJoobEnumerable)StartingAtObject(startingAt);
    }
    
    /// <summary>
    /// Provides query facility for a collection.
    /// <para>
    /// Note that the list's contents should be <see langword="lock"/>ed while
    /// you use the IEnumerable.
    /// </para>
    /// </summary>
    /// <param name="index">Index (0-based) to start enumerating at.</param>
    /// <returns>JOOM Query argument IEnumerator to use when enumerating this collection.</returns>
    IJoobEnumerable IJoobCollection.StartingAtIndex(long index) {
        // Cast to the non-generic enumerable the interface requires.
        return (IJoobEnumerable)StartingAtIndex(index);
    }
    
    /// <summary>
    /// Provides iteration of all objects in collection.
    /// <para>
    /// Note that the list's contents should be <see langword="lock"/>ed while
    /// you use the IEnumerator.
    /// </para>
    /// </summary>
    /// <returns>Enumerator that iterates through the collection.</returns>
    IJoobEnumerator IJoobCollection.GetJoobEnumerator() {
        // Unlike GetJoobEnumerator, no include paths are attached here.
        return new JoobIteratorEnumerator<T>(this);
    }

        /// <summary>
        /// Adds member to collection.
        /// </summary>
        /// <param name="item">Instance of JoobObject.</param>
        void IJoobCollection.Add(JoobObject item) {
            // An item of another type becomes null through the cast and throws on DiskObjectId.
            Add(item as T);
        }
        
        /// <summary>
        /// Copy all members of this collection to the target collection.
        /// </summary>
        /// <param name="target">Database instance corresponding to JOOM Object to be copied into.</param>
        void IJoobCollection.CopyTo(IJoobCollection target) {
            // A target of another element type becomes null and throws in CopyTo.
            CopyTo(target as IJoobCollection<T>);
        }
        
        /// <summary>
        /// Return integer count of matches for specified item in collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Integer count of matches.</returns>
        int IJoobCollection.CountOf(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return CountOf(item as T);
        }
        
        /// <summary>
        /// Attempt to add a member to this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object to be added to this collection.</param>
        /// <returns>True if JOOM Object was added; false if it was not added.</returns>
        bool IJoobCollection.TryAdd(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return TryAdd(item as T);
        }
        
        /// <summary>
        /// Attempt to add a deferred member to this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object to be added to this collection.</param>
        /// <returns>True if JOOM Object was added; false if it was not added.</returns>
        bool IJoobCollection.TryAddDeferred(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return TryAddDeferred(item as T);
        }

        /// <summary>
        /// Attempt to remove a member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True if JOOM Object was removed; false if it was not removed.</returns>
        bool IJoobCollection.TryRemove(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return TryRemove(item as T);
        }

        /// <summary>
        /// Attempt to add (if not null) a member to this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object to be added to this collection.</param>
        /// <returns>True if not a null JOOM Object and JOOM Object was added; false if it was not added.</returns>
        bool IJoobCollection.TryAddIfNotNull(JoobObject item) {
            // An item of another type becomes null by the cast, so false is returned.
            return TryAddIfNotNull(item as T);
        }

        /// <summary>
        /// Attempt to remove (if not null) a member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True if JOOM Object is not null and was removed; false if it was not removed.</returns>
        bool IJoobCollection.TryRemoveIfNotNull(JoobObject item) {
            // An item of another type becomes null by the cast, so false is returned.
            return TryRemoveIfNotNull(item as T);
        }

        /// <summary>
        /// Attempt to remove a possibly deferred member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True if JOOM Object was removed; false if it was not removed.</returns>
        bool IJoobCollection.TryRemoveDeferred(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return TryRemoveDeferred(item as T);
        }

        /// <summary>
        /// Return long count of matches for specified item in collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Long count of matches.</returns>
        long IJoobCollection.LongCountOf(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return LongCountOf(item as T);
        }

        /// <summary>
        /// Return the first item in the collection.
        /// </summary>
        /// <returns>Database instance corresponding to first JOOM Object in the collection.</returns>
        JoobObject IJoobCollection.First() {
            return First();
        }

        /// <summary>
        /// Get this instance's owner.
        /// </summary>
        /// <returns>Database instance corresponding to instance's owning JOOM Object.</returns>
        JoobObject IJoobCollection.GetOwner() {
            return GetOwner();
        }

        /// <summary>
        /// Returns selected collection statistics.
        /// </summary>
        /// <param name="statsObject">Database instance corresponding to JOOM Object that receives the statistics.</param>
        void IJoobCollection.GetStatistics(JoobObject statsObject) {
            GetStatistics(statsObject);
        }

        /// <summary>
        /// Return true if collection contains the item.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>True if collection contains the item.</returns>
        bool IJoobCollection.Contains(JoobObject item) {
            // An item of another type becomes null and throws when read.
            return Contains(item as T);
        }

        /// <summary>
        /// Return the first instance of the specified item in the collection.
        /// </summary>
        /// <param name="item">JOOM Object to match against.</param>
        /// <returns>Zero-based index of the first instance of the JOOM Object
        /// in the collection; -1 if the JOOM Object is not in the collection.</returns>
        int IJoobCollection.IndexOf(JoobObject item) {
            // An item of another type becomes null and throws rather than returning -1.
            return IndexOf(item as T);
        }

    /// <summary>
    /// Return the first instance of the specified item in the collection.
    /// </summary>
    /// <param name="item">JOOM Object to match against.</param>
    /// <returns>Zero-based index of the first instance of the JOOM Object
    /// in the collection; -1 if the JOOM Object is not in the collection.</returns>
    long IJoobCollection.LongIndexOf(JoobObject item) {
        // An item of another type becomes null and throws rather than returning -1.
        return LongIndexOf(item as T);
    }

        /// <summary>
        /// Instantiate the database contents of the collection.
        /// </summary>
        void IJoobCollection.Instantiate() {
            Instantiate();
        }

        /// <summary>
        /// Return the last object in the collection.
        /// </summary>
        /// <returns>Database instance corresponding to last JOOM Object in the collection.</returns>
        JoobObject IJoobCollection.Last() {
            return Last();
        }

        /// <summary>
        /// Remove a member from this collection.
        /// </summary>
        /// <param name="item">Database instance corresponding to JOOM Object reference to remove from the collection.</param>
        /// <returns>True always.</returns>
        bool IJoobCollection.Remove(JoobObject item) {
            // Returns true regardless of membership, as the typed Remove does.
            return Remove(item as T);
        }

        /// <summary>
        /// Copy the contents of a collection to a target collection, and return the result.
        /// </summary>
        /// <param name="target">Database instance corresponding to JOOM Object to copy the contents of this collection to.</param>
        /// <returns>Database instance corresponding to JOOM Object representing the result of the copy.</returns>
        IJoobCollection IJoobCollection.TryCopy(IJoobCollection target) {
            // A target of another element type becomes null and throws in TryCopy.
            return TryCopy(target as IJoobCollection<T>);
        }

        /// <summary>
        /// Add the members of a collection to this collection.
        /// </summary>
        /// <param name="source">Database instance corresponding to JOOM Object to copy the contents from to this collection.</param>
        void IJoobCollection.TryCopyFrom(IJoobCollection source) {
            // A source of another element type becomes null and throws in TryCopyFrom.
            TryCopyFrom(source as IJoobCollection<T>);
        }
    }

#pragma warning restore CA1707

    /// <summary>
    /// Holds database method handles for the Collection class, shared by every JoobCollection of
    /// the same element type.
    /// </summary>
    internal sealed class JoobCollectionMetadata : IDomainMetadata {
        #region Class fields
        /// Metamodel cache for this class
        internal ClassMetadata metaClass;

        // Methods metadata
        internal MethodMetadata addMeta;
        internal MethodMetadata clearMeta;
        internal MethodMetadata copyMeta;
        internal MethodMetadata countOfMeta;
        internal MethodMetadata deleteIfEmptyMeta;
        internal MethodMetadata firstMeta;
        internal MethodMetadata getOwnerMeta;
        internal MethodMetadata getStatisticsMeta;
        internal MethodMetadata includesMeta;
        internal MethodMetadata indexOfMeta;
        internal MethodMetadata instantiateMeta;
        internal MethodMetadata isEmptyMeta;
        internal MethodMetadata lastMeta;
        internal MethodMetadata maxSizeMeta;
        internal MethodMetadata purgeMeta;
        internal MethodMetadata removeMeta;
        internal MethodMetadata sizeMeta;
        internal MethodMetadata tryAddMeta;
        internal MethodMetadata tryAddDeferredMeta;
        internal MethodMetadata tryCopyMeta;
        internal MethodMetadata tryCopyFromMeta;
        internal MethodMetadata tryRemoveMeta;
        internal MethodMetadata tryRemoveDeferredMeta;
        internal MethodMetadata tryAddIfNotNullMeta;
        internal MethodMetadata tryRemoveIfNotNullMeta;
        internal MethodMetadata _valuesMeta;
        #endregion

        /// <summary>
        /// Leaves every method field null; only the connection constructor fills them.
        /// </summary>
        private JoobCollectionMetadata() {
        }

        /// <summary>
        /// Create metamodel instance for type JoobCollection
        /// </summary>
        /// <param name="connection">The connection to the database (allowed to be null)</param>
        public JoobCollectionMetadata(IJoobConnection connection) {
            // A null connection is allowed; metaClass must be set before the lookups that follow.
            metaClass = new ClassMetadata(connection, typeof(JoobCollection<>), "Collection", "RootSchema");
            InitializeProperties();
        }

        /// <summary>
        /// Each name must match a method on the database Collection class; a wrong name leaves that
        /// operation without metadata.
        /// </summary>
        private void InitializeProperties() {
            addMeta = metaClass.CheckMethod(metaClass, "add");
            clearMeta = metaClass.CheckMethod(metaClass, "clear");
            copyMeta = metaClass.CheckMethod(metaClass, "copy");
            countOfMeta = metaClass.CheckMethod(metaClass, "countOf");
            deleteIfEmptyMeta = metaClass.CheckMethod(metaClass, "deleteIfEmpty");
            firstMeta = metaClass.CheckMethod(metaClass, "first");
            getOwnerMeta = metaClass.CheckMethod(metaClass, "getOwner");
            getStatisticsMeta = metaClass.CheckMethod(metaClass, "getStatistics");
            includesMeta = metaClass.CheckMethod(metaClass, "includes");
            indexOfMeta = metaClass.CheckMethod(metaClass, "indexOf");
            instantiateMeta = metaClass.CheckMethod(metaClass, "instantiate");
            isEmptyMeta = metaClass.CheckMethod(metaClass, "isEmpty");
            lastMeta = metaClass.CheckMethod(metaClass, "last");
            maxSizeMeta = metaClass.CheckMethod(metaClass, "maxSize");
            purgeMeta = metaClass.CheckMethod(metaClass, "purge");
            removeMeta = metaClass.CheckMethod(metaClass, "remove");
            sizeMeta = metaClass.CheckMethod(metaClass, "size");
            tryAddMeta = metaClass.CheckMethod(metaClass, "tryAdd");
            tryAddDeferredMeta = metaClass.CheckMethod(metaClass, "tryAddDeferred");
            tryCopyMeta = metaClass.CheckMethod(metaClass, "tryCopy");
            tryCopyFromMeta = metaClass.CheckMethod(metaClass, "tryCopyFrom");
            tryRemoveMeta = metaClass.CheckMethod(metaClass, "tryRemove");
            tryRemoveDeferredMeta = metaClass.CheckMethod(metaClass, "tryRemoveDeferred");
            tryAddIfNotNullMeta = metaClass.CheckMethod(metaClass, "tryAddIfNotNull");
            tryRemoveIfNotNullMeta = metaClass.CheckMethod(metaClass, "tryRemoveIfNotNull");
            _valuesMeta = metaClass.CheckMethod(metaClass, "_values");
        }
    }
}
