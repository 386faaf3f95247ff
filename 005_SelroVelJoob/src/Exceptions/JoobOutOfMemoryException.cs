using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Insufficient memory available to continue. You need to free some
    /// memory to continue processing.
    /// </summary>
    [Serializable]
    public class JoobOutOfMemoryException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOutOfMemoryException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobOutOfMemoryException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOutOfMemoryException"/> class.
        /// </summary>
        public JoobOutOfMemoryException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOutOfMemoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobOutOfMemoryException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOutOfMemoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobOutOfMemoryException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOutOfMemoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobOutOfMemoryException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
