using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Library specified in -dsu command line switch could not be opened.
    /// </summary>
    [Serializable]
    public class JoobLibraryNotFoundException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLibraryNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobLibraryNotFoundException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLibraryNotFoundException"/> class.
        /// </summary>
        public JoobLibraryNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLibraryNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobLibraryNotFoundException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLibraryNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobLibraryNotFoundException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobLibraryNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobLibraryNotFoundException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
