using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// String cannot be converted to numeric value.
    /// </summary>
    [Serializable]
    public class JoobInvalidParameterValueException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidParameterValueException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidParameterValueException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidParameterValueException"/> class.
        /// </summary>
        public JoobInvalidParameterValueException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidParameterValueException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidParameterValueException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidParameterValueException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidParameterValueException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidParameterValueException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidParameterValueException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
