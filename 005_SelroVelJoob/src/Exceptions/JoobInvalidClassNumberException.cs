using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You specified a class id which isn't valid: either use createObjectFromClassNumber()
    /// to create a collection for this class, or use createObjectFromId() instead.
    /// </summary>
    [Serializable]
    public class JoobInvalidClassNumberException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidClassNumberException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidClassNumberException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidClassNumberException"/> class.
        /// </summary>
        public JoobInvalidClassNumberException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidClassNumberException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidClassNumberException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidClassNumberException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidClassNumberException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidClassNumberException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidClassNumberException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
