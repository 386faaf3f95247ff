using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Arithmetic operation produced a positive or negative result
    /// that was larger than the capacity of the resultant numeric field.
    /// </summary>
    [Serializable]
    public class JoobOverflowException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOverflowException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobOverflowException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOverflowException"/> class.
        /// </summary>
        public JoobOverflowException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOverflowException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobOverflowException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOverflowException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobOverflowException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobOverflowException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobOverflowException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
