using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security;

namespace SelroVel.Joob.Client
{

    /// <summary>
    /// Walks a stored collection by pulling object ids from the native engine in batches.
    /// GetEnumerator returns this instance, so each iterator can be walked only once, and Reset
    /// throws.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.DataAnnotations.MetadataType(typeof(NewLiteIteratorMetadata))]
    // This  must be default visibility
    internal class NewLiteIterator<T> : JoobObject, IEnumerator<T>, IEnumerable<T>, IPLinqEnumerator where T : JoobObject
    {

        private static NewLiteIteratorMetadata _metaModel = MetadataCache<NewLiteIteratorMetadata>.GetData();

        private JomProcessAgent _processAgent;
        private DskHandle _procHandle;
        internal DskObjectId CollOid { [SecuritySafeCritical] get; [SecuritySafeCritical] private set; }
        private bool _locked;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IteratorPosition _currentPosition;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private T _current;
        /// <summary>
        /// Index of the next unread id in the native buffer. When it reaches _currentEntries,
        /// MoveNext fetches another batch.
        /// </summary>
        private int _currentnx;
        /// <summary>
        /// Number of ids the last native fetch wrote into the buffer. Zero means the walk is over.
        /// </summary>
        private int _currentEntries;

        [SecurityCritical]
        private IntPtr _pIterator = IntPtr.Zero;

        /// <summary>
        /// Unmanaged batch buffer owned by this iterator. DeleteIterator frees it.
        /// </summary>
        private IntPtr _nativePointer = IntPtr.Zero;

        /// <summary>
        /// Initializes a new instance of the NewLiteIterator class. Typically not called by the user, but by calling GetJoobEnumerator on a JoobCollection
        /// </summary>
        /// <param name="coll">The collection to iterate</param>
        /// <param name="shareLockColl">Whether to lock the collection while iterating</param>    
        [SecuritySafeCritical]
        public NewLiteIterator(JoobObject coll, bool shareLockColl = false)
            : base(ClassPersistence.Transient, typeof(NewLiteIterator<T>), _metaModel.metaClass)
        {
            SetContext(coll.Context);
            _processAgent = Context.ProcessAgent;
            _procHandle = _processAgent.ProcessAgentHandle;

            var collOid = coll.DiskObjectId;

            using (new JomProcessAgent.Synchronizer(_processAgent))
            {
                var r = NativeMethods.joobLightIteratorCreate(ref _procHandle, ref collOid, out _pIterator);
                ExceptionHelper.CheckJomResult(r, _processAgent);
            }

            // Assigned only after the create call, because collOid is passed by ref. The lock
            // calls then use whatever value the native call left there.
            CollOid = collOid;

            // The lock is taken only when asked for, and only if the collection is currently
            // unlocked; see HandleInitLocking.
            if (shareLockColl)
            {
                HandleInitLocking();
            }

            // In case enumeration does not happen
            _currentnx = Int32.MaxValue;
            // With the index at Int32.MaxValue and the count at 0, the first MoveNext always
            // fetches a batch.
            _currentEntries = 0;

            // 528 bytes are allocated, but MoveNext only asks for as many ids as fit in 520 of
            // them.
            _nativePointer = Marshal.AllocHGlobal(528);
        }

        /// <summary>
        /// Handle locking of the iterator by sideeffecting the parent collection
        /// </summary>
        [SecuritySafeCritical]
        private void HandleInitLocking()
        {
            // If the collection already holds any lock, nothing is taken and _locked stays false.
            // Dispose then leaves that lock alone.
            LockType lt = default(LockType);
            LockDuration ld = default(LockDuration);
            DskObjectId holderOid = default(DskObjectId);
            _processAgent.GetLockStatus(CollOid, out lt, out ld, out holderOid);
            if (lt == LockType.Unlocked)
            {
                // A zero timeout is passed to the lock call.
                _processAgent.Lock(CollOid, LockType.Shared, LockDuration.Scoped, new TimeSpan(0));
                _locked = true;
            }
        }

