/*
 * Declares exception types that differ only by type, so calling code can pick out a failure
 * condition with a catch clause on that type. None of them adds fields or behaviour. Each class
 * has the same set of constructors, and each constructor passes its arguments unchanged to the
 * matching base constructor. That set is a protected serialization constructor plus public ones
 * taking nothing, a message, a message with an inner exception, or a message with a
 * JomExceptionInfo. The classes before the last region derive from JoobJomException and the rest
 * from JoobSynchronizedDatabaseServiceException, so a single catch on either base also covers
 * every class listed under it.
 */
using System;

namespace SelroVel.Joob.Exceptions
{


    #region Standard exceptions

    /// <summary>
    /// See the platform documentation for details.
    /// </summary>
    [Serializable()]
    public class JoobCannotEstablishInverseException : JoobJomException
    {
        // Constructors:

        protected JoobCannotEstablishInverseException
        (System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// With no constructor initializer written, C# inserts an implicit base() call, so this
        /// chains to the parameterless JoobJomException constructor and the message is whatever
        /// that base chain supplies.
        /// </summary>
        public JoobCannotEstablishInverseException() { }

        /// <summary>
        /// The text goes to the base without any check here, so a null or empty message is
        /// forwarded exactly as given.
        /// </summary>
        public JoobCannotEstablishInverseException(System.String message)
             : base(message) { }

        /// <summary>
        /// Both arguments reach the base untouched. This class neither wraps nor inspects the inner
        /// exception, so the causing exception is kept only if the caller passes the exception
        /// object here rather than just its text.
        /// </summary>
        public JoobCannotEstablishInverseException
        (System.String message, System.Exception innerException)
             : base(message, innerException) { }

        /// <summary>
        /// The JomExceptionInfo is not read or stored by this class; it is simply handed to the
        /// base. If JomExceptionInfo is a reference type, a call whose second argument is a bare
        /// null fits this overload and the inner-exception overload equally and will not compile,
        /// so cast the null to the type you mean.
        /// </summary>
        public JoobCannotEstablishInverseException
        (System.String message, JomExceptionInfo info)
            : base(message, info) { }
    }

    /// <summary>
    /// See the platform documentation for details.
    /// </summary>
    [Serializable()]
    public class JoobAutomaticLockIgnoredException : JoobJomException
    {
        // Constructors:

        protected JoobAutomaticLockIgnoredException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        /// <summary>
        /// An instance built without arguments is still a distinct type, so handlers that match on
        /// the type rather than on message text handle it the same way as one built with a message.
        /// </summary>
        public JoobAutomaticLockIgnoredException() { }

        /// <summary>
        /// Overload resolution picks this constructor only for a single argument of static type
        /// string; a single null literal also lands here because no other one-parameter public
        /// constructor exists.
        /// </summary>
        public JoobAutomaticLockIgnoredException(System.String message)
             : base(message) { }

        /// <summary>
        /// Use this overload when turning a lower-level failure into this type, so the original
        /// exception object goes to the base instead of being dropped at this point.
        /// </summary>
        public JoobAutomaticLockIgnoredException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        /// <summary>
        /// Like the other info overload above, this one keeps nothing itself; any detail the
        /// handler needs must already be inside the JomExceptionInfo or the message.
        /// </summary>
        public JoobAutomaticLockIgnoredException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// See the platform documentation for details.
    /// </summary>
    [Serializable()]
    public class JoobLockCannotBeContinuedException : JoobJomException
    {
        // Constructors:

        protected JoobLockCannotBeContinuedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        /// <summary>
        /// Falls back on the base's parameterless constructor through the implicit base() call,
        /// since no initializer is written.
        /// </summary>
        public JoobLockCannotBeContinuedException() { }

        public JoobLockCannotBeContinuedException(System.String message)
             : base(message) { }

        public JoobLockCannotBeContinuedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        /// <summary>
        /// The three-argument variants do not exist here; to carry both an inner exception and a
        /// JomExceptionInfo, a caller must choose one of these overloads, because no constructor
        /// accepts both.
        /// </summary>
        public JoobLockCannotBeContinuedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    #endregion

    #region Joob exceptions

