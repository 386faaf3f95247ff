using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Wrong type of object passed as a method or routine argument reference parameter.
    /// </summary>
    [Serializable]
    public class JoobClassTypeMismatchException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassTypeMismatchException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobClassTypeMismatchException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassTypeMismatchException"/> class.
        /// </summary>
        public JoobClassTypeMismatchException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassTypeMismatchException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobClassTypeMismatchException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassTypeMismatchException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobClassTypeMismatchException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobClassTypeMismatchException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobClassTypeMismatchException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
