using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using BrasaTec.Common.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using AuthenticationException = MailKit.Security.AuthenticationException;

namespace BrasaTec.Server.SMTP
{
    /// <summary>
    /// Wraps one MailKit SmtpClient with its own in-memory protocol log. Every call except the Is*
    /// checks and GetLog assumes Connect has run, because smtpClient stays null until then.
    /// </summary>
    public class DNMailKitSMTPClient
    {
        #region Public Fields
        #region Configuration
        /// <summary>
        /// Gets or sets a value indicating whether the certificate revocation list is checked for validity.
        /// </summary>
        /// <returns><c>true</c>, if the certificate revocation list is checked; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to check certificate revocation; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// <para>For efficiency, some applications may choose to turn off certificate revocation checking.</para>
        /// <para>Only set this value to <c>false</c> if you understand that this may cause applications to accept revoked certificates.</para>
        /// </remarks>
        public Boolean CheckCertificateRevocation;
        /// <summary>
        /// Gets or sets a value indicating whether TLS 1.0 should be enabled.
        /// </summary>
        /// <returns><c>true</c>, if TLS 1.0 should be enabled; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to enable TLS 1.0; otherwise, <c>false</c>.</value>
        public Boolean EnableTls10;
        /// <summary>
        /// Gets or sets a value indicating whether TLS 1.1 should be enabled.
        /// </summary>
        /// <returns><c>true</c>, if TLS 1.1 should be enabled; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to enable TLS 1.1; otherwise, <c>false</c>.</value>
        public Boolean EnableTls11;
        /// <summary>
        /// Gets or sets a value indicating whether TLS 1.2 should be enabled.
        /// </summary>
        /// <returns><c>true</c>, if TLS 1.2 should be enabled; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to enable TLS 1.2; otherwise, <c>false</c>.</value>
        public Boolean EnableTls12 = true;
        /// <summary>
        /// Gets or sets a value indicating whether TLS 1.3 should be enabled.
        /// </summary>
        /// <returns><c>true</c>, if TLS 1.3 should be enabled; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to enable TLS 1.3; otherwise, <c>false</c>.</value>
        public Boolean EnableTls13 = true;
        /// <summary>
        /// Gets or sets a value indicating whether secret and confidential information should be redacted in client logs.
        /// </summary>
        /// <returns><c>true</c>, if secret and confidential information should be redacted in client logs; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to redact secret and confidential information in client logs; otherwise, <c>false</c>.</value>
        public Boolean LoggerRedactSecrets = true;
        /// <summary>
        /// Gets or sets the client log line prefix.
        /// </summary>
        /// <returns>The client log line prefix.</returns>
        /// <value>The client log line prefix.</value>
        public String LogPrefixClient = "C: ";
        /// <summary>
        /// Gets or sets the server log line prefix.
        /// </summary>
        /// <returns>The server log line prefix.</returns>
        /// <value>The server log line prefix.</value>
        public String LogPrefixServer = "S: ";

        /// <summary>
        /// Connect timeout in milliseconds. Zero or below means Connect falls back to a fixed
        /// 100000 ms cancellation token.
        /// </summary>
        public Int32 Timeout;
        #endregion
        #endregion

        #region Private Fields
        #region Timeout
        private CancellationTokenSource cancellationTokenSource;
        #endregion

        #region Client and Logger
        private MailKit.ProtocolLogger logger;
        private MemoryStream loggerMemoryStream;
        private SmtpClient smtpClient;
        #endregion
        #endregion

