using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob.Client
{
    /// <summary>
    /// An enumerator that supports "lite iteration" of objects. This class is specifically designed for the use
    /// by PLinq and not for general consumption!!!!! Do not use this class to iterate. Use the scripted lightIterator.
    /// </summary>
    /// <remarks>In order to boost performance, the Current property does not actually return a connected
    /// object instance. It just returns the result of the next native call. As such, the returned object does not have any
    /// properties set. It only has the <i>DiskObjectId</i> property set.</remarks>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [MetadataType(typeof(LiteIteratorMetadata))]
    class LiteIterator<T>: JoobObject, IEnumerator<T>, IEnumerable<T>, IPLinqEnumerator where T: JoobObject
    {
        static LiteIteratorMetadata _metaModel;

        static LiteIterator()
        {
            _metaModel = MetadataCache<LiteIteratorMetadata>.GetData(null);
        }

        [SecurityCritical]
        IntPtr _pIterator = IntPtr.Zero;

        /// <summary>
        /// The index of the next id in _oidBlock. Starting at Int32.MaxValue forces the first
        /// MoveNext to fetch a block.
        /// </summary>
        int _currentnx;
        DskObjectId[] _oidBlock;

        /*
         * Lite iteration only maintains enough environment state for the oid to be returned in each
         * next invocation
         */
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IteratorPosition _currentPosition;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        T _current;

        /// <summary>
        /// Creates an enumerator for a given collection JoobObject
        /// </summary>
        /// <param name="coll">Collection from which to enumerate elements</param>
        [SecuritySafeCritical]
        public LiteIterator(JoobObject coll)
            : base(ClassPersistence.Transient, typeof(LiteIterator<T>), _metaModel.metaClass)
        {
            SetContext(coll.Context);

            var collOid = coll.DiskObjectId;
            {
                var procHandle = Context.ProcessAgentHandle;
                using (var sync = new JomProcessAgent.Synchronizer(Context.ProcessAgent))
                {
                    int jomResult = NativeMethods.joobLightIteratorCreate(ref procHandle, ref collOid, out _pIterator);
                    ExceptionHelper.CheckJomResult(jomResult, Context.ProcessAgent);
                }
            }

            _currentnx = Int32.MaxValue;
            // A placeholder of length 1. It keeps the empty-block check in MoveNext from ending
            // enumeration before the first fetch.
            _oidBlock = new DskObjectId[1];
        }

        [SecuritySafeCritical]
        internal void DeleteIterator()
        {
            if (_pIterator != IntPtr.Zero)
            {
                var procHandle = Context.ProcessAgentHandle;
                using (var sync = new JomProcessAgent.Synchronizer(Context.ProcessAgent))
                {
                    int jomResult = NativeMethods.joobLightIteratorDelete(ref procHandle, _pIterator);
                    ExceptionHelper.CheckJomResult(jomResult, Context.ProcessAgent);
                }
            }
            // Buffered ids are dropped along with the native handle.
            _oidBlock = null;
            _pIterator = IntPtr.Zero;
        }

        #region IPLinqEnumerator Members

        [SecuritySafeCritical]
        bool IPLinqEnumerator.MoveNextOid(out ObjectId oid)
        {
            var nativeOid = new DskObjectId();
            // Reads one id per call and leaves _oidBlock, _currentnx and Current untouched. Any
            // nonzero result returns false.
            int jomResult = NativeMethods.lightIterator__1next(_pIterator, out nativeOid);
            oid = nativeOid;
            return jomResult == 0 ? true : false;
        }

        #endregion

        [SecuritySafeCritical]
        public bool MoveNext()
        {
            // A fetch that returned no ids means the native iterator is exhausted. Later calls
            // return false without calling native code again.
            if (_oidBlock.Length == 0)
            {
                _current = null;
                _currentPosition = IteratorPosition.Completed;
                return false;
            }

            DskObjectId oid;
            if (_currentnx >= _oidBlock.Length)
            {
                // ReSharper disable once MustUseReturnValue
                int oidCnt = 520/Marshal.SizeOf(typeof (DskObjectId));

                IntPtr pIter, ptr;
                pIter = IntPtr.Zero;
                try
                {
                    pIter = Marshal.AllocHGlobal(528);
                    // Returns how many ids were written into the buffer. Zero means the end of the
                    // collection.
                    Int32 length = NativeMethods.lightIterator__1next(_pIterator, pIter, oidCnt);
                    _oidBlock = new DskObjectId[length];
                    ptr = pIter;
                    for (var i = 0; i < _oidBlock.Length; i++)
                    {
                        oid = (DskObjectId) Marshal.PtrToStructure(ptr, typeof(DskObjectId));
                        _oidBlock[i] = oid;
                        // Steps by the marshalled size of one id to reach the next entry in the
                        // unmanaged buffer.
                        ptr = (IntPtr)(ptr.ToInt64() + Marshal.SizeOf(typeof (DskObjectId)));
                    }
                }
                finally
                {
                    // The buffer is freed even if marshalling throws.
                    Marshal.FreeHGlobal(pIter);
                }

                if (_oidBlock.Length == 0)
                {
                    _current = null;
                    _currentPosition = IteratorPosition.Completed;
                    return false;
                }

                // A new block was fetched, so consumption restarts at its first id.
                _currentnx = 0;
            }

            oid = _oidBlock[_currentnx++];
            // Ids are turned into objects one at a time as they are consumed, not when the block
            // is fetched.
            _current = Context.GetObject<T>(oid);
            _currentPosition = IteratorPosition.Active;
            return true;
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
        #endregion

        #region IDisposable Members
        ~LiteIterator()
        {
            Dispose(false);
        }
        #endregion

        void System.Collections.IEnumerator.Reset()
        {
            throw new NotSupportedException("Reset is not supported for standard JOOB iteration.");
        }
    }
}
