using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot manually create or delete a sub object.
    /// </summary>
    [Serializable]
    public class JoobSubObjectLockedException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectLockedException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobSubObjectLockedException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectLockedException"/> class.
        /// </summary>
        public JoobSubObjectLockedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobSubObjectLockedException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobSubObjectLockedException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectLockedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobSubObjectLockedException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
