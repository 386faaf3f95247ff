using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You attempted to assign a JOOB object when Type Conversion
    /// is disabled and your compiler version is high enough (Jade
    /// 7.0.05 or later).
    /// </summary>
    [Serializable]
    public class JoobInvalidAssignmentException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAssignmentException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidAssignmentException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAssignmentException"/> class.
        /// </summary>
        public JoobInvalidAssignmentException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAssignmentException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidAssignmentException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAssignmentException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidAssignmentException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidAssignmentException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidAssignmentException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
