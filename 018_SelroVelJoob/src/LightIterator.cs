using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Security;
using System.Threading;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob.Client
{
    /// <summary>
    /// An enumerator that supports "light iteration" of objects. This class is specifically designed for the use
    /// by PLinq and not for general consumption!!!!! Do not use this class to iterate. Use the scripted iterator.
    /// </summary>
    /// <remarks>In order to boost performance, the Current property does not actually return a connected
    /// object instance. It just returns the result of the next native call. As such, the returned object does not have any
    /// properties set. It only has the <i>DiskObjectId</i> property set.</remarks>
    [MetadataType(typeof(LightIteratorMetadata))]
    class LightIterator<T>: JoobObject, IEnumerator<T>, IEnumerable<T>, IPLinqEnumerator where T: JoobObject
    {
        /// <summary>
        /// Static per closed generic type. It is loaded once in the static constructor, because the
        /// base constructor call needs _metaModel.metaClass before any instance exists.
        /// </summary>
        static LightIteratorMetadata _metaModel;

        static LightIterator()
        {
            _metaModel = MetadataCache<LightIteratorMetadata>.GetData(null);
        }

        [SecurityCritical]
        protected IntPtr _pIterator = IntPtr.Zero;

        protected JomProcessAgent _processAgent;
        protected DskHandle _procHandle;
        /// <summary>
        /// True only when this iterator took the lock itself, so Dispose releases only a lock it
        /// acquired.
        /// </summary>
        protected bool _locked;

        /*
         * Light iteration only maintains enough environment state for the oid to be returned in each
         * next invocation
         */
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected IteratorPosition _currentPosition;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected T _current;

        /// <summary>
        /// Creates an enumerator for a given collection JoobObject
        /// </summary>
        /// <param name="coll">Collection from which to enumerate elements</param>
        /// <param name="shareLockColl">Indicates whether or not the coll should share its lock
        /// with the required environment space in the background. This should be set true if the collection needs to
        /// be updated because elements will be removed/added.</param>
        [SecuritySafeCritical]
        internal LightIterator(JoobObject coll, Boolean shareLockColl = false)
            : base(ClassPersistence.Transient, typeof(LightIterator<T>), _metaModel.metaClass)
        {
            // The context must be set first, because the process agent is read from it.
            SetContext(coll.Context);

            _processAgent = Context.ProcessAgent;
            _procHandle = _processAgent.ProcessAgentHandle;

            var collOid = coll.DiskObjectId;
            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult = NativeMethods.joobLightIteratorCreate(ref _procHandle, ref collOid, out _pIterator);
                ExceptionHelper.CheckJomResult(jomResult, _processAgent);
            }
            // CollOid is assigned after the native create and before HandleInitLocking, which
            // reads it.
            CollOid = collOid;

            if (shareLockColl)
            {
                HandleInitLocking();
            }
        }

        /// <summary>
        /// Acquires an update share lock on the collection, if there is not already a lock in the required environment space.
        /// </summary>
        [SecuritySafeCritical]
        protected void HandleInitLocking()
        {
            // Access mode
            LockType lockType = default;

            LockDuration lockDuration = default;

            // ID of the locking environment
            DskObjectId lockingEnvironmentOid = default;

            // Takes a lock only when none is held on the collection. An existing lock is left
            // alone and is not released in Dispose.
            _processAgent.GetLockStatus(CollOid, out lockType, out lockDuration, out lockingEnvironmentOid);

            if (lockType == LockType.None)
            {
                // Requests an update-share lock for the transaction's duration, with a zero wait
                // time.
                _processAgent.Lock(CollOid, LockType.UpdateShare, LockDuration.Transaction, new TimeSpan(0));
                _locked = true;
            }
        }

        internal DskObjectId CollOid { [SecuritySafeCritical] get; [SecuritySafeCritical] private set; }

        [SecuritySafeCritical]
        internal void DeleteIterator()
        {
            // Safe to call repeatedly, because _pIterator is zeroed after the native delete.
            if (_pIterator != IntPtr.Zero)
            {
                using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
                {
                    int jomResult = NativeMethods.joobLightIteratorDelete(ref _procHandle, _pIterator);
                    ExceptionHelper.CheckJomResult(jomResult, _processAgent);
                }
                _pIterator = IntPtr.Zero;
            }
        }

        #region IPLinqEnumerator Members

        [SecuritySafeCritical]
        bool IPLinqEnumerator.MoveNextOid(out ObjectId oid)
        {
            // The native call is the same one MoveNext uses, but _currentPosition and _current are
            // not touched. The normal end (4) returns false; other nonzero results throw, as in
            // MoveCurrent.
            var nativeOid = new DskObjectId();
            int jomResult = 0;
            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                jomResult = NativeMethods.joobLightIteratorNext(
                                ref _procHandle,
                                _pIterator,
                                out nativeOid);
                if (jomResult != 0 && jomResult != 4)
                    ExceptionHelper.CheckJomResult(jomResult, _processAgent);
            }
            oid = nativeOid;
            return jomResult == 0 ? true : false;
        }

        #endregion

        [SecurityCritical]
        protected virtual bool MoveCurrent(bool moveBack)
        {
            var oid = new DskObjectId();
            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult;

                // moveBack walks backwards through the native iterator, with the same end and
                // error handling as forward moves.
                jomResult = moveBack ? NativeMethods.joobLightIteratorBack(
                                           ref _procHandle,
                                           _pIterator,
                                           out oid) : NativeMethods.joobLightIteratorNext(
                                           ref _procHandle,
                                           _pIterator,
                                           out oid);

                if (jomResult != 0) // Not successful
                {
                    _currentPosition = IteratorPosition.Completed;
                    _current = null;
                    if (jomResult == 4)
                    {
                        // JomState 4 indicates end of file - completed enumeration. No false to indicate that is is all over
                        return false;
                    }
                    else
                    {
                        ExceptionHelper.CheckJomResult(jomResult, _processAgent);
                    }
                }
            }

            _currentPosition = IteratorPosition.Active;

            // GetObject may return null. Current is then null while the state is Active.
            _current = Context.GetObject<T>(oid);

            // Include any paths
            if (_current != null)
                _current.AddIncludeReferences(_includePaths);

            return true;
        }

        [SecuritySafeCritical]
        public bool MoveNext()
        {
            return MoveCurrent(false);
        }

        [SecuritySafeCritical]
        public bool MoveBack()
        {
            return MoveCurrent(true);
        }

        [SecuritySafeCritical]
        public void StartAtIndex(long index)
        {
            // Repositions the native iterator. Current throws until the next MoveNext or MoveBack.
            _currentPosition = IteratorPosition.NotStarted;
            _current = null;

            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult = NativeMethods.joobLightIteratorStartAtIndex(ref _procHandle, _pIterator, index);
                ExceptionHelper.CheckJomResult(jomResult, _processAgent);
            }
        }

        [SecuritySafeCritical]
        public void StartAtObject(ObjectId positionAt)
        {
            _currentPosition = IteratorPosition.NotStarted;
            _current = null;

            DskObjectId oid = positionAt;

            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult = NativeMethods.joobLightIteratorStartAtObject(ref _procHandle, _pIterator, ref oid);
                ExceptionHelper.CheckJomResult(jomResult, _processAgent);
            }
        }

        [SecuritySafeCritical]
        public void Reset()
        {
            // Unlike IEnumerator.Reset below, this public Reset rewinds the native iterator.
            _currentPosition = IteratorPosition.NotStarted;
            _current = null;

            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult;

                jomResult = NativeMethods.joobLightIteratorReset(
                                ref _procHandle,
                                _pIterator);
                ExceptionHelper.CheckJomResult(jomResult, _processAgent);

            }
        }

        #region IEnumerator<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this;
        }

        #endregion

        #region IEnumerator Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }

        /// <summary>
        /// Sets or gets current element in collection.
        /// </summary>
        /// <remarks>
        /// This property returns a connected JOOB instance
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// If enumeration has not started by calling <i>MoveNext</i>.
        /// </exception>
        public T Current
        {
            get
            {
                if (_currentPosition == IteratorPosition.Active)
                    return _current;
                else if (_currentPosition == IteratorPosition.NotStarted)
                    throw new InvalidOperationException("Enumeration has not started.");
                else if (_currentPosition == IteratorPosition.Completed)
                    throw new InvalidOperationException("Enumeration already finished.");
                else
                    // Shouldn't end up here
                    return this._current;
            }
        }

        Object IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// Required by Enumerator interface. Throws Exception.
        /// </summary>
        void IEnumerator.Reset()
        {
            // Only calls made through the IEnumerator interface throw here. The public Reset
            // method works.
            throw new NotSupportedException("Reset is not supported for standard JOOB iteration.");
        }

        #endregion

        #region IDisposable Members

        [SecuritySafeCritical]
        protected override void Dispose(Boolean disposing)
        {
            // Unlock failures are swallowed so that the native iterator is still deleted and base
            // disposal still runs.
            try
            {
                if (_locked)
                {
                    if (_processAgent != null) _processAgent.Unlock(CollOid);
                    _locked = false;
                }
            }
            catch
            {
                // Do nothing
            }
            finally
            {
                DeleteIterator();
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The finalizer also unlocks and deletes the native iterator, through Dispose(false).
        /// </summary>
        ~LightIterator()
        {
            Dispose(false);
        }
        #endregion
    }
}
