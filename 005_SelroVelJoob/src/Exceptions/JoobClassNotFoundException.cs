using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Compiled class not found; perhaps you have the wrong version compiled.
    /// </summary>
    [Serializable]
    public class JoobClassNotFoundException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobClassNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassNotFoundException"/> class.
        /// </summary>
        public JoobClassNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobClassNotFoundException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobClassNotFoundException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobClassNotFoundException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
