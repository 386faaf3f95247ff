/*
 * Internal, serializable exception derived from JoobException with the usual set of constructors,
 * including the protected one the serializer calls when it rebuilds an instance.
 */
using SelroVel.Joob.Client;
using System;
using System.Runtime.Serialization;

namespace SelroVel.Joob.Configuration
{
    [System.Serializable]
    class JoobConnectionException : JoobException
    {
        public JoobConnectionException() { }
        public JoobConnectionException(string message) : base(message) { }
        public JoobConnectionException(string message, Exception innerException) : base(message, innerException) { }
        protected JoobConnectionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
