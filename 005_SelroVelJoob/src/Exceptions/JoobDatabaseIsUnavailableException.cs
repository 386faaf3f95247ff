using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// JOB_ERR_DB_UNAVAILABLE
    /// </summary>
    [Serializable]
    public class JoobDatabaseIsUnavailableException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseIsUnavailableException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobDatabaseIsUnavailableException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseIsUnavailableException"/> class.
        /// </summary>
        public JoobDatabaseIsUnavailableException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseIsUnavailableException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobDatabaseIsUnavailableException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseIsUnavailableException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobDatabaseIsUnavailableException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseIsUnavailableException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobDatabaseIsUnavailableException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
