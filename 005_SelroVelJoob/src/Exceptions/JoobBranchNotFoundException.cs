using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Branch does not currently exist.
    /// </summary>
    [Serializable]
    public class JoobBranchNotFoundException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBranchNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobBranchNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBranchNotFoundException"/> class.
        /// </summary>
        public JoobBranchNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBranchNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobBranchNotFoundException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBranchNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobBranchNotFoundException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobBranchNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobBranchNotFoundException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
