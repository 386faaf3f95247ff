using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot manually create or delete a sub object.
    /// </summary>
    [Serializable]
    public class JoobSubObjectManualDeleteException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualDeleteException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobSubObjectManualDeleteException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualDeleteException"/> class.
        /// </summary>
        public JoobSubObjectManualDeleteException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualDeleteException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobSubObjectManualDeleteException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualDeleteException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobSubObjectManualDeleteException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSubObjectManualDeleteException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobSubObjectManualDeleteException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
