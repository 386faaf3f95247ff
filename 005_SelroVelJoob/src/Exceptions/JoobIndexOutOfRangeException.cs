using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// The dynamic offset for the expression Expression[expression] resulted
    /// in a reference that is outside (that is, the marker has moved to an
    /// element before or is beyond) the collection bounds.
    /// </summary>
    [Serializable]
    public sealed class JoobIndexOutOfRangeException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobIndexOutOfRangeException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        private JoobIndexOutOfRangeException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobIndexOutOfRangeException"/> class.
        /// </summary>
        public JoobIndexOutOfRangeException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobIndexOutOfRangeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobIndexOutOfRangeException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobIndexOutOfRangeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobIndexOutOfRangeException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobIndexOutOfRangeException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobIndexOutOfRangeException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
