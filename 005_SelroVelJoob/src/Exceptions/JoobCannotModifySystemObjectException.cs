using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot assign, clone, delete, lock, or modify a system object.
    /// </summary>
    [Serializable]
    public class JoobCannotModifySystemObjectException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotModifySystemObjectException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobCannotModifySystemObjectException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotModifySystemObjectException"/> class.
        /// </summary>
        public JoobCannotModifySystemObjectException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotModifySystemObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobCannotModifySystemObjectException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotModifySystemObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobCannotModifySystemObjectException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotModifySystemObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobCannotModifySystemObjectException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
