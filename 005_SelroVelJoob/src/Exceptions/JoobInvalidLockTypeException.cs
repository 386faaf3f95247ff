using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Property of sub object is locked by owner object, value given for
    /// the lock type parameter of an object Put operation by any user is
    /// not the same as the lock type for the value to be overwritten.
    /// </summary>
    [Serializable]
    public class JoobInvalidLockTypeException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLockTypeException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidLockTypeException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLockTypeException"/> class.
        /// </summary>
        public JoobInvalidLockTypeException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLockTypeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidLockTypeException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLockTypeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidLockTypeException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLockTypeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidLockTypeException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
