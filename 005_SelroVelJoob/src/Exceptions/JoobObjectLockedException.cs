using System;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Lock of an object or undelete object failed due to incompatible lock.
    /// </summary>
    [Serializable]
    public class JoobObjectLockedException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectLockedException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobObjectLockedException(SerializationInfo info, StreamingContext context)
        : base(info, context) =>
            (this.LockDuration, this.LockTimeout, this.LockType, this.TargetLockedBy,
            this.LockTarget) = (
            (SelroVel.Joob.Client.LockDuration)info.GetValue("LockDuration", typeof(SelroVel.Joob.Client.LockDuration)),
            (TimeSpan)info.GetValue("LockTimeout", typeof(TimeSpan)),
            (SelroVel.Joob.Client.LockType)info.GetValue("LockType", typeof(SelroVel.Joob.Client.LockType)),
            (ObjectId)info.GetValue("TargetLockedBy", typeof(ObjectId)),
            (ObjectId)info.GetValue("LockTarget", typeof(ObjectId)));

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectLockedException"/> class.
        /// </summary>
        public JoobObjectLockedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobObjectLockedException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobObjectLockedException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobObjectLockedException(string message, JomExceptionInfo info)
        : base(message, info) =>
            (this.LockDuration, this.LockTimeout, this.LockType, this.TargetLockedBy, this.LockTarget) = (
                info.LockDuration,
                info.LockTimeout,
                info.LockType,
                info.TargetLockedBy,
                info.LockTarget);

        /// <summary>
        /// Gets the lock duration.
        /// </summary>
        /// <value>
        /// The lock duration.
        /// </value>
        public LockDuration LockDuration { get; private set; }

        /// <summary>
        /// Gets the lock timeout.
        /// </summary>
        /// <value>
        /// The lock timeout.
        /// </value>
        public TimeSpan LockTimeout { get; private set; }

        /// <summary>
        /// Gets the type of the lock.
        /// </summary>
        /// <value>
        /// The type of the lock.
        /// </value>
        public LockType LockType { get; private set; }

        /// <summary>
        /// Gets the object id of the app object which acquired the lock.
        /// </summary>
        /// <value>
        /// <see cref="ObjectId"/> of the app object which acquired the lock.
        /// </value>
        public ObjectId TargetLockedBy { get; private set; }

        /// <summary>
        /// Gets the object id of the app object which was locked.
        /// </summary>
        /// <value>
        /// The lock target.
        /// </value>
        public ObjectId LockTarget { get; private set; }

        /// <summary>
        /// When overridden in a derived class, sets the
        /// <see cref="SerializationInfo"/> with information about
        /// the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/>
        ///  that holds the serialized object data about the exception
        ///  being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/>
        ///  that contains contextual information about the source
        ///  or destination.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="info"/> parameter is a null reference.
        /// </exception>
        [SecurityCritical]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // The inherited exception state is written first; the lock details below are added
            // alongside it.
            base.GetObjectData(info, context);

            // The null check follows the base call, so the base method handles a null info before
            // this throw can happen.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // All five keys must match the names and types read in the serialization constructor.
            // That constructor calls GetValue for every key, so a missing key makes
            // deserialization fail rather than fall back to a default.
            info.AddValue("LockDuration", this.LockDuration);
            // The TimeSpan is stored as a whole value and read back with typeof(TimeSpan).
            info.AddValue("LockTimeout", this.LockTimeout);
            // The enum is stored as its own type and cast back on read, so renumbering LockType
            // members changes what older serialized data means.
            info.AddValue("LockType", this.LockType);
            // This is the object that held the lock; LockTarget below is the object that was
            // locked. The two must not be swapped between write and read.
            info.AddValue("TargetLockedBy", this.TargetLockedBy);
            // Keep the order here the same as the tuple in the constructors to make mismatches
            // easy to spot, although serialization itself goes by key, not order.
            info.AddValue("LockTarget", this.LockTarget);
        }
    }
}
