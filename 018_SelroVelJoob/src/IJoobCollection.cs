using System;
using System.Collections.Generic;
using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    /// <summary>
    /// Untyped contract for a stored collection. Every element parameter is a JoobObject;
    /// IJoobCollection&lt;T&gt; narrows these to T. Counts, occurrence counts, indexes and maximum
    /// sizes each come as an int and a long member; the long form is for collections that may
    /// exceed Int32.MaxValue. The Try members report failure through their return value instead of
    /// throwing. TryAddIfNotNull and TryRemoveIfNotNull return false for a null item. IndexOf and
    /// LongIndexOf return -1 when the item is absent, and 0 is the first position. StartingAtObject
    /// and StartingAtIndex include the starting element itself, and index 0 is the first element in
    /// iterator order. Deferred add and remove leave integrity checks until commit, so a problem
    /// may surface later than the call. DeleteIfEmpty does nothing on a non-empty collection, and
    /// the caller must check emptiness first.
    /// </summary>
    public interface IJoobCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Get the untyped iterator for this collection.
        /// </summary>
        /// <returns>Untyped enumerator</returns>
        IJoobEnumerator GetJoobEnumerator();

        /// <summary>
        /// Add an element
        /// </summary>
        /// <param name="item">Element to add</param>
        void Add(JoobObject item);

        /// <summary>
        /// Try to add an element. Do not raise exception if the add fails.
        /// </summary>
        /// <param name="item">Element to add</param>
        /// <returns>True if the element was added, otherwise false.</returns>
        bool TryAdd(JoobObject item);

        /// <summary>
        /// Add a object if it is not null (silent fail on null).
        /// </summary>
        /// <param name="item">Object to attempt to add.</param>
        /// <returns>True if the item was added. False if null</returns>
        bool TryAddIfNotNull(JoobObject item);

        /// <summary>
        /// Remove an element if it is not null (silent fail on null).
        /// </summary>
        /// <param name="item">Object to attempt to remove.</param>
        /// <returns>True if the item was removed. False if null</returns>
        bool TryRemoveIfNotNull(JoobObject item);

        /// <summary>
        /// Try to add an element deferring integrity checks to commit time.
        /// </summary>
        /// <param name="item">The element to add</param>
        /// <returns>True if the element was added</returns>
        bool TryAddDeferred(JoobObject item);

        /// <summary>
        /// Empty the collection
        /// </summary>
        void Clear();

        /// <summary>
        /// Copy the entire contents of this collection into target.
        /// </summary>
        /// <param name="target">Collection to copy into</param>
        void CopyTo(IJoobCollection target);

        /// <summary>
        /// Copy the entire contents of this collection into target. Silent nop if target is null.
        /// </summary>
        /// <param name="target">Collection to copy into.</param>
        /// <returns>False if collection is null. Otherwise target.</returns>
        IJoobCollection TryCopy(IJoobCollection target);

        /// <summary>
        /// Copy the entire contents of source into this collection. Silent nop if source is null.
        /// </summary>
        /// <param name="source">Collection to copy from.</param>
        void TryCopyFrom(IJoobCollection source);

        /// <summary>
        /// Count the number of times the object occurs in the collection.
        /// </summary>
        /// <param name="item">Object to count.</param>
        /// <returns>Number of times object occurs</returns>
        int CountOf(JoobObject item);

        /// <summary>
        /// Count the number of times the object occurs in the collection.
        /// </summary>
        /// <param name="item">Object to count.</param>
        /// <returns>Number of times object occurs</returns>
        long LongCountOf(JoobObject item);

        /// <summary>
        /// Caller must ensure the collection is empty. If not empty, silently does nothing.
        /// </summary>
        void DeleteIfEmpty();

        /// <summary>
        /// Get the first element in the collection.
        /// </summary>
        /// <returns>The first element or null if no first element.</returns>
        JoobObject First();

        /// <summary>
        /// Gets the parent of the collection. For classes which support multiple inheritance, this function effectively upcasts to the superclass.
        /// </summary>
        /// <returns>The parent object of the collection</returns>
        JoobObject GetOwner();

        /// <summary>
        /// Collect statistics for the collection such as count and maximum size. Implementation dependent.
        /// </summary>
        /// <param name="statsObject">Object to hold results in.</param>
        void GetStatistics(JoobObject statsObject);

        /// <summary>
        /// Check to see whether the collection contains the object.
        /// </summary>
        /// <param name="item">Element to find in this collection.</param>
        /// <returns>True if the element is contained.</returns>
        bool Contains(JoobObject item);

        /// <summary>
        /// Get index of an element in the collection. Index values are from 0.
        /// </summary>
        /// <param name="item">Element to find index of.</param>
        /// <returns>The index of the element, or -1 if not contained.</returns>
        int IndexOf(JoobObject item);

        /// <summary>
        /// Get index of an element in the collection. Index values are from 0.
        /// </summary>
        /// <param name="item">Element to find index of.</param>
        /// <returns>The index of the element, or -1 if not contained.</returns>
        long LongIndexOf(JoobObject item);

        /// <summary>
        /// Cause full instantiation of the collection.
        /// </summary>
        void Instantiate();

        /// <summary>
        /// Test to see if the collection has any elements.
        /// </summary>
        /// <returns>True if the number of elements is 0</returns>
        bool IsEmpty();

        /// <summary>
        /// Get the last element in the collection.
        /// </summary>
        /// <returns>Element in the collection.</returns>
        JoobObject Last();

        /// <summary>
        /// Modifying an ordered collection (add/remove) may violate the maximum size. An exception is raised if maximumSize is exceeded.
        /// </summary>
        /// <returns>The maximum size of a collection for an ordered collection</returns>
        int MaxSize();

        /// <summary>
        /// Modifying an ordered collection (add/remove) may violate the maximum size. An exception is raised if maximumSize is exceeded.
        /// </summary>
        /// <returns>The maximum size of a collection for an ordered collection</returns>
        long LongMaxSize();

        /// <summary>
        /// Empty the collection. Must not occur on an InverseReference or NewLiteIterator.
        /// </summary>
        void Purge();

        /// <summary>
        /// Remove an element from the collection. Has no effect if the element is not contained.
        /// </summary>
        /// <param name="item">Element to remove.</param>
        bool Remove(JoobObject item);

        /// <summary>
        /// Try to remove an element. Do not raise exception if the remove fails
        /// </summary>
        /// <param name="item">Element to remove</param>
        bool TryRemove(JoobObject item);

        /// <summary>
        /// Try to remove an element deferring integrity checks to commit time.
        /// </summary>
        /// <param name="item">Eelement to remove</param>
        /// <returns>True if the element was removed</returns>
        bool TryRemoveDeferred(JoobObject item);

        /// <summary>
        /// Get the number of elements in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Get the number of elements in the collection.
        /// </summary>
        long LongCount { get; }

        /// <summary>
        /// Start enumerating at a specific object (in iterator order). Note that this is inclusive of the starting point.
        /// </summary>
        /// <param name="startingAt">Item previous to the start of the enumeration to start at.</param>
        /// <returns>IJoobEnumerable that will start at the specified item.</returns>
        IJoobEnumerable StartingAtObject(ObjectId startingAt);

        /// <summary>
        /// Start enumerating at a specific index (in iterator order). Note that this is inclusive of the starting point.
        /// </summary>
        /// <param name="index">Index where the enumerator will start. 0 means the first element in the iterator order of the collection.</param>
        /// <returns>IJoobEnumerable that will start at the specified index.</returns>
        IJoobEnumerable StartingAtIndex(long index);
    }

    /// <summary>
    /// Typed counterpart, built on ICollection&lt;T&gt; rather than on IJoobCollection. A type that
    /// implements only this interface is therefore not an IJoobCollection. Add, Remove, Contains,
    /// Clear, the int Count and CopyTo into an array all come from ICollection&lt;T&gt;; only
    /// LongCount is declared here. Element parameters are T, so passing an object of another type
    /// fails at compile time rather than at the store. TryCopy returns a concrete
    /// JoobCollection&lt;T&gt;, not the interface. The enumerables returned by StartingAtObject and
    /// StartingAtIndex include the starting element, as in the untyped interface.
    /// </summary>
    public interface IJoobCollection<T> : ICollection<T> where T : JoobObject
    {
        /// <summary>
        /// Get the typed iterator for this collection
        /// </summary>
        /// <returns>Typed enumerator</returns>
        new IJoobEnumerator<T> GetJoobEnumerator();

        /// <summary>
        /// Copy the entire contents of this collection into target.
        /// </summary>
        /// <param name="target">Collection to copy into</param>
        void CopyTo(IJoobCollection<T> target);

        /// <summary>
        /// Copy the entire contents of this collection into target. Silent nop if target is null.
        /// </summary>
        /// <param name="target">Collection to copy into.</param>
        /// <returns>False if collection is null. Otherwise target.</returns>
        JoobCollection<T> TryCopy(IJoobCollection<T> target);

        /// <summary>
        /// Copy the entire contents of source into this collection. Silent nop if source is null.
        /// </summary>
        /// <param name="source">Collection to copy from.</param>
        void TryCopyFrom(IJoobCollection<T> source);

        /// <summary>
        /// Count the number of times the object occurs in the collection.
        /// </summary>
        /// <param name="item">Object to count.</param>
        /// <returns>Number of times object occurs</returns>
        int CountOf(T item);

        /// <summary>
        /// Count the number of times the object occurs in the collection.
        /// </summary>
        /// <param name="item">Object to count.</param>
        /// <returns>Number of times object occurs</returns>
        long LongCountOf(T item);

        /// <summary>
        /// Caller must ensure the collection is empty. If not empty, silently does nothing.
        /// </summary>
        void DeleteIfEmpty();

        /// <summary>
        /// Get the first element in the collection.
        /// </summary>
        /// <returns>The first element or null if no first element.</returns>
        T First();

        /// <summary>
        /// Gets the parent of the collection. For classes which support multiple inheritance, this function effectively upcasts to the superclass.
        /// </summary>
        /// <returns>The parent object of the collection</returns>
        JoobObject GetOwner();

        /// <summary>
        /// Collect statistics for the collection such as count and maximum size. Implementation dependent.
        /// </summary>
        /// <param name="statsObject">Object to hold results in.</param>
        void GetStatistics(JoobObject statsObject);

        /// <summary>
        /// Get index of an element in the collection. Index values are from 0.
        /// </summary>
        /// <param name="item">Element to find index of.</param>
        /// <returns>The index of the element, or -1 if not contained.</returns>
        int IndexOf(T item);

        /// <summary>
        /// Get index of an element in the collection. Index values are from 0.
        /// </summary>
        /// <param name="item">Element to find index of.</param>
        /// <returns>The index of the element, or -1 if not contained.</returns>
        long LongIndexOf(T item);

        /// <summary>
        /// Cause full instantiation of the collection.
        /// </summary>
        void Instantiate();

        /// <summary>
        /// Test to see if the collection has any elements.
        /// </summary>
        /// <returns>True if the number of elements is 0</returns>
        bool IsEmpty();

        /// <summary>
        /// Get the last element in the collection.
        /// </summary>
        /// <returns>Element in the collection.</returns>
        T Last();

        /// <summary>
        /// Modifying an ordered collection (add/remove) may violate the maximum size. An exception is raised if maximumSize is exceeded.
        /// </summary>
        /// <returns>The maximum size of a collection for an ordered collection</returns>
        int MaxSize();

        /// <summary>
        /// Modifying an ordered collection (add/remove) may violate the maximum size. An exception is raised if maximumSize is exceeded.
        /// </summary>
        /// <returns>The maximum size of a collection for an ordered collection</returns>
        long LongMaxSize();

        /// <summary>
        /// Empty the collection. Must not occur on an InverseReference or NewLiteIterator.
        /// </summary>
        void Purge();

        /// <summary>
        /// Get the number of elements in the collection.
        /// </summary>
        long LongCount { get; }

        /// <summary>
        /// Start enumerating at a specific object (in iterator order). Note that this is inclusive of the starting point.
        /// </summary>
        /// <param name="startingAt">Item previous to the start of the enumeration to start at.</param>
        /// <returns>IJoobEnumerable that will start at the specified item.</returns>
        IJoobEnumerable<T> StartingAtObject(ObjectId startingAt);

        /// <summary>
        /// Start enumerating at a specific index (in iterator order). Note that this is inclusive of the starting point.
        /// </summary>
        /// <param name="index">Index where the enumerator will start. 0 means the first element in the iterator order of the collection.</param>
        /// <returns>IJoobEnumerable that will start at the specified index.</returns>
        IJoobEnumerable<T> StartingAtIndex(long index);
    }
}