    /// <summary>
    /// The attribute is repeated on this class because SerializableAttribute is not inherited.
    /// Without it here, the runtime formatter would refuse to serialize an instance of this exact
    /// type, whatever its base declares.
    /// </summary>
    [Serializable()]
    public class JoobNotificationSubscriberNotFoundException : JoobJomException
    {
        // Constructors:

        protected JoobNotificationSubscriberNotFoundException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        /// <summary>
        /// No initializer is written, so C# chains this to the base's parameterless constructor.
        /// </summary>
        public JoobNotificationSubscriberNotFoundException() { }

        public JoobNotificationSubscriberNotFoundException(System.String message)
             : base(message) { }

        public JoobNotificationSubscriberNotFoundException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobNotificationSubscriberNotFoundException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Derives directly from JoobJomException, so within one try statement a catch for this type
    /// must come before any catch for JoobJomException. Otherwise the later clause is unreachable
    /// and the compiler rejects the order.
    /// </summary>
    [Serializable()]
    public class JoobUpgradeNotRunException : JoobJomException
    {
        // Constructors:

        protected JoobUpgradeNotRunException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobUpgradeNotRunException() { }

        public JoobUpgradeNotRunException(System.String message)
             : base(message) { }

        public JoobUpgradeNotRunException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobUpgradeNotRunException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The class holds nothing beyond constructors. Any detail about which class or operation was
    /// involved has to travel in the message, the inner exception or the JomExceptionInfo passed at
    /// construction.
    /// </summary>
    [Serializable()]
    public class JoobSystemClassCreateNotAllowedException : JoobJomException
    {
        // Constructors:

        protected JoobSystemClassCreateNotAllowedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                : base(info, context) { }

        public JoobSystemClassCreateNotAllowedException() { }

        public JoobSystemClassCreateNotAllowedException
            (System.String message)
                : base(message) { }

        public JoobSystemClassCreateNotAllowedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSystemClassCreateNotAllowedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// This type has the same shape as JoobSystemClassCreateNotAllowedException but neither class
    /// derives from the other. A catch for one therefore never catches the other, and handlers can
    /// tell them apart by type alone.
    /// </summary>
    [Serializable()]
    public class JoobSystemClassDeleteNotAllowedException : JoobJomException
    {
        // Constructors:

        protected JoobSystemClassDeleteNotAllowedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSystemClassDeleteNotAllowedException() { }

        public JoobSystemClassDeleteNotAllowedException
            (System.String message)
                : base(message) { }

        public JoobSystemClassDeleteNotAllowedException
            (System.String message, System.Exception innerException)
                : base(message, innerException) { }

        public JoobSystemClassDeleteNotAllowedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Public and not sealed, so other code may derive from it. Such a subclass needs its own
    /// Serializable attribute and its own protected SerializationInfo and StreamingContext
    /// constructor chaining here to remain deserializable.
    /// </summary>
    [Serializable()]
    public class JoobTooManySubObjectsException : JoobJomException
    {
        // Constructors:

        protected JoobTooManySubObjectsException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                : base(info, context) { }

        public JoobTooManySubObjectsException() { }

        public JoobTooManySubObjectsException(System.String message)
             : base(message) { }

        public JoobTooManySubObjectsException
            (System.String message, System.Exception innerException)
                : base(message, innerException) { }

        public JoobTooManySubObjectsException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The protected constructor taking SerializationInfo and StreamingContext is what the runtime
    /// formatter calls when rebuilding an instance. Removing it makes deserialization of this type
    /// fail with a SerializationException, while normal construction through the public overloads
    /// keeps working.
    /// </summary>
    [Serializable()]
    public class JoobTooManySlobsAndBlobsException : JoobJomException
    {
        // Constructors:

        protected JoobTooManySlobsAndBlobsException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobTooManySlobsAndBlobsException() { }

        public JoobTooManySlobsAndBlobsException(System.String message)
             : base(message) { }

        public JoobTooManySlobsAndBlobsException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobTooManySlobsAndBlobsException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// When rethrowing another exception as this type, build it with the message and
    /// inner-exception overload so that the first exception is handed on to the base rather than
    /// lost.
    /// </summary>
    [Serializable()]
    public class JoobAutomaticUpdateAbortedException : JoobJomException
    {
        // Constructors:

        protected JoobAutomaticUpdateAbortedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobAutomaticUpdateAbortedException() { }

        public JoobAutomaticUpdateAbortedException(System.String message)
             : base(message) { }

        public JoobAutomaticUpdateAbortedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobAutomaticUpdateAbortedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Which constructor runs is chosen by the static argument types. For example, ("text") picks
    /// the string overload, ("text", someException) the inner-exception one, and ("text", someInfo)
    /// the JomExceptionInfo one.
    /// </summary>
    [Serializable()]
    public class JoobNoLibraryForMethodException : JoobJomException
    {
        // Constructors:

        protected JoobNoLibraryForMethodException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobNoLibraryForMethodException() { }

        public JoobNoLibraryForMethodException(System.String message)
             : base(message) { }

        public JoobNoLibraryForMethodException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobNoLibraryForMethodException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Handlers can match this type with a dedicated catch placed ahead of a broader
    /// JoobJomException catch. The order matters because the first matching clause in a try
    /// statement is the one that runs.
    /// </summary>
    [Serializable()]
    public class JoobTransactionMustBeAbortedException : JoobJomException
    {
        // Constructors:

        protected JoobTransactionMustBeAbortedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobTransactionMustBeAbortedException() { }

        public JoobTransactionMustBeAbortedException(System.String message)
             : base(message) { }

        public JoobTransactionMustBeAbortedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobTransactionMustBeAbortedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Nothing here records a duration or a limit. If the value that was exceeded matters to a
    /// handler, it must be put into the message or the JomExceptionInfo when the exception is
    /// constructed.
    /// </summary>
    [Serializable()]
    public class JoobApplicationStartupTimeoutException : JoobJomException
    {
        // Constructors:

        protected JoobApplicationStartupTimeoutException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobApplicationStartupTimeoutException() { }

        public JoobApplicationStartupTimeoutException(System.String message)
             : base(message) { }

        public JoobApplicationStartupTimeoutException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobApplicationStartupTimeoutException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The exception keeps no reference to the property or the offending type because the class has
    /// no fields to hold them. Supply those names through the message text.
    /// </summary>
    [Serializable()]
    public class JoobInvalidTypeForPropertyException : JoobJomException
    {
        // Constructors:

        protected JoobInvalidTypeForPropertyException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobInvalidTypeForPropertyException() { }

        public JoobInvalidTypeForPropertyException(System.String message)
             : base(message) { }

        public JoobInvalidTypeForPropertyException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobInvalidTypeForPropertyException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// No size or limit is stored on the instance; only the type tells handlers which case
    /// occurred, so any figures belong in the message.
    /// </summary>
    [Serializable()]
    public class JoobNotificationObjectTooBigException : JoobJomException
    {
        // Constructors:

        protected JoobNotificationObjectTooBigException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobNotificationObjectTooBigException() { }

        public JoobNotificationObjectTooBigException(System.String message)
             : base(message) { }

        public JoobNotificationObjectTooBigException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobNotificationObjectTooBigException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Serializable() with empty parentheses is the same SerializableAttribute as the
    /// System.Serializable() form used further down. The using System directive at the top makes
    /// the two spellings equivalent.
    /// </summary>
    [Serializable()]
    public class JoobOperationProhibitedException : JoobJomException
    {
        // Constructors:

        protected JoobOperationProhibitedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobOperationProhibitedException() { }

        public JoobOperationProhibitedException(System.String message)
             : base(message) { }

        public JoobOperationProhibitedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobOperationProhibitedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Catching by this type matches exactly this class and any class derived from it. That is
    /// narrower and steadier than filtering a JoobJomException with a when clause on its message
    /// text.
    /// </summary>
    [Serializable()]
    public class JoobDuplicatedArrayInverseValueException : JoobJomException
    {
        // Constructors:

        protected JoobDuplicatedArrayInverseValueException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobDuplicatedArrayInverseValueException() { }

        public JoobDuplicatedArrayInverseValueException(System.String message)
             : base(message) { }

        public JoobDuplicatedArrayInverseValueException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobDuplicatedArrayInverseValueException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Only constructors are defined, so no validation of the constraint happens here. Whatever
    /// detail is passed in is forwarded, and the base decides what becomes of it.
    /// </summary>
    [Serializable()]
    public class JoobInvalidConstraintException : JoobJomException
    {
        // Constructors:

