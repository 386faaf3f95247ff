using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security;

using SelroVel.Joob.Interop;

namespace SelroVel.Joob
{
    /// <summary>
    /// Abstract base class for 1-dimensional array classes of primitive data types.
    /// See derived classes for complete list.
    /// </summary>
    /// <remarks>
    /// The underlying class in JADE is Array, a primitive collection class.
    /// This generic Joob class provides the default metadata implementation for its primitive subclasses, to which the metadata
    /// class instances must cast.
    /// </remarks>
    [DataContract(IsReference=true)]
    [System.ComponentModel.DataAnnotations.MetadataType(typeof(PrimitiveArrayMetadata))]
    public abstract class PrimitiveArray<T> : JoobObject, IEnumerable<T>, IPrimitiveArray
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        protected PrimitiveArray()
        {
        }

        /// <summary>
        /// Constructor with type and metadata parameters
        /// </summary>
        /// <param name="lifetime">Lifetime of this instance</param>
        /// <param name="type">This std C# type</param>
        /// <param name="metaClass">Metadata about this class</param>
        protected PrimitiveArray(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : base(lifetime, type, metaClass)
        {
        }

        #endregion

        #region Public/Protected methods

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Each enumeration creates a new iterator object in the database, which Dispose
            // deletes again.
            return new PrimitiveArrayIterator<T>(this);
        }

        #region IEnumerable implementation

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// The JADE method metadata for this object's "at" method
        /// </summary>
        /// <remarks>
        /// This method allows provides virtual access to fixed arrays
        /// </remarks>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected MethodMetadata AtMetadata
        {
            [DebuggerStepThrough]
            get { return _metaModel.at; }
        }

        #endregion

        #endregion

        #region Data members/miscellaneous

        static readonly PrimitiveArrayMetadata _metaModel;

        static PrimitiveArray()
        {
            // The metadata is looked up once per closed generic type and then shared by all
            // instances of that type.
            _metaModel = MetadataCache<PrimitiveArrayMetadata>.GetData(null);
        }

        /// <summary>
        /// Creates the JADE parameter for a value. Must be implemented in the derived class.
        /// </summary>
        /// <param name="value">The value to wrap</param>
        /// <returns>The parameter holding the value</returns>
        [SecuritySafeCritical]
        internal abstract JadeParam GetParam(T value);

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <returns>
        /// The element at the specified index.
        /// </returns>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public T this[long index]
        {
            get { return this.GetValue(index); }
            set { this.SetValue(index, value); }
        }

        /// <summary>
        /// Adds an item to the <see cref="PrimitiveArray{T}"/>. This method calls the JADE method add()
        /// </summary>
        /// <param name="value">The object to add.</param>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="PrimitiveArray{T}"/> is read-only.</exception>
        [SecuritySafeCritical]
        public void Add(T value)
        {
            using (JadeParam jp = GetParam(value))
            {
                SendMsg(_metaModel.add, null, jp);
            }
        }

        /// <summary>
        /// Copies the elements of the <see cref="PrimitiveArray{T}"/> to another <see cref="PrimitiveArray{T}"/>, using JADE's copy()
        /// </summary>
        /// <param name="target">The target array to copy elements into. The array must be empty.</param>
        /// <exception cref="T:System.ArgumentException">The target is not empty.</exception>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="PrimitiveArray{T}"/> is read-only.</exception>
        public void CopyTo(PrimitiveArray<T> target)
        {
            // Only the target's object id is sent, so JADE's copy carries out the copy entirely
            // inside the database.
            SendMsgLong(_metaModel.copy, target.DiskObjectId);
        }

        void IPrimitiveArray.CopyTo(IPrimitiveArray target)
        {
            // The target must be a JoobObject or the cast throws InvalidCastException.
            SendMsgLong(_metaModel.copy, ((JoobObject)target).DiskObjectId);
        }

        /// <summary>
        /// Gets the element at the specified index. Must be implemented in the derived class.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public abstract T GetValue(long index);

        /// <summary>
        /// Sets the element at the specified index. Must be implemented in the derived class.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public abstract void SetValue(long index, T value);

