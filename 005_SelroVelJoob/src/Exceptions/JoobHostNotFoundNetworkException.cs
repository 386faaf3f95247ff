using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Server name specified for a database connection on the database
    /// definition could not be found on the network.
    /// </summary>
    [Serializable]
    public class JoobHostNotFoundNetworkException : JoobNetworkException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobHostNotFoundNetworkException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobHostNotFoundNetworkException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobHostNotFoundNetworkException"/> class.
        /// </summary>
        public JoobHostNotFoundNetworkException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobHostNotFoundNetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobHostNotFoundNetworkException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobHostNotFoundNetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobHostNotFoundNetworkException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobHostNotFoundNetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobHostNotFoundNetworkException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