        protected JoobInvalidConstraintException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobInvalidConstraintException() { }

        public JoobInvalidConstraintException(System.String message)
             : base(message) { }

        public JoobInvalidConstraintException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobInvalidConstraintException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// This class and the four after it spell the attribute as System.Serializable(). It is the
    /// same attribute as the short form used elsewhere in this file.
    /// </summary>
    [System.Serializable()]
    public class JoobEstablishedInverseException : JoobJomException
    {
        // Constructors:

        protected JoobEstablishedInverseException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobEstablishedInverseException() { }

        public JoobEstablishedInverseException(System.String message)
            : base(message) { }

        public JoobEstablishedInverseException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobEstablishedInverseException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Like JoobAutomaticUpdateAbortedException above, this derives straight from JoobJomException
    /// and not from its sibling. A handler meant for both must catch each type or their common
    /// base.
    /// </summary>
    [System.Serializable()]
    public class JoobAutomaticDeleteAbortedException : JoobJomException
    {
        // Constructors:

        protected JoobAutomaticDeleteAbortedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobAutomaticDeleteAbortedException() { }

        public JoobAutomaticDeleteAbortedException(System.String message)
            : base(message) { }

        public JoobAutomaticDeleteAbortedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobAutomaticDeleteAbortedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// No state other than what the base holds is attached. Code that needs to know which account
    /// or session was refused must read it from the message or the JomExceptionInfo supplied when
    /// the exception was created.
    /// </summary>
    [System.Serializable()]
    public class JoobSignInDisabledException : JoobJomException
    {
        // Constructors:

        protected JoobSignInDisabledException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSignInDisabledException() { }

        public JoobSignInDisabledException(System.String message)
            : base(message) { }

        public JoobSignInDisabledException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSignInDisabledException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The exception does not keep the identifier that reached the limit. A caller that must report
    /// it should include the value in the message, for example by formatting it into the string
    /// passed to the one-argument constructor.
    /// </summary>
    [System.Serializable()]
    public class JoobMaximumInstanceIdReachedException : JoobJomException
    {
        // Constructors:

        protected JoobMaximumInstanceIdReachedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobMaximumInstanceIdReachedException() { }

        public JoobMaximumInstanceIdReachedException(System.String message)
            : base(message) { }

        public JoobMaximumInstanceIdReachedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobMaximumInstanceIdReachedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Apart from its name, this type is built exactly like its neighbours. Changing its base would
    /// move it out of reach of existing JoobJomException handlers, so keep the base unless every
    /// catch site is rechecked.
    /// </summary>
    [System.Serializable()]
    public class JoobLocalExceptionHandlersOverflowException : JoobJomException
    {
        // Constructors:

        protected JoobLocalExceptionHandlersOverflowException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobLocalExceptionHandlersOverflowException() { }

        public JoobLocalExceptionHandlersOverflowException(System.String message)
            : base(message) { }

        public JoobLocalExceptionHandlersOverflowException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobLocalExceptionHandlersOverflowException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// This is a separate type from JoobUpgradeNotRunException earlier in the file. The two share
    /// only the JoobJomException base, so a catch written for one does not intercept the other.
    /// </summary>
    [Serializable()]
    public class JoobUpgradeNotCompleteException : JoobJomException
    {
        // Constructors:

        protected JoobUpgradeNotCompleteException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobUpgradeNotCompleteException() { }

        public JoobUpgradeNotCompleteException(System.String message)
            : base(message) { }

        public JoobUpgradeNotCompleteException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobUpgradeNotCompleteException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The last class derived from JoobJomException in this file. A handler placed between a catch
    /// for this type and one for the base sees it only when the specific clause is absent.
    /// </summary>
    [Serializable()]
    public class JoobObjectIsDirtyException : JoobJomException
    {
        // Constructors:

        protected JoobObjectIsDirtyException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobObjectIsDirtyException() { }

        public JoobObjectIsDirtyException(System.String message)
            : base(message) { }

        public JoobObjectIsDirtyException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobObjectIsDirtyException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }
    #endregion

    #region SynchronizedDatabaseService.Exceptions

