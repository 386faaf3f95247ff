using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// The method timed out waiting for an object to become available.
    /// </summary>
    [Serializable]
    public class JoobTimeoutException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobTimeoutException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobTimeoutException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobTimeoutException"/> class.
        /// </summary>
        public JoobTimeoutException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobTimeoutException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobTimeoutException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobTimeoutException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobTimeoutException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobTimeoutException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobTimeoutException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
