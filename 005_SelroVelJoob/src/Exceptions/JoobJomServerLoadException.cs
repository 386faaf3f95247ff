using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Insufficient memory available to continue. You need to free some
    /// memory to continue processing. [This is a deprecated exception,
    /// in Jade V5.0 and later releases, JadeOutOfMemoryException (7017)
    /// is displayed.]
    /// </summary>
    [Serializable]
    public class JoobJomServerLoadException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobJomServerLoadException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobJomServerLoadException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobJomServerLoadException"/> class.
        /// </summary>
        public JoobJomServerLoadException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobJomServerLoadException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobJomServerLoadException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobJomServerLoadException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobJomServerLoadException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobJomServerLoadException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobJomServerLoadException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
