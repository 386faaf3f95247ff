using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// Compiled routine not found in the library, or is a later version
    /// of the same entry point.
    /// </summary>
    [Serializable]
    public class JoobEntryPointNotInLibraryException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobEntryPointNotInLibraryException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobEntryPointNotInLibraryException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobEntryPointNotInLibraryException"/> class.
        /// </summary>
        public JoobEntryPointNotInLibraryException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobEntryPointNotInLibraryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobEntryPointNotInLibraryException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobEntryPointNotInLibraryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobEntryPointNotInLibraryException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobEntryPointNotInLibraryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobEntryPointNotInLibraryException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
