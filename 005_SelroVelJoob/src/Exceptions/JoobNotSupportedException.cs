using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Database type not supported against database.
    /// </summary>
    [Serializable]
    public class JoobNotSupportedException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotSupportedException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobNotSupportedException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotSupportedException"/> class.
        /// </summary>
        public JoobNotSupportedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotSupportedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobNotSupportedException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotSupportedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobNotSupportedException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotSupportedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobNotSupportedException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
