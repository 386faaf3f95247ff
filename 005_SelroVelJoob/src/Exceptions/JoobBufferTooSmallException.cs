using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You attempted to get binary or text data from a field, but
    /// your buffer is too small to hold the data.
    /// </summary>
    [Serializable]
    public class JoobBufferTooSmallException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferTooSmallException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobBufferTooSmallException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferTooSmallException"/> class.
        /// </summary>
        public JoobBufferTooSmallException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferTooSmallException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobBufferTooSmallException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferTooSmallException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobBufferTooSmallException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferTooSmallException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobBufferTooSmallException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
