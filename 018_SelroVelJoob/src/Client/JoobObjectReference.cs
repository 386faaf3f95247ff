using System;
    using SelroVel.Joob.Interop;
    
    namespace SelroVel.Joob.Client
    {
        /// <summary>
        /// Holds only the stored object's disk id, not the instance, so the object can be looked up
        /// again later in whichever context is passed to CreateObject.
        /// </summary>
        public class JoobObjectReference<T> where T : JoobObject, new()
        {
            // Private fields
            private DskObjectId _oid;
    
            /*
            Constructor for a JoobObjectReference instance that accepts a reference to 
            a JADE Database object
            */
            public JoobObjectReference(T referenceTo)
            {
                _oid = referenceTo.DiskObjectId;
            }
    
            /*
            Method to retrieve a JADE Database object.
    
            A context must be provided if there isn't a current context
            */
            public T CreateObject(JoobContext context)
            {
                if (context == null && JoobContext.CurrentContext == null)
                    throw new ArgumentNullException("context");
                // An explicit context takes priority over the current one.
                T result = (context ?? JoobContext.CurrentContext).FindInstance<T>(_oid);
                // The result always carries the stored id, whatever FindInstance set.
                result.DiskObjectId = _oid;
                return result;
            }
        }
    }