    /// <summary>
    /// From here to the end of the file, the classes derive from
    /// JoobSynchronizedDatabaseServiceException instead of JoobJomException. A single catch on that
    /// base takes in all of them.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceIncompleteJournalException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceIncompleteJournalException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        /// <summary>
        /// With no initializer written, C# chains this to
        /// JoobSynchronizedDatabaseServiceException's parameterless constructor.
        /// </summary>
        public JoobSynchronizedDatabaseServiceIncompleteJournalException() { }

        public JoobSynchronizedDatabaseServiceIncompleteJournalException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceIncompleteJournalException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceIncompleteJournalException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// All four public overloads forward to the constructor of
    /// JoobSynchronizedDatabaseServiceException with the same parameter list. That base therefore
    /// has to keep offering matching constructors, or this class stops compiling.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceNotInitializedException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceNotInitializedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceNotInitializedException() { }

        public JoobSynchronizedDatabaseServiceNotInitializedException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceNotInitializedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceNotInitializedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Distinct from JoobSynchronizedDatabaseServiceMissingPrimaryNameException that follows.
    /// Neither derives from the other, so code that should react to both must catch each one or
    /// their shared base.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceMissingNameException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceMissingNameException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceMissingNameException() { }

        public JoobSynchronizedDatabaseServiceMissingNameException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceMissingNameException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceMissingNameException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The missing name itself is not stored. The class has no fields, so put the name or its role
    /// into the message when constructing.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceMissingPrimaryNameException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceMissingPrimaryNameException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceMissingPrimaryNameException() { }

        public JoobSynchronizedDatabaseServiceMissingPrimaryNameException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceMissingPrimaryNameException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceMissingPrimaryNameException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The pairing with JoobSynchronizedDatabaseServiceSecondaryNotFoundException further down is
    /// by name only. Both derive directly from the same base, and a catch for one leaves the other
    /// uncaught.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceSecondaryNotAttachedException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceSecondaryNotAttachedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceSecondaryNotAttachedException() { }

        public JoobSynchronizedDatabaseServiceSecondaryNotAttachedException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceSecondaryNotAttachedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceSecondaryNotAttachedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The offending command is not kept on the exception. Pass it in the message or the
    /// JomExceptionInfo if handlers or logs need it.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceInvalidCommandException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceInvalidCommandException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceInvalidCommandException() { }

        public JoobSynchronizedDatabaseServiceInvalidCommandException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceInvalidCommandException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceInvalidCommandException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// This class and JoobSynchronizedDatabaseServiceIllegalOnPrimaryException are separate sibling
    /// types. A handler that treats both alike can catch their common base or list both in separate
    /// clauses.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceIllegalOnSecondaryException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceIllegalOnSecondaryException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceIllegalOnSecondaryException() { }

        public JoobSynchronizedDatabaseServiceIllegalOnSecondaryException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceIllegalOnSecondaryException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceIllegalOnSecondaryException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Also a separate type from JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException
    /// below. The three classes whose names mention primary and secondary share only the
    /// JoobSynchronizedDatabaseServiceException base.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceIllegalOnPrimaryException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceIllegalOnPrimaryException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceIllegalOnPrimaryException() { }

        public JoobSynchronizedDatabaseServiceIllegalOnPrimaryException(System.String message)
            : base(message) { }

        /// <summary>
        /// Forwarding the inner exception keeps the original failure with this one, so a handler
        /// can inspect the cause after catching this type.
        /// </summary>
        public JoobSynchronizedDatabaseServiceIllegalOnPrimaryException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceIllegalOnPrimaryException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Nothing identifying the secondary is stored here. Any name or address that was searched for
    /// must go into the message text.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceSecondaryNotFoundException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceSecondaryNotFoundException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceSecondaryNotFoundException() { }

        public JoobSynchronizedDatabaseServiceSecondaryNotFoundException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceSecondaryNotFoundException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceSecondaryNotFoundException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The class offers the same constructors as its siblings and no more. Because no
    /// three-argument constructor exists, a JomExceptionInfo and an inner exception cannot both be
    /// attached at once.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceTakeoverException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceTakeoverException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceTakeoverException() { }

