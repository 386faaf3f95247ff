/*
 * Defines the serializable exception types of the Joob exceptions namespace, each derived from
 * JoobJomException so that callers can catch one kind by its exact type or the whole family
 * through the base. Every type has the same five constructors, a protected one for deserialization
 * and four public ones, and each simply forwards its arguments to the matching base constructor.
 * Only JoobDeadlockException and JoobInvalidSchemaException hold data of their own. Each copies
 * that data out of a JomExceptionInfo when built, writes it in GetObjectData, and reads it back in
 * its protected constructor under the same string keys. JoobInvalidSchemaException also rewrites
 * the inherited Cause text using the schema name it finds.
 */
namespace SelroVel.Joob.Exceptions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Adds no fields or overrides, so its message, info and serialized form all come from
    /// JoobJomException. Its exact type is the only thing that separates it from the other
    /// subclasses here, so a catch clause naming this type receives only this kind.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNotInLoadStateException : JoobJomException
    {
        /// <summary>
        /// The serialization infrastructure calls this constructor when it rebuilds a serialized
        /// instance. It reads nothing itself because GetObjectData is not overridden, so the stream
        /// holds only what the base wrote.
        /// </summary>
        protected JoobNotInLoadStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Uses whatever default message the base constructor supplies. Prefer the JomExceptionInfo
        /// overload when structured error details are at hand, because this form carries none.
        /// </summary>
        public JoobNotInLoadStateException()
            : base()
        {
        }

        public JoobNotInLoadStateException(string message)
            : base(message)
        {
        }

        public JoobNotInLoadStateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        /// <summary>
        /// Hands the info object to the base unchanged and reads nothing from it here, unlike
        /// JoobDeadlockException, which copies lock details out of the same kind of object.
        /// </summary>
        public JoobNotInLoadStateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Another stateless subclass: every constructor is a pass-through, and a handler for
    /// JoobJomException also catches it. Keep this type public; callers must be able to name it in
    /// catch clauses and to deserialize it from a stream.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobIncompatibleSchemaFileException : JoobJomException
    {
        protected JoobIncompatibleSchemaFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobIncompatibleSchemaFileException()
            : base()
        {
        }

        public JoobIncompatibleSchemaFileException(string message)
            : base(message)
        {
        }

        public JoobIncompatibleSchemaFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        /// <summary>
        /// The message and info reach the base in the same order they arrive; nothing is validated
        /// at this level.
        /// </summary>
        public JoobIncompatibleSchemaFileException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Carries no properties of its own. To attach extra data, follow JoobDeadlockException: set
    /// the value in the info constructor, write it in a GetObjectData override and read it back in
    /// the protected constructor under the same key.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNotificationNotFoundException : JoobJomException
    {
        /// <summary>
        /// Required for round-tripping through a formatter; removing it would make deserializing a
        /// stored instance of this type fail.
        /// </summary>
        protected JoobNotificationNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNotificationNotFoundException()
            : base()
        {
        }

        public JoobNotificationNotFoundException(string message)
            : base(message)
        {
        }

        public JoobNotificationNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobNotificationNotFoundException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has the same five forwarding constructors as its siblings and no extra state; anything
    /// specific about the failure travels in the message or in the JomExceptionInfo that the base
    /// keeps.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobFeatureNotAvailableException : JoobJomException
    {
        protected JoobFeatureNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobFeatureNotAvailableException()
            : base()
        {
        }

        public JoobFeatureNotAvailableException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the supplied inner exception as the cause chain, so a lower-level failure stays
        /// reachable through InnerException.
        /// </summary>
        public JoobFeatureNotAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobFeatureNotAvailableException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Stateless subclass, so serializing it writes only base data. Code that needs details about
    /// the object concerned must read them from the base class, not from this type.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobObjectDeletedException : JoobJomException
    {
        protected JoobObjectDeletedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobObjectDeletedException()
            : base()
        {
        }

        public JoobObjectDeletedException(string message)
            : base(message)
        {
        }

        public JoobObjectDeletedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobObjectDeletedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Forwards every constructor to JoobJomException. Throwing code that has a JomExceptionInfo
    /// should use the two-argument overload so that the structured data is kept.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobUserMustLogOffException : JoobJomException
    {
        protected JoobUserMustLogOffException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUserMustLogOffException()
            : base()
        {
        }

        public JoobUserMustLogOffException(string message)
            : base(message)
        {
        }

        public JoobUserMustLogOffException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        /// <summary>
        /// The info is accepted only to pass it on; any fields it holds are read by the base class,
        /// if at all.
        /// </summary>
        public JoobUserMustLogOffException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Only the type differs from its siblings; the state and serialized form are those of the base
    /// class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobForceOffDeniedException : JoobJomException
    {
        protected JoobForceOffDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobForceOffDeniedException()
            : base()
        {
        }

        public JoobForceOffDeniedException(string message)
            : base(message)
        {
        }

        public JoobForceOffDeniedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobForceOffDeniedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Distinguished only by type. A handler that wants this case alone must catch it before any
    /// catch for JoobJomException, because a catch for the base listed earlier would take it first.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobInvalidClientRequestException : JoobJomException
    {
        protected JoobInvalidClientRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInvalidClientRequestException()
            : base()
        {
        }

        public JoobInvalidClientRequestException(string message)
            : base(message)
        {
        }

        public JoobInvalidClientRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobInvalidClientRequestException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has no members beyond the five constructors, each a direct call to the base constructor with
    /// the same arguments.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobAccessModeViolationException : JoobJomException
    {
        protected JoobAccessModeViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobAccessModeViolationException()
            : base()
        {
        }

        public JoobAccessModeViolationException(string message)
            : base(message)
        {
        }

        public JoobAccessModeViolationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobAccessModeViolationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Unlike most siblings, this subclass keeps six lock properties. They are filled from
    /// JomExceptionInfo at construction or from SerializationInfo on deserialization and written
    /// back by GetObjectData, so the same six keys must match across both paths.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobDeadlockException : JoobJomException
    {
        /// <summary>
        /// Reads the six values written by GetObjectData. SerializationInfo.GetValue throws
        /// SerializationException when a name is missing, so a stream written without these keys
        /// cannot be rebuilt into this type.
        /// </summary>
        protected JoobDeadlockException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Each key string must equal the one used in GetObjectData exactly, including case.
            // Renaming either side alone breaks round-tripping.
            this.LockDuration = (SelroVel.Joob.Client.LockDuration)info.GetValue("LockDuration", typeof(SelroVel.Joob.Client.LockDuration));
            // For example, a LockTimeout of 30 seconds written by GetObjectData comes back here as
            // a 30-second TimeSpan after the unboxing cast.
            this.LockTimeout = (TimeSpan)info.GetValue("LockTimeout", typeof(TimeSpan));
            this.LockType = (SelroVel.Joob.Client.LockType)info.GetValue("LockType", typeof(SelroVel.Joob.Client.LockType));
            // The three ObjectId values are read under separate keys, so swapping two keys here or
            // in GetObjectData would silently exchange which object is reported as holding the
            // lock.
            this.TargetLockedBy = (ObjectId)info.GetValue("TargetLockedBy", typeof(ObjectId));
            this.LockTarget = (ObjectId)info.GetValue("LockTarget", typeof(ObjectId));
            this.ObtainedLock = (ObjectId)info.GetValue("ObtainedLock", typeof(ObjectId));
        }

        /// <summary>
        /// Built this way, all six lock properties keep their default values because nothing
        /// assigns them, and GetObjectData writes those defaults.
        /// </summary>
        public JoobDeadlockException()
            : base()
        {
        }

        public JoobDeadlockException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Lock properties stay at their defaults here too; only the constructor that takes
        /// JomExceptionInfo fills them.
        /// </summary>
        public JoobDeadlockException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        /// <summary>
        /// The only public constructor that fills the lock properties. With a null info, the reads
        /// below throw NullReferenceException unless the base constructor has already thrown.
        /// </summary>
        public JoobDeadlockException(string message, JomExceptionInfo info)
            : base(message, info)
        {
            // Copies the values once at construction. The setters are private, so later changes to
            // the info object do not reach this exception.
            this.LockDuration = info.LockDuration;
            this.LockTimeout = info.LockTimeout;
            this.LockType = info.LockType;
            this.TargetLockedBy = info.TargetLockedBy;
            this.LockTarget = info.LockTarget;
            this.ObtainedLock = info.ObtainedLock;
        }

        /// <summary>
        /// Private setter: after construction the value changes only through these constructors,
        /// which keeps what GetObjectData writes equal to what the constructors read.
        /// </summary>
        public SelroVel.Joob.Client.LockDuration LockDuration { get; private set; }

        /// <summary>
        /// Stored as a TimeSpan both in memory and in the serialized stream, so no unit conversion
        /// happens at either end.
        /// </summary>
        public TimeSpan LockTimeout { get; private set; }

        public SelroVel.Joob.Client.LockType LockType { get; private set; }

        /// <summary>
        /// Kept apart from LockTarget and ObtainedLock, so a handler can report the holder, the
        /// requested target and the lock already held as three distinct ids.
        /// </summary>
        public ObjectId TargetLockedBy { get; private set; }

        public ObjectId LockTarget { get; private set; }

        public ObjectId ObtainedLock { get; private set; }

        /// <summary>
        /// Writes the base data first and then the six lock values under their names. Each name
        /// must differ from every name the base wrote, because SerializationInfo.AddValue throws
        /// SerializationException on a duplicate name.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Maintainability",
            "CA1507:UseNameofInPlaceOfString",
            Justification = "These don't exist as variables in the code so can't use nameof")]
        [System.Security.SecurityCritical]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // Base data goes in first so the inherited state is stored alongside the lock values;
            // skipping this call would drop the message and base fields from the stream.
            base.GetObjectData(info, context);

            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }

            // The six AddValue calls mirror the six GetValue reads in the protected constructor.
            // Add or remove a property in both places together.
            info.AddValue("LockDuration", this.LockDuration);
            info.AddValue("LockTimeout", this.LockTimeout);
            info.AddValue("LockType", this.LockType);
            info.AddValue("TargetLockedBy", this.TargetLockedBy);
            info.AddValue("LockTarget", this.LockTarget);
            info.AddValue("ObtainedLock", this.ObtainedLock);
        }
    }

    /// <summary>
    /// Stateless: only the exception type tells a handler which case occurred, and the message and
    /// info come from the base class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobDatabaseIsReadOnlyException : JoobJomException
    {
        protected JoobDatabaseIsReadOnlyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDatabaseIsReadOnlyException()
            : base()
        {
        }

        public JoobDatabaseIsReadOnlyException(string message)
            : base(message)
        {
        }

        public JoobDatabaseIsReadOnlyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobDatabaseIsReadOnlyException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Holds no data of its own, and its serialized form is the base class form without any extra
    /// keys.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobUpdateOnAutomaticNotAllowedException : JoobJomException
    {
        protected JoobUpdateOnAutomaticNotAllowedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUpdateOnAutomaticNotAllowedException()
            : base()
        {
        }

        public JoobUpdateOnAutomaticNotAllowedException(string message)
            : base(message)
        {
        }

        public JoobUpdateOnAutomaticNotAllowedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobUpdateOnAutomaticNotAllowedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Distinct from System.NullReferenceException, which is sealed, so this type cannot derive
    /// from it and a catch for that runtime exception never receives this one; callers must catch
    /// it by this name or through JoobJomException.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNullReferenceException : JoobJomException
    {
        protected JoobNullReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNullReferenceException()
            : base()
        {
        }

        public JoobNullReferenceException(string message)
            : base(message)
        {
        }

        public JoobNullReferenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobNullReferenceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Carries no lock duration value itself, unlike JoobDeadlockException, which exposes
    /// LockDuration; any duration detail stays in the message or the base info.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobInvalidLockDurationException : JoobJomException
    {
        protected JoobInvalidLockDurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInvalidLockDurationException()
            : base()
        {
        }

        public JoobInvalidLockDurationException(string message)
            : base(message)
        {
        }

        public JoobInvalidLockDurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobInvalidLockDurationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// One of the plain forwarding subclasses; every overload calls the matching base constructor
    /// with the same arguments.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobExclusiveCollectionCannotHaveSubObjectException : JoobJomException
    {
        protected JoobExclusiveCollectionCannotHaveSubObjectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobExclusiveCollectionCannotHaveSubObjectException()
            : base()
        {
        }

        public JoobExclusiveCollectionCannotHaveSubObjectException(string message)
            : base(message)
        {
        }

        public JoobExclusiveCollectionCannotHaveSubObjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobExclusiveCollectionCannotHaveSubObjectException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Adds nothing beyond its type. Key-path details, if any, must travel in the message or the
    /// JomExceptionInfo held by the base.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNoInverseForKeyPathException : JoobJomException
    {
        protected JoobNoInverseForKeyPathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNoInverseForKeyPathException()
            : base()
        {
        }

        public JoobNoInverseForKeyPathException(string message)
            : base(message)
        {
        }

        public JoobNoInverseForKeyPathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobNoInverseForKeyPathException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Same shape as its siblings: a protected deserialization constructor plus four public
    /// forwarding constructors.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobTerminateAllSessionsException : JoobJomException
    {
        /// <summary>
        /// With no override of GetObjectData, this constructor has nothing extra to read back.
        /// </summary>
        protected JoobTerminateAllSessionsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobTerminateAllSessionsException()
            : base()
        {
        }

        public JoobTerminateAllSessionsException(string message)
            : base(message)
        {
        }

        public JoobTerminateAllSessionsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobTerminateAllSessionsException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// A pass-through subclass; any state a handler needs comes from JoobJomException members.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobUpdateFrozenObjectException : JoobJomException
    {
        protected JoobUpdateFrozenObjectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUpdateFrozenObjectException()
            : base()
        {
        }

        public JoobUpdateFrozenObjectException(string message)
            : base(message)
        {
        }

        public JoobUpdateFrozenObjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobUpdateFrozenObjectException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has no members beyond the standard constructors; the type name is the only difference from
    /// its siblings.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobFeatureDeprecatedException : JoobJomException
    {
        protected JoobFeatureDeprecatedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobFeatureDeprecatedException()
            : base()
        {
        }

        public JoobFeatureDeprecatedException(string message)
            : base(message)
        {
        }

        public JoobFeatureDeprecatedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobFeatureDeprecatedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Forwards all construction to the base, so a JomExceptionInfo given here is kept or ignored
    /// only as the base decides.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNodeIsFinalizingException : JoobJomException
    {
        protected JoobNodeIsFinalizingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNodeIsFinalizingException()
            : base()
        {
        }

        public JoobNodeIsFinalizingException(string message)
            : base(message)
        {
        }

        public JoobNodeIsFinalizingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobNodeIsFinalizingException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Keeps no limit or count of its own; any such numbers would have to be in the message text or
    /// the base info.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobSessionLimitReachedException : JoobJomException
    {
        protected JoobSessionLimitReachedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobSessionLimitReachedException()
            : base()
        {
        }

        public JoobSessionLimitReachedException(string message)
            : base(message)
        {
        }

        public JoobSessionLimitReachedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobSessionLimitReachedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Adds no state, so a serialized instance holds exactly what JoobJomException writes.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobDeleteVersionLockException : JoobJomException
    {
        protected JoobDeleteVersionLockException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDeleteVersionLockException()
            : base()
        {
        }

        public JoobDeleteVersionLockException(string message)
            : base(message)
        {
        }

        public JoobDeleteVersionLockException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobDeleteVersionLockException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Standard forwarding subclass. Catch it directly to handle this case alone, or catch
    /// JoobJomException to handle it with the rest of the family.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobCannotThawClassInUseException : JoobJomException
    {
        protected JoobCannotThawClassInUseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobCannotThawClassInUseException()
            : base()
        {
        }

        public JoobCannotThawClassInUseException(string message)
            : base(message)
        {
        }

        public JoobCannotThawClassInUseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobCannotThawClassInUseException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Distinct from System.NotImplementedException, which is sealed, so a handler for that runtime
    /// type never catches this one.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNotImplementedException : JoobJomException
    {
        protected JoobNotImplementedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNotImplementedException()
            : base()
        {
        }

        public JoobNotImplementedException(string message)
            : base(message)
        {
        }

        public JoobNotImplementedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        public JoobNotImplementedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has the same pass-through constructors and no fields.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobContentionStatsAlreadyActiveException : JoobJomException
    {
        protected JoobContentionStatsAlreadyActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobContentionStatsAlreadyActiveException()
            : base()
        {
        }

        public JoobContentionStatsAlreadyActiveException(string message)
            : base(message)
        {
        }

        public JoobContentionStatsAlreadyActiveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobContentionStatsAlreadyActiveException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Stateless, with the same constructor set as its siblings.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobObjectTrackingAlreadyActiveException : JoobJomException
    {
        protected JoobObjectTrackingAlreadyActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobObjectTrackingAlreadyActiveException()
            : base()
        {
        }

        public JoobObjectTrackingAlreadyActiveException(string message)
            : base(message)
        {
        }

        public JoobObjectTrackingAlreadyActiveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobObjectTrackingAlreadyActiveException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Stateless. Each constructor passes its arguments straight to the base.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobObjectTrackingNotActiveException : JoobJomException
    {
        protected JoobObjectTrackingNotActiveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobObjectTrackingNotActiveException()
            : base()
        {
        }

        public JoobObjectTrackingNotActiveException(string message)
            : base(message)
        {
        }

        public JoobObjectTrackingNotActiveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobObjectTrackingNotActiveException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Carries no lock details itself; only JoobDeadlockException in this namespace exposes lock
    /// properties.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobLockStateObjectLockedException : JoobJomException
    {
        protected JoobLockStateObjectLockedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobLockStateObjectLockedException()
            : base()
        {
        }

        public JoobLockStateObjectLockedException(string message)
            : base(message)
        {
        }

        public JoobLockStateObjectLockedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobLockStateObjectLockedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// No data of its own; any details about the objects involved must come through the message or
    /// the info.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobCannotDeleteParentException : JoobJomException
    {
        protected JoobCannotDeleteParentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobCannotDeleteParentException()
            : base()
        {
        }

        public JoobCannotDeleteParentException(string message)
            : base(message)
        {
        }

        public JoobCannotDeleteParentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobCannotDeleteParentException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// A plain subclass whose constructors only forward to the base.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobInterveningUpdateException : JoobJomException
    {
        protected JoobInterveningUpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInterveningUpdateException()
            : base()
        {
        }

        public JoobInterveningUpdateException(string message)
            : base(message)
        {
        }

        public JoobInterveningUpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobInterveningUpdateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Adds no members, so its serialized form and message handling are those of JoobJomException.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobApplicationSignInRestrictedException : JoobJomException
    {
        protected JoobApplicationSignInRestrictedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobApplicationSignInRestrictedException()
            : base()
        {
        }

        public JoobApplicationSignInRestrictedException(string message)
            : base(message)
        {
        }

        public JoobApplicationSignInRestrictedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobApplicationSignInRestrictedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Keeps no node count; it has the standard forwarding constructors only.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobTooManyAuxiliaryNodesException : JoobJomException
    {
        protected JoobTooManyAuxiliaryNodesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobTooManyAuxiliaryNodesException()
            : base()
        {
        }

        public JoobTooManyAuxiliaryNodesException(string message)
            : base(message)
        {
        }

        public JoobTooManyAuxiliaryNodesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobTooManyAuxiliaryNodesException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Holds no TimeSpan of its own. Code that needs the timeout value gets it only from
    /// JoobDeadlockException's LockTimeout property or from the base info.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobLockTimeoutException : JoobJomException
    {
        protected JoobLockTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobLockTimeoutException()
            : base()
        {
        }

        public JoobLockTimeoutException(string message)
            : base(message)
        {
        }

        public JoobLockTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Any lock information in the info object is not copied to properties here, unlike the
        /// matching JoobDeadlockException constructor.
        /// </summary>
        public JoobLockTimeoutException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Plain forwarding subclass with no state.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobIllegalUpdateException : JoobJomException
    {
        protected JoobIllegalUpdateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobIllegalUpdateException()
            : base()
        {
        }

        public JoobIllegalUpdateException(string message)
            : base(message)
        {
        }

        public JoobIllegalUpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobIllegalUpdateException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// No fields; its type alone tells handlers which condition was reported.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobBackgroundRequestNotCompletedException : JoobJomException
    {
        protected JoobBackgroundRequestNotCompletedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobBackgroundRequestNotCompletedException()
            : base()
        {
        }

        public JoobBackgroundRequestNotCompletedException(string message)
            : base(message)
        {
        }

        public JoobBackgroundRequestNotCompletedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobBackgroundRequestNotCompletedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Stateless subclass with the usual five constructors.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobBackgroundSessionLockException : JoobJomException
    {
        protected JoobBackgroundSessionLockException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobBackgroundSessionLockException()
            : base()
        {
        }

        public JoobBackgroundSessionLockException(string message)
            : base(message)
        {
        }

        public JoobBackgroundSessionLockException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobBackgroundSessionLockException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Forwards every constructor to the base and keeps nothing extra.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobEditionMismatchException : JoobJomException
    {
        protected JoobEditionMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobEditionMismatchException()
            : base()
        {
        }

        public JoobEditionMismatchException(string message)
            : base(message)
        {
        }

        public JoobEditionMismatchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobEditionMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// No members beyond the standard constructors.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobNodeAlreadyInitializedException : JoobJomException
    {
        protected JoobNodeAlreadyInitializedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobNodeAlreadyInitializedException()
            : base()
        {
        }

        public JoobNodeAlreadyInitializedException(string message)
            : base(message)
        {
        }

        public JoobNodeAlreadyInitializedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobNodeAlreadyInitializedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Plain subclass; differs from JoobCannotThawClassInUseException only by type, since neither
    /// adds data.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobClassInUseException : JoobJomException
    {
        protected JoobClassInUseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobClassInUseException()
            : base()
        {
        }

        public JoobClassInUseException(string message)
            : base(message)
        {
        }

        public JoobClassInUseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobClassInUseException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Stateless forwarding subclass.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobClassNeedsReorganizationException : JoobJomException
    {
        protected JoobClassNeedsReorganizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobClassNeedsReorganizationException()
            : base()
        {
        }

        public JoobClassNeedsReorganizationException(string message)
            : base(message)
        {
        }

        public JoobClassNeedsReorganizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobClassNeedsReorganizationException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Unlike the runtime's sealed StackOverflowException, which cannot be caught, this is an
    /// ordinary JoobJomException subclass that can be caught and serialized like its siblings.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobKernelStackOverflowException : JoobJomException
    {
        protected JoobKernelStackOverflowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobKernelStackOverflowException()
            : base()
        {
        }

        public JoobKernelStackOverflowException(string message)
            : base(message)
        {
        }

        public JoobKernelStackOverflowException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobKernelStackOverflowException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Has no members beyond the standard forwarding constructors.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobJomMethodAbortedException : JoobJomException
    {
        protected JoobJomMethodAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobJomMethodAbortedException()
            : base()
        {
        }

        public JoobJomMethodAbortedException(string message)
            : base(message)
        {
        }

        public JoobJomMethodAbortedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobJomMethodAbortedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Like JoobKernelStackOverflowException, an ordinary catchable exception type with no state of
    /// its own.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobExceptionHandlersStackOverflowException : JoobJomException
    {
        protected JoobExceptionHandlersStackOverflowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobExceptionHandlersStackOverflowException()
            : base()
        {
        }

        public JoobExceptionHandlersStackOverflowException(string message)
            : base(message)
        {
        }

        public JoobExceptionHandlersStackOverflowException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobExceptionHandlersStackOverflowException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Keeps no numeric value; any number involved appears only in the message or the base info.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobInvalidPrimeNumberException : JoobJomException
    {
        protected JoobInvalidPrimeNumberException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInvalidPrimeNumberException()
            : base()
        {
        }

        public JoobInvalidPrimeNumberException(string message)
            : base(message)
        {
        }

        public JoobInvalidPrimeNumberException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobInvalidPrimeNumberException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }
    
    /// <summary>
    /// Standard forwarding subclass without fields.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobDuplicatedRelationshipReferenceException : JoobJomException
    {
        protected JoobDuplicatedRelationshipReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDuplicatedRelationshipReferenceException()
            : base()
        {
        }

        public JoobDuplicatedRelationshipReferenceException(string message)
            : base(message)
        {
        }

        public JoobDuplicatedRelationshipReferenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobDuplicatedRelationshipReferenceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Adds nothing to the base; references involved are not exposed as properties.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobObjectHasReferencesException : JoobJomException
    {
        protected JoobObjectHasReferencesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobObjectHasReferencesException()
            : base()
        {
        }

        public JoobObjectHasReferencesException(string message)
            : base(message)
        {
        }

        public JoobObjectHasReferencesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public JoobObjectHasReferencesException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>
    /// Adds a SchemaName property taken from the info's AdditionalData, formats Cause with it, and
    /// round-trips it through serialization under the key SchemaName.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobInvalidSchemaException : JoobJomException
    {
        /// <summary>
        /// Reads SchemaName back under the key GetObjectData wrote. A null stored there comes back
        /// as null. Cause is not formatted again here, so the text stays as it was when serialized.
        /// </summary>
        protected JoobInvalidSchemaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetValue throws SerializationException if the stream lacks this key, so an instance
            // serialized without it cannot be rebuilt as this type.
            this.SchemaName = (string)info.GetValue("SchemaName", typeof(string));
        }

        /// <summary>
        /// SchemaName stays null when built this way or by the other two constructors below,
        /// because only the info overload assigns it.
        /// </summary>
        public JoobInvalidSchemaException()
            : base()
        {
        }

        public JoobInvalidSchemaException(string message)
            : base(message)
        {
        }

        public JoobInvalidSchemaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Takes the schema name from the info's AdditionalData and falls back to an empty string,
        /// so SchemaName is never null after this constructor. With a null info, the read of
        /// AdditionalData throws NullReferenceException unless the base constructor has already
        /// thrown.
        /// </summary>
        public JoobInvalidSchemaException(string message, JomExceptionInfo info)
            : base(message, info)
        {
            // The empty default covers three cases: no AdditionalData, no SchemaName entry, or an
            // entry that is not a string.
            string schemeName = string.Empty;
            // Checking for null before Contains avoids a NullReferenceException when the info has
            // no additional data at all.
            if (info.AdditionalData != null && info.AdditionalData.Contains("SchemaName"))
            {
                // The as-cast yields null for a value of any other type. For example, an entry
                // holding the number 42 leaves the name empty rather than converting it to "42".
                string obj = info.AdditionalData["SchemaName"] as string;
                if (obj != null)
                {
                    schemeName = obj;
                }
            }

            // Assigned before Cause is formatted, so the property and the text inside Cause hold
            // the same name at this point.
            this.SchemaName = schemeName;
            // Cause is used as a composite format string with the schema name as argument {0}. For
            // example, a Cause of "Schema {0} is invalid" with the name "Orders" becomes "Schema
            // Orders is invalid". A Cause holding braces that are not a valid placeholder for one
            // argument, such as "{1}", makes string.Format throw FormatException. A null Cause (no
            // resource text for the code) stays null.
            if (this.Cause != null)
                this.Cause = string.Format(CultureInfo.CurrentCulture, this.Cause, schemeName);
        }

        /// <summary>
        /// Has a public setter, unlike the Deadlock properties. Changing it later alters what
        /// GetObjectData writes but not the Cause text already formatted in the constructor.
        /// </summary>
        public string SchemaName { get; set; }

        /// <summary>
        /// Writes the base data, then SchemaName. The key must match the read in the protected
        /// constructor and must not clash with any name the base wrote.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Maintainability",
            "CA1507:UseNameofInPlaceOfString",
            Justification = "These don't exist as variables in the code so can't use nameof")]
        [System.Security.SecurityCritical]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // Called first so the inherited data, including Cause, goes into the stream along with
            // the schema name.
            base.GetObjectData(info, context);

            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }

            // A null SchemaName is stored as null and comes back as null on deserialization.
            info.AddValue("SchemaName", this.SchemaName);
        }
    }

    /// <summary>
    /// A plain forwarding subclass like most here, with no data of its own.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Maintainability",
        "CA1515:ConsiderMakingPublicTypesInternal",
        Justification = "Exceptions need to remain public")]
    [System.Serializable]
    public class JoobLocalFileMismatchException : JoobJomException
    {
        protected JoobLocalFileMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobLocalFileMismatchException()
            : base()
        {
        }

        public JoobLocalFileMismatchException(string message)
            : base(message)
        {
        }

        public JoobLocalFileMismatchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Hands the info to the base without reading any of its fields.
        /// </summary>
        public JoobLocalFileMismatchException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

}
