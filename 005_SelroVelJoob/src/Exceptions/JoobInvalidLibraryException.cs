using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Attempted to open a database file , which is not a Jade application library.
    /// </summary>
    [Serializable]
    public class JoobInvalidLibraryException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLibraryException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobInvalidLibraryException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLibraryException"/> class.
        /// </summary>
        public JoobInvalidLibraryException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLibraryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobInvalidLibraryException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLibraryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobInvalidLibraryException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobInvalidLibraryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobInvalidLibraryException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
