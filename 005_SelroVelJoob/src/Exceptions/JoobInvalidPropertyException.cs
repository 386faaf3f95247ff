using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot assign an object reference to a property of the subobject constraint.
    /// </summary>
    [Serializable]
    public class JoobInvalidPropertyException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidPropertyException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidPropertyException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidPropertyException"/> class.
        /// </summary>
        public JoobInvalidPropertyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidPropertyException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidPropertyException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidPropertyException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
