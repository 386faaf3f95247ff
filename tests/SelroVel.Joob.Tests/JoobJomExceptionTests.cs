/*
 * Checks how engine error codes become exceptions. CheckJomResult throws a subclass chosen by
 * code, with message, cause and action taken from resources. A code without resource text keeps
 * the engine text and lists the object and item. The factory keeps every code across a wide range,
 * and binary serialization keeps the engine and lock fields.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SelroVel.Joob.Client;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Internals;
using Xunit;

namespace SelroVel.Joob.Tests
{
    public class JoobJomExceptionTests
    {
        /// <summary>
        /// Builds an exception info where only code, text, error object and item vary; other fields
        /// are zero, None or null ids, and cause and action are looked up from the code, so the
        /// info matches what resource lookup gives.
        /// </summary>
        private static JomExceptionInfo Info(int code, string text, ObjectId errorObject = default, string item = null) =>
            new JomExceptionInfo(0, code, text, 0, item, errorObject, null, JomExceptionKind.Caller, 0, 0,
                LockDuration.Transaction, TimeSpan.Zero, LockType.None, ObjectId.NullId, ObjectId.NullId, ObjectId.NullId,
                JoobJomException.GetMessageCause(code), JoobJomException.GetMessageAction(code), null);

        [Theory]
        [InlineData(1027, typeof(JoobObjectLockedException), "Could not process retrieved E-Privacy key.", "Try it later.")]
        [InlineData(-99, typeof(JoobBufferOverrunException), "Name conflict between \"%1\" and \"%2\" during \"%3\" operation.", "A symlink or junction point and a file, directory, symlink, or junction point are in conflict.")]
        public void EngineCodeBecomesTypedExceptionWithTextCauseAndAction(int code, Type type, string text, string action)
        {
            // Assert.Throws with a type checks the exact type, so the cast succeeds because each
            // expected class derives from JoobJomException.
            var ex = (JoobJomException)Assert.Throws(type, () => ExceptionHelper.CheckJomResult(code));

            Assert.Equal(code, ex.ErrorCode);
            Assert.Contains(text, ex.Message);
            Assert.False(string.IsNullOrEmpty(ex.Cause));
            Assert.Equal(action, ex.Action);
        }

        [Fact]
        public void CodeWithoutResourceKeepsEngineTextAndListsObjectAndItem()
        {
            var ex = JoobJomException.CreateFormattedException("call failed", Info(7123, "engine says no", new ObjectId(4, 2), "Customer::name"));

            Assert.Equal(typeof(JoobJomException), ex.GetType());
            Assert.StartsWith("call failed", ex.Message);
            Assert.Contains("7123", ex.Message);
            Assert.Contains("engine says no", ex.Message);
            // The error object, built as class 4 and instance 2, appears in its dotted form.
            Assert.Contains("4.2", ex.Message);
            Assert.Contains("Customer::name", ex.Message);
        }

        [Fact]
        public void EveryFactoryCodeKeepsItsErrorCode()
        {
            // Walks every code from -1300 to 36000 inclusive, 37301 codes in all.
            for (var code = -1300; code <= 36000; code++)
            {
                Assert.Equal(code, JoobJomExceptionFactory.CreateException("m", Info(code, "t")).ErrorCode);
            }
        }

        [Fact]
        public void SerializationKeepsEngineAndLockDetails()
        {
            var info = new JomExceptionInfo(0, 1027, "locked", 0, null, new ObjectId(7, 8), null, JomExceptionKind.Caller, 2, 0,
                LockDuration.Session, TimeSpan.FromSeconds(3), LockType.Exclusive, new ObjectId(9, 1), new ObjectId(7, 8), ObjectId.NullId,
                "cause", "action", null);
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, JoobJomException.CreateFormattedException(null, info));
            // The stream is rewound before deserializing, since Serialize leaves the position at
            // the end.
            stream.Position = 0;

            var copy = Assert.IsType<JoobObjectLockedException>(new BinaryFormatter().Deserialize(stream));

            Assert.Equal((1027, 2, "cause", "action"), (copy.ErrorCode, copy.NestingLevel, copy.Cause, copy.Action));
            Assert.Equal((LockDuration.Session, LockType.Exclusive, new ObjectId(9, 1), new ObjectId(7, 8)),
                (copy.LockDuration, copy.LockType, copy.TargetLockedBy, copy.LockTarget));
        }
    }
}
