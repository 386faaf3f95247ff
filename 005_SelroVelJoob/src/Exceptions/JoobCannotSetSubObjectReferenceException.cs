using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Cannot assign a reference to a reference variable (property,
    /// constant, global or dictionary entry) that has the 'subobject'
    /// or 'sharelock' modifier. Note: If the assignment is strict, the
    /// validation is at compile time.
    /// </summary>
    [Serializable]
    public class JoobCannotSetSubObjectReferenceException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotSetSubObjectReferenceException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobCannotSetSubObjectReferenceException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotSetSubObjectReferenceException"/> class.
        /// </summary>
        public JoobCannotSetSubObjectReferenceException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotSetSubObjectReferenceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobCannotSetSubObjectReferenceException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotSetSubObjectReferenceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobCannotSetSubObjectReferenceException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobCannotSetSubObjectReferenceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobCannotSetSubObjectReferenceException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
