using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Stack limit exceeded.
    /// </summary>
    [Serializable]
    public sealed class JoobStackOverflowException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobStackOverflowException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        private JoobStackOverflowException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobStackOverflowException"/> class.
        /// </summary>
        public JoobStackOverflowException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobStackOverflowException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobStackOverflowException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobStackOverflowException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobStackOverflowException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobStackOverflowException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobStackOverflowException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
