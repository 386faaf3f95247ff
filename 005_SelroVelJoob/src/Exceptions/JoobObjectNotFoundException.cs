using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// You asked for an object by 'GET'ting it from a different object,
    /// and didn't specify a parent object.
    /// </summary>
    [Serializable]
    public class JoobObjectNotFoundException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobObjectNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectNotFoundException"/> class.
        /// </summary>
        public JoobObjectNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobObjectNotFoundException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobObjectNotFoundException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobObjectNotFoundException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
