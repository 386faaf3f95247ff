/*
 * Base exception for the client, offering the standard constructors, including the protected one
 * that rebuilds an instance from serialized data.
 */
namespace SelroVel.Joob.Client;

using System;
using System.Runtime.Serialization;

[Serializable()]
public class JoobException : Exception
{
    public JoobException() {
    }

    public JoobException(string message) : base(message) {
    }

    public JoobException(string message, Exception inner) : base(message, inner) {
    }

    protected JoobException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
