using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot instantiate abstract class.
    /// </summary>
    [Serializable]
    public class JoobClassIsAbstractException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassIsAbstractException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobClassIsAbstractException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassIsAbstractException"/> class.
        /// </summary>
        public JoobClassIsAbstractException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassIsAbstractException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobClassIsAbstractException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassIsAbstractException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobClassIsAbstractException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassIsAbstractException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobClassIsAbstractException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
