using System;
using System.Runtime.Serialization;
using System.Security;

namespace SelroVel.Joob.Exceptions
{
    /// <summary>
    /// There was a problem with the maintenance of the schema.
    /// </summary>
    [Serializable]
    public class JoobSchemaMaintenanceException : JoobJomException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSchemaMaintenanceException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected JoobSchemaMaintenanceException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSchemaMaintenanceException"/> class.
        /// </summary>
        public JoobSchemaMaintenanceException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSchemaMaintenanceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JoobSchemaMaintenanceException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSchemaMaintenanceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JoobSchemaMaintenanceException(string message, Exception innerException)
        : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoobSchemaMaintenanceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="info">The information.</param>
        public JoobSchemaMaintenanceException(string message, JomExceptionInfo info)
        : base(message, info)
        {
        }
    }
}
