using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You tried to update an object which is not locked by the current
    /// transaction.
    /// </summary>
    [Serializable]
    public class JoobUpdateOutsideTransactionException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobUpdateOutsideTransactionException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobUpdateOutsideTransactionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobUpdateOutsideTransactionException"/> class.
        /// </summary>
        public JoobUpdateOutsideTransactionException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobUpdateOutsideTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobUpdateOutsideTransactionException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobUpdateOutsideTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobUpdateOutsideTransactionException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobUpdateOutsideTransactionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobUpdateOutsideTransactionException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
