using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// JOB_ERR_ALREADY_IN_STATE
    /// </summary>
    [Serializable]
    public class JoobAlreadyInLoadStateException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInLoadStateException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobAlreadyInLoadStateException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInLoadStateException"/> class.
        /// </summary>
        public JoobAlreadyInLoadStateException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInLoadStateException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobAlreadyInLoadStateException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInLoadStateException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobAlreadyInLoadStateException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInLoadStateException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobAlreadyInLoadStateException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
