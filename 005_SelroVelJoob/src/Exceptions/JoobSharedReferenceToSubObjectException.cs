using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Caller could not refer to a sub object by a shared reference.
    /// </summary>
    [Serializable]
    public class JoobSharedReferenceToSubObjectException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSharedReferenceToSubObjectException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobSharedReferenceToSubObjectException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSharedReferenceToSubObjectException"/> class.
        /// </summary>
        public JoobSharedReferenceToSubObjectException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSharedReferenceToSubObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobSharedReferenceToSubObjectException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSharedReferenceToSubObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobSharedReferenceToSubObjectException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSharedReferenceToSubObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobSharedReferenceToSubObjectException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
