using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// The server mode is invalid.
    /// </summary>
    [Serializable]
    public class JoobInvalidServerModeException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidServerModeException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidServerModeException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidServerModeException"/> class.
        /// </summary>
        public JoobInvalidServerModeException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidServerModeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidServerModeException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidServerModeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidServerModeException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidServerModeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidServerModeException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
