using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// GSPFlags::deleteObject tried to delete a composite or dependent
    /// lifespan of an object, while the object's owner object is locked
    /// for read or loaded in a load state.
    /// </summary>
    [Serializable]
    public class JoobOwnerObjectLockedException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOwnerObjectLockedException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobOwnerObjectLockedException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOwnerObjectLockedException"/> class.
        /// </summary>
        public JoobOwnerObjectLockedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOwnerObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobOwnerObjectLockedException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOwnerObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobOwnerObjectLockedException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOwnerObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobOwnerObjectLockedException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
