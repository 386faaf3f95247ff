/*
 * Declares a family of serializable exception types that all descend from JoobJomException, either
 * directly or through one intermediate Joob exception, so callers can catch a whole group of
 * failures with one handler or single out one type. None adds fields, properties or behaviour, and
 * each exposes the same five constructors, forwarding every argument unchanged to its base. Four
 * types sit one level deeper: encryption under security, patch-set under schema-load, partition
 * under database-engine, and argument-null under argument, so a catch for the parent also receives
 * the child. Exception implements ISerializable, so deserialization looks for the protected
 * constructor taking SerializationInfo and StreamingContext; each type supplies one that passes
 * both straight to its base.
 */
using System;
using System.Runtime.Serialization;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Derives straight from JoobJomException, and no type in this group derives from it, so a
    /// handler for this type sees exactly this type.
    /// </summary>
    [Serializable]
    public class JoobCollectionException : JoobJomException
    {
        /// <summary>
        /// Called by the serialization runtime when an instance is rebuilt from a stream; the class
        /// declares no fields, so nothing beyond what the base reads needs restoring. Keeping it
        /// protected stops ordinary code from calling it, while a derived type could still chain to
        /// it.
        /// </summary>
        protected JoobCollectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Leaves the message to whatever JoobJomException's parameterless constructor sets; this
        /// class supplies no default text of its own.
        /// </summary>
        public JoobCollectionException()
        {
        }

        public JoobCollectionException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Use when rethrowing another failure as this type; the original exception is handed to
        /// the base constructor together with the message.
        /// </summary>
        public JoobCollectionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The JomExceptionInfo overload passes its info object to the base unchanged; this class
        /// neither reads nor checks it.
        /// </summary>
        public JoobCollectionException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Direct child of JoobJomException and a sibling of JoobNetworkException and
    /// JoobNetworkProxyException; none of the three derives from another, so a handler for one does
    /// not catch the others.
    /// </summary>
    [Serializable]
    public class JoobConnectionException : JoobJomException
    {
        protected JoobConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobConnectionException()
        {
        }

        public JoobConnectionException(String message)
            : base(message)
        {
        }

        public JoobConnectionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobConnectionException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has a subclass, JoobDatabasePartitionException, so catching this type also catches partition
    /// failures; catch the subclass first if they need separate handling, or the compiler rejects
    /// the later clause.
    /// </summary>
    [Serializable]
    public class JoobDatabaseEngineException : JoobJomException
    {
        /// <summary>
        /// Must stay protected rather than private, because JoobDatabasePartitionException chains
        /// its own deserialization constructor to this one.
        /// </summary>
        protected JoobDatabaseEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseEngineException()
        {
        }

        public JoobDatabaseEngineException(String message)
            : base(message)
        {
        }

        public JoobDatabaseEngineException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobDatabaseEngineException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Direct child of JoobJomException with no subclasses in this group; its constructors only
    /// pass their arguments upward.
    /// </summary>
    [Serializable]
    public class JoobDataInterchangeException : JoobJomException
    {
        protected JoobDataInterchangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDataInterchangeException()
        {
        }

        public JoobDataInterchangeException(String message)
            : base(message)
        {
        }

        public JoobDataInterchangeException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobDataInterchangeException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Any detail a handler needs has to travel in the message, the inner exception or the
    /// JomExceptionInfo argument, since the class adds no properties of its own.
    /// </summary>
    [Serializable]
    public class JoobDynamicDictionaryIncompleteException : JoobJomException
    {
        protected JoobDynamicDictionaryIncompleteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDynamicDictionaryIncompleteException()
        {
        }

        public JoobDynamicDictionaryIncompleteException(String message)
            : base(message)
        {
        }

        public JoobDynamicDictionaryIncompleteException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobDynamicDictionaryIncompleteException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Not related to JoobNetworkException by inheritance; both descend separately from
    /// JoobJomException, so a catch clause for either will not cover the other.
    /// </summary>
    [Serializable]
    public class JoobInterNodeCommunicationException : JoobJomException
    {
        protected JoobInterNodeCommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInterNodeCommunicationException()
        {
        }

        public JoobInterNodeCommunicationException(String message)
            : base(message)
        {
        }

        public JoobInterNodeCommunicationException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobInterNodeCommunicationException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// SerializableAttribute is not inherited, so each derived exception needs its own mark for
    /// binary serialization to accept it; removing it here breaks serialization of this type only.
    /// </summary>
    [Serializable]
    public class JoobManagementException : JoobJomException
    {
        protected JoobManagementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobManagementException()
        {
        }

        public JoobManagementException(String message)
            : base(message)
        {
        }

        public JoobManagementException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobManagementException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Direct child of JoobJomException; the five constructors mirror the base overloads one to
    /// one.
    /// </summary>
    [Serializable]
    public class JoobKernelException : JoobJomException
    {
        protected JoobKernelException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobKernelException()
        {
        }

        public JoobKernelException(String message)
            : base(message)
        {
        }

        public JoobKernelException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobKernelException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Nothing in this group derives from it, so a handler for this type sees exactly this type.
    /// </summary>
    [Serializable]
    public class JoobLicenseException : JoobJomException
    {
        protected JoobLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobLicenseException()
        {
        }

        public JoobLicenseException(String message)
            : base(message)
        {
        }

        public JoobLicenseException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobLicenseException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has no inheritance link to JoobNetworkException; handlers must list both types to cover
    /// both.
    /// </summary>
    [Serializable]
    public class JoobMultiWorkerTcpException : JoobJomException
    {
        protected JoobMultiWorkerTcpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobMultiWorkerTcpException()
        {
        }

        public JoobMultiWorkerTcpException(String message)
            : base(message)
        {
        }

        public JoobMultiWorkerTcpException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobMultiWorkerTcpException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Not a base for JoobNetworkProxyException: the proxy type derives from JoobJomException
    /// directly, so catching this type misses proxy failures.
    /// </summary>
    [Serializable]
    public class JoobNetworkException : JoobJomException
    {
        protected JoobNetworkException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNetworkException()
        {
        }

        public JoobNetworkException(String message)
            : base(message)
        {
        }

        public JoobNetworkException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobNetworkException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Sits directly under JoobJomException; catching it does not catch JoobNetworkException, and
    /// the reverse holds too.
    /// </summary>
    [Serializable]
    public class JoobNetworkProxyException : JoobJomException
    {
        protected JoobNetworkProxyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNetworkProxyException()
        {
        }

        public JoobNetworkProxyException(String message)
            : base(message)
        {
        }

        public JoobNetworkProxyException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobNetworkProxyException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Base of JoobPatchSetException, so a handler for this type also receives patch-set failures.
    /// </summary>
    [Serializable]
    public class JoobSchemaLoadException : JoobJomException
    {
        /// <summary>
        /// Left protected so JoobPatchSetException can chain its own deserialization constructor to
        /// it.
        /// </summary>
        protected JoobSchemaLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobSchemaLoadException()
        {
        }

        public JoobSchemaLoadException(String message)
            : base(message)
        {
        }

        public JoobSchemaLoadException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobSchemaLoadException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Base of JoobSecurityEncryptionException, so handlers for this type also get encryption
    /// failures; JoobAuditAccessException and JoobX509CertificateException are not under it and
    /// need their own catch.
    /// </summary>
    [Serializable]
    public class JoobSecurityException : JoobJomException
    {
        protected JoobSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobSecurityException()
        {
        }

        public JoobSecurityException(String message)
            : base(message)
        {
        }

        public JoobSecurityException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobSecurityException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Direct child of JoobJomException with no subclasses in this group.
    /// </summary>
    [Serializable]
    public class JoobServerRemoteInterfaceException : JoobJomException
    {
        protected JoobServerRemoteInterfaceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobServerRemoteInterfaceException()
        {
        }

        public JoobServerRemoteInterfaceException(String message)
            : base(message)
        {
        }

        public JoobServerRemoteInterfaceException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobServerRemoteInterfaceException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Only the constructor arguments shape an instance; the class has no state of its own to set
    /// or read.
    /// </summary>
    [Serializable]
    public class JoobSharedMemoryException : JoobJomException
    {
        protected JoobSharedMemoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobSharedMemoryException()
        {
        }

        public JoobSharedMemoryException(String message)
            : base(message)
        {
        }

        public JoobSharedMemoryException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobSharedMemoryException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Not derived from JoobDatabaseEngineException, so a handler for the engine type will not
    /// receive this one.
    /// </summary>
    [Serializable]
    public class JoobSynchronizedDatabaseServiceException : JoobJomException
    {
        protected JoobSynchronizedDatabaseServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobSynchronizedDatabaseServiceException()
        {
        }

        public JoobSynchronizedDatabaseServiceException(String message)
            : base(message)
        {
        }

        public JoobSynchronizedDatabaseServiceException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobSynchronizedDatabaseServiceException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Unrelated by inheritance to JoobSchemaLoadException and JoobPatchSetException; it sits
    /// directly under JoobJomException.
    /// </summary>
    [Serializable]
    public class JoobUpgradeException : JoobJomException
    {
        protected JoobUpgradeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUpgradeException()
        {
        }

        public JoobUpgradeException(String message)
            : base(message)
        {
        }

        public JoobUpgradeException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobUpgradeException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Sits directly under JoobJomException rather than under JoobSecurityException, so a security
    /// handler does not catch it.
    /// </summary>
    [Serializable]
    public class JoobX509CertificateException : JoobJomException
    {
        protected JoobX509CertificateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobX509CertificateException()
        {
        }

        public JoobX509CertificateException(String message)
            : base(message)
        {
        }

        public JoobX509CertificateException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobX509CertificateException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }


    /// <summary>
    /// Not derived from JoobArgumentException, so catching argument errors leaves this type
    /// uncaught.
    /// </summary>
    [Serializable]
    public class JoobLengthExceededException : JoobJomException
    {
        protected JoobLengthExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobLengthExceededException()
        {
        }

        public JoobLengthExceededException(String message)
            : base(message)
        {
        }

        public JoobLengthExceededException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobLengthExceededException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Direct child of JoobJomException, outside the JoobSecurityException branch.
    /// </summary>
    [Serializable]
    public class JoobAuditAccessException : JoobJomException
    {
        protected JoobAuditAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobAuditAccessException()
        {
        }

        public JoobAuditAccessException(String message)
            : base(message)
        {
        }

        public JoobAuditAccessException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobAuditAccessException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Derives from JoobSecurityException, two levels below JoobJomException; each constructor
    /// reaches the top only through the security type's matching constructor.
    /// </summary>
    [Serializable]
    public class JoobSecurityEncryptionException : JoobSecurityException
    {
        protected JoobSecurityEncryptionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobSecurityEncryptionException()
        {
        }

        public JoobSecurityEncryptionException(String message)
            : base(message)
        {
        }

        public JoobSecurityEncryptionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobSecurityEncryptionException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Derives from JoobSchemaLoadException, so handlers for schema-load failures receive it as
    /// well; code that must tell them apart has to catch this type first.
    /// </summary>
    [Serializable]
    public class JoobPatchSetException : JoobSchemaLoadException
    {
        protected JoobPatchSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobPatchSetException()
        {
        }

        public JoobPatchSetException(String message)
            : base(message)
        {
        }

        public JoobPatchSetException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobPatchSetException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Direct child of JoobJomException with no subclasses; each constructor forwards its arguments
    /// unchanged.
    /// </summary>
    [Serializable]
    public class JoobInvalidTransientReferenceException : JoobJomException
    {
        protected JoobInvalidTransientReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInvalidTransientReferenceException()
        {
        }

        public JoobInvalidTransientReferenceException(String message)
            : base(message)
        {
        }

        public JoobInvalidTransientReferenceException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobInvalidTransientReferenceException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Derives from JoobDatabaseEngineException, so it is reachable through three catch types:
    /// itself, the engine type and JoobJomException.
    /// </summary>
    [Serializable]
    public class JoobDatabasePartitionException : JoobDatabaseEngineException
    {
        protected JoobDatabasePartitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabasePartitionException()
        {
        }

        public JoobDatabasePartitionException(String message)
            : base(message)
        {
        }

        public JoobDatabasePartitionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobDatabasePartitionException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Base of JoobArgumentNullException, so catching this type covers both.
    /// </summary>
    [Serializable]
    public class JoobArgumentException : JoobJomException
    {
        protected JoobArgumentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobArgumentException()
        {
        }

        public JoobArgumentException(String message)
            : base(message)
        {
        }

        public JoobArgumentException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobArgumentException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Unlike the system ArgumentNullException, none of these constructors takes a parameter name;
    /// the single string is the message passed up the chain.
    /// </summary>
    [Serializable]
    public class JoobArgumentNullException : JoobArgumentException
    {
        protected JoobArgumentNullException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobArgumentNullException()
        {
        }

        public JoobArgumentNullException(String message)
            : base(message)
        {
        }

        public JoobArgumentNullException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Passes its info object up through JoobArgumentException to JoobJomException.
        /// </summary>
        public JoobArgumentNullException(String message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }
}
