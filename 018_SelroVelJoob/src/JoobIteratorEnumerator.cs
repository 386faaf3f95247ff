/*
 * Wraps a server-side iterator object as a .NET enumerator over a collection. The constructor asks
 * the collection to create the iterator and adopts that iterator's object id. MoveNext and
 * MoveBack send next or back messages and turn each returned object id into a typed object through
 * the shared context. The class tracks whether enumeration has not started, is active or has
 * completed. Reset, PositionAtObject and PositionAtIndex return it to not started, so Current
 * throws until the next successful move.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob
{
    /// <summary>
    /// Represents the iterator classes for iterating the contents of JADE Collections.
    /// </summary>
    [MetadataType(typeof(JoobIteratorMetadata))]
    internal class JoobIteratorEnumerator<T> : JoobObject, IJoobEnumerator<T>, IJoobEnumerator, IPLinqEnumerator where T : JoobObject
    {
        private static readonly JoobIteratorMetadata _metaModel;

        static JoobIteratorEnumerator()
        {
			_metaModel = MetadataCache<JoobIteratorMetadata>.GetData();
        }

        [SecuritySafeCritical]
        public JoobIteratorEnumerator(JoobObject coll)
          : base(ClassPersistence.Private, typeof(JoobIteratorEnumerator<T>), _metaModel.metaClass)
        {
            // The iterator's id comes back through the out parameter of createIterator and becomes
            // this proxy's DiskObjectId. The context is taken from the collection, so later
            // GetObject calls resolve through it. The collection's include paths are copied, so
            // each returned object receives them too.
            using (JadeParamObjectId oidParam = new JadeParamObjectId(Usage.Out))
            {
                SetContext(coll.Context);
                coll.SendMsg("createIterator", oidParam, null);
                DiskObjectId = oidParam.Value;
                _colObjectId = coll.DiskObjectId;
                this.AddIncludeReferences(coll._includePaths);
            }
        }

        #region IEnumerator Members

        public T Current
        {
            get 
            {
                if (_currentPosition == IteratorPosition.Active)
                {
                    // At the start of the iteration we get a value for _current from
                    // the first move, so return that.
                    return _current;
                }
                // Reading Current before the first successful move, or after a move that ended the
                // enumeration, throws; any other position returns the stored object.
                if (_currentPosition == IteratorPosition.NotStarted)
                {
                    throw new InvalidOperationException("Enumeration has not started.");
                }
                if (_currentPosition == IteratorPosition.Completed)
                {
                    throw new InvalidOperationException("Enumeration already finished.");
                }
                return _current;
            }
        }

        [SecurityCritical]
        public bool MoveCurrent(bool moveBack)
        {
            using (JadeParamObjectId oidParam = new JadeParamObjectId(Usage.Out))
            {
                string methodName = moveBack ? "back" : "next";
                bool more = SendMsgBoolean(methodName, oidParam);
                // A false reply and a returned id whose ClassId is 0 are both treated as the end
                // of the enumeration.
                if (!more || oidParam.Value.ClassId == 0)
                {
                    //  We don't want to reset here, incase we need to iterate backwards.
                    _current = default(T);
                    _currentPosition = IteratorPosition.Completed; 
                    return false;
                }
                _currentPosition = IteratorPosition.Active;
                // GetObject may give null; then no include paths are added, but the move still
                // counts as successful and Current returns null.
                _current = Context.GetObject<T>(oidParam.Value);
                if (_current != null)
                {
                    _current.AddIncludeReferences(_includePaths);
                }
                return true;
            }
        }

        [SecuritySafeCritical]
        public bool MoveNext()
        {
            return this.MoveCurrent(false);
        }

        /// <summary>
        /// Advances like MoveNext but hands back only the object id. It neither loads the object
        /// nor touches _current or _currentPosition, so Current keeps whatever the last MoveNext or
        /// MoveBack left.
        /// </summary>
        [SecuritySafeCritical]
        bool IPLinqEnumerator.MoveNextOid(out ObjectId dskOid)
        {
            using (JadeParamObjectId oidParam = new JadeParamObjectId(Usage.Out))
            {
                string methodName = "next";
                bool more = SendMsgBoolean(methodName, oidParam);
                if (!more || oidParam.Value.ClassId == 0)
                {
                    dskOid = default(ObjectId);
                    return false;
                }
                dskOid = (ObjectId)oidParam.Value;
                return true;
            }
        }

        [SecuritySafeCritical]
        public bool MoveBack()
        {
            return this.MoveCurrent(true);
        }

        public void Reset()
        {
            // Clears local state first, then sends reset to the server iterator; Current throws
            // until the next move.
            _currentPosition = IteratorPosition.NotStarted;
            this._current = default(T);
            SendMsgVoid("reset");
        }

        [SecuritySafeCritical]
        public void PositionAtObject(ObjectId positionAt)
        {
            _currentPosition = IteratorPosition.NotStarted;
            this._current = default(T);
            // Clears local state as Reset does, then converts the id to DskObjectId for the
            // startAtObject message.
            using (JadeParamObjectId oidParam = new JadeParamObjectId((DskObjectId)positionAt))
            {
                SendMsgVoid("startAtObject", oidParam);
            }
        }

        [SecuritySafeCritical]
        public void PositionAtIndex(long index)
        {
            _currentPosition = IteratorPosition.NotStarted;
            this._current = default(T);
            // Adds 1 to turn the caller's 0-based index into the server's 1-based one, as the
            // array GetValue methods also do; index 4 is sent as 5.
            using (JadeParamInteger64 indexParam = new JadeParamInteger64(index + 1))
            {
                SendMsgVoid("startAtIndex", indexParam);
            }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // The _disposed flag lets base.Dispose run at most once, whether it is reached from
            // IDisposable.Dispose or from the finalizer.
            if (!_disposed)
            {
                base.Dispose(disposing);
            }
            _disposed = true;
        }

        ~JoobIteratorEnumerator()
        {
            Dispose(false);
        }
	    #endregion

        #region IEnumerator Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current
        {
            get 
            {
                return Current;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        JoobObject IJoobEnumerator.Current
        {
            get { return this.Current; }
        }

        #endregion

        /// <summary>
        /// Returns the collection id captured in the constructor, for use by derived classes.
        /// </summary>
        protected DskObjectId ColObjectId
        {
            [SecuritySafeCritical]
            get { return _colObjectId; }
            [SecuritySafeCritical]
            private set { _colObjectId = value; }
        }

        /// <summary>
        /// Becomes Active on each successful MoveCurrent and Completed at the end. Reset and both
        /// Position methods set it back to NotStarted.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IteratorPosition _currentPosition = IteratorPosition.NotStarted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T _current;

        // To detect redundant calls
        private bool _disposed;

        // The collection this iterator was created on.
        private DskObjectId _colObjectId;
    }
}
