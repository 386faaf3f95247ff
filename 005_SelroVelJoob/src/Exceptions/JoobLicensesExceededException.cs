using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// No more Jade client session licenses are available.
    /// </summary>
    [Serializable]
    public class JoobLicensesExceededException : JoobLicenseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLicensesExceededException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobLicensesExceededException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLicensesExceededException"/> class.
        /// </summary>
        public JoobLicensesExceededException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLicensesExceededException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobLicensesExceededException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLicensesExceededException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobLicensesExceededException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLicensesExceededException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobLicensesExceededException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
