using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob
{
    /// <summary>
    /// An enumerator that supports "light iteration" of objects. This class is specifically designed for the use
    /// by PLinq and not for general consumption!!!!! Do not use this class to iterate. Use the scripted iterator.
    /// </summary>
    /// <remarks>In order to boost performance, the Current property does not return an
    /// object instance. It just returns the object id produced by the next native call.</remarks>
    class DskObjectIdIterator : IEnumerator<DskObjectId>, IEnumerable<DskObjectId>
    {
        /// <summary>
        /// Zero means no native iterator is held. Dispose calls the native delete only when this is
        /// nonzero.
        /// </summary>
        [SecurityCritical]
        IntPtr _pIterator;

        /*
         * Light iteration only maintains enough environment state for the oid to be returned in each
         * next invocation
         */
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected IteratorPosition _currentPosition;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DskObjectId _current;

        protected DskHandle _procHandle;

        private readonly JomProcessAgent _processAgent;

        /// <summary>
        /// Creates an enumerator for a given collection ObjId
        /// </summary>
        /// <param name="processAgent">The process agent to perform the iteration</param>
        /// <param name="collOId">Collection ObjectId</param>
        [SecuritySafeCritical]
        internal DskObjectIdIterator(JomProcessAgent processAgent, DskObjectId collOId)
        {
            _pIterator = IntPtr.Zero;
            // A zero ClassId is rejected before any native iterator is created, so nothing needs
            // deleting on this path.
            if (collOId.ClassId == 0)
            {
                throw new JoobInvalidParameterValueException(
                    $"collOId: {collOId} is not a collection objectId");
            }

            _processAgent = processAgent;
            _procHandle = processAgent.ProcessAgentHandle;

            var beginObjId = collOId;
            // Every native call on the agent runs inside a Synchronizer scope for that agent.
            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                // On success, the native call writes the iterator handle into _pIterator. Any
                // nonzero result goes to CheckJomResult.
                int jomResult =
                    NativeMethods.joobLightIteratorCreate(ref _procHandle, ref beginObjId, out _pIterator);
                ExceptionHelper.CheckJomResult(jomResult, _processAgent);
            }
        }

        [SecuritySafeCritical]
        void IDisposable.Dispose()
        {
            if (_pIterator != IntPtr.Zero)
            {
                // The handle is read fresh from the agent here, not taken from _procHandle.
                var procHandle = _processAgent.ProcessAgentHandle;
                using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
                {
                    int jomResult = NativeMethods.joobLightIteratorDelete(ref procHandle, _pIterator);
                    ExceptionHelper.CheckJomResult(jomResult, _processAgent);
                }
            }
            // Cleared so a second Dispose does not delete the native iterator again.
            _pIterator = IntPtr.Zero;
        }

        #region IEnumerator<DskObjectId> Members

        /// <summary>
        /// The enumerable and the enumerator are the same object. It can be walked only once,
        /// because Reset throws.
        /// </summary>
        IEnumerator<DskObjectId> IEnumerable<DskObjectId>.GetEnumerator()
        {
            return this;
        }

        #endregion

        #region IEnumerator Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }

        DskObjectId IEnumerator<DskObjectId>.Current
        {
            get { return (DskObjectId)Current; }
        }

        /// <summary>
        /// Sets or gets current element in collection.
        /// </summary>
        /// <remarks>
        /// This property returns the object id of the current element
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// If enumeration has not started by calling <i>MoveNext</i>.
        /// </exception>
        public Object Current
        {
            get
            {
                // Current is valid only after a MoveNext that returned true. Before the first
                // move, and after the end, it throws.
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

        [SecurityCritical]
        bool MoveCurrent()
        {
            var oid = new DskObjectId();

            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult;

                jomResult = NativeMethods.joobLightIteratorNext(
                                ref _procHandle,
                                _pIterator,
                                out oid);

                // Any nonzero result marks the iterator Completed and sets the current id to (0,
                // 0). Result 4 is the normal end and returns false. Other codes go to
                // CheckJomResult.
                if (jomResult != 0) // Not successful
                {
                    _currentPosition = IteratorPosition.Completed;
                    _current = new DskObjectId(0, 0);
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
            _current = oid;
            return true;
        }

        [SecuritySafeCritical]
        public bool MoveNext()
        {
            return MoveCurrent();
        }

        public void Reset()
        {
            // Reset is not supported. Create a new iterator to enumerate again.
            throw new NotSupportedException("Reset is not supported. ");
        }

        #endregion
    }
}