        /// <summary>
        /// Sets the element at the specified index, using the method returned by JadeParams.GetParam
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        [SecuritySafeCritical]
        internal void SetValueAtIndexRefactorOut(long index, T value)
        {
            using (JadeParam jp = GetParam(value))
            using (JadeParamInteger64 indexParam = new JadeParamInteger64(index + 1))
            {
                // The index parameter must come before the value parameter, matching the argument
                // order of JADE's atPut.
                SendMsg(_metaModel.atPut, null, indexParam, jp);
            }
        }

        /// <summary>
        /// Returns the number of elements in the <see cref="PrimitiveArray{T}"/> that are equal to a specified value.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <returns>The number of items found.</returns>
        public long CountOf(T value)
        {
            using (JadeParam jp = GetParam(value))
            using (JadeParamInteger64 retVal = new JadeParamInteger64(0, SelroVel.Joob.Interop.Usage.Out))
            {
                SendMsg(_metaModel.countOf, retVal, jp);

                return retVal.Value;
            }
        }

        /// <summary>
        /// Returns the zero-based index of the first occurrence of a specified value in the <see cref="PrimitiveArray{T}"/>.
        /// </summary>
        /// <param name="value">The value to locate.</param>
        /// <returns>The zero-based index of the first occurrence of value, if found; otherwise, -1.</returns>
        [SecuritySafeCritical]
        public long IndexOf(T value)
        {
            using (JadeParam jp = GetParam(value))
            using (JadeParamInteger64 retVal = new JadeParamInteger64(0, SelroVel.Joob.Interop.Usage.Out))
            {
                SendMsg(_metaModel.indexOf, retVal, jp);

                // JADE indexes are one-based and a JADE lookup that finds nothing returns 0, so
                // subtracting 1 gives zero-based positions and yields -1 when the value is absent;
                // for example, a JADE result of 3 becomes index 2.
                return retVal.Value - 1;
            }
        }

