/*
 * Holds the full set of details for one error as read-only properties: the constructor copies each
 * argument straight into a property whose setter is private, so outside code cannot change an
 * instance once it is built. JoobJomException reads it in its info constructor and in
 * CreateFormattedException, copying the message and code fields and merging AdditionalData into
 * the exception's Data.
 */
using System;
using System.Collections;

namespace SelroVel.Joob
{
    public sealed class JomExceptionInfo
    {
        /// <summary>
        /// No argument is validated, so null strings, a null AdditionalData and null-object ids are
        /// stored as given; the parameter named level is stored in NestingLevel.
        /// </summary>
        public JomExceptionInfo(int exceptionClassNo, int errorCode, string errorText, int category, string errorItem,
            ObjectId errorObject, string extendedErrorText, JomExceptionKind kind, int level, int remoteErrorCode,
            Client.LockDuration lockDuration, TimeSpan lockTimeout, Client.LockType lockType, ObjectId targetLockedBy,
            ObjectId lockTarget, ObjectId obtainedLock, string cause, string action, IDictionary additionalData)
        {
            ExceptionClassNo = exceptionClassNo;
            ErrorCode = errorCode;
            Category = category;
            ErrorItem = errorItem;
            ErrorText = errorText;
            ErrorObject = errorObject;
            ExtendedErrorText = extendedErrorText;
            Kind = kind;
            NestingLevel = level;
            RemoteErrorCode = remoteErrorCode;
            LockDuration = lockDuration;
            LockTimeout = lockTimeout;
            LockType = lockType;
            TargetLockedBy = targetLockedBy;
            LockTarget = lockTarget;
            ObtainedLock = obtainedLock;
            Cause = cause;
            Action = action;
            AdditionalData = additionalData;
        }

        public int Category { get; private set; }

        public int ErrorCode { get; private set; }

        public string ErrorItem { get; private set; }

        public string ErrorText { get; private set; }

        public ObjectId ErrorObject { get; private set; }

        public int ExceptionClassNo { get; private set; }

        public string ExtendedErrorText { get; private set; }

        public JomExceptionKind Kind { get; private set; }

        public int NestingLevel { get; private set; }

        public int RemoteErrorCode { get; private set; }

        /// <summary>
        /// The lock fields, LockDuration through ObtainedLock, are held only here; the
        /// JoobJomException constructor shown does not copy them into the exception.
        /// </summary>
        public Client.LockDuration LockDuration { get; private set; }

        public TimeSpan LockTimeout { get; private set; }

        public Client.LockType LockType { get; private set; }

        public ObjectId TargetLockedBy { get; private set; }

        public ObjectId LockTarget { get; private set; }

        public ObjectId ObtainedLock { get; private set; }

        public string Cause { get; private set; }

        public string Action { get; private set; }

        /// <summary>
        /// Internal, so only this assembly sees it; JoobJomException skips it when null and
        /// otherwise copies each entry into Exception.Data.
        /// </summary>
        internal IDictionary AdditionalData { get; private set; }
    }
}
