/*
 * Converts a nonzero result code into a thrown JoobJomException. The three shorter overloads pass
 * null for the agent and/or the extra data and forward to the four-argument version. That version
 * prefers the agent's last exception info, and otherwise builds a placeholder info from the code,
 * the message text, the cause and the action. Message text comes from a managed lookup, falling
 * back to a native call.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using System;
using System.Collections;
using System.Text;

namespace SelroVel.Joob.Internals
{
    internal class ExceptionHelper
    {

        #region Internal Methods

        internal static void CheckJomResult(Int32 jomResult)
        {
            CheckJomResult(jomResult, (JomProcessAgent)null, (IDictionary)null);
        }

        internal static void CheckJomResult(Int32 jomResult, JomProcessAgent agent)
        {
            CheckJomResult(jomResult, agent, (IDictionary)null);
        }

        internal static void CheckJomResult(Int32 jomResult, IDictionary additionalData)
        {
            CheckJomResult(jomResult, (JomProcessAgent)null, additionalData);
        }

        /// <summary>
        /// A result of zero returns at once; any other value ends in a throw.
        /// </summary>
        internal static void CheckJomResult(Int32 jomResult, JomProcessAgent agent, IDictionary additionalData)
        {
            if (jomResult == 0)
                return;

            string messageText = string.Empty;
            // A null agent, or an agent with no recorded exception, takes the branch that builds
            // the info from the code alone.
            JomExceptionInfo ex = agent == null ? null : agent.LastJadeException;
            if (ex == null)
            {
                // For code 1205 with no agent info, the message text stays empty; with agent info,
                // the text is looked up for the agent's ErrorCode instead.
                if (jomResult != 1205)
                    messageText = GetMessageText(jomResult);
                string messageCause = JoobJomException.GetMessageCause(jomResult);
                string messageAction = JoobJomException.GetMessageAction(jomResult);
                ex = new JomExceptionInfo(0, jomResult, messageText, 0, string.Empty, ObjectId.NullId, string.Empty,
                    JomExceptionKind.VoidException, 0, 0, LockDuration.Instantaneous, TimeSpan.MinValue, LockType.ExclusiveRetain,
                    ObjectId.NullId, ObjectId.NullId, ObjectId.NullId, messageCause, messageAction, additionalData);
            }
            else
                messageText = GetMessageText(jomResult == 1205 ? ex.ErrorCode : jomResult);

            JoobJomException jomException = JoobJomException.CreateFormattedException(messageText, ex);

            throw jomException;
        }

        #endregion Internal Methods

        #region Private Methods

        private static string GetMessageText(Int32 msgNumber)
        {
            string messageText = JoobJomException.GetMessageText(msgNumber);
            if (string.IsNullOrEmpty(messageText))
            {
                // Text is read natively only when the managed lookup gives null or empty, into a
                // 1024-character buffer whose capacity is passed as the size limit.
                StringBuilder sb = new StringBuilder(1024);
                JomutilNativeMethods.jomGetMessageText(msgNumber, sb, (UInt16) sb.Capacity);
                messageText = sb.ToString();
            }
            return messageText;
        }

        #endregion Private Methods
    }
}