        public JoobSynchronizedDatabaseServiceTakeoverException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceTakeoverException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceTakeoverException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// No count or maximum is kept on the instance. If the limit and the attempted number matter,
    /// format them into the message, for example a limit of four with a fifth attach attempt.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceMaxSecondariesExceededException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceMaxSecondariesExceededException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceMaxSecondariesExceededException() { }

        public JoobSynchronizedDatabaseServiceMaxSecondariesExceededException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceMaxSecondariesExceededException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceMaxSecondariesExceededException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Only the type marks this case; no retry hint or wait time is carried. A caller that wants to
    /// retry has to decide that from the type alone or from data it placed in the message.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceTrackerBusyException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceTrackerBusyException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceTrackerBusyException() { }

        public JoobSynchronizedDatabaseServiceTrackerBusyException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceTrackerBusyException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceTrackerBusyException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The timeout value is not recorded on the exception. If the elapsed or allowed time is needed
    /// downstream, include it in the message or the JomExceptionInfo.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceResponseTimeoutException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceResponseTimeoutException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceResponseTimeoutException() { }

        public JoobSynchronizedDatabaseServiceResponseTimeoutException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceResponseTimeoutException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceResponseTimeoutException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Because the class is Serializable and keeps the protected serialization constructor, an
    /// instance can be written out and read back by the runtime formatter as this exact type. The
    /// base chain must support that too.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException() { }

        public JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceReorganizationInvalidatesBackupException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// This type and the IllegalOnPrimary class above have no inheritance link. A catch for one
    /// does not match the other, even though their names suggest related conditions.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException() { }

        public JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceLegalOnlyOnSecondaryException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The transaction being looked up is not stored. Any identifier must be carried in the
    /// message, since the class has no fields.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceTransactionNotFoundException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceTransactionNotFoundException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceTransactionNotFoundException() { }

        public JoobSynchronizedDatabaseServiceTransactionNotFoundException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceTransactionNotFoundException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceTransactionNotFoundException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The attribute here uses System.Serializable(); the next classes switch back to the short
    /// Serializable() form. Both spell the same attribute.
    /// </summary>
    [System.Serializable()]
    public class JoobSynchronizedDatabaseServiceInvalidTranStatusException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceInvalidTranStatusException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceInvalidTranStatusException() { }

        public JoobSynchronizedDatabaseServiceInvalidTranStatusException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceInvalidTranStatusException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceInvalidTranStatusException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// Neither version involved is kept on the instance. Pass both in the message so a handler can
    /// show which side differed.
    /// </summary>
    [Serializable()]
    public class JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException() { }

        public JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceUpgradeVersionMismatchException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The conflicting name is not held by the exception; put it into the message when constructing
    /// so it reaches handlers and logs.
    /// </summary>
    [Serializable()]
    public class JoobSynchronizedDatabaseServiceNameConflictException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceNameConflictException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceNameConflictException() { }

        public JoobSynchronizedDatabaseServiceNameConflictException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceNameConflictException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        public JoobSynchronizedDatabaseServiceNameConflictException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }

    /// <summary>
    /// The last of the JoobSynchronizedDatabaseServiceException subclasses. Adding another one
    /// means copying this shape, including the Serializable attribute and the protected
    /// serialization constructor, since neither is picked up from the base.
    /// </summary>
    [Serializable()]
    public class JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException : JoobSynchronizedDatabaseServiceException
    {
        // Constructors:

        protected JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException
            (System.Runtime.Serialization.SerializationInfo info,
             System.Runtime.Serialization.StreamingContext context)
                 : base(info, context) { }

        public JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException() { }

        public JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException(System.String message)
            : base(message) { }

        public JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException
            (System.String message, System.Exception innerException)
                 : base(message, innerException) { }

        /// <summary>
        /// Like the other info overloads in this file, it only passes the JomExceptionInfo on; this
        /// class neither reads nor keeps it.
        /// </summary>
        public JoobSynchronizedDatabaseServiceSecondarySingleUserNotAllowedException
            (System.String message, JomExceptionInfo info)
                : base(message, info) { }
    }
    #endregion
}