        /// <summary>
        /// Releases all unmanaged resources tied to this object
        /// </summary>
        [SecuritySafeCritical]
        internal void DeleteIterator()
        {
            // Both pointers are zeroed after release, so a second call from Dispose or the
            // finalizer does not free them twice.
            if (_nativePointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_nativePointer);
                _nativePointer = IntPtr.Zero;
            }
            if (_pIterator != IntPtr.Zero)
            {
                using (new JomProcessAgent.Synchronizer(_processAgent))
                {
                    var r = NativeMethods.joobLightIteratorDelete(ref _procHandle, _pIterator);
                    ExceptionHelper.CheckJomResult(r, _processAgent);
                }
            }
            _pIterator = IntPtr.Zero;
        }

        // interface IPLinqEnumerator
        [SecuritySafeCritical]
        bool IPLinqEnumerator.MoveNextOid(out ObjectId oid)
        {
            // Fetches a single id straight from the native iterator, bypassing the batch buffer.
            // It leaves _current and the position untouched.
            DskObjectId poid = default(DskObjectId);
            var r = NativeMethods.lightIterator__1next(this._pIterator, out poid);
            oid = (ObjectId)poid;
            // A native result of 0 means an id was produced.
            return (r == 0);
        }

        /// <summary>
        /// Moves forward, setting the current element. Quitting before reaching the end of the enumeration
        /// will result in remaining resources not being released in a timely fashion despite any attempts to
        /// clean up resources as fully and early as possible
        /// </summary>
        /// <returns>True if the enumeration continues, otherwise false. State is Completed on False</returns>
        [SecuritySafeCritical]
        public bool MoveNext()
        {
            if (_currentnx >= _currentEntries)//we have iterated thought the entire buffer, get next set of results
            {
                // Batch size is 520 divided by the id size. If an id were 16 bytes, that is 32 ids
                // per fetch.
                var max = 520 / Marshal.SizeOf(typeof(DskObjectId));
                _currentEntries = NativeMethods.lightIterator__1next(_pIterator, _nativePointer, max);
                _currentnx = 0;
            }

            // Once a fetch returns nothing, Current throws and every later MoveNext fetches again.
            if (_currentEntries == 0)//no more results, finish
            {
                _current = default(T);
                _currentPosition = IteratorPosition.Completed;
                return false;
            }

            //move the OID from unmanaged memory to managed memory, then to local stack
            var unmanOid = new IntPtr(_nativePointer.ToInt64() + _currentnx++ * Marshal.SizeOf(typeof(DskObjectId)));
            var manOID = (DskObjectId)Marshal.PtrToStructure(unmanOid, typeof(DskObjectId));

            _current = Context.GetObject<T>(manOID);
            _currentPosition = IteratorPosition.Active;
            return true;

        }

        /// <summary>
        /// Gets the current iteration position.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// </exception>
        public T Current
        {
            get
            {
                // _currentPosition is never set before the first MoveNext, so it starts as
                // NotStarted (0) and Current throws.
                if (_currentPosition == IteratorPosition.Active)
                {
                    return this._current;
                }
                else if (_currentPosition == IteratorPosition.NotStarted)
                {
                    throw new InvalidOperationException("Enumeration has not started.");
                }
                else if (_currentPosition == IteratorPosition.Completed)
                {
                    throw new InvalidOperationException("Enumeration already finished.");
                }
                else
                {
                    return this._current;
                }
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <summary>
        /// Returns the iterator itself rather than a fresh one, so a second foreach continues from
        /// the current position.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this;
        }

        void IEnumerator.Reset()
        {
            throw new NotSupportedException("Reset is not supported for standard JOOB iteration.");
        }

        [SecuritySafeCritical]
        protected override void Dispose(bool disposing)
        {
            // Unlock failures are swallowed so that the native iterator is still deleted and base
            // disposal still runs.
            try
            {
                if (_locked)
                {
                    if (_processAgent != null)
                    {
                        _processAgent.Unlock(CollOid);
                    }
                    _locked = false;
                }
            }
            catch
            {
                // Swallow exceptions
            }
            finally
            {
                DeleteIterator();
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The finalizer also unlocks and deletes the native iterator, which happens on the
        /// finalizer thread.
        /// </summary>
        ~NewLiteIterator()
        {
            Dispose(false);
        }
    }
}
