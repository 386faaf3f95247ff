using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Server name specified on a command line (-shn switch) was
    /// not found on the network when you attempted to start a session.
    /// </summary>
    [Serializable]
    public class JoobNetConnectException : JoobNetworkException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNetConnectException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobNetConnectException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNetConnectException"/> class.
        /// </summary>
        public JoobNetConnectException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNetConnectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobNetConnectException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNetConnectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobNetConnectException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNetConnectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobNetConnectException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
