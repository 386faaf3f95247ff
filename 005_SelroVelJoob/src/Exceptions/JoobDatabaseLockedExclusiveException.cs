using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Database file was locked exclusively by an open operation
    /// with exclusive access type (error 7037) or by a quicksave
    /// process (error 7039).
    /// </summary>
    [Serializable]
    public class JoobDatabaseLockedExclusiveException : JoobDatabaseEngineException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseLockedExclusiveException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobDatabaseLockedExclusiveException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseLockedExclusiveException"/> class.
        /// </summary>
        public JoobDatabaseLockedExclusiveException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseLockedExclusiveException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobDatabaseLockedExclusiveException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseLockedExclusiveException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobDatabaseLockedExclusiveException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobDatabaseLockedExclusiveException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobDatabaseLockedExclusiveException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
