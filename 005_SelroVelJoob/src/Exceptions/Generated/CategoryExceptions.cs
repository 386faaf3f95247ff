/*
 * Declares one exception class per engine error, each under a category base class, so a handler
 * can catch a whole category through its base or a single error through its own class. No class
 * adds fields, properties or logic: both constructors of each class only forward their arguments
 * to the base, and any state lives there.
 */
using System;
using System.Runtime.Serialization;

namespace SelroVel.Joob.Exceptions
{
    // Errors that derive from a category exception (collection, connection, proxy, security, schema load, licence).
    // Each class has the serialization constructor and the constructors that JoobJomExceptionFactory
    // and the other callers use.

    /// <summary>Engine error 1329.</summary>
    [Serializable]
    public class JoobCollectionBlockSizeExceededException : JoobCollectionException
    {
        /// <summary>
        /// The runtime's serialization calls this when it rebuilds the exception, for example after
        /// it crosses an application domain; the base reads its state back from info.
        /// </summary>
        protected JoobCollectionBlockSizeExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards message and info unchanged; each class here requires a JomExceptionInfo, as
        /// none has a message-only constructor.
        /// </summary>
        public JoobCollectionBlockSizeExceededException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1302.</summary>
    [Serializable]
    public class JoobCollectionDescriptionInvalidException : JoobCollectionException
    {
        /// <summary>
        /// Protected, so only serialization and subclasses reach it; it hands the serialized data
        /// to the collection base.
        /// </summary>
        protected JoobCollectionDescriptionInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The message and engine details go to JoobCollectionException as given.
        /// </summary>
        public JoobCollectionDescriptionInvalidException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1301.</summary>
    [Serializable]
    public class JoobCollectionEntryNotFoundException : JoobCollectionException
    {
        protected JoobCollectionEntryNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards both arguments; a catch on JoobCollectionException also takes this error.
        /// </summary>
        public JoobCollectionEntryNotFoundException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1307.</summary>
    [Serializable]
    public class JoobCollectionInvalidSubObjectReferenceException : JoobCollectionException
    {
        protected JoobCollectionInvalidSubObjectReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Passes message and info to the collection base unchanged.
        /// </summary>
        public JoobCollectionInvalidSubObjectReferenceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1303.</summary>
    [Serializable]
    public class JoobCollectionNotAttachedException : JoobCollectionException
    {
        protected JoobCollectionNotAttachedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Nothing is checked here; a null message or info reaches the base as is.
        /// </summary>
        public JoobCollectionNotAttachedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1304.</summary>
    [Serializable]
    public class JoobCollectionStartNotSupportedException : JoobCollectionException
    {
        protected JoobCollectionStartNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards unchanged to JoobCollectionException.
        /// </summary>
        public JoobCollectionStartNotSupportedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1308.</summary>
    [Serializable]
    public class JoobCollectionUpdatedException : JoobCollectionException
    {
        protected JoobCollectionUpdatedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Passes message and info on to the collection base.
        /// </summary>
        public JoobCollectionUpdatedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 31028.</summary>
    [Serializable]
    public class JoobConnectionAuthenticationException : JoobConnectionException
    {
        /// <summary>
        /// Rebuilds the exception from serialized data through the connection base.
        /// </summary>
        protected JoobConnectionAuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards unchanged; a catch on JoobConnectionException also takes this error.
        /// </summary>
        public JoobConnectionAuthenticationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 31502.</summary>
    [Serializable]
    public class JoobNetworkProxyRequestCanceledException : JoobNetworkProxyException
    {
        protected JoobNetworkProxyRequestCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards message and info to JoobNetworkProxyException, so a catch on the proxy base
        /// takes a cancelled request too.
        /// </summary>
        public JoobNetworkProxyRequestCanceledException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1705.</summary>
    [Serializable]
    public class JoobSecurityInitializeException : JoobSecurityException
    {
        protected JoobSecurityInitializeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards unchanged to the security base.
        /// </summary>
        public JoobSecurityInitializeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1701.</summary>
    [Serializable]
    public class JoobSecurityInvalidIdException : JoobSecurityException
    {
        protected JoobSecurityInvalidIdException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Passes message and info to JoobSecurityException as given.
        /// </summary>
        public JoobSecurityInvalidIdException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1700.</summary>
    [Serializable]
    public class JoobSecurityViolationException : JoobSecurityException
    {
        protected JoobSecurityViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards unchanged; a catch on JoobSecurityException takes this and the other two
        /// security errors here.
        /// </summary>
        public JoobSecurityViolationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 8512.</summary>
    [Serializable]
    public class JoobLoadCanceledException : JoobSchemaLoadException
    {
        protected JoobLoadCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards message and info to JoobSchemaLoadException, so a catch on the schema load base
        /// also takes a cancelled load.
        /// </summary>
        public JoobLoadCanceledException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 5512.</summary>
    [Serializable]
    public class JoobRegisterGeneralException : JoobLicenseException
    {
        protected JoobRegisterGeneralException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards unchanged to the licence base, JoobLicenseException.
        /// </summary>
        public JoobRegisterGeneralException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 5517.</summary>
    [Serializable]
    public class JoobVersionInvalidException : JoobLicenseException
    {
        /// <summary>
        /// Serialization constructor; the licence base reads the stored state back.
        /// </summary>
        protected JoobVersionInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Forwards unchanged; a catch on JoobLicenseException takes this error as well as
        /// JoobRegisterGeneralException.
        /// </summary>
        public JoobVersionInvalidException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }
}
