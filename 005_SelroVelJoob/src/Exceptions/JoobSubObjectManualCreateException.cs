using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot manually create or delete a sub object.
    /// </summary>
    [Serializable]
    public class JoobSubObjectManualCreateException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualCreateException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobSubObjectManualCreateException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualCreateException"/> class.
        /// </summary>
        public JoobSubObjectManualCreateException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualCreateException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobSubObjectManualCreateException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualCreateException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobSubObjectManualCreateException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualCreateException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobSubObjectManualCreateException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
