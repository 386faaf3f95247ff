/*
 * Exception that carries error details taken from a JomExceptionInfo and looks up message text in
 * resources by error number. CreateFormattedException builds a multi-line message from the
 * caller's text (or a default resource), the resource text for the error code (or the info's
 * ErrorText), and optional lines for the error object, item and extended text, then passes that
 * text and the same info to JoobJomExceptionFactory.CreateException. The info constructor copies
 * twelve scalar fields and merges AdditionalData into Data. GetObjectData and the serialization
 * constructor write and read those same twelve fields under matching keys, so the two must be
 * changed together.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Text;

using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob
{
    [Serializable]
    public class JoobJomException : Client.JoobException
    {
        /// <summary>
        /// Named ErrorCode values that callers can compare against; JomInvalidClassNumber is
        /// internal and so is not visible outside this assembly.
        /// </summary>
        public const int JomObjectNotFound = 4;
        public const int JomIniFileDoesNotExist = 125;
        public const int JomObjectLocked = 1027;
        public const int JomUpdateOutsideTransaction = 1048;
        public const int JomDeadlock = 1081;
        public const int JomMethodAborted = 1205;
        public const int JomApplicationTerminated = 1217;
        internal const int JomInvalidClassNumber = 1046;
        public const int JomReorganizationUserCanceled = 3404;
        public const int JomReorganizationWaitingForTransition = 3413;
        public const int JomReorganizationSchemaCompileInProgress = 3416;

        public JoobJomException()
            : base()
        { }

        protected JoobJomException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // SerializationInfo.GetValue throws SerializationException when a key is missing, so
            // every key read here must also be written by GetObjectData.
            Category = (int)info.GetValue("Category", typeof(int));
            ErrorCode = (int)info.GetValue("ErrorCode", typeof(int));
            ErrorItem = (string)info.GetValue("ErrorItem", typeof(string));
            ErrorObject = (ObjectId)info.GetValue("ErrorObject", typeof(ObjectId));
            ErrorText = (string)info.GetValue("ErrorText", typeof(string));
            ExceptionClassNo = (int)info.GetValue("ExceptionClassNo", typeof(int));
            ExtendedErrorText = (string)info.GetValue("ExtendedErrorText", typeof(string));
            Kind = (JomExceptionKind)info.GetValue("Kind", typeof(JomExceptionKind));
            // The stored key is "Level", not "NestingLevel", matching what GetObjectData writes.
            NestingLevel = (int)info.GetValue("Level", typeof(int));
            RemoteErrorCode = (int)info.GetValue("RemoteErrorCode", typeof(int));
            Cause = (string)info.GetValue("Cause", typeof(string));
            Action= (string)info.GetValue("Action", typeof(string));
        }

        public JoobJomException(string message)
            : base(message)
        { }

        public JoobJomException(string message, Exception innerException)
            : base(message, innerException)
        { }

        internal static string GetExceptionResourceMessage(int msgNumber, string suffix)
        {
            // The sign becomes N or P, and the absolute value is padded to at least five digits:
            // error code 4 with suffix "Text" gives "Jom_P00004Text", and -1205 gives
            // "Jom_N01205Text". Math.Abs throws OverflowException for int.MinValue.
            // ResourceManager.GetString returns null for an unknown key, which
            // CreateFormattedException treats as empty.
            string key = "Jom_" + ((msgNumber < 0) ? "N" : "P") +
                Math.Abs(msgNumber).ToString("00000", CultureInfo.InvariantCulture) + suffix;
            return Resources.ResourceManager.GetString(key);
        }

        internal static string GetMessageCause(int msgNumber)
        {
            return GetExceptionResourceMessage(msgNumber, "Cause");
        }

        internal static string GetMessageAction(int msgNumber)
        {
            return GetExceptionResourceMessage(msgNumber, "Action");
        }

        internal static string GetMessageText(int msgNumber)
        {
            return GetExceptionResourceMessage(msgNumber, "Text");
        }

        public int Category { get; protected set; }

        public int ErrorCode { get; protected set; }

        public string ErrorItem { get; protected set; }

        public ObjectId ErrorObject { get; protected set; }

        public string ErrorText { get; protected set; }

        public string Cause { get; protected set; }

        public string Action { get; protected set; }

        public int ExceptionClassNo { get; protected set; }

        public string ExtendedErrorText { get; protected set; }

        public JomExceptionKind Kind { get; protected set; }

        public int NestingLevel { get; protected set; }

        public int RemoteErrorCode { get; protected set; }

        /// <summary>
        /// Info must not be null, because it is dereferenced without a check. Entries from
        /// AdditionalData are written through the Data indexer, so a key already present in Data is
        /// overwritten.
        /// </summary>
        public JoobJomException(string message, JomExceptionInfo info)
            : base(message)
        {
            Category = info.Category;
            ErrorCode = info.ErrorCode;
            ErrorItem = info.ErrorItem;
            ErrorObject = info.ErrorObject;
            ErrorText = info.ErrorText;
            ExceptionClassNo = info.ExceptionClassNo;
            ExtendedErrorText = info.ExtendedErrorText;
            Kind = info.Kind;
            NestingLevel = info.NestingLevel;
            RemoteErrorCode = info.RemoteErrorCode;
            Cause = info.Cause;
            Action = info.Action;

            if (info.AdditionalData != null)
            {
                foreach (object key in info.AdditionalData.Keys)
                {
                    Data[key] = info.AdditionalData[key];
                }
            }
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call writes the standard exception fields first; the twelve fields added
            // below go under the keys that the protected constructor reads back.
            base.GetObjectData(info, context);

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Category", Category);
            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("ErrorItem", ErrorItem);
            info.AddValue("ErrorObject", ErrorObject);
            info.AddValue("ErrorText", ErrorText);
            info.AddValue("ExceptionClassNo", ExceptionClassNo);
            info.AddValue("ExtendedErrorText", ExtendedErrorText);
            info.AddValue("Kind", Kind);
            info.AddValue("Level", NestingLevel);
            info.AddValue("RemoteErrorCode", RemoteErrorCode);
            info.AddValue("Cause", Cause);
            info.AddValue("Action", Action);
        }

        [SecurityCritical]
        public static JoobJomException CreateFormattedException(string message, JomExceptionInfo info)
        {
            StringBuilder errorString;

            // A null or empty message falls back to the default resource text, so the result
            // always begins with a non-empty first line.
            if (!String.IsNullOrEmpty(message))
            {
                errorString = new StringBuilder(message);
            }
            else
            {
                errorString = new StringBuilder(Resources.Joob_JOMExceptionOccurred);
            }

            errorString.AppendLine();

            // Append error message text based on error code
            string errorMessageText = GetMessageText(info.ErrorCode);
            // When there is no resource text for this error code, or it is empty, the info's own
            // ErrorText is used instead; a null info throws NullReferenceException one line
            // earlier.
            if (String.IsNullOrEmpty(errorMessageText))
            {
                errorMessageText = info.ErrorText;
            }

            // Construct complete error message details
            if (!String.IsNullOrEmpty(errorMessageText) && errorMessageText != message)
            {
                // The text is added only when it differs from the caller's message, so that the
                // same words are not repeated. If the resource text for code 4 equals the message,
                // only the code-only line is written.
                errorString.AppendFormat(CultureInfo.InvariantCulture, Resources.Joob_JOMExceptionCodeWithErrorText, info.ErrorCode, errorMessageText);
            }
            else
            {
                errorString.AppendFormat(CultureInfo.InvariantCulture, Resources.Joob_JOMExceptionCodeOnly, info.ErrorCode);
            }

            // The error object line is added only when ErrorObject is not a null object id; each
            // optional line below is likewise preceded by a line break.
            if (!info.ErrorObject.IsNullObjectId())
            {
                errorString.AppendLine();
                errorString.AppendFormat(CultureInfo.InvariantCulture, Resources.Joob_JOMErrorObject, info.ErrorObject);
            }

            if (!String.IsNullOrEmpty(info.ErrorItem))
            {
                errorString.AppendLine();
                errorString.AppendFormat(CultureInfo.InvariantCulture, Resources.Joob_JOMErrorItem, info.ErrorItem);
            }

            if (!String.IsNullOrEmpty(info.ExtendedErrorText))
            {
                errorString.AppendLine();
                errorString.AppendFormat(CultureInfo.InvariantCulture, Resources.Joob_JOMExtendedText, info.ExtendedErrorText);
            }

            // The returned exception is whatever the factory builds from the finished text and the
            // same info, which still carries AdditionalData and the lock fields.
            return JoobJomExceptionFactory.CreateException(errorString.ToString(), info);
        }
    }
}
