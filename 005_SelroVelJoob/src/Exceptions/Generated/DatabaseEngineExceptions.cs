/*
 * Defines one exception type per database engine error code or code family, so callers can tell
 * failures apart by type instead of by number. No type here declares a field. The public
 * constructor hands a message and a JomExceptionInfo to the base class, and the protected
 * constructor hands SerializationInfo and StreamingContext to the base class when an instance is
 * rebuilt from serialized form. Most types derive directly from JoobDatabaseEngineException; three
 * derive from JoobDatabaseReorganizationException and one from JoobDatabasePartitionException, so
 * a catch on those bases also receives the derived types. Every constructor body is empty, so all
 * storage and checks happen in the base types.
 */
using System;
using System.Runtime.Serialization;

namespace SelroVel.Joob.Exceptions
{
    // Errors of the database engine (30xx, 31xx, 34xx codes), by family.
    // Each class has the serialization constructor and the constructors that JoobJomExceptionFactory
    // and the other callers use.

    /// <summary>Engine error 3046, 3148-3151, 3400-3401, 3403, 3405-3409, 3411-3427.</summary>
    [Serializable]
    public class JoobDatabaseReorganizationException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Protected rather than private, so the three reorganization subclasses further down can
        /// chain their serialization constructors to it. Rebuilding any of those subclasses passes
        /// through here on the way to the engine base.
        /// </summary>
        protected JoobDatabaseReorganizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Codes 3047, 3157 and 3404 each have their own subclass of this type. Because those
        /// subclasses derive from it, a catch on this type still receives all three. A catch on
        /// only the interrupted subclass does not receive 3046.
        /// </summary>
        public JoobDatabaseReorganizationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3123.</summary>
    [Serializable]
    public class JoobDatabaseAccessDisabledException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Adds no data. The message and the JomExceptionInfo are stored by the base, so details
        /// for code 3123 are read through the base type's members, not through anything declared
        /// here.
        /// </summary>
        protected JoobDatabaseAccessDisabledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseAccessDisabledException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3091.</summary>
    [Serializable]
    public class JoobDatabaseAlreadyInBackupStateException : JoobDatabaseEngineException
    {
        /// <summary>
        /// This, JoobDatabaseInBackupStateException (3156) and
        /// JoobDatabaseNotInBackupStateException (3084) are three sibling types. None derives from
        /// another, so a catch on one never receives the other two.
        /// </summary>
        protected JoobDatabaseAlreadyInBackupStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseAlreadyInBackupStateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3024.</summary>
    [Serializable]
    public class JoobDatabaseAlreadyInTransactionException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Sibling of JoobDatabaseNotInTransactionException (3012) and
        /// JoobDatabaseTransactionInProgressException (3017). Each is its own direct subclass of
        /// the engine base, so one handler for all transaction-state errors must list them or catch
        /// the base.
        /// </summary>
        protected JoobDatabaseAlreadyInTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseAlreadyInTransactionException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3055.</summary>
    [Serializable]
    public class JoobDatabaseAlreadyInitializedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// JoobDatabaseNotInitializedException (3052) and JoobDatabaseInitializeException (3058)
        /// are unrelated siblings of this type. Catching the engine base is the only single handler
        /// in this file that receives all three.
        /// </summary>
        protected JoobDatabaseAlreadyInitializedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseAlreadyInitializedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3122.</summary>
    [Serializable]
    public class JoobDatabaseArgumentOutOfRangeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The name echoes a framework exception, but the only base declared here is
        /// JoobDatabaseEngineException, so code 3122 is caught through that chain.
        /// </summary>
        protected JoobDatabaseArgumentOutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseArgumentOutOfRangeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3029.</summary>
    [Serializable]
    public class JoobDatabaseAuditException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Deserialization restores only base state. With no fields here, nothing beyond what
        /// JoobDatabaseEngineException restores is read from info.
        /// </summary>
        protected JoobDatabaseAuditException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseAuditException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3112.</summary>
    [Serializable]
    public class JoobDatabaseAuditSizeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Codes 3029 and 3112 have separate types with no shared audit base. Code that handles
        /// both audit errors catches them one by one or through the engine base.
        /// </summary>
        protected JoobDatabaseAuditSizeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseAuditSizeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3044.</summary>
    [Serializable]
    public class JoobDatabaseBackupFileMissingException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Passes message and info through unchanged. Any check for a null message or null info
        /// would have to sit in JoobDatabaseEngineException, not here.
        /// </summary>
        protected JoobDatabaseBackupFileMissingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseBackupFileMissingException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3124.</summary>
    [Serializable]
    public class JoobDatabaseBackupIncompleteException : JoobDatabaseEngineException
    {
        /// <summary>
        /// One of several backup types (3044, 3124, 3102, 3173) that share no backup-specific base.
        /// Each needs its own catch clause, or a catch on the engine base.
        /// </summary>
        protected JoobDatabaseBackupIncompleteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseBackupIncompleteException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3102.</summary>
    [Serializable]
    public class JoobDatabaseBackupInvalidException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Hands the same info and context it received to the base. A handler can still catch a
        /// rebuilt instance by this exact type, since no intermediate type sits in between.
        /// </summary>
        protected JoobDatabaseBackupInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseBackupInvalidException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3093.</summary>
    [Serializable]
    public class JoobDatabaseCannotCloseLogException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Public and not sealed, so another type can derive from it, as the reorganization
        /// subclasses below derive from JoobDatabaseReorganizationException. A derived type would
        /// chain to both constructors here.
        /// </summary>
        protected JoobDatabaseCannotCloseLogException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseCannotCloseLogException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3035.</summary>
    [Serializable]
    public class JoobDatabaseCertifyException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The body is empty, so construction is just the base constructor call. The object is
        /// complete once JoobDatabaseEngineException has stored the message and info.
        /// </summary>
        protected JoobDatabaseCertifyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseCertifyException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3103.</summary>
    [Serializable]
    public class JoobDatabaseCharacterEncodingMismatchException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Derives directly from the engine base. In a single try, a catch for this type must come
        /// before any catch for JoobDatabaseEngineException, or the C# compiler rejects it as
        /// unreachable.
        /// </summary>
        protected JoobDatabaseCharacterEncodingMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseCharacterEncodingMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3114.</summary>
    [Serializable]
    public class JoobDatabaseChecksumException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The protected constructor is for the serializer and derived types. Other code creates
        /// instances only through the public message-and-info constructor.
        /// </summary>
        protected JoobDatabaseChecksumException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseChecksumException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3133.</summary>
    [Serializable]
    public class JoobDatabaseClassNotDefinedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Unrelated to JoobDatabaseClassVersionMismatchException (3131) below. Neither derives
        /// from the other, so a catch for the version mismatch does not receive code 3133.
        /// </summary>
        protected JoobDatabaseClassNotDefinedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseClassNotDefinedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3131.</summary>
    [Serializable]
    public class JoobDatabaseClassVersionMismatchException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Shares no version-mismatch base with JoobDatabaseControlFileVersionMismatchException
        /// (3030) or JoobDatabaseWrongLogFileVersionException (3097). Each is caught on its own.
        /// </summary>
        protected JoobDatabaseClassVersionMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseClassVersionMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3034.</summary>
    [Serializable]
    public class JoobDatabaseCompactException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Carries nothing but what the base stores. Telling a compaction failure apart from other
        /// errors relies only on the runtime type of the exception object.
        /// </summary>
        protected JoobDatabaseCompactException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseCompactException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3129.</summary>
    [Serializable]
    public class JoobDatabaseControlFileAlreadyUpgradedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Not related by inheritance to JoobDatabaseUpgradeNotRequiredException (3089), though
        /// both concern upgrades. Handlers that want both catch each type or the engine base.
        /// </summary>
        protected JoobDatabaseControlFileAlreadyUpgradedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseControlFileAlreadyUpgradedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3041.</summary>
    [Serializable]
    public class JoobDatabaseControlFileException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Despite the general name, this is a sibling of the other control-file types (3129, 3031,
        /// 3030), not their base. A catch on it receives only its own instances.
        /// </summary>
        protected JoobDatabaseControlFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseControlFileException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3031.</summary>
    [Serializable]
    public class JoobDatabaseControlFileMissingException : JoobDatabaseEngineException
    {
        protected JoobDatabaseControlFileMissingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The info parameter here is a JomExceptionInfo, not the SerializationInfo named info in
        /// the constructor above. Each is handed straight to the matching base overload.
        /// </summary>
        public JoobDatabaseControlFileMissingException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3030.</summary>
    [Serializable]
    public class JoobDatabaseControlFileVersionMismatchException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Rebuilt directly through the engine base. No control-file base sits between them, so the
        /// serialized data holds only what JoobDatabaseEngineException writes.
        /// </summary>
        protected JoobDatabaseControlFileVersionMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseControlFileVersionMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3033.</summary>
    [Serializable]
    public class JoobDatabaseDiskFullException : JoobDatabaseEngineException
    {
        /// <summary>
        /// JoobDatabaseFreeSpaceException (3013) and JoobDatabaseSizeExceededException (3128) are
        /// unrelated siblings of this type. Handlers for disk-space failures must catch each of
        /// them.
        /// </summary>
        protected JoobDatabaseDiskFullException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseDiskFullException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3032.</summary>
    [Serializable]
    public class JoobDatabaseDuplicateVersionInformationException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Forwards both arguments in the order received, message first, so the base gets exactly
        /// the message string the caller passed.
        /// </summary>
        protected JoobDatabaseDuplicateVersionInformationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseDuplicateVersionInformationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3048.</summary>
    [Serializable]
    public class JoobDatabaseEditionInvalidException : JoobDatabaseEngineException
    {
        protected JoobDatabaseEditionInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Adjacent codes 3048 and 3049 map to distinct, unrelated types. A catch for the invalid
        /// edition does not receive the out-of-date edition.
        /// </summary>
        public JoobDatabaseEditionInvalidException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3049.</summary>
    [Serializable]
    public class JoobDatabaseEditionOutOfDateException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Protected access keeps this constructor off the public surface, while the serializer and
        /// any derived type can still use it.
        /// </summary>
        protected JoobDatabaseEditionOutOfDateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseEditionOutOfDateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3020.</summary>
    [Serializable]
    public class JoobDatabaseFileAccessDeniedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// One of many file-level siblings (3020, 3021, 3028, 3036 and others) with no
        /// file-specific base. The engine base is their nearest common ancestor in this file.
        /// </summary>
        protected JoobDatabaseFileAccessDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileAccessDeniedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3056.</summary>
    [Serializable]
    public class JoobDatabaseFileCloseException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The empty body sets no extra state after the base call. The object's data is exactly
        /// what the base constructor stored from message and info.
        /// </summary>
        protected JoobDatabaseFileCloseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileCloseException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3071.</summary>
    [Serializable]
    public class JoobDatabaseFileExistsException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Example: catch (JoobDatabaseFileExistsException) followed by catch
        /// (JoobDatabaseEngineException) compiles and routes code 3071 to the first clause.
        /// Swapping the two makes the compiler reject the second clause.
        /// </summary>
        protected JoobDatabaseFileExistsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileExistsException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3116.</summary>
    [Serializable]
    public class JoobDatabaseFileLockedForReorganizationException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Although the name mentions reorganization, it derives from JoobDatabaseEngineException,
        /// not JoobDatabaseReorganizationException. A catch on the reorganization base does not
        /// receive 3116.
        /// </summary>
        protected JoobDatabaseFileLockedForReorganizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileLockedForReorganizationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3173.</summary>
    [Serializable]
    public class JoobDatabaseFileNotBackedUpException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Shares wording with the backup-info types 3174 and 3176 but no inheritance. Each of the
        /// three is a direct subclass of the engine base.
        /// </summary>
        protected JoobDatabaseFileNotBackedUpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileNotBackedUpException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3121.</summary>
    [Serializable]
    public class JoobDatabaseFileNotCreatedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Unrelated to JoobDatabaseFileNotDefinedException (3120). A handler for both catches the
        /// engine base or lists the two types.
        /// </summary>
        protected JoobDatabaseFileNotCreatedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileNotCreatedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3120.</summary>
    [Serializable]
    public class JoobDatabaseFileNotDefinedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Mirrors its 3121 neighbour. Both constructors go one level up to the engine base, with
        /// nothing in between that could hold file details.
        /// </summary>
        protected JoobDatabaseFileNotDefinedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileNotDefinedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3036.</summary>
    [Serializable]
    public class JoobDatabaseFileNotFoundException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Construction has no effect beyond the base call, so creating an instance without
        /// throwing it changes nothing else in this file's code.
        /// </summary>
        protected JoobDatabaseFileNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileNotFoundException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3162.</summary>
    [Serializable]
    public class JoobDatabaseFileOfflineException : JoobDatabaseEngineException
    {
        /// <summary>
        /// This is the constructor signature the ISerializable pattern looks up to rebuild an
        /// instance. Since the type adds no fields, passing info and context up is all it does.
        /// </summary>
        protected JoobDatabaseFileOfflineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileOfflineException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3021.</summary>
    [Serializable]
    public class JoobDatabaseFileOpenException : JoobDatabaseEngineException
    {
        /// <summary>
        /// To handle open failures together with sharing violations (3028) and access denial
        /// (3020), a handler must catch three sibling types, because none derives from another.
        /// </summary>
        protected JoobDatabaseFileOpenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileOpenException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3023.</summary>
    [Serializable]
    public class JoobDatabaseFileRequiresRecoveryException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Kept apart from JoobDatabaseRecoveryRequiredException (3094) and
        /// JoobDatabaseRecoveryException (3113). The three recovery-named types are unrelated
        /// siblings under the engine base.
        /// </summary>
        protected JoobDatabaseFileRequiresRecoveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileRequiresRecoveryException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3028.</summary>
    [Serializable]
    public class JoobDatabaseFileSharingViolationException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Message and info reach the base as given, with no formatting or defaulting here.
        /// Whatever text the caller built is the text the base receives.
        /// </summary>
        protected JoobDatabaseFileSharingViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileSharingViolationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3057.</summary>
    [Serializable]
    public class JoobDatabaseFileTimestampMismatchException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Like the backup-info timestamp error 3174, this stands alone under the engine base. The
        /// two timestamp types share no ancestor besides it.
        /// </summary>
        protected JoobDatabaseFileTimestampMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFileTimestampMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3013.</summary>
    [Serializable]
    public class JoobDatabaseFreeSpaceException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The two constructors are told apart by parameter types alone. A string with a
        /// JomExceptionInfo selects the public one; SerializationInfo with StreamingContext selects
        /// the protected one.
        /// </summary>
        protected JoobDatabaseFreeSpaceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseFreeSpaceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3062.</summary>
    [Serializable]
    public class JoobDatabaseIOException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The only base declared is JoobDatabaseEngineException. The name's resemblance to the
        /// framework's IOException implies no inheritance from it in this file.
        /// </summary>
        protected JoobDatabaseIOException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseIOException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3082.</summary>
    [Serializable]
    public class JoobDatabaseIllegalFileNameChangeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Codes 3082 and 3083 differ by one but map to unrelated types. A catch clause on either
        /// one does not cover the other.
        /// </summary>
        protected JoobDatabaseIllegalFileNameChangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseIllegalFileNameChangeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3083.</summary>
    [Serializable]
    public class JoobDatabaseIllegalSystemFileUpdateException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Rebuilt from serialized form straight through the engine base. No intermediate type sits
        /// between this class and JoobDatabaseEngineException.
        /// </summary>
        protected JoobDatabaseIllegalSystemFileUpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseIllegalSystemFileUpdateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3156.</summary>
    [Serializable]
    public class JoobDatabaseInBackupStateException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Catching JoobDatabaseEngineException is the narrowest single handler in this file that
        /// receives all three backup-state types: 3091, 3156 and 3084.
        /// </summary>
        protected JoobDatabaseInBackupStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInBackupStateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3022.</summary>
    [Serializable]
    public class JoobDatabaseIncompatibleFileFormatException : JoobDatabaseEngineException
    {
        /// <summary>
        /// File-format (3022) and log-format (3068) incompatibilities are separate direct
        /// subclasses. Neither is a special case of the other.
        /// </summary>
        protected JoobDatabaseIncompatibleFileFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseIncompatibleFileFormatException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3068.</summary>
    [Serializable]
    public class JoobDatabaseIncompatibleLogFormatException : JoobDatabaseEngineException
    {
        /// <summary>
        /// No constructor takes an inner exception. A lower-level cause for the log format mismatch
        /// can travel only in the message or the JomExceptionInfo.
        /// </summary>
        protected JoobDatabaseIncompatibleLogFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseIncompatibleLogFormatException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3058.</summary>
    [Serializable]
    public class JoobDatabaseInitializeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Takes the same two arguments as every sibling, so code that builds exceptions by type
        /// can pass the same message and info it would give any other.
        /// </summary>
        protected JoobDatabaseInitializeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInitializeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3092.</summary>
    [Serializable]
    public class JoobDatabaseInvalidBackupModeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Serialization chains straight to the engine base, one level up. The reorganization
        /// subclasses, by contrast, pass through JoobDatabaseReorganizationException first.
        /// </summary>
        protected JoobDatabaseInvalidBackupModeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidBackupModeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3119.</summary>
    [Serializable]
    public class JoobDatabaseInvalidControlAttributeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Not derived from JoobDatabaseControlFileException despite the shared control wording. A
        /// catch on that type does not receive code 3119.
        /// </summary>
        protected JoobDatabaseInvalidControlAttributeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidControlAttributeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3067.</summary>
    [Serializable]
    public class JoobDatabaseInvalidDatabaseRoleException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Close in subject to JoobDatabaseRoleChangeInProgressException (3015), yet the two are
        /// unrelated siblings, so one catch does not receive both.
        /// </summary>
        protected JoobDatabaseInvalidDatabaseRoleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidDatabaseRoleException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3053.</summary>
    [Serializable]
    public class JoobDatabaseInvalidFileNameException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Separate from JoobDatabaseInvalidFileNumberException (3054). A handler for a bad file
        /// name does not also receive a bad file number.
        /// </summary>
        protected JoobDatabaseInvalidFileNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidFileNameException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3054.</summary>
    [Serializable]
    public class JoobDatabaseInvalidFileNumberException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Chains to the engine base exactly as its 3053 neighbour does. The two types differ only
        /// in runtime type, not in any stored data.
        /// </summary>
        protected JoobDatabaseInvalidFileNumberException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidFileNumberException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3038.</summary>
    [Serializable]
    public class JoobDatabaseInvalidObjectTypeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Holds no object-type value of its own. Any detail about the offending object must travel
        /// in the message or the JomExceptionInfo.
        /// </summary>
        protected JoobDatabaseInvalidObjectTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidObjectTypeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3010.</summary>
    [Serializable]
    public class JoobDatabaseInvalidUpdateVersionException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Not derived from any version-mismatch type (3030, 3097, 3131). An invalid update version
        /// is its own direct engine subclass.
        /// </summary>
        protected JoobDatabaseInvalidUpdateVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseInvalidUpdateVersionException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3126.</summary>
    [Serializable]
    public class JoobDatabaseJournalEndException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Codes 3125 and 3126 form a pair with no journal base type. Catching either one leaves
        /// the other to be caught separately.
        /// </summary>
        protected JoobDatabaseJournalEndException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseJournalEndException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3125.</summary>
    [Serializable]
    public class JoobDatabaseJournalNotFoundException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Rebuilt through the engine base with the info and context received. No journal data is
        /// written or read at this level.
        /// </summary>
        protected JoobDatabaseJournalNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseJournalNotFoundException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3079.</summary>
    [Serializable]
    public class JoobDatabaseLockedForArchiveException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The lock-related types 3079, 3040 and 3116 all derive straight from the engine base. No
        /// lock base exists to catch them together.
        /// </summary>
        protected JoobDatabaseLockedForArchiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseLockedForArchiveException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3040.</summary>
    [Serializable]
    public class JoobDatabaseLockedNoAuditException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Unrelated to the audit types 3029 and 3112 despite the audit wording. Each of the three
        /// is caught independently.
        /// </summary>
        protected JoobDatabaseLockedNoAuditException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseLockedNoAuditException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3065.</summary>
    [Serializable]
    public class JoobDatabaseLogSynchronizationException : JoobDatabaseEngineException
    {
        /// <summary>
        /// One of several log types (3065, 3068, 3093, 3014, 3097) with no common log base. Each is
        /// a peer directly under the engine base.
        /// </summary>
        protected JoobDatabaseLogSynchronizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseLogSynchronizationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3176.</summary>
    [Serializable]
    public class JoobDatabaseMakeBackupInfoBaseNotFullBackupException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Shares its name prefix with the 3174 type below but no base beyond the engine base. A
        /// catch on one does not receive the other.
        /// </summary>
        protected JoobDatabaseMakeBackupInfoBaseNotFullBackupException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseMakeBackupInfoBaseNotFullBackupException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3174.</summary>
    [Serializable]
    public class JoobDatabaseMakeBackupInfoTimestampException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Stores no timestamp value. Whatever time information exists is carried by the base
        /// through the message or JomExceptionInfo.
        /// </summary>
        protected JoobDatabaseMakeBackupInfoTimestampException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseMakeBackupInfoTimestampException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3003.</summary>
    [Serializable]
    public class JoobDatabaseMaxFilesExceededException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Carries no file count or limit. A reported maximum, if any, sits in the message or info
        /// passed to the base.
        /// </summary>
        protected JoobDatabaseMaxFilesExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseMaxFilesExceededException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3026.</summary>
    [Serializable]
    public class JoobDatabaseModeConflictException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Adjacent to JoobDatabaseUsageConflictException (3027) but unrelated to it. A mode
        /// conflict is not a kind of usage conflict here.
        /// </summary>
        protected JoobDatabaseModeConflictException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseModeConflictException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3037.</summary>
    [Serializable]
    public class JoobDatabaseNoWriteAccessException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Distinct from JoobDatabaseFileAccessDeniedException (3020). A catch written for denied
        /// file access does not receive the write-access error.
        /// </summary>
        protected JoobDatabaseNoWriteAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseNoWriteAccessException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3105.</summary>
    [Serializable]
    public class JoobDatabaseNonlocalDriveException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Does nothing beyond calling the base, so every behaviour an instance shows comes from
        /// JoobDatabaseEngineException and the types above it.
        /// </summary>
        protected JoobDatabaseNonlocalDriveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseNonlocalDriveException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3084.</summary>
    [Serializable]
    public class JoobDatabaseNotInBackupStateException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Opposite in meaning to JoobDatabaseInBackupStateException, but not in type: both sit
        /// directly under the engine base.
        /// </summary>
        protected JoobDatabaseNotInBackupStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseNotInBackupStateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3012.</summary>
    [Serializable]
    public class JoobDatabaseNotInTransactionException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Example: catch (JoobDatabaseNotInTransactionException) and catch
        /// (JoobDatabaseAlreadyInTransactionException) compile in either order, because neither
        /// type derives from the other.
        /// </summary>
        protected JoobDatabaseNotInTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseNotInTransactionException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3052.</summary>
    [Serializable]
    public class JoobDatabaseNotInitializedException : JoobDatabaseEngineException
    {
        /// <summary>
        /// This type offers exactly two constructors: one to make instances directly and one to
        /// rebuild them after serialization.
        /// </summary>
        protected JoobDatabaseNotInitializedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseNotInitializedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3096.</summary>
    [Serializable]
    public class JoobDatabaseOperationInvalidModeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Separate from JoobDatabaseModeConflictException (3026). Both mention a mode, but
        /// catching one does not receive the other.
        /// </summary>
        protected JoobDatabaseOperationInvalidModeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseOperationInvalidModeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3077.</summary>
    [Serializable]
    public class JoobDatabaseQuietPointTimeoutException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Carries no timeout value. A duration or limit, if reported, would be in the message or
        /// JomExceptionInfo, since this class stores nothing.
        /// </summary>
        protected JoobDatabaseQuietPointTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseQuietPointTimeoutException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3050.</summary>
    [Serializable]
    public class JoobDatabaseRebuildException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Declares no overrides, so members such as Message come unchanged from the base chain.
        /// </summary>
        protected JoobDatabaseRebuildException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseRebuildException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3113.</summary>
    [Serializable]
    public class JoobDatabaseRecoveryException : JoobDatabaseEngineException
    {
        /// <summary>
        /// JoobDatabaseRecoveryRequiredException (3094) does not derive from this type, so a catch
        /// on JoobDatabaseRecoveryException does not receive 3094.
        /// </summary>
        protected JoobDatabaseRecoveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseRecoveryException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3094.</summary>
    [Serializable]
    public class JoobDatabaseRecoveryRequiredException : JoobDatabaseEngineException
    {
        /// <summary>
        /// A direct engine subclass, not a kind of JoobDatabaseRecoveryException. Handling both
        /// recovery errors takes two clauses or the engine base.
        /// </summary>
        protected JoobDatabaseRecoveryRequiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseRecoveryRequiredException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3115.</summary>
    [Serializable]
    public class JoobDatabaseRequestBufferTooSmallException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Stores no requested or available buffer sizes. Only what the message and info carry is
        /// kept, and the base keeps it.
        /// </summary>
        protected JoobDatabaseRequestBufferTooSmallException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseRequestBufferTooSmallException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3015.</summary>
    [Serializable]
    public class JoobDatabaseRoleChangeInProgressException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Takes the StreamingContext only to hand it on. This type makes no choice based on the
        /// serialization context.
        /// </summary>
        protected JoobDatabaseRoleChangeInProgressException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseRoleChangeInProgressException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3110.</summary>
    [Serializable]
    public class JoobDatabaseRollForwardDateTimeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Stores no date or time. The base holds whatever the caller put into the message and
        /// JomExceptionInfo.
        /// </summary>
        protected JoobDatabaseRollForwardDateTimeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseRollForwardDateTimeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3080.</summary>
    [Serializable]
    public class JoobDatabaseSchemaNotReadOnlyException : JoobDatabaseEngineException
    {
        /// <summary>
        /// A direct engine subclass with no overrides. Once caught, its runtime type is the only
        /// thing that separates code 3080 from other engine errors.
        /// </summary>
        protected JoobDatabaseSchemaNotReadOnlyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseSchemaNotReadOnlyException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3128.</summary>
    [Serializable]
    public class JoobDatabaseSizeExceededException : JoobDatabaseEngineException
    {
        /// <summary>
        /// JoobDatabaseSizeMismatchException (3039) is an unrelated sibling, so a handler for one
        /// size error does not receive the other.
        /// </summary>
        protected JoobDatabaseSizeExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseSizeExceededException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3039.</summary>
    [Serializable]
    public class JoobDatabaseSizeMismatchException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Chains to the engine base like its 3128 neighbour. Neither type records a size; both
        /// rely on the base for all data.
        /// </summary>
        protected JoobDatabaseSizeMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseSizeMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3073.</summary>
    [Serializable]
    public class JoobDatabaseStateDiscontinuityException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Context reaches the base unchanged, so any state carried in the StreamingContext arrives
        /// as received, with no filtering at this level.
        /// </summary>
        protected JoobDatabaseStateDiscontinuityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseStateDiscontinuityException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3111.</summary>
    [Serializable]
    public class JoobDatabaseSystemResourceException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Shares no base with JoobDatabaseDiskFullException (3033) or
        /// JoobDatabaseFreeSpaceException (3013), so resource, disk and space failures are caught
        /// as separate types.
        /// </summary>
        protected JoobDatabaseSystemResourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseSystemResourceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3017.</summary>
    [Serializable]
    public class JoobDatabaseTransactionInProgressException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The base call keeps the order message then info. Swapping the two would not compile,
        /// because a string and a JomExceptionInfo are different types.
        /// </summary>
        protected JoobDatabaseTransactionInProgressException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseTransactionInProgressException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3089.</summary>
    [Serializable]
    public class JoobDatabaseUpgradeNotRequiredException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The name describes a condition rather than a failure, but it still derives from the
        /// engine base. A handler catching that base receives it like any other engine error.
        /// </summary>
        protected JoobDatabaseUpgradeNotRequiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseUpgradeNotRequiredException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3027.</summary>
    [Serializable]
    public class JoobDatabaseUsageConflictException : JoobDatabaseEngineException
    {
        /// <summary>
        /// The counterpart to 3026 in code only. Neither this type nor
        /// JoobDatabaseModeConflictException derives from the other.
        /// </summary>
        protected JoobDatabaseUsageConflictException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseUsageConflictException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3051.</summary>
    [Serializable]
    public class JoobDatabaseUserAbortException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Not related to JoobDatabaseReorganizationUserCanceledException (3404). That type sits
        /// under the reorganization base; this one sits directly under the engine base.
        /// </summary>
        protected JoobDatabaseUserAbortException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseUserAbortException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3081.</summary>
    [Serializable]
    public class JoobDatabaseUserBusyException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Nothing in this class retries or waits. It only records the condition through its base
        /// constructor.
        /// </summary>
        protected JoobDatabaseUserBusyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseUserBusyException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3014.</summary>
    [Serializable]
    public class JoobDatabaseWrongLogFileException : JoobDatabaseEngineException
    {
        /// <summary>
        /// JoobDatabaseWrongLogFileVersionException (3097) does not derive from this type, so
        /// catching code 3014 leaves the version error to another clause.
        /// </summary>
        protected JoobDatabaseWrongLogFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseWrongLogFileException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3097.</summary>
    [Serializable]
    public class JoobDatabaseWrongLogFileVersionException : JoobDatabaseEngineException
    {
        /// <summary>
        /// A direct engine subclass, not a kind of wrong-log-file error. Its serialization goes
        /// straight to JoobDatabaseEngineException.
        /// </summary>
        protected JoobDatabaseWrongLogFileVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseWrongLogFileVersionException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3047.</summary>
    [Serializable]
    public class JoobDatabaseReorganizationInterruptedException : JoobDatabaseReorganizationException
    {
        /// <summary>
        /// Deserialization climbs two levels. This constructor calls
        /// JoobDatabaseReorganizationException's protected one, which then calls the engine base
        /// with the same info and context.
        /// </summary>
        protected JoobDatabaseReorganizationInterruptedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Example: a try with catch (JoobDatabaseReorganizationException) first and catch
        /// (JoobDatabaseReorganizationInterruptedException) second is rejected by the C# compiler,
        /// because the first clause already receives every 3047 instance.
        /// </summary>
        public JoobDatabaseReorganizationInterruptedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3157.</summary>
    [Serializable]
    public class JoobDatabaseReorganizationPredecessorJobException : JoobDatabaseReorganizationException
    {
        /// <summary>
        /// Code 3157 lies outside the 3148-3151 range listed for its base, yet a catch on
        /// JoobDatabaseReorganizationException still receives it, because inheritance decides that,
        /// not the code value.
        /// </summary>
        protected JoobDatabaseReorganizationPredecessorJobException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseReorganizationPredecessorJobException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3404.</summary>
    [Serializable]
    public class JoobDatabaseReorganizationUserCanceledException : JoobDatabaseReorganizationException
    {
        /// <summary>
        /// Code 3404 falls between 3403 and 3405 in its base's list and has its own subclass. A
        /// catch for this type receives only these cancellations; the base catch receives them
        /// along with the rest.
        /// </summary>
        protected JoobDatabaseReorganizationUserCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseReorganizationUserCanceledException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 3142.</summary>
    [Serializable]
    public class JoobDatabasePartitionStateFrozenException : JoobDatabasePartitionException
    {
        /// <summary>
        /// The only type here that derives from JoobDatabasePartitionException, so a catch on that
        /// type receives code 3142. Both constructors chain to that base.
        /// </summary>
        protected JoobDatabasePartitionStateFrozenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Construction goes through JoobDatabasePartitionException, one level above, with the same
        /// arguments received here, just as the serialization constructor above does.
        /// </summary>
        public JoobDatabasePartitionStateFrozenException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }
}
