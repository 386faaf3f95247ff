using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Address pointed to by a Methodptr class representation is invalid.
    /// </summary>
    [Serializable]
    public class JoobInvalidAddressException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAddressException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidAddressException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAddressException"/> class.
        /// </summary>
        public JoobInvalidAddressException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAddressException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidAddressException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAddressException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidAddressException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAddressException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidAddressException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