        #region Contructors and Destructors
        public DNMailKitSMTPClient()
        {
            Timeout = 0;
        }
        /// <summary>
        /// The finalizer runs the same teardown as an explicit cleanup. Each cleanup step swallows
        /// its own exceptions, so a null client or logger does not throw here.
        /// </summary>
        ~DNMailKitSMTPClient()
        {
            CleanUpClient();
            CleanUpLogger();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Failures never throw to the caller. They come back as false, with every caught detail
        /// joined into errorMessage.
        /// </summary>
        public Boolean AuthenticateUserPassword(String username, String password, out String errorMessage)
        {
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                smtpClient.Authenticate(username, password);
                return true;
            }
            catch (AuthenticationException ex)
            {
                stringBuilder.AppendLine("Invalid user name or password.");
                stringBuilder.AppendLine("Message: " + ex.Message);

                return false;
            }
            catch (SmtpCommandException ex)
            {
                stringBuilder.AppendLine("Error trying to authenticate: " + ex.Message);
                stringBuilder.AppendLine(String.Format("StatusCode: {0}", ex.StatusCode));

                return false;
            }
            catch (SmtpProtocolException ex)
            {
                stringBuilder.AppendLine("Protocol error while trying to authenticate: " + ex.Message);

                return false;
            }
            catch (Exception ex)
            {
                stringBuilder.AppendLine("Exception: " + ex.Message);
                if (ex.InnerException != null) stringBuilder.AppendLine("InnerException: " + ex.InnerException.Message);

                return false;
            }
            finally
            {
                // Assigning in finally sets the out parameter on every path, including the success
                // return, where it is an empty string.
                errorMessage = stringBuilder.ToString();
            }
        }
        /// <summary>
        /// Same error handling as AuthenticateUserPassword, but signs in through SASL XOAUTH2 with
        /// an access token instead of a password.
        /// </summary>
        public Boolean AuthenticateXOAuth2(String userId, String accessToken, out String errorMessage)
        {
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                SaslMechanismOAuth2 oauth = new SaslMechanismOAuth2(userId, accessToken);
                smtpClient.Authenticate(oauth);
                return true;
            }
            catch (AuthenticationException ex)
            {
                stringBuilder.AppendLine("Invalid user name or password.");
                stringBuilder.AppendLine("Message: " + ex.Message);

                return false;
            }
            catch (SmtpCommandException ex)
            {
                stringBuilder.AppendLine("Error trying to authenticate: " + ex.Message);
                stringBuilder.AppendLine(String.Format("StatusCode: {0}", ex.StatusCode));

                return false;
            }
            catch (SmtpProtocolException ex)
            {
                stringBuilder.AppendLine("Protocol error while trying to authenticate: " + ex.Message);

                return false;
            }
            catch (Exception ex)
            {
                stringBuilder.AppendLine("Exception: " + ex.Message);
                if (ex.InnerException != null) stringBuilder.AppendLine("InnerException: " + ex.InnerException.Message);

                return false;
            }
            finally
            {
                errorMessage = stringBuilder.ToString();
            }
        }
        public void CleanUpClient()
        {
            // Disconnect runs before Dispose so the server gets a QUIT when the client is still
            // connected.
            Disconnect();
            try
            {
                smtpClient.Dispose();
            }
            catch
            {
                //Swallow this exception
            }
            smtpClient = null;
        }
        public void CleanUpLogger()
        {
            try
            {
                logger.Dispose();
            }
            catch
            {
                //Swallow this exception
            }
            logger = null;
            try
            {
                loggerMemoryStream.Dispose();
            }
            catch
            {
                //Swallow this exception
            }
            loggerMemoryStream = null;
        }
        public Boolean Connect(String server, Int32 port, DNEnumMailKitSecureSocketOptions secureSocketOptions)
        {
            if (Timeout > 0)
            {
                cancellationTokenSource = new CancellationTokenSource(Timeout);
            }
            // The project enum is mapped to MailKit's SecureSocketOptions by name, ignoring case.
            // Any member name MailKit does not have makes Enum.Parse throw before the old client
            // is touched.
            SecureSocketOptions options = (SecureSocketOptions)Enum.Parse(typeof(SecureSocketOptions), String.Format("{0}", secureSocketOptions).Trim(), true);
            // The previous client and log are discarded, so each Connect starts with an empty log
            // that covers only this session.
            CleanUpClient();
            CleanUpLogger();
            CreateNewLogger();

            // The logger must exist before the client is built, because SmtpClient takes the
            // logger in its constructor.
            smtpClient = new SmtpClient(logger);
            smtpClient.CheckCertificateRevocation = CheckCertificateRevocation;
            smtpClient.SslProtocols = GetEnabledSslProtocols();

            // With no timeout set, a 100-second token is used, so Connect is always bounded by
            // some limit.
            CancellationToken cancellationToken = Timeout > 0 ? cancellationTokenSource.Token : new CancellationTokenSource(100000).Token;
            smtpClient.Connect(server, port, options, cancellationToken);

            return smtpClient.IsConnected;
        }
        public void CreateNewLogger()
        {
            loggerMemoryStream = new MemoryStream();
            // The logger does not own the stream, so CleanUpLogger disposes both objects
            // separately, and GetLog can still read the buffer.
            logger = new ProtocolLogger(loggerMemoryStream, false);
            logger.ServerPrefix = LogPrefixServer;
            logger.ClientPrefix = LogPrefixClient;
            logger.RedactSecrets = LoggerRedactSecrets;
            logger.LogTimestamps = true;
        }
        /// <summary>
        /// A polite disconnect sends QUIT and is tried first. If that fails or leaves the socket
        /// open, a plain disconnect follows, and errors from both are ignored.
        /// </summary>
        public void Disconnect()
        {
            // First try sending a QUIT
            try
            {
                if (smtpClient.IsConnected)
                {
                    smtpClient.Disconnect(true);
                }
            }
            catch
            {
                // Swallow this error
            }
            // Then force disconnect
            try
            {
                if (smtpClient.IsConnected)
                {
                    smtpClient.Disconnect(false);
                }
            }
            catch
            {
                // Swallow this error
            }
        }
        public String GetAuthenticationMechanisms()
        {
            HashSet<String> authenticationMechanisms = smtpClient.AuthenticationMechanisms;
            return String.Join("\r\n", authenticationMechanisms);
        }
        public String GetLog()
        {
            if (loggerMemoryStream == null) return String.Empty;
            // ToArray copies the whole buffer no matter where the stream position is, so the log
            // can be read while logging continues.
            return Encoding.UTF8.GetString(loggerMemoryStream.ToArray());
        }
        /// <summary>
        /// Returns -1 when the client is not connected or the server advertised no SIZE limit,
        /// since MailKit reports zero in that case. A limit above Int32.MaxValue would not fit the
        /// cast.
        /// </summary>
        public Int32 GetMaxSize()
        {
            if (smtpClient.IsConnected && smtpClient.MaxSize != 0)
            {
                return (Int32)smtpClient.MaxSize;
            }
            return -1;
        }
        public DNEnumMailKitSmtpCapabilities GetSmtpCapabilities()
        {
            return smtpClient.Capabilities.ConvertEnumToEnum<SmtpCapabilities, DNEnumMailKitSmtpCapabilities>();
        }
        public String GetSmtpCapabilitiesString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // None is zero, and HasFlag(0) is always true, so "None" is always the first line of
            // the result.
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.None)) stringBuilder.AppendLine(SmtpCapabilities.None.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.Size)) stringBuilder.AppendLine(SmtpCapabilities.Size.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.Dsn)) stringBuilder.AppendLine(SmtpCapabilities.Dsn.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.EnhancedStatusCodes)) stringBuilder.AppendLine(SmtpCapabilities.EnhancedStatusCodes.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.Authentication)) stringBuilder.AppendLine(SmtpCapabilities.Authentication.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.EightBitMime)) stringBuilder.AppendLine(SmtpCapabilities.EightBitMime.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.Pipelining)) stringBuilder.AppendLine(SmtpCapabilities.Pipelining.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.BinaryMime)) stringBuilder.AppendLine(SmtpCapabilities.BinaryMime.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.Chunking)) stringBuilder.AppendLine(SmtpCapabilities.Chunking.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.StartTLS)) stringBuilder.AppendLine(SmtpCapabilities.StartTLS.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.UTF8)) stringBuilder.AppendLine(SmtpCapabilities.UTF8.ToEnumName());
            if (smtpClient.Capabilities.HasFlag(SmtpCapabilities.RequireTLS)) stringBuilder.AppendLine(SmtpCapabilities.RequireTLS.ToEnumName());
            return stringBuilder.ToString();
        }
        public Boolean GetSupportsAuthentication()
        {
            return smtpClient.Capabilities.HasFlag(SmtpCapabilities.Authentication);
        }
        /// <summary>
        /// The client is copied into a local first, so the null check and the property read both
        /// use the same instance even if cleanup clears the field in between.
        /// </summary>
        public Boolean IsAuthenticated()
        {
            SmtpClient client = smtpClient;
            return client == null ? false : client.IsAuthenticated;
        }
        public Boolean IsConnected()
        {
            SmtpClient client = smtpClient;
            return client == null ? false : client.IsConnected;
        }
        public Boolean IsEncrypted()
        {
            SmtpClient client = smtpClient;
            return client == null ? false : client.IsEncrypted;
        }
        public Boolean IsSecure()
        {
            SmtpClient client = smtpClient;
            return client == null ? false : client.IsSecure;
        }
        public Boolean IsSigned()
        {
            SmtpClient client = smtpClient;
            return client == null ? false : client.IsSigned;
        }
        /// <summary>
        /// The message is parsed outside the try block, so malformed message bytes throw to the
        /// caller rather than coming back as false.
        /// </summary>
        public Boolean SendMessage(Byte[] emlBinary, out String errorMessage)
        {
            MemoryStream ms = new MemoryStream(emlBinary);
            ParserOptions parserOptions = ParserOptions.Default;
            MimeMessage mimeMessage = MimeMessage.Load(parserOptions, ms);

            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                smtpClient.Send(mimeMessage);
                return true;
            }
            catch (SmtpCommandException ex)
            {
                stringBuilder.AppendLine("Error sending message: " + ex.Message);
                stringBuilder.AppendLine(String.Format("StatusCode: {0}", ex.StatusCode));
                // Only these three error codes add the rejected mailbox or a reason line. Any
                // other code reports just the message and StatusCode.
                switch (ex.ErrorCode)
                {
                    case MailKit.Net.Smtp.SmtpErrorCode.RecipientNotAccepted:
                        stringBuilder.AppendLine(String.Format("Recipient not accepted: {0}", ex.Mailbox));
                        break;
                    case MailKit.Net.Smtp.SmtpErrorCode.SenderNotAccepted:
                        stringBuilder.AppendLine(String.Format("Sender not accepted: {0}", ex.Mailbox));
                        break;
                    case MailKit.Net.Smtp.SmtpErrorCode.MessageNotAccepted:
                        stringBuilder.AppendLine("Message not accepted.");
                        break;
                }

                return false;
            }
            catch (SmtpProtocolException ex)
            {
                stringBuilder.AppendLine("Protocol error while sending message: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                stringBuilder.AppendLine("Exception: " + ex.Message);
                if (ex.InnerException != null) stringBuilder.AppendLine("InnerException: " + ex.InnerException.Message);

                return false;
            }
            finally
            {
                errorMessage = stringBuilder.ToString();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gets a bit-flag of the secure sockets protocols to use when securing a connection.
        /// </summary>
        /// <returns>The secure sockets protocols.</returns>
        private SslProtocols GetEnabledSslProtocols()
        {
            // This start value has TLS 1.2 and the 12288 bit set. Every flag below then explicitly
            // sets or clears its own bit, so the result depends only on the four Enable settings.
            SslProtocols protocols = SslProtocols.Tls12 | (SslProtocols)12288;

            if (EnableTls10)
            {
                protocols |= SslProtocols.Tls;
            }
            else
            {
                protocols &= (~SslProtocols.Tls); // Disable TLS 1.0
            }
            if (EnableTls11)
            {
                protocols |= SslProtocols.Tls11;
            }
            else
            {
                protocols &= (~SslProtocols.Tls11); // Disable TLS 1.1
            }
            if (EnableTls12)
            {
                protocols |= SslProtocols.Tls12; // Enable TLS 1.2
            }
            else
            {
                protocols &= (~SslProtocols.Tls12); // Disable TLS 1.2
            }
            // Enable TLS 1.3 support
            if (EnableTls13)
            {
                protocols |= (SslProtocols)12288;
            }
            else
            {
                protocols &= (~(SslProtocols)12288); // Disable TLS 1.3
            }
            return protocols;
        }
        #endregion
    }
}
