using BrasaTec.JADE.Certificate;
using System;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.IO;

namespace BrasaTec.Server.SMTP
{
    /// <summary>
    /// A raw SMTP line client over TcpClient with an optional TLS layer. Reads and writes go
    /// through _currentReader and _currentWriter, which move from the clear-text pair to the TLS
    /// pair once TLS is up.
    /// </summary>
    public class DNSMTPConnection
    {
        #region Private Fields
        private String _server;
        private TcpClient _tcpClient;
        private NetworkStream _stream;
        private StreamReader _clearTextReader, _sslReader, _currentReader;
        private StreamWriter _clearTextWriter, _sslWriter, _currentWriter;
        private SslStream _sslStream;
        #endregion

        #region Public Fields
        #region Configuration
        public Boolean AcceptAnyServerCertificate;
        public Boolean GetServerCertificate;
        /// <summary>
        /// Gets or sets the receive buffer size.
        /// </summary>
        /// <returns>An integer representing the receive buffer size.</returns>
        /// <value>An integer representing the receive buffer size.</value>
        public Int32 ReceiveBufferSize;
        /// <summary>
        /// Gets or sets the send buffer size.
        /// </summary>
        /// <returns>An integer representing the send buffer size.</returns>
        /// <value>An integer representing the send buffer size.</value>
        public Int32 SendBufferSize;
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
        #endregion

        #region Logging
        /// <summary>
        /// Gets or sets a value indicating whether logging are enabled.
        /// </summary>
        /// <returns><c>true</c>, if logging are enabled; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to enable logging; otherwise, <c>false</c>.</value>
        public Boolean EnableLogging;
        /// <summary>
        /// Gets or sets the server log line prefix.
        /// </summary>
        /// <returns>The server log line prefix.</returns>
        /// <value>The server log line prefix.</value>
        public String LogPrefixServer = "S: ";
        /// <summary>
        /// Gets or sets the client log line prefix.
        /// </summary>
        /// <returns>The client log line prefix.</returns>
        /// <value>The client log line prefix.</value>
        public String LogPrefixClient = "C: ";
        /// <summary>
        /// Gets or sets a value indicating whether secret and confidential information should be redacted in logs.
        /// </summary>
        /// <returns><c>true</c>, if secret and confidential information should be redacted in logs; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to redact secret and confidential information in logs; otherwise, <c>false</c>.</value>
        public Boolean LogRedactSecrets = true;
        /// <summary>
        /// Gets or sets a value indicating whether timestamps should be logged.
        /// </summary>
        /// <returns><c>true</c>, if timestamps should be logged; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to log timestamps; otherwise, <c>false</c>.</value>
        public Boolean LogTimestamps = true;
        private StringBuilder _logStringBuilder;
        private Boolean _challengePending;

        #endregion
        #endregion

        #region Internal Fields
        internal SslCertificateValidationInfo SslCertificateValidationInfo;
        #endregion

        #region Members

        /// <summary>
        /// Passes the stored host name as the sender, so the captured validation info records the
        /// server it connected to rather than the stream.
        /// </summary>
        internal Boolean ValidateRemoteCertificate(
            object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return DefaultServerCertificateValidationCallback(_server, certificate, chain, sslPolicyErrors);
        }

        protected Boolean DefaultServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Only the most recent handshake's certificate details are kept. Any earlier info is
            // disposed before it is replaced.
            SslCertificateValidationInfo?.Dispose();
            SslCertificateValidationInfo = null;

            if (this.GetServerCertificate || this.AcceptAnyServerCertificate)
            {
                string server = sender as string;
                SslCertificateValidationInfo = new SslCertificateValidationInfo(server, certificate, chain, sslPolicyErrors);
            }

            // AcceptAnyServerCertificate only controls whether details are captured. The handshake
            // still fails on any policy error.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;
            return false;
        }

