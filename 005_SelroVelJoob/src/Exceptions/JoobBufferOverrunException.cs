using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot fit specified output in buffer.
    /// </summary>
    [Serializable]
    public class JoobBufferOverrunException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferOverrunException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobBufferOverrunException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferOverrunException"/> class.
        /// </summary>
        public JoobBufferOverrunException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferOverrunException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobBufferOverrunException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferOverrunException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobBufferOverrunException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBufferOverrunException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobBufferOverrunException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
