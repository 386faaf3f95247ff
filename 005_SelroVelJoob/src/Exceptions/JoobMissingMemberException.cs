using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// JOB_ERR_RECORD_NOT_FOUND.
    /// </summary>
    [Serializable]
    public class JoobMissingMemberException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobMissingMemberException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobMissingMemberException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobMissingMemberException"/> class.
        /// </summary>
        public JoobMissingMemberException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobMissingMemberException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobMissingMemberException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobMissingMemberException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobMissingMemberException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobMissingMemberException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobMissingMemberException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
