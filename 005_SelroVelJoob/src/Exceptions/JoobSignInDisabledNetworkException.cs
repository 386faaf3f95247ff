using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Sign In not supported at the remote machine.
    /// </summary>
    [Serializable]
    public class JoobSignInDisabledNetworkException : JoobNetworkException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSignInDisabledNetworkException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobSignInDisabledNetworkException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSignInDisabledNetworkException"/> class.
        /// </summary>
        public JoobSignInDisabledNetworkException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSignInDisabledNetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobSignInDisabledNetworkException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSignInDisabledNetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobSignInDisabledNetworkException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSignInDisabledNetworkException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobSignInDisabledNetworkException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
