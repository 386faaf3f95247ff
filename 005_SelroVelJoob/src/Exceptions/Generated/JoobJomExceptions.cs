/*
 * Declares one exception type per engine error, each a thin subclass of JoobJomException that adds
 * no fields or behaviour of its own. Every class passes its constructor arguments straight to the
 * matching base constructor, so the message, the JomExceptionInfo payload and any serialized state
 * are held and restored by JoobJomException. Callers choose a type by the engine error it reports
 * and can catch either that type or the common base. Each class is marked [Serializable] and keeps
 * the protected (SerializationInfo, StreamingContext) constructor that the runtime's ISerializable
 * pattern calls by reflection when an instance is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace SelroVel.Joob.Exceptions
{
    // Errors that derive directly from JoobJomException.
    // Each class has the serialization constructor and the constructors that JoobJomExceptionFactory
    // and the other callers use.

    /// <summary>Engine error 34001.</summary>
    [Serializable]
    public class JoobAlreadySignedInException : JoobJomException
    {
        /// <summary>
        /// Reached only during deserialization; without it, deserializing this type throws at run
        /// time even though the class is marked [Serializable].
        /// </summary>
        protected JoobAlreadySignedInException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Both arguments go unchanged to the base constructor, and no null check is made here, so
        /// whatever the base does with a null message or info applies.
        /// </summary>
        public JoobAlreadySignedInException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1417.</summary>
    [Serializable]
    public class JoobAnsiToUnicodeException : JoobJomException
    {
        /// <summary>
        /// The subclass declares no fields, so nothing extra has to be written out or read back
        /// here beyond what the base restores.
        /// </summary>
        protected JoobAnsiToUnicodeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The public constructor has the same shape as in every other class here, so a caller can
        /// build any of these types the same way.
        /// </summary>
        public JoobAnsiToUnicodeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1420.</summary>
    [Serializable]
    public class JoobBase64DecodeException : JoobJomException
    {
        /// <summary>
        /// Protected, so only the serializer and derived types can use it; it is not a public way
        /// to raise the error.
        /// </summary>
        protected JoobBase64DecodeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobBase64DecodeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1309.</summary>
    [Serializable]
    public class JoobDuplicatedBTreeValueException : JoobJomException
    {
        /// <summary>
        /// Kept as its own type, separate from JoobDuplicatedKeyException, so a catch block can
        /// tell the two errors apart by type alone.
        /// </summary>
        protected JoobDuplicatedBTreeValueException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDuplicatedBTreeValueException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1310.</summary>
    [Serializable]
    public class JoobDuplicatedKeyException : JoobJomException
    {
        /// <summary>
        /// Same serialization chain as the other classes; any state a caller needs must live in the
        /// base, since this type adds none.
        /// </summary>
        protected JoobDuplicatedKeyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobDuplicatedKeyException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1418.</summary>
    [Serializable]
    public class JoobIllegalUtf8ByteSequenceException : JoobJomException
    {
        /// <summary>
        /// Restores the message and info stored by the base when the exception crosses a
        /// serialization boundary.
        /// </summary>
        protected JoobIllegalUtf8ByteSequenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobIllegalUtf8ByteSequenceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1405.</summary>
    [Serializable]
    public class JoobInstallDirectoryException : JoobJomException
    {
        /// <summary>
        /// Chains to the base serialization constructor; keep the parameter types exact, because
        /// the runtime looks the constructor up by signature.
        /// </summary>
        protected JoobInstallDirectoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInstallDirectoryException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 34000.</summary>
    [Serializable]
    public class JoobInvalidSecondaryServerException : JoobJomException
    {
        /// <summary>
        /// Needed for deserialization like the others; leaving it in place costs nothing, since it
        /// only forwards to the base.
        /// </summary>
        protected JoobInvalidSecondaryServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobInvalidSecondaryServerException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1436.</summary>
    [Serializable]
    public class JoobLogFileNotOpenException : JoobJomException
    {
        /// <summary>
        /// The base constructor restores the state, so this body stays empty.
        /// </summary>
        protected JoobLogFileNotOpenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobLogFileNotOpenException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 5200.</summary>
    [Serializable]
    public class JoobOutOfResourceException : JoobJomException
    {
        /// <summary>
        /// Deserialization entry point; a subclass added later must keep its own copy, since
        /// constructors are not inherited.
        /// </summary>
        protected JoobOutOfResourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobOutOfResourceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 34003.</summary>
    [Serializable]
    public class JoobServerAlreadyInitializedException : JoobJomException
    {
        /// <summary>
        /// Forwards straight to the base, so serialized state round-trips exactly as for any
        /// JoobJomException.
        /// </summary>
        protected JoobServerAlreadyInitializedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobServerAlreadyInitializedException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1345.</summary>
    [Serializable]
    public class JoobSpatialException : JoobJomException
    {
        /// <summary>
        /// Same serialization chain as the other types in this file.
        /// </summary>
        protected JoobSpatialException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// This is the only class here that can also be built from a message alone, with no
        /// JomExceptionInfo given to the base.
        /// </summary>
        public JoobSpatialException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This overload matches the shape of the other classes, so this type can be built the same
        /// way as the rest.
        /// </summary>
        public JoobSpatialException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1419.</summary>
    [Serializable]
    public class JoobStartAppLockException : JoobJomException
    {
        /// <summary>
        /// Required for deserialization; the body stays empty because the base restores the stored
        /// state.
        /// </summary>
        protected JoobStartAppLockException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobStartAppLockException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1434.</summary>
    [Serializable]
    public class JoobUnicodeCodePointException : JoobJomException
    {
        /// <summary>
        /// Forwards the serialized state to the base constructor.
        /// </summary>
        protected JoobUnicodeCodePointException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUnicodeCodePointException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1437.</summary>
    [Serializable]
    public class JoobUnicodeFatCodePointException : JoobJomException
    {
        /// <summary>
        /// Keeps deserialization working; it carries no extra state of its own.
        /// </summary>
        protected JoobUnicodeFatCodePointException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUnicodeFatCodePointException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1416.</summary>
    [Serializable]
    public class JoobUnicodeToAnsiException : JoobJomException
    {
        /// <summary>
        /// Chains to the base so the stored message and info are restored.
        /// </summary>
        protected JoobUnicodeToAnsiException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUnicodeToAnsiException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1444.</summary>
    [Serializable]
    public class JoobUtf16SurrogateSequenceException : JoobJomException
    {
        /// <summary>
        /// The runtime calls this by signature during deserialization.
        /// </summary>
        protected JoobUtf16SurrogateSequenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUtf16SurrogateSequenceException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1438.</summary>
    [Serializable]
    public class JoobUtf8CharToNativeException : JoobJomException
    {
        /// <summary>
        /// Forwards to the base, like every other type here.
        /// </summary>
        protected JoobUtf8CharToNativeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public JoobUtf8CharToNativeException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }

    /// <summary>Engine error 1442.</summary>
    [Serializable]
    public class JoobUtf8SurrogateCharacterException : JoobJomException
    {
        /// <summary>
        /// Last serialization constructor; it follows the same pattern as the rest.
        /// </summary>
        protected JoobUtf8SurrogateCharacterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Passes the message and info unchanged to the base.
        /// </summary>
        public JoobUtf8SurrogateCharacterException(string message, JomExceptionInfo info)
            : base(message, info)
        {
        }
    }
}
