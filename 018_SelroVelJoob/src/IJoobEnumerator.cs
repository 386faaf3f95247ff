using System;
using System.Collections;
using System.Collections.Generic;
using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    #region DNSchema Defined Enums
    /// <summary>
    /// DNSchema defined Parameters
    /// </summary>
    /// <exclude/>
    internal enum IteratorPosition
    {
        /// <exclude/>
        NotStarted,

        /// <exclude/>
        Active,

        /// <exclude/>
        Completed
    }
    #endregion

    /// <exclude/>
    internal interface IPLinqEnumerator
    {
        /// <exclude/>
        bool MoveNextOid(out ObjectId oid);
    }

    /// <summary>
    /// Interface for enumerator
    /// </summary>
    public interface IJoobEnumerator : IEnumerator
    {
        /// <summary>
        /// Get the current enumerated element. (untyped)
        /// </summary>
        /// <returns>Current element</returns>
        new JoobObject Current { get; }

        /// <summary>
        /// Move backwards the collection.
        /// </summary>
        /// <returns>True is sucsessful, false if no more backward moves are possible.</returns>
        bool MoveBack();

        /// <summary>
        /// Get ObjID (OID of Element)
        /// </summary>
        ObjectId ObjectId { get; }

        /// <summary>
        /// Start iterating at a certain object. (destructive to any pending access)
        /// </summary>
        /// <param name="positionAt">The object to position the elements iteration at.</param>
        void PositionAtObject(ObjectId positionAt);

        /// <summary>
        /// Start iterating at a certain index. (destructive to any pending access)
        /// </summary>
        /// <param name="index">The position in the iterator order to get the object at.</param>
        void PositionAtIndex(long index);
    }

    /// <summary>
    /// Interface for typed enumerator
    /// </summary>
    /// <typeparam name="T">Type to enumerate as</typeparam>
    public interface IJoobEnumerator<out T> : IEnumerator<T> where T : JoobObject
    {
        /// <summary>
        /// Get the current enumerated element. (typed)
        /// </summary>
        /// <returns>Current element</returns>
        new T Current { get; }

        /// <summary>
        /// Move backwards the collection.
        /// </summary>
        /// <returns>True is sucsessful, false if no more backward moves are possible.</returns>
        bool MoveBack();

        /// <summary>
        /// Get ObjID (OID of Element)
        /// </summary>
        ObjectId ObjectId { get; }

        /// <summary>
        /// Start iterating at a certain object. (destructive to any pending access)
        /// </summary>
        /// <param name="positionAt">The object to position the elements iteration at.</param>
        void PositionAtObject(ObjectId positionAt);

        /// <summary>
        /// Start iterating at a certain index. (destructive to any pending access)
        /// </summary>
        /// <param name="index">The position in the iterator order to get the object at.</param>
        void PositionAtIndex(long index);
    }
}