        /// <summary>
        /// Inserts an element into the <see cref="PrimitiveArray{T}"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="value">The object to insert.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in the <see cref="PrimitiveArray{T}"/>.</exception>
        [SecuritySafeCritical]
        public void Insert(long index, T value)
        {
            using (JadeParam jp = GetParam(value))
            using (JadeParamInteger64 indexParam = new JadeParamInteger64(index + 1))
            {
                SendMsg(_metaModel.insert, null, indexParam, jp);
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="PrimitiveArray{T}"/>.
        /// </summary>
        /// <param name="value">The object to remove from the <see cref="PrimitiveArray{T}"/>.</param>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="PrimitiveArray{T}"/> is read-only.</exception>
        [SecuritySafeCritical]
        public void Remove(T value)
        {
            using (JadeParam jp = GetParam(value))
            {
                SendMsg(_metaModel.remove, null, jp);
            }
        }

        /// <summary>
        /// Replaces the element at a specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="value">The new value for the element at the specified index.</param>
        /// <exception cref="T:System.IndexOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="PrimitiveArray{T}"/> is read-only.</exception>
        [SecuritySafeCritical]
        public void Replace(long index, T value)
        {
            using (JadeParam jp = GetParam(value))
            using (JadeParamInteger64 indexParam = new JadeParamInteger64(index + 1))
            {
                SendMsg(_metaModel.replace, null, indexParam, jp);
            }
        }

        /// <summary>
        /// Provides read-write access for the serialization helper, and not meant to be called directly
        /// </summary>
        [DataMember]
        private T[] Values
        {
            // Serialization goes through GetValues and SetValues, so it makes one database call
            // per element.
            get { return this.GetValues(); }
            set { this.SetValues(value); }
        }

        /// <summary>
        /// Gets an array with the current elements of the Jade PrimitiveArray. Values are copied by value; modification to
        /// the contents of the returned array have no side-effect on the underlying Jade array.
        /// </summary>
        /// <returns>
        /// A list of immutable objects with the attributes of the array.
        /// </returns>
        [SecuritySafeCritical]
        public virtual T[] GetValues()
        {
            // An array with no database object behind it serializes as null rather than as an
            // empty array.
            if (this.DiskObjectId.IsNullObjectId())
            {
                return null;
            }

            // Count is read once before the loop, so each element is fetched with its own message
            // call and any change made during the loop is not reflected.
            int numElements = this.Count;
            T[] retVal = new T[numElements];

            for (int i = 0; i < numElements; i++)
            {
                retVal[i] = this.GetValue(i);
            }

            return retVal;
        }

        /// <summary>
        /// Sets the current elements of the Jade portion of the current instance with the values given in the parameter.
        /// This Joob element must be set.
        /// </summary>
        /// <param name="value">A list of immutable objects with the attributes of the array</param>
        public virtual void SetValues(T[] value)
        {
            // SetValues writes through SetValue, which replaces existing slots only. The target
            // object must already exist and hold at least value.Length elements; it is never grown
            // or truncated.
            if (this.DiskObjectId.IsNullObjectId())
            {
                throw new ArgumentException(Exceptions.Resources.Joob_GeneralObjectIdNull);
            }

            // A null array passed in fails here with a NullReferenceException.
            for (int i = 0; i < value.Length; i++)
            {
                this.SetValue(i, value[i]);
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="PrimitiveArray{T}"/> cast to an int.
        /// </summary>
        /// <returns>
        /// The number of elements contained in the <see cref="PrimitiveArray{T}"/>.
        /// </returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Count
        {
            // Counts above int.MaxValue wrap around when cast; use LongCount for large arrays.
            get { return (int)this.LongCount; }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="PrimitiveArray{T}"/> as an long
        /// </summary>
        /// <returns>
        /// The number of elements contained in the <see cref="PrimitiveArray{T}"/>.
        /// </returns>
        public long LongCount
        {
            // Every read sends a size message to the database; nothing is cached.
            get { return SendMsgLong(_metaModel.size); }
        }

        /// <summary>
        /// Removes all items from the <see cref="PrimitiveArray{T}"/>. This function calls the JADE function clear()
        /// </summary>
        /// <exception cref="T:System.ObjectDisposedException">The <see cref="PrimitiveArray{T}"/> is read-only.</exception>
        public void Clear()
        {
            SendMsgVoid(_metaModel.clear);
        }
        #endregion
    }

    internal class PrimitiveArrayIterator<U> : JoobObject, IEnumerator<U>
    {
        private U _current;
        private static PrimitiveArrayIteratorMetadata _metaModel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IteratorPosition _currentPosition;

        static PrimitiveArrayIterator()
        {
            _metaModel = MetadataCache<PrimitiveArrayIteratorMetadata>.GetData(null);
        }

        [SecuritySafeCritical]
        internal PrimitiveArrayIterator(JoobObject coll) : base(ClassPersistence.Disk, typeof(PrimitiveArrayIterator<U>), _metaModel.metaClass)
        {
            // We need to call create iterator on the joobObject, so must inherit things like transaction
            SetContext(coll.Context);
            // The new iterator's object id comes back as an output parameter from createIterator
            // on the collection, and that id becomes this wrapper's identity.
            using (JadeParamObjectId jp = new JadeParamObjectId(SelroVel.Joob.Interop.Usage.Out))
            {
                coll.SendMsg("createIterator", jp);

                this.DiskObjectId = jp.Value;
            }
        }

        #region IEnumerator<U> implementation

        void IDisposable.Dispose()
        {
            // Disposing deletes the JADE iterator object, so a foreach loop that ends early still
            // releases it.
            this.Delete();

            GC.SuppressFinalize(this);
        }

        [SecuritySafeCritical]
        public bool MoveNext()
        {
            // The first call to next passes the parameter as output only; later calls pass it in
            // and out so JADE receives the previous value back while it advances.
            Interop.Usage jadeUsage = (_currentPosition == IteratorPosition.NotStarted ? Interop.Usage.Out : Interop.Usage.InOut);

            using (JadeParamAny jp = new JadeParamAny(jadeUsage))
            {
                // The JADE iterator both advances and delivers the element through the parameter;
                // a false result ends enumeration and moves the state to Completed.
                if (this.SendMsgBoolean("next", jp))
                {
                    _current = (U)jp.Value;
                    _currentPosition = IteratorPosition.Active;

                    return true;
                }
                else
                {
                    // Current is cleared so a stale element cannot be read once enumeration has
                    // finished.
                    _current = default(U);
                    _currentPosition = IteratorPosition.Completed;

                    return false;
                }
            }
        }

        /// <summary>
        /// Reset only rewinds the local state; the JADE iterator created in the constructor is not
        /// recreated.
        /// </summary>
        public void Reset()
        {
            _current = default(U);
            _currentPosition = IteratorPosition.NotStarted;
        }

        public U Current
        {
            get
            {
                // Reading Current before the first MoveNext or after it has returned false throws,
                // following the IEnumerator contract.
                if (_currentPosition == IteratorPosition.Active)
                {
                    return _current;
                }
                else if (_currentPosition == IteratorPosition.NotStarted)
                {
                    throw new InvalidOperationException("Enumeration has not started.");
                }
                else if (_currentPosition == IteratorPosition.Completed)
                {
                    throw new InvalidOperationException("Enumeration already finished.");
                }
                return _current;
            }
        }
        #endregion

        #region IEnumerator implementation

        object System.Collections.IEnumerator.Current
        {
            get { return ((IEnumerator<U>)this).Current; }
        }

        #endregion
    }

    /// <summary>
    /// Container class for PrimitiveArrayIterator meta info
    /// </summary>
    public class PrimitiveArrayIteratorMetadata : IDomainMetadata
    {
        internal ClassMetadata metaClass;

        PrimitiveArrayIteratorMetadata() { }

        /// <summary>
        /// Create meta data for PrimitiveArrayIterator
        /// </summary>
        /// <param name="connection">The active Joob connection to JADE</param>
        public PrimitiveArrayIteratorMetadata(Client.IJoobConnection connection)
        {
            // The open generic type is used so that one ArrayIterator class entry covers every
            // element type.
            this.metaClass = new ClassMetadata(connection, typeof(PrimitiveArrayIterator<>), "ArrayIterator", "RootSchema");
        }
    }

    /// <summary>
    /// Container class for PrimitiveArray meta info
    /// </summary>
    internal class PrimitiveArrayMetadata : IDomainMetadata
    {
        private ClassMetadata metaClass;
        private JoobCollectionMetadata collectionMeta;

        internal MethodMetadata add;
        internal MethodMetadata countOf;
        internal MethodMetadata indexOf;
        internal MethodMetadata insert;
        internal MethodMetadata remove;
        internal MethodMetadata replace;
        internal MethodMetadata atPut;
        internal MethodMetadata at;
        internal MethodMetadata size;
        internal MethodMetadata clear;
        internal MethodMetadata copy;

        PrimitiveArrayMetadata() { }

        /// <summary>
        /// Create meta data for PrimitiveArray
        /// </summary>
        /// <param name="connection">The active Joob connection to JADE</param>
        public PrimitiveArrayMetadata(Client.IJoobConnection connection)
        {
            // The open generic type maps every closed PrimitiveArray onto JADE's single Array
            // class.
            this.metaClass = new ClassMetadata(connection, typeof(PrimitiveArray<>), "Array", "RootSchema");
            this.collectionMeta = MetadataCache<JoobCollectionMetadata>.GetData(connection);

            InitializeProperties();
        }

        /// <summary>
        /// Initialize the meta properties
        /// </summary>
        /// <remarks>
        /// The meta properties for these primitive collection need to be initialized in order to generically
        /// construct instances of such collections. Thereafter, the static constructor is sufficient.
        /// </remarks>
        void InitializeProperties()
        {
            // The method names must match JADE's Array methods exactly; countOf64 and indexOf64
            // are the 64-bit variants that return long results.
            this.add = metaClass.CheckMethod(metaClass, "add");

            this.countOf = metaClass.CheckMethod(metaClass, "countOf64");
            this.indexOf = metaClass.CheckMethod(metaClass, "indexOf64");
            this.insert = metaClass.CheckMethod(metaClass, "insert");
            this.remove = metaClass.CheckMethod(metaClass, "remove");
            this.replace = metaClass.CheckMethod(metaClass, "replace");
            this.atPut = metaClass.CheckMethod(metaClass, "atPut");
            this.at = metaClass.CheckMethod(metaClass, "at");
            // Size, clear and copy come from the shared collection metadata instead of this Array
            // class.
            this.size = collectionMeta.sizeMeta;
            this.clear = collectionMeta.clearMeta;
            this.copy = collectionMeta.copyMeta;
        }
    }
}
