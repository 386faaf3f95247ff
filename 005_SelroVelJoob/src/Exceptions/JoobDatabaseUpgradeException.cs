using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Database upgrade required, see DatabaseUpgradeCheck.
    /// </summary>
    [Serializable]
    public class JoobDatabaseUpgradeException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseUpgradeException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobDatabaseUpgradeException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseUpgradeException"/> class.
        /// </summary>
        public JoobDatabaseUpgradeException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseUpgradeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobDatabaseUpgradeException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseUpgradeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobDatabaseUpgradeException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseUpgradeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobDatabaseUpgradeException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
