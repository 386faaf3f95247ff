using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You tried to abort or commit a transaction when there isn't
    /// one in progress.
    /// </summary>
    [Serializable]
    public class JoobNotInTransactionException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotInTransactionException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobNotInTransactionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotInTransactionException"/> class.
        /// </summary>
        public JoobNotInTransactionException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotInTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobNotInTransactionException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotInTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobNotInTransactionException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobNotInTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobNotInTransactionException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
