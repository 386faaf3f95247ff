/*
 * Exception type derived from Client.JoobException that adds no state or behavior; each of its
 * four constructors passes its arguments unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace SelroVel.Joob
{
    [Serializable]
    public class JoobInteropException : Client.JoobException
    {
        public JoobInteropException()
        {
        }

        public JoobInteropException(string message)
            : base(message)
        {
        }

        public JoobInteropException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; because it is protected, derived types can chain to it.
        /// </summary>
        protected JoobInteropException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
