using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Database path doesn't exist.
    /// </summary>
    [Serializable]
    public class JoobDatabaseDirectoryNotFoundException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseDirectoryNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobDatabaseDirectoryNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseDirectoryNotFoundException"/> class.
        /// </summary>
        public JoobDatabaseDirectoryNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseDirectoryNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobDatabaseDirectoryNotFoundException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseDirectoryNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobDatabaseDirectoryNotFoundException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseDirectoryNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobDatabaseDirectoryNotFoundException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
