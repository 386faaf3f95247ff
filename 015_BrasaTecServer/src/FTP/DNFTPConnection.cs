/*
 * Wraps one FluentFTP FtpClient behind flat methods that take and return plain values: lists
 * joined with CRLF, byte arrays, booleans, and wrapper enums converted through ConvertEnumToEnum.
 * Most setters write straight into the client's Config, but the certificate settings (accept mode,
 * tolerated policy errors, revocation mode, verification flags, URL timeout) are only kept in
 * fields. They become a ValidateCertificate handler inside Connect or AutoConnect, so they must be
 * set before connecting. During a TLS handshake, each handler records the server certificate and
 * its policy errors, which the GetTLSCertificate and GetConnectionSslPolicyErrors methods read
 * afterwards. Library log output goes to a BrasaTec logger that GetLog and ClearLog expose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;

using FluentFTP;
using FluentFTP.Client.BaseClient;

using Microsoft.Extensions.Logging;

namespace BrasaTec.Server.FTP
{
    public class DNFTPConnection : IDisposable
    {
        /// <summary>
        /// The single client that every operation forwards to; this object creates it and disposes
        /// it.
        /// </summary>
        private readonly FtpClient _client;
        /// <summary>
        /// True only after SetAllowedSslPolicyErrors received a non-None mask; while false,
        /// CheckAcceptedSslPolicyErrors tolerates nothing.
        /// </summary>
        private bool _acceptedSslPolicyErrorsEnabled;
        /// <summary>
        /// Null means SetValidateCertificateHandlers attaches no handler at all.
        /// </summary>
        private DNEnumCertificateAcceptMode? _certificateAcceptMode;
        /// <summary>
        /// Written on every handshake by SetConnectionCertificate; null before the first one, which
        /// the getters report as None or an empty string.
        /// </summary>
        private SslPolicyErrors? _connectionCertificatePolicyErrors;
        /// <summary>
        /// Copy of the last server certificate; stays null until a handshake has run, so the
        /// GetTLSCertificate methods fall back to empty values.
        /// </summary>
        private X509Certificate2 _connectionCertificate;
        /// <summary>
        /// Starts at the enum's zero value (Online) until SetAllowedX509RevocationMode is called;
        /// only CertificateVerifyServer reads it.
        /// </summary>
        private X509RevocationMode _x509RevocationMode;
        /// <summary>
        /// Starts at the enum's zero value (NoFlag); only CertificateVerifyServer reads it.
        /// </summary>
        private X509VerificationFlags _x509VerificationFlags;
        private bool _disposed;
        /// <summary>
        /// Replaced only after AutoConnect returns a working profile; a failed AutoConnect leaves
        /// the earlier value in place.
        /// </summary>
        public DNFtpProfiles AutoConnectProfile = new DNFtpProfiles();
        /// <summary>
        /// Seconds, not milliseconds; CertificateVerifyServer applies it only when it is greater
        /// than zero.
        /// </summary>
        private int _certificateUrlRetrievalTimeout = 15;
        /// <summary>
        /// Mask of policy errors to tolerate; compared flag by flag in
        /// CheckAcceptedSslPolicyErrors.
        /// </summary>
        private SslPolicyErrors _acceptedSslPolicyErrors = SslPolicyErrors.None;
        /// <summary>
        /// Also the target of the SetLogLevel methods, so the level chosen there filters what
        /// GetLog returns.
        /// </summary>
        private readonly BrasaTecFtpLogger<DNFTPConnection> _logger = new BrasaTecFtpLogger<DNFTPConnection>();

        public DNFTPConnection()
        {
            _client = new FtpClient();
            // Routes FluentFTP's log events into _logger so GetLog can return them.
            _client.Logger = new FtpLogAdapter(_logger);
            _client.Config.LogHost = true;
            _client.Config.LogUserName = true;
            // Keeps the password out of the captured log text while host and user name still
            // appear.
            _client.Config.LogPassword = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Disconnects only when connected, so disposing an unconnected instance doesn't
                // issue a disconnect.
                if (_client.IsConnected)
                {
                    _client.Disconnect();
                }

                _client.Dispose();
            }

            _disposed = true;
        }

        public void SetLogLevelInformation()
        {
            _logger.SetLogLevelInformation();
        }

        public void SetLogLevelWarning()
        {
            _logger.SetLogLevelWarning();
        }

        public void SetLogLevelError()
        {
            _logger.SetLogLevelError();
        }

        public void SetLogLevelTrace()
        {
            _logger.SetLogLevelTrace();
        }

        public void SetLogLevelDebug()
        {
            _logger.SetLogLevelDebug();
        }

        /// <summary>
        /// Connects by letting FluentFTP try connection profiles in turn, and stores the one that
        /// worked.
        /// </summary>
        public bool AutoConnect(string host, int port)
        {
            _client.Host = host;
            _client.Port = port;
            // Rebuilds the certificate handler from the current settings so a mode changed since
            // the last connect is honored and no handler stays attached twice; may throw
            // ArgumentException before any network activity.
            ClearValidateCertificateHandlers();
            SetValidateCertificateHandlers();

            // A null profile means no combination succeeded; AutoConnectProfile then keeps its
            // previous value.
            FtpProfile profile = _client.AutoConnect();
            if (profile != null)
            {
                AutoConnectProfile = new DNFtpProfiles(new List<FtpProfile> { profile });
            }

            // The result reflects the client's live state rather than whether a profile was found.
            return _client.IsConnected;
        }

        /// <summary>
        /// Sets host and credentials on the shared client, and they stay set for later calls; the
        /// port is not touched here.
        /// </summary>
        public DNFtpProfiles AutoDetect(string host, string username, string password)
        {
            _client.Host = host;
            _client.Credentials = new NetworkCredential(username, password);
            List<FtpProfile> profiles = _client.AutoDetect(false, true);
            return new DNFtpProfiles(profiles);
        }

        public void ClearLog()
        {
            _logger.ClearLog();
        }

        /// <summary>
        /// Before any handshake this returns None, the same value a clean handshake gives, so
        /// callers can't tell the two apart here.
        /// </summary>
        public DNEnumSslPolicyErrors GetConnectionSslPolicyErrors()
        {
            if (_connectionCertificatePolicyErrors.HasValue)
            {
                return Extensions.ConvertEnumToEnum<SslPolicyErrors, DNEnumSslPolicyErrors>(_connectionCertificatePolicyErrors.Value);
            }

            return DNEnumSslPolicyErrors.None;
        }

        public string GetConnectionSslPolicyErrorsString()
        {
            var result = new StringBuilder();

            // A lifted comparison on the nullable field: false when no handshake has run, so the
            // result is then an empty string rather than "None".
            if (_connectionCertificatePolicyErrors == SslPolicyErrors.None)
            {
                result.AppendLine("None");
            }

            // Each present flag adds its own line; for example ChainErrors plus NameMismatch
            // yields two lines, each ending in a newline.
            if (_connectionCertificatePolicyErrors.HasValue && _connectionCertificatePolicyErrors.Value.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
            {
                result.AppendLine("RemoteCertificateChainErrors");
            }

            if (_connectionCertificatePolicyErrors.HasValue && _connectionCertificatePolicyErrors.Value.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch))
            {
                result.AppendLine("RemoteCertificateNameMismatch");
            }

            if (_connectionCertificatePolicyErrors.HasValue && _connectionCertificatePolicyErrors.Value.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
            {
                result.AppendLine("RemoteCertificateNotAvailable");
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns true only when every error flag in policyErrors is also in the tolerated mask,
        /// for example mask NameMismatch with errors NameMismatch gives true, but errors
        /// NameMismatch plus ChainErrors gives false.
        /// </summary>
        private bool CheckAcceptedSslPolicyErrors(SslPolicyErrors policyErrors)
        {
            // With tolerance disabled, even a None argument returns false; callers test for None
            // themselves before calling.
            if (!_acceptedSslPolicyErrorsEnabled)
            {
                return false;
            }

            bool accepted = true;

            if (policyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors) && !_acceptedSslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
            {
                accepted = false;
            }

            if (policyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch) && !_acceptedSslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch))
            {
                accepted = false;
            }

            if (policyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable) && !_acceptedSslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
            {
                accepted = false;
            }

            return accepted;
        }

        public void ClearValidateCertificateHandlers()
        {
            // Each -= removes one subscription of that method and does nothing if it isn't
            // attached, so this is safe to call repeatedly.
            _client.ValidateCertificate -= CertificateVerifyServer;
            _client.ValidateCertificate -= CertificateAcceptAny;
            _client.ValidateCertificate -= CertificateAcceptDefault;
        }

        private void SetConnectionCertificate(FtpSslValidationEventArgs e)
        {
            // Stored before the copy is attempted, so the errors are available even when the copy
            // fails.
            _connectionCertificatePolicyErrors = e.PolicyErrors;
            try
            {
                // If the copy throws, the empty catch keeps any certificate from an earlier
                // handshake, so the getters may then describe a previous connection.
                _connectionCertificate = new X509Certificate2(e.Certificate);
            }
            catch
            {
            }
        }

        internal void CertificateAcceptAny(BaseFtpClient control, FtpSslValidationEventArgs e)
        {
            // Logged on every handshake handled this way, not just once per instance.
            _logger.Log(LogLevel.Warning, "SECURITY WARNING: CertificateAcceptAny is accepting certificate without validation. This bypasses TLS security.");
            SetConnectionCertificate(e);
            // Accepts regardless of PolicyErrors; the errors are still recorded for
            // GetConnectionSslPolicyErrors.
            e.Accept = true;
        }

        internal void CertificateAcceptDefault(BaseFtpClient control, FtpSslValidationEventArgs e)
        {
            SetConnectionCertificate(e);
            // Accepts a clean handshake, or one whose errors are all in the tolerated mask; for
            // example RemoteCertificateChainErrors with a mask of RemoteCertificateChainErrors is
            // accepted, but with a mask of NameMismatch it is rejected.
            e.Accept = e.PolicyErrors == SslPolicyErrors.None || CheckAcceptedSslPolicyErrors(e.PolicyErrors);
        }

        /// <summary>
        /// Decides by building its own chain with the configured revocation mode and flags instead
        /// of using the chain result in e.PolicyErrors; a tolerated RemoteCertificateChainErrors
        /// flag therefore has no effect here, only a tolerated name mismatch does.
        /// </summary>
        internal void CertificateVerifyServer(BaseFtpClient control, FtpSslValidationEventArgs e)
        {
            SetConnectionCertificate(e);

            var chain = new X509Chain
            {
                ChainPolicy =
                {
                    RevocationMode = _x509RevocationMode,
                    VerificationFlags = _x509VerificationFlags
                }
            };

            if (_certificateUrlRetrievalTimeout > 0)
            {
                // For example the default value 15 becomes a 15-second limit for fetching
                // revocation or issuer data.
                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, _certificateUrlRetrievalTimeout);
            }

            string errors = "";
            try
            {
                try
                {
                    var certificate = new X509Certificate2(e.Certificate);
                    // Treated as a mismatch unless tolerance is enabled and the mask contains
                    // RemoteCertificateNameMismatch.
                    bool nameMismatch = e.PolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch) && !CheckAcceptedSslPolicyErrors(SslPolicyErrors.RemoteCertificateNameMismatch);
                    // Acceptance needs both a successfully built chain and no untolerated name
                    // mismatch.
                    if (chain.Build(certificate) && !nameMismatch)
                    {
                        e.Accept = true;
                        return;
                    }

                    if (nameMismatch)
                    {
                        errors += "Certificate name mismatch\r\n";
                    }

                    // Adds one "Chain error" line per chain status entry, after the mismatch line
                    // if there is one.
                    errors = chain.ChainStatus.Aggregate(errors, (current, chainStatus) => current + string.Format("Chain error: {0} {1}\r\n", chainStatus.Status, chainStatus.StatusInformation));
                }
                catch (Exception ex)
                {
                    // Exceptions from copying the certificate or building the chain become part of
                    // the rejection text instead of escaping directly.
                    errors += string.Format("{0}: {1}\r\n", ex.GetType().Name, ex);
                }
            }
            finally
            {
                // Runs on every path, including the early return after acceptance.
                chain.Reset();
            }

            // Rejection is signalled by throwing, not by leaving Accept false; the message is the
            // collected lines, and is empty if Build failed without reporting any status.
            throw new Exception(errors.Trim());
        }

        private void SetValidateCertificateHandlers()
        {
            // Ensures that at most one of the three handlers is attached after this method runs.
            ClearValidateCertificateHandlers();

            // Tolerated errors only matter through a handler, so a non-empty mask without a usable
            // accept mode is refused before connecting.
            if (_acceptedSslPolicyErrorsEnabled && _acceptedSslPolicyErrors != SslPolicyErrors.None)
            {
                if (!_certificateAcceptMode.HasValue || _certificateAcceptMode.Value == DNEnumCertificateAcceptMode.None)
                {
                    throw new ArgumentException("Has AcceptedSslPolicyErrors and missing a valid CertificateAcceptMode Default, InternalValidation or AcceptAny");
                }
            }

            // With no mode set, no handler is attached.
            if (!_certificateAcceptMode.HasValue)
            {
                return;
            }

            switch (_certificateAcceptMode.Value)
            {
                case DNEnumCertificateAcceptMode.Default:
                    _client.ValidateCertificate += CertificateAcceptDefault;
                    break;
                case DNEnumCertificateAcceptMode.InternalValidation:
                    _client.ValidateCertificate += CertificateVerifyServer;
                    break;
                case DNEnumCertificateAcceptMode.AcceptAny:
                    _client.ValidateCertificate += CertificateAcceptAny;
                    break;
                case DNEnumCertificateAcceptMode.None:
                    // Explicit None also ends with no handler attached.
                    ClearValidateCertificateHandlers();
                    break;
                default:
                    // Reached only by a value cast to the enum that none of the named cases match.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public bool Connect(string host, int port)
        {
            _client.Host = host;
            _client.Port = port;
            // Handlers must be in place before _client.Connect, because the handshake that raises
            // ValidateCertificate happens inside that call.
            ClearValidateCertificateHandlers();
            SetValidateCertificateHandlers();
            _client.Connect();
            return _client.IsConnected;
        }

        public bool CreateDirectory(string remotePath)
        {
            return _client.CreateDirectory(remotePath);
        }

        public bool CreateDirectorySingle(string path)
        {
            // Same call as CreateDirectory but with false passed explicitly as the second
            // argument.
            return _client.CreateDirectory(path, false);
        }

        public void DeleteDirectory(string remotePath)
        {
            _client.DeleteDirectory(remotePath);
        }

        public void DeleteDirectoryRecursive(string remotePath)
        {
            // The Recursive option lets FluentFTP list and remove the directory's contents as
            // well.
            _client.DeleteDirectory(remotePath, FtpListOption.Recursive);
        }

        public void DeleteFile(string remotePath)
        {
            _client.DeleteFile(remotePath);
        }

        public bool DirectoryExists(string path)
        {
            return _client.DirectoryExists(path);
        }

        public void Disconnect()
        {
            _client.Disconnect();
        }

        public bool DownloadFile(string remotePath, string localPath, bool canResume)
        {
            // Both operands are always evaluated here, but neither has side effects, so the result
            // is the same as with &&.
            if (File.Exists(localPath) & canResume)
            {
                // Resume continues an existing local file; every status other than Success,
                // including Skipped, returns false.
                return _client.DownloadFile(localPath, remotePath, FtpLocalExists.Resume, FtpVerify.None, null) == FtpStatus.Success;
            }

            // Without resuming, an existing local file is overwritten.
            return _client.DownloadFile(localPath, remotePath, FtpLocalExists.Overwrite, FtpVerify.None, null) == FtpStatus.Success;
        }

        /// <summary>
        /// Buffers the whole remote file in memory, so memory use grows with file size.
        /// </summary>
        public byte[] DownloadFileAsBinary(string remotePath)
        {
            using (var stream = new MemoryStream())
            {
                _client.DownloadStream(stream, remotePath, 0L, null, 0L);
                return stream.ToArray();
            }
        }

        public bool FileExists(string remotePath)
        {
            return _client.FileExists(remotePath);
        }

        public int GetCertificateUrlRetrievalTimeout()
        {
            return _certificateUrlRetrievalTimeout;
        }

        public long GetFileSize(string filePath)
        {
            // The -1 passed in is the value returned when the size can't be obtained.
            return _client.GetFileSize(filePath, -1L);
        }

        public bool GetIsConnected()
        {
            return _client.IsConnected;
        }

        /// <summary>
        /// Like the other LastReply getters, this reads the reply to whatever command ran most
        /// recently, including commands issued inside other wrapper methods.
        /// </summary>
        public string GetLastReplyCode()
        {
            return _client.LastReply.Code;
        }

        public string GetLastReplyErrorMessage()
        {
            return _client.LastReply.ErrorMessage;
        }

        public string GetLastReplyInfoMessages()
        {
            return _client.LastReply.InfoMessages;
        }

        public string GetLastReplyMessage()
        {
            return _client.LastReply.Message;
        }

        public string GetListing(string remotePath)
        {
            // Full remote paths, one per CRLF-separated line; an empty directory yields an empty
            // string.
            FtpListItem[] items = _client.GetListing(remotePath);
            List<string> names = items.Select(entry => entry.FullName).ToList();
            return string.Join("\r\n", names);
        }

        public string GetListingDirectories(string remotePath)
        {
            FtpListItem[] items = _client.GetListing(remotePath);
            // Only entries typed Directory are kept; links and other types appear in neither this
            // nor the files-only listing.
            List<string> names = items.Where(entry => entry.Type == FtpObjectType.Directory).Select(entry => entry.FullName).ToList();
            return string.Join("\r\n", names);
        }

        public string GetListingFiles(string remotePath)
        {
            FtpListItem[] items = _client.GetListing(remotePath);
            List<string> names = items.Where(entry => entry.Type == FtpObjectType.File).Select(entry => entry.FullName).ToList();
            return string.Join("\r\n", names);
        }

        public string GetLog()
        {
            return _logger.GetLog();
        }

        public string GetNameListing(string remotePath)
        {
            // Uses the name-only listing command, so entries carry no type and aren't filtered.
            string[] names = _client.GetNameListing(remotePath);
            return string.Join("\r\n", names);
        }

        public byte[] GetTLSCertificateAsCert()
        {
            // Returns an empty array when no certificate has been recorded.
            return _connectionCertificate?.Export(X509ContentType.Cert) ?? Array.Empty<byte>();
        }

        public byte[] GetTLSCertificateAsPkcs12()
        {
            // Exported without a password; empty when no certificate has been recorded.
            return _connectionCertificate?.Export(X509ContentType.Pfx) ?? Array.Empty<byte>();
        }

        public string GetTLSCertificateIssuer()
        {
            return _connectionCertificate?.Issuer ?? string.Empty;
        }

        public byte[] GetTLSCertificateRawData()
        {
            return _connectionCertificate?.RawData ?? Array.Empty<byte>();
        }

        public string GetTLSCertificateSubject()
        {
            return _connectionCertificate?.Subject ?? string.Empty;
        }

        public string GetWorkingDirectory()
        {
            return _client.GetWorkingDirectory();
        }

        public bool MoveDirectory(string directoryPath, string destinationPath, bool canOverwrite)
        {
            // When canOverwrite is false, Skip mode applies if the destination already exists.
            return _client.MoveDirectory(directoryPath, destinationPath, canOverwrite ? FtpRemoteExists.Overwrite : FtpRemoteExists.Skip);
        }

        public bool MoveFile(string filePath, string destinationPath, bool overwrite)
        {
            return _client.MoveFile(filePath, destinationPath, overwrite ? FtpRemoteExists.Overwrite : FtpRemoteExists.Skip);
        }

        public void SetActivePorts(string ports)
        {
            // Expects one port per line; for example "2000\nabc\n2001" yields ports 2000 and 2001,
            // and the line that won't parse is skipped.
            string[] lines = Extensions.SplitLines(ports, StringSplitOptions.RemoveEmptyEntries);
            var portList = new List<int>();

            foreach (string line in lines)
            {
                int port;
                if (int.TryParse(line, out port))
                {
                    portList.Add(port);
                }
            }

            // If no line parses, the previously configured ActivePorts stay in effect.
            if (portList.Count > 0)
            {
                _client.Config.ActivePorts = portList;
            }
        }

        public void SetAllowedSslPolicyErrors(DNEnumSslPolicyErrors value)
        {
            _acceptedSslPolicyErrors = Extensions.ConvertEnumToEnum<DNEnumSslPolicyErrors, SslPolicyErrors>(value);
            // A None mask also turns tolerance off, making CheckAcceptedSslPolicyErrors reject
            // every error.
            _acceptedSslPolicyErrorsEnabled = _acceptedSslPolicyErrors != SslPolicyErrors.None;
        }

        public void SetAllowedX509RevocationMode(DNEnumX509RevocationMode value)
        {
            _x509RevocationMode = Extensions.ConvertEnumToEnum<DNEnumX509RevocationMode, X509RevocationMode>(value);
        }

        public void SetAllowedX509VerificationFlags(DNEnumX509VerificationFlags value)
        {
            _x509VerificationFlags = Extensions.ConvertEnumToEnum<DNEnumX509VerificationFlags, X509VerificationFlags>(value);
        }

        public void SetCertificateAcceptMode(DNEnumCertificateAcceptMode mode)
        {
            _certificateAcceptMode = mode;
        }

        public void SetCertificateUrlRetrievalTimeout(int value)
        {
            // Seconds; zero or negative leaves the chain's own URL retrieval timeout in place.
            _certificateUrlRetrievalTimeout = value;
        }

        public void SetClientCertificates(byte[] certBytes)
        {
            // Each call adds one more certificate; earlier ones are never removed by this class.
            var certificate = new X509Certificate2(certBytes);
            _client.Config.ClientCertificates.Add(certificate);
        }

        public bool SetCredentials(string username, string password)
        {
            _client.Credentials = new NetworkCredential(username, password);
            return true;
        }

        public void SetDataConnectionEncryption(bool value)
        {
            _client.Config.DataConnectionEncryption = value;
        }

        public void SetDataConnectionType(DNEnumFtpDataConnectionType value)
        {
            _client.Config.DataConnectionType = Extensions.ConvertEnumToEnum<DNEnumFtpDataConnectionType, FtpDataConnectionType>(value);
        }

        public void SetDataConnectionTypeAutoActive()
        {
            _client.Config.DataConnectionType = FtpDataConnectionType.AutoActive;
        }

        public void SetDataConnectionTypeAutoPassive()
        {
            _client.Config.DataConnectionType = FtpDataConnectionType.AutoPassive;
        }

        public void SetDownloadDataType(bool binary)
        {
            _client.Config.DownloadDataType = binary ? FtpDataType.Binary : FtpDataType.ASCII;
        }

        public void SetEncryptionModeExplicit()
        {
            _client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
        }

        public void SetEncryptionModeImplicit()
        {
            _client.Config.EncryptionMode = FtpEncryptionMode.Implicit;
        }

        public void SetEncryptionModeNone()
        {
            _client.Config.EncryptionMode = FtpEncryptionMode.None;
        }

        public void SetInternetProtocolVersionsAny()
        {
            _client.Config.InternetProtocolVersions = FtpIpVersion.ANY;
        }

        public void SetInternetProtocolVersionsIPv4()
        {
            _client.Config.InternetProtocolVersions = FtpIpVersion.IPv4;
        }

        public void SetInternetProtocolVersionsIPv6()
        {
            _client.Config.InternetProtocolVersions = FtpIpVersion.IPv6;
        }

        public void SetRetryAttempts(int value)
        {
            _client.Config.RetryAttempts = value;
        }

        public void SetSocketKeepAlive(bool value)
        {
            _client.Config.SocketKeepAlive = value;
        }

        public void SetSslBuffering(bool value)
        {
        }

        public void SetSslProtocolsOS()
        {
            // SslProtocols.None lets the operating system choose the protocol versions.
            _client.Config.SslProtocols = SslProtocols.None;
        }

        [Obsolete("TLS 1.0 and 1.1 are deprecated. Use SetSslProtocolsTLS12Plus() instead.")]
        public void SetSslProtocolsTLS10Plus()
        {
            _client.Config.SslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13;
        }

        [Obsolete("TLS 1.0 and 1.1 are deprecated. Use SetSslProtocolsTLS12Plus() instead.")]
        public void SetSslProtocolsTLS11Plus()
        {
            _client.Config.SslProtocols = SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13;
        }

        public void SetSslProtocolsTLS12Plus()
        {
            _client.Config.SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13;
        }

        public void SetSslProtocolsTLS13Plus()
        {
            _client.Config.SslProtocols = SslProtocols.Tls13;
        }

        public bool SetTimeout(int timeoutMilliseconds)
        {
            // Applies the same millisecond value to all six control and data connection timeouts.
            _client.Config.ConnectTimeout = timeoutMilliseconds;
            _client.Config.ReadTimeout = timeoutMilliseconds;
            _client.Config.WriteTimeout = timeoutMilliseconds;
            _client.Config.DataConnectionConnectTimeout = timeoutMilliseconds;
            _client.Config.DataConnectionReadTimeout = timeoutMilliseconds;
            _client.Config.DataConnectionWriteTimeout = timeoutMilliseconds;
            return true;
        }

        public bool SetConnectTimeout(int timeoutMilliseconds)
        {
            _client.Config.ConnectTimeout = timeoutMilliseconds;
            return true;
        }

        public bool SetReadTimeout(int timeoutMilliseconds)
        {
            _client.Config.ReadTimeout = timeoutMilliseconds;
            return true;
        }

        public bool SetWriteTimeout(int timeoutMilliseconds)
        {
            _client.Config.WriteTimeout = timeoutMilliseconds;
            return true;
        }

        public bool SetDataConnectionConnectTimeout(int timeoutMilliseconds)
        {
            _client.Config.DataConnectionConnectTimeout = timeoutMilliseconds;
            return true;
        }

        public bool SetDataConnectionReadTimeout(int timeoutMilliseconds)
        {
            _client.Config.DataConnectionReadTimeout = timeoutMilliseconds;
            return true;
        }

        public bool SetDataConnectionWriteTimeout(int timeoutMilliseconds)
        {
            _client.Config.DataConnectionWriteTimeout = timeoutMilliseconds;
            return true;
        }

        public void SetUploadDataType(bool binary)
        {
            _client.Config.UploadDataType = binary ? FtpDataType.Binary : FtpDataType.ASCII;
        }

        public bool SetWorkingDirectory(string remotePath)
        {
            _client.SetWorkingDirectory(remotePath);
            return true;
        }

        public bool UploadFile(string localPath, string remotePath, bool canAppend)
        {
            // AddToEnd appends to an existing remote file; otherwise the remote file is replaced.
            FtpRemoteExists existsMode = canAppend ? FtpRemoteExists.AddToEnd : FtpRemoteExists.Overwrite;
            // The false argument means missing remote directories aren't created, so the upload
            // fails if the parent directory is absent.
            return _client.UploadFile(localPath, remotePath, existsMode, false, FtpVerify.None, null) == FtpStatus.Success;
        }

        public bool UploadFileFromBinary(byte[] data, string remotePath, bool canAppend)
        {
            FtpRemoteExists existsMode = canAppend ? FtpRemoteExists.AddToEnd : FtpRemoteExists.Overwrite;
            // Uploads straight from the given array without going through a local file.
            using (var stream = new MemoryStream(data))
            {
                return _client.UploadStream(stream, remotePath, existsMode, false, null) == FtpStatus.Success;
            }
        }

        public bool SupportsHash()
        {
            // Only checks for the HASH command itself, not which algorithms it offers.
            return _client.HasFeature(FtpCapability.HASH);
        }

        public string GetSupportedHashAlgorithms()
        {
            // Checks only the MD5 and X-prefixed commands in this fixed order; algorithms offered
            // only through HASH are not listed.
            var algorithms = new List<string>();

            if (_client.HasFeature(FtpCapability.MD5))
            {
                algorithms.Add("MD5");
            }

            if (_client.HasFeature(FtpCapability.XMD5))
            {
                algorithms.Add("XMD5");
            }

            if (_client.HasFeature(FtpCapability.XCRC))
            {
                algorithms.Add("XCRC");
            }

            if (_client.HasFeature(FtpCapability.XSHA1))
            {
                algorithms.Add("XSHA1");
            }

            if (_client.HasFeature(FtpCapability.XSHA256))
            {
                algorithms.Add("XSHA256");
            }

            if (_client.HasFeature(FtpCapability.XSHA512))
            {
                algorithms.Add("XSHA512");
            }

            return string.Join("\r\n", algorithms);
        }

        public string GetChecksum(string remotePath, DNEnumFtpHashAlgorithm algorithm)
        {
            // A null or whitespace-only path is rejected before any server command is sent.
            if (FluentFTP.Helpers.Strings.IsBlank(remotePath))
            {
                throw new ArgumentException("Required parameter is null or blank.", "remotePath");
            }

            FtpHashAlgorithm hashAlgorithm;
            // Maps each wrapper value one-to-one onto the FluentFTP algorithm.
            switch (algorithm)
            {
                case DNEnumFtpHashAlgorithm.NONE:
                    hashAlgorithm = FtpHashAlgorithm.NONE;
                    break;
                case DNEnumFtpHashAlgorithm.SHA1:
                    hashAlgorithm = FtpHashAlgorithm.SHA1;
                    break;
                case DNEnumFtpHashAlgorithm.SHA256:
                    hashAlgorithm = FtpHashAlgorithm.SHA256;
                    break;
                case DNEnumFtpHashAlgorithm.SHA512:
                    hashAlgorithm = FtpHashAlgorithm.SHA512;
                    break;
                case DNEnumFtpHashAlgorithm.MD5:
                    hashAlgorithm = FtpHashAlgorithm.MD5;
                    break;
                case DNEnumFtpHashAlgorithm.CRC:
                    hashAlgorithm = FtpHashAlgorithm.CRC;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("algorithm", algorithm, null);
            }

            bool supported;
            // An algorithm counts as supported if the server advertises a dedicated command or
            // lists it among its HASH algorithms; for example SHA256 is accepted with either
            // XSHA256 or HASH offering SHA256.
            switch (hashAlgorithm)
            {
                case FtpHashAlgorithm.CRC:
                    supported = _client.HasFeature(FtpCapability.XCRC) || _client.HashAlgorithms.HasFlag(FtpHashAlgorithm.CRC);
                    break;
                case FtpHashAlgorithm.MD5:
                    supported = _client.HasFeature(FtpCapability.MD5) || _client.HasFeature(FtpCapability.XMD5) || _client.HashAlgorithms.HasFlag(FtpHashAlgorithm.MD5);
                    break;
                case FtpHashAlgorithm.SHA1:
                    supported = _client.HasFeature(FtpCapability.XSHA1) || _client.HashAlgorithms.HasFlag(FtpHashAlgorithm.SHA1);
                    break;
                case FtpHashAlgorithm.SHA256:
                    supported = _client.HasFeature(FtpCapability.XSHA256) || _client.HashAlgorithms.HasFlag(FtpHashAlgorithm.SHA256);
                    break;
                case FtpHashAlgorithm.SHA512:
                    supported = _client.HasFeature(FtpCapability.XSHA512) || _client.HashAlgorithms.HasFlag(FtpHashAlgorithm.SHA512);
                    break;
                default:
                    // NONE skips the support check and passes NONE through to the library.
                    supported = true;
                    break;
            }

            if (!supported)
            {
                throw new Exception("Unsupported Checksum type " + Extensions.ToEnumName(hashAlgorithm));
            }

            FtpHash hash = _client.GetChecksum(remotePath, hashAlgorithm);
            // Returns text such as the algorithm name, a colon and the hash value; an invalid hash
            // gives an empty string instead of an exception.
            return hash.IsValid ? Extensions.ToEnumName(hash.Algorithm) + ": " + hash.Value : "";
        }
    }
}
