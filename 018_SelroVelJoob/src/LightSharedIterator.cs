using System;
using System.ComponentModel.DataAnnotations;
using System.Security;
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
    [MetadataType(typeof(LightSharedIteratorMetadata))]
    class LightSharedIterator<T>: LightIterator<T> where T: JoobObject
    {
        static LightSharedIteratorMetadata _metaModel;

        static LightSharedIterator()
        {
            _metaModel = MetadataCache<LightSharedIteratorMetadata>.GetData(null);
        }

        /// <summary>
        /// One proxy per iterator, reused for every element. Only its DiskObjectId changes, so an
        /// element kept past the next move now refers to the new object.
        /// </summary>
        T _sharedProxy = JoobObjectActivator.CreateInstance(typeof(T), ClassPersistence.Transient) as T;

        /// <summary>
        /// Creates an enumerator for a given collection JoobObject
        /// </summary>
        /// <param name="coll">Collection from which to enumerate elements</param>
        /// <param name="shareLockColl">Indicates whether or not the coll should share its lock
        /// with the required environment space in the background. This should be set true if the collection needs to
        /// be updated because elements will be removed/added.</param>
        [SecuritySafeCritical]
        internal LightSharedIterator(JoobObject coll, Boolean shareLockColl = false)
            : base(coll, shareLockColl)
        {}

        [SecurityCritical]
        protected override bool MoveCurrent(bool moveBack)
        {
            var oid = new DskObjectId();
            
            using (var sync = new JomProcessAgent.Synchronizer(_processAgent))
            {
                int jomResult;

                jomResult = moveBack ? NativeMethods.joobLightIteratorBack(
                                           ref _procHandle,
                                           _pIterator,
                                           out oid) : NativeMethods.joobLightIteratorNext(
                                           ref _procHandle,
                                           _pIterator,
                                           out oid);

                if (jomResult!= 0)
                {
                    _currentPosition= IteratorPosition.Completed;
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

            _currentPosition= IteratorPosition.Active;

            // Unlike the base class, this does not look the object up in the context. Current is
            // always the same proxy instance.
            _sharedProxy.DiskObjectId = oid;
            _current = _sharedProxy;

            // Include any paths
            if (_current != null)
                _current.AddIncludeReferences(_includePaths);

            return true;
        }

        [SecuritySafeCritical]
        protected override void Dispose(Boolean disposing)
        {
            // base.Dispose repeats the unlock and the delete. _locked being false and _pIterator
            // being zero make that second pass a no-op.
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
        /// The runtime also runs the base finalizer after this one. The guarded unlock and delete
        /// make the repeat harmless.
        /// </summary>
        ~LightSharedIterator()
        {
            Dispose(false);
        }

    }
}