        public String GetTLSCertificates()
        {
            string text;
            if (SslCertificateValidationInfo == null)
            {
                text = "";
            }
            else
            {
                string errors = "";
                // None is zero, so this check is always true and has no effect on the result.
                if (SslCertificateValidationInfo.SslPolicyErrors.HasFlag(SslPolicyErrors.None))
                {
                    errors = "";
                }
                if (SslCertificateValidationInfo.SslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
                {
                    errors += "Remote Certificate Not Available\r\n";
                }
                if (SslCertificateValidationInfo.SslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch))
                {
                    errors += "Remote Certificate Name Mismatch\r\n";
                }
                if (SslCertificateValidationInfo.SslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
                {
                    errors += "Remote Certificate Chain Errors\r\n";
                    try
                    {
                        // One line is added for each chain status entry. Reading the chain status
                        // can throw, so the exception text is appended instead and the method
                        // still returns.
                        errors = SslCertificateValidationInfo.ChainStatus.Aggregate(errors, (current, chainStatus) => current + $"Chain error: {chainStatus.Status} {chainStatus.StatusInformation}\r\n");
                    }
                    catch (Exception ex)
                    {
                        errors += $"{ex.GetType().Name}: {ex}\r\n";
                    }
                }
                text = errors;
            }
            return text;
        }

        public Boolean HasTLSCertificate()
        {
            return SslCertificateValidationInfo?.Certificate != null;
        }

        public Byte[] GetTLSCertificateAsCert()
        {
            return SslCertificateValidationInfo?.Certificate?.Export(X509ContentType.Cert);
        }

        public String GetTLSCertificateIssuer()
        {
            return SslCertificateValidationInfo?.Certificate?.Issuer;
        }

        public Byte[] GetTLSCertificateRawData()
        {
            return SslCertificateValidationInfo?.Certificate?.RawData;
        }

        public String GetTLSCertificateSubject()
        {
            return SslCertificateValidationInfo?.Certificate?.Subject;
        }
        #endregion

        #region Private Variables
        private Boolean secure = false;
        /// <summary>
        /// Defaults to zero, which TcpClient treats as no timeout. SetTimeout only takes effect on
        /// the next Connect.
        /// </summary>
        private Int32 _timeout;
        #endregion

        #region Public Methods
        public DNSMTPConnection()
        {
            ReceiveBufferSize = 0;
            SendBufferSize = 0;
            _logStringBuilder = new StringBuilder();
        }
        ~DNSMTPConnection()
        {
            _server = null;
            _currentReader = null;
            _currentWriter = null;
            try
            {
                _sslReader?.Close();
                _sslReader?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _sslReader = null;
            try
            {
                _sslWriter?.Close();
                _sslWriter?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _sslWriter = null;
            try
            {
                _sslStream?.Close();
                _sslStream?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _sslStream = null;
            try
            {
                _clearTextReader?.Close();
                _clearTextReader?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _clearTextReader = null;
            try
            {
                _clearTextWriter?.Close();
                _clearTextWriter?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _clearTextWriter = null;
            try
            {
                _stream?.Close();
                _stream?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _stream = null;
            try
            {
                _tcpClient?.Close();
                _tcpClient?.Dispose();
            }
            catch
            {
                // Swallow this error
            }
            _tcpClient = null;
        }
        public Boolean Connect(String server, Int32 port)
        {
            secure = false;
            _server = server;
            // The TcpClient constructor connects immediately. The buffer sizes set after it apply
            // only when the configured value is positive.
            _tcpClient = new TcpClient(server, port);
            _tcpClient.SendTimeout = _timeout;
            _tcpClient.ReceiveTimeout = _timeout;
            if (ReceiveBufferSize > 0) _tcpClient.ReceiveBufferSize = ReceiveBufferSize;
            if (SendBufferSize > 0) _tcpClient.SendBufferSize = SendBufferSize;
            _stream = _tcpClient.GetStream();
            _clearTextReader = new StreamReader(_stream);
            _clearTextWriter = new StreamWriter(_stream) { AutoFlush = true };
            // The TLS stream is created in advance around the same network stream, so StartTLS can
            // upgrade the plain connection in place. No handshake happens here.
            _sslStream = new SslStream(_stream, false, ValidateRemoteCertificate);
            _currentReader = _clearTextReader;
            _currentWriter = _clearTextWriter;
            return true;
        }

        public Boolean ConnectSSL(String server, Int32 port)
        {
            secure = false;
            _server = server;
            _tcpClient = new TcpClient(server, port);
            _tcpClient.SendTimeout = _timeout;
            _tcpClient.ReceiveTimeout = _timeout;
            if (ReceiveBufferSize > 0) _tcpClient.ReceiveBufferSize = ReceiveBufferSize;
            if (SendBufferSize > 0) _tcpClient.SendBufferSize = SendBufferSize;
            _stream = _tcpClient.GetStream();
            _sslStream = new SslStream(_stream, false, ValidateRemoteCertificate);

            // Implicit TLS: the handshake happens before any SMTP traffic, so the greeting is read
            // through the TLS reader. No clear-text reader exists on this path.
            _sslStream.AuthenticateAsClient(_server, new X509CertificateCollection(), GetEnabledSslProtocols(), CheckCertificateRevocation);
            _sslReader = new StreamReader(_sslStream);
            _sslWriter = new StreamWriter(_sslStream) { AutoFlush = true };
            _currentReader = _sslReader;
            _currentWriter = _sslWriter;
            secure = true;
            return true;
        }
        public void SetTimeout(Int32 timeout)
        {
            _timeout = timeout;
        }
        public Int32 GetTimeout()
        {
            // Reads back the socket's send timeout, which only exists after Connect. Calling this
            // before Connect throws.
            return _tcpClient.SendTimeout;
        }
        public String GetLog()
        {
            return _logStringBuilder.ToString();
        }
        public void ClearLog()
        {
            _logStringBuilder = new StringBuilder();
        }
        public void SetNoDelay(Boolean value)
        {
            _tcpClient.NoDelay = value;
        }
        public Int32 GetAvailable()
        {
            return _tcpClient?.Available ?? 0;
        }
        public Boolean IsConnected()
        {
            return _tcpClient != null && _tcpClient.Connected;
        }
        public Boolean IsAuthenticated()
        {
            return _tcpClient != null && _sslStream != null && _sslStream.IsAuthenticated;
        }
        public Boolean IsEncrypted()
        {
            return _tcpClient != null && _sslStream != null && _sslStream.IsEncrypted;
        }
        public Boolean IsSecure()
        {
            return _tcpClient != null && _sslStream != null && secure;
        }
        public Boolean IsSigned()
        {
            return _tcpClient != null && _sslStream != null && _sslStream.IsSigned;
        }
        public Boolean UsingTLS()
        {
            return _sslStream != null && _sslStream.IsAuthenticated;
        }
        public void Disconnect()
        {
            _tcpClient.Client.Disconnect(false);
        }
        public String ReadLine()
        {
            String line = _currentReader.ReadLine();
            // A "334 " reply is a server challenge during authentication. It is remembered so the
            // next client line, such as a credential, can be masked in the log.
            _challengePending = line != null && line.StartsWith("334 ");
            if (EnableLogging)
            {
                _logStringBuilder.AppendLine(LogPrefixServer + line);
            }
            return line;
        }
        public String ReadToEnd()
        {
            String text = _currentReader.ReadToEnd();
            if (EnableLogging)
            {
                _logStringBuilder.Append(LogPrefixServer + text);
            }
            return text;
        }
        public void WriteLine(String line)
        {
            if (EnableLogging)
            {
                if (LogRedactSecrets && line.StartsWith("AUTH ", StringComparison.OrdinalIgnoreCase) && line.IndexOf(' ', 5) > 0)
                {
                    // Keeps the command and mechanism and masks the inline credential. PadRight pads to
                    // the length of the remaining text, so the mask matches the original length.
                    Int32 cut = line.IndexOf(' ', 5) + 1;
                    _logStringBuilder.AppendLine(LogPrefixClient + line.Substring(0, cut) + "*".PadRight(line.Length - cut));
                }
                else if (LogRedactSecrets && _challengePending)
                {
                    // The reply to a challenge is logged as a fixed mask, so the log does not
                    // reveal its length.
                    _logStringBuilder.AppendLine(LogPrefixClient + "********");
                }
                else {
                    _logStringBuilder.AppendLine(LogPrefixClient + line);
                }
            }
            _currentWriter.Write(line + "\r\n");
        }
        public String ReadData(Int32 index, Int32 count)
        {
            // Allocates room for index plus count chars, so Read can store count chars at index.
            Char[] c = new Char[index + count];
            Int32 read = _currentReader.Read(c, index, count);
            // Returns null rather than an empty string when nothing was read, including at end of
            // stream.
            String readString = read > 0 ? new String(c, index, read) : null;
            if (EnableLogging)
            {
                _logStringBuilder.Append(LogPrefixServer + readString);
            }
            return readString;
        }
        public void WriteData(String data)
        {
            if (EnableLogging)
            {
                _logStringBuilder.Append(LogPrefixClient + data);
            }
            _currentWriter.Write(data);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gets a bit-flag of the secure sockets protocols to use when securing a connection.
        /// </summary>
        /// <returns>The secure sockets protocols.</returns>
        private SslProtocols GetEnabledSslProtocols()
        {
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

        /// <summary>
        /// Call this only after the server has accepted STARTTLS. The handshake then runs over the
        /// same socket, and all later reads and writes switch to the TLS reader and writer.
        /// </summary>
        public void StartTLS()
        {
            _sslStream.AuthenticateAsClient(_server, new X509CertificateCollection(), GetEnabledSslProtocols(), CheckCertificateRevocation);
            _sslReader = new StreamReader(_sslStream);
            _sslWriter = new StreamWriter(_sslStream) { AutoFlush = true };
            _currentReader = _sslReader;
            _currentWriter = _sslWriter;
            secure = true;
        }
    }
}
