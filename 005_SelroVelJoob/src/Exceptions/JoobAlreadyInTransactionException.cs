using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You already have a transaction in progress.
    /// </summary>
    [Serializable]
    public class JoobAlreadyInTransactionException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInTransactionException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobAlreadyInTransactionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInTransactionException"/> class.
        /// </summary>
        public JoobAlreadyInTransactionException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobAlreadyInTransactionException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobAlreadyInTransactionException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobAlreadyInTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobAlreadyInTransactionException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
