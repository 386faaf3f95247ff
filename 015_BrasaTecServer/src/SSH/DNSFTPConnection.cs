/*
 * Wraps an SSH.NET SftpClient behind a single object that keeps a running text log of every call.
 * Callers first set up options such as authentication methods, the expected host key and timeouts,
 * then call one of the three Connect methods. Each Connect method detaches the old client's
 * handlers, builds a new SftpClient, hooks host key checking and error logging, applies the
 * timeouts and connects. The file and directory methods then pass straight through to that client,
 * so they need a prior Connect call. Most of them return true or a value, and failures come back
 * as library exceptions rather than false.
 */
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrasaTec.Server.SSH
{
    /// <summary>
    /// Simple wrapper around Renci.SshNet.SftpClient
    /// </summary>
    public class DNSFTPConnection : IDisposable
    {
        /// <summary>
        /// Authentication methods collected by the Add... methods; only ConnectMulti reads them,
        /// copying the list into the connection info when it connects.
        /// </summary>
        private List<AuthenticationMethod> _authenticationMethodList;
        /// <summary>
        /// Raw bytes decoded from the base64 string given to SetExpectedHostKey; HostKeyCheck
        /// compares them byte for byte with the server fingerprint.
        /// </summary>
        private byte[] _hostKeyExpected;
        /// <summary>
        /// When false, HostKeyCheck trusts any host key; when true, only a fingerprint equal to
        /// _hostKeyExpected is trusted.
        /// </summary>
        private bool _hostKeyMatchRequired;
        /// <summary>
        /// Set by EnableKeyboardInteractiveAuthentication; makes Connect offer keyboard-interactive
        /// login alongside password login.
        /// </summary>
        private bool _keyboardInteractiveAuth;
        /// <summary>
        /// Replaced by each Connect method; it stays null until the first connect, and every
        /// pass-through method dereferences it.
        /// </summary>
        private SftpClient _sftpClient;
        /// <summary>
        /// Shared log buffer; every method that calls LogEvent appends one line, and it grows until
        /// ClearLog is called.
        /// </summary>
        private readonly StringBuilder _logBuilder;

        /// <summary>
        /// Applied only when greater than zero, so the default of 0 leaves the library's own
        /// connection timeout in place.
        /// </summary>
        public int ConnectionTimeoutMilliseconds;
        /// <summary>
        /// Base64 of the fingerprint from the most recent host key event; it is set before the
        /// trust decision, so it can be read even when the key was rejected.
        /// </summary>
        public string HostKey64;
        /// <summary>
        /// When true, OnErrorOccurred writes errors raised by the client into the log; otherwise
        /// they are ignored here.
        /// </summary>
        public bool LogOnErrorOccurred;
        /// <summary>
        /// Applied to the client only when greater than zero; the constructor sets it to 300000 ms
        /// (5 minutes).
        /// </summary>
        public int OperationTimeoutMilliseconds;
        /// <summary>
        /// Read only by Connect to choose between its two log line formats; the other methods do
        /// not look at it.
        /// </summary>
        public bool LogRedactSecrets { get; set; } = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public DNSFTPConnection()
        {
            _logBuilder = new StringBuilder();
            // Creates the empty method list; because it logs, a new instance's log already starts
            // with the "ClearAuthenticationMethodList()" line.
            ClearAuthenticationMethodList();
            ConnectionTimeoutMilliseconds = 0;
            // 5 minutes becomes 300000 ms.
            OperationTimeoutMilliseconds = (int)TimeSpan.FromMinutes(5).TotalMilliseconds;
        }

        /// <summary>
        /// Log
        /// </summary>
        public string Log => _logBuilder.ToString();

        /// <summary>
        /// Appends one line per event to the shared log buffer.
        /// </summary>
        internal void LogEvent(string arg)
        {
            _logBuilder.AppendLine(arg);
        }

        /// <summary>
        /// Clear Log
        /// </summary>
        /// <returns>Log</returns>
        public string ClearLog()
        {
            // Takes a snapshot before clearing, so the caller receives everything logged up to
            // this call and the buffer starts empty afterwards.
            string log = Log;
            _logBuilder.Clear();
            return log;
        }

        /// <summary>
        /// CurrentWorkingDirectory
        /// </summary>
        public string CurrentWorkingDirectory
        {
            // Logs each read, so polling this property grows the log.
            get
            {
                LogEvent("CurrentWorkingDirectory");
                // Throws if no Connect method has run yet, since _sftpClient is still null.
                return _sftpClient.WorkingDirectory;
            }
        }

        /// <summary>
        /// IsConnected
        /// </summary>
        public bool IsConnected
        {
            // Every read adds an "IsConnected" line; the Connect methods read it too, so each
            // connect attempt ends with this line.
            get
            {
                LogEvent("IsConnected");
                return _sftpClient.IsConnected;
            }
        }

        /// <summary>
        /// Adds a new AuthenticationMethodKeyboardInteractive to the AuthenticationMethodList
        /// </summary>
        /// <param name="userName">UserName</param>
        /// <param name="password">Password</param>
        public void AddAuthenticationMethodKeyboardInteractive(string userName, string password)
        {
            // Logs only whether a password was supplied, as True or False, not the password
            // itself.
            LogEvent($"{nameof(AddAuthenticationMethodKeyboardInteractive)}({userName}, {!string.IsNullOrEmpty(password)})");
            KeyboardInteractiveAuthenticationMethod authenticationMethod = new KeyboardInteractiveAuthenticationMethod(userName);
            // The handler captures the password and answers every prompt in every round with it,
            // whatever the prompt text asks.
            authenticationMethod.AuthenticationPrompt += (sender, args) =>
            {
                foreach (AuthenticationPrompt prompt in args.Prompts)
                {
                    prompt.Response = password;
                }
            };
            // The method is only used if ConnectMulti is called later; Connect and
            // ConnectUsingPrivateKey build their own methods.
            _authenticationMethodList.Add(authenticationMethod);
        }

        /// <summary>
        /// Adds a new AuthenticationMethodNone to the AuthenticationMethodList
        /// </summary>
        /// <param name="userName">userName</param>
        public void AddAuthenticationMethodNone(string userName)
        {
            // Adds a method that offers no credentials, for servers that accept the user name
            // alone; like the others, it only takes effect through ConnectMulti.
            LogEvent("AddAuthenticationMethodNone(" + userName + ")");
            NoneAuthenticationMethod authenticationMethod = new NoneAuthenticationMethod(userName);
            _authenticationMethodList.Add(authenticationMethod);
        }

        /// <summary>
        /// Adds a new AuthenticationMethodPassword to the AuthenticationMethodList
        /// </summary>
        /// <param name="userName">UserName</param>
        /// <param name="password">Password</param>
        public void AddAuthenticationMethodPassword(string userName, string password)
        {
            // Logs a True/False flag for the password rather than its value.
            LogEvent($"{nameof(AddAuthenticationMethodPassword)}({userName}, {!string.IsNullOrEmpty(password)})");
            PasswordAuthenticationMethod authenticationMethod = new PasswordAuthenticationMethod(userName, password);
            _authenticationMethodList.Add(authenticationMethod);
        }

        /// <summary>
        /// Adds a new AuthenticationMethodPrivateKey to the AuthenticationMethodList
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <param name="keyFile">DNSSHKeyFile</param>
        public void AddAuthenticationMethodPrivateKey(string userName, DNSSHKey keyFile)
        {
            LogEvent($"{nameof(AddAuthenticationMethodPrivateKey)}({userName}, {keyFile != null})");
            // A key object that exists but holds no loaded key is rejected with the same exception
            // as a null one.
            if (keyFile == null || !keyFile.HasKeyFile)
            {
                throw new ArgumentNullException(nameof(keyFile), "PrivateKey is not loaded");
            }
            // The key is wrapped as a single-element array because the method takes a set of key
            // sources.
            _authenticationMethodList.Add(new PrivateKeyAuthenticationMethod(userName, keyFile.AsKeyFileArray()));
        }

        /// <summary>
        /// ChangeDirectory
        /// </summary>
        /// <param name="remotePath">remotePath</param>
        /// <returns>True</returns>
        public bool ChangeDirectory(string remotePath)
        {
            LogEvent("ChangeDirectory(" + remotePath + ")");
            // A missing path or other failure surfaces as a library exception, so the true return
            // carries no status.
            _sftpClient.ChangeDirectory(remotePath);
            return true;
        }

        /// <summary>
        /// ClearAuthenticationMethodList
        /// </summary>
        public void ClearAuthenticationMethodList()
        {
            LogEvent("ClearAuthenticationMethodList()");
            // Replaces the list instead of clearing it; an array already handed to a connection by
            // ConnectMulti keeps its methods.
            _authenticationMethodList = new List<AuthenticationMethod>();
        }

        /// <summary>
        /// Connects to the host with the given authentication
        /// </summary>
        /// <param name="host">host</param>
        /// <param name="port">port</param>
        /// <param name="userName">UserName</param>
        /// <param name="password">Password</param>
        public bool Connect(string host, int port, string userName, string password)
        {
            // Either branch logs host, port and user name; the two branches differ only in how the
            // password is shown.
            if (LogRedactSecrets)
            {
                LogEvent($"{nameof(Connect)}({host}, {port}, {userName}, has password {!string.IsNullOrEmpty(password)})");
            }
            else
            {
                LogEvent($"{nameof(Connect)}({host}, {port}, {userName}, ****)");
            }

            // The argument checks log and return false instead of throwing, so callers must check
            // the result and the log.
            if (string.IsNullOrWhiteSpace(host))
            {
                LogEvent("Argument Null: host()");
                return false;
            }

            // Accepts ports 1 to 65535; for example 0 or 70000 returns false before any client is
            // created.
            if (port <= 0 || port > 65535)
            {
                LogEvent("Argument OutOfRange: port()");
                return false;
            }

            if (string.IsNullOrWhiteSpace(userName))
            {
                LogEvent("Argument Null: userName()");
                return false;
            }

            // Detaches this object's handlers from the previous client before _sftpClient is
            // replaced, so the old client cannot call back into this object.
            DisposeEventHandler();

            // With keyboard-interactive enabled, the server may pick either method and both use
            // the same password; an empty password is not rejected in this branch.
            if (_keyboardInteractiveAuth)
            {
                PasswordAuthenticationMethod passwordAuth = new PasswordAuthenticationMethod(userName, password);
                KeyboardInteractiveAuthenticationMethod keyboardInteractiveAuth = new KeyboardInteractiveAuthenticationMethod(userName);
                keyboardInteractiveAuth.AuthenticationPrompt += (sender, args) =>
                {
                    foreach (AuthenticationPrompt prompt in args.Prompts)
                    {
                        prompt.Response = password;
                    }
                };
                ConnectionInfo connectionInfo = new ConnectionInfo(host, port, userName, passwordAuth, keyboardInteractiveAuth);
                _sftpClient = new SftpClient(connectionInfo);
            }
            else
            {
                // The userName check repeats the earlier whitespace check; the password check
                // makes a non-empty password mandatory for plain password login.
                if (string.IsNullOrEmpty(userName))
                {
                    LogEvent("Argument Null: userName()");
                    return false;
                }

                if (string.IsNullOrEmpty(password))
                {
                    LogEvent("Argument Null: password()");
                    return false;
                }

                _sftpClient = new SftpClient(host, port, userName, password);
            }
            // Must be hooked before Connect, because the host key event fires during the handshake
            // and decides whether the server is trusted.
            _sftpClient.HostKeyReceived += HostKeyCheck;
            _sftpClient.ErrorOccurred += OnErrorOccurred;

            // The timeouts are set after the client is built and before Connect, so both apply to
            // this connection.
            if (OperationTimeoutMilliseconds > 0)
                _sftpClient.OperationTimeout = TimeSpan.FromMilliseconds(OperationTimeoutMilliseconds);
            if (ConnectionTimeoutMilliseconds > 0)
                _sftpClient.ConnectionInfo.Timeout = TimeSpan.FromMilliseconds(ConnectionTimeoutMilliseconds);
            // Connection and authentication failures, including a rejected host key, come out of
            // here as exceptions rather than a false return.
            _sftpClient.Connect();

            // Reads the property, which also adds an "IsConnected" line to the log.
            return IsConnected;
        }

        /// <summary>
        /// Connects to the host with all of the configured authentication methods available
        /// </summary>
        /// <param name="host">host</param>
        /// <param name="port">port</param>
        /// <param name="userName">UserName</param>
        public bool ConnectMulti(string host, int port, string userName)
        {
            LogEvent($"{nameof(ConnectMulti)}({host}, {port}, {userName})");
            // The null-coalescing check treats a null list like an empty one; either case throws
            // instead of returning false.
            if ((_authenticationMethodList?.Count ?? 0) == 0)
            {
                throw new ArgumentNullException(nameof(_authenticationMethodList), "No AuthenticationMethods added");
            }

            DisposeEventHandler();

            // Host and port are passed on unchecked; the library tries the listed methods against
            // the server during Connect.
            ConnectionInfo connectionInfo = new ConnectionInfo(host, port, userName, _authenticationMethodList.ToArray());
            _sftpClient = new SftpClient(connectionInfo);
            _sftpClient.HostKeyReceived += HostKeyCheck;
            _sftpClient.ErrorOccurred += OnErrorOccurred;

            if (OperationTimeoutMilliseconds > 0)
                _sftpClient.OperationTimeout = TimeSpan.FromMilliseconds(OperationTimeoutMilliseconds);
            if (ConnectionTimeoutMilliseconds > 0)
                _sftpClient.ConnectionInfo.Timeout = TimeSpan.FromMilliseconds(ConnectionTimeoutMilliseconds);
            _sftpClient.Connect();

            return IsConnected;
        }

        /// <summary>
        /// Connects to the host using a private key
        /// </summary>
        /// <param name="host">host</param>
        /// <param name="port">port</param>
        /// <param name="userName">UserName</param>
        /// <param name="keyFile">DNSSHKeyFile</param>
        public bool ConnectUsingPrivateKey(string host, int port, string userName, DNSSHKey keyFile)
        {
            // Logs only whether a key object was passed, never the key.
            LogEvent($"{nameof(ConnectUsingPrivateKey)}({host}, {port}, {userName}, {keyFile != null})");
            if (keyFile == null || !keyFile.HasKeyFile)
            {
                throw new ArgumentNullException(nameof(keyFile), "PrivateKey is not loaded");
            }

            DisposeEventHandler();

            // A connection with exactly one method, the private key, no matter what is in
            // _authenticationMethodList.
            PrivateKeyAuthenticationMethod authKey =
                new PrivateKeyAuthenticationMethod(userName, keyFile.AsKeyFileArray());
            ConnectionInfo connectionInfo = new ConnectionInfo(host, port, userName, authKey);
            _sftpClient = new SftpClient(connectionInfo);
            _sftpClient.HostKeyReceived += HostKeyCheck;
            _sftpClient.ErrorOccurred += OnErrorOccurred;

            if (OperationTimeoutMilliseconds > 0)
                _sftpClient.OperationTimeout = TimeSpan.FromMilliseconds(OperationTimeoutMilliseconds);
            if (ConnectionTimeoutMilliseconds > 0)
                _sftpClient.ConnectionInfo.Timeout = TimeSpan.FromMilliseconds(ConnectionTimeoutMilliseconds);
            // Uses the same handler and timeout setup as the other two Connect methods.
            _sftpClient.Connect();

            return IsConnected;
        }

        /// <summary>
        /// GetConnectionInfoDetails
        /// </summary>
        /// <returns>ConnectionInfoDetails</returns>
        public string GetConnectionInfoDetails()
        {
            LogEvent("GetConnectionInfoDetails()");
            // Builds ten "Name=value" lines, each ending in CRLF including the last, from the
            // negotiated connection info.
            return $"ServerVersion={_sftpClient.ConnectionInfo.ServerVersion}\r\n" +
                   $"ClientVersion={_sftpClient.ConnectionInfo.ClientVersion}\r\n" +
                   $"CurrentKeyExchangeAlgorithm={_sftpClient.ConnectionInfo.CurrentKeyExchangeAlgorithm}\r\n" +
                   $"CurrentServerEncryption={_sftpClient.ConnectionInfo.CurrentServerEncryption}\r\n" +
                   $"CurrentClientEncryption={_sftpClient.ConnectionInfo.CurrentClientEncryption}\r\n" +
                   $"CurrentServerHmacAlgorithm={_sftpClient.ConnectionInfo.CurrentServerHmacAlgorithm}\r\n" +
                   $"CurrentClientHmacAlgorithm={_sftpClient.ConnectionInfo.CurrentClientHmacAlgorithm}\r\n" +
                   $"CurrentHostKeyAlgorithm={_sftpClient.ConnectionInfo.CurrentHostKeyAlgorithm}\r\n" +
                   $"CurrentServerCompressionAlgorithm={_sftpClient.ConnectionInfo.CurrentServerCompressionAlgorithm}\r\n" +
                   $"CurrentClientCompressionAlgorithm={_sftpClient.ConnectionInfo.CurrentClientCompressionAlgorithm}\r\n";
        }

        /// <summary>
        /// CreateDirectory - not recursive
        /// </summary>
        /// <param name="remotePath">remote path</param>
        /// <returns>True</returns>
        public bool CreateDirectory(string remotePath)
        {
            LogEvent("CreateDirectory(" + remotePath + ")");
            // Creates a single level; a missing parent directory surfaces as a library exception.
            _sftpClient.CreateDirectory(remotePath);
            return true;
        }

        /// <summary>
        /// DeleteDirectory
        /// </summary>
        /// <param name="remotePath">remotePath</param>
        /// <returns>True</returns>
        public bool DeleteDirectory(string remotePath)
        {
            LogEvent("DeleteDirectory(" + remotePath + ")");
            // Failures such as a missing or non-empty directory throw rather than return false.
            _sftpClient.DeleteDirectory(remotePath);
            return true;
        }

        /// <summary>
        /// DeleteFile
        /// </summary>
        /// <param name="remotePath">remotePath</param>
        /// <returns>True</returns>
        public bool DeleteFile(string remotePath)
        {
            LogEvent("DeleteFile(" + remotePath + ")");
            // Removes a file; a missing path throws a library exception.
            _sftpClient.DeleteFile(remotePath);
            return true;
        }

        /// <summary>
        /// DeletePath Deletes the specified directory or file
        /// </summary>
        /// <param name="remotePath">remote path</param>
        /// <returns>True</returns>
        public bool DeletePath(string remotePath)
        {
            LogEvent("DeletePath(" + remotePath + ")");
            // Uses the library's generic Delete, so the path may name a file or a directory.
            _sftpClient.Delete(remotePath);
            return true;
        }

        /// <summary>
        /// Disconnects
        /// </summary>
        /// <returns>True</returns>
        public bool Disconnect()
        {
            LogEvent("Disconnect()");
            // Leaves _sftpClient in place, so properties still work on it and Dispose still
            // releases it.
            _sftpClient.Disconnect();
            return true;
        }

        /// <summary>
        /// DownloadFile
        /// </summary>
        /// <param name="remotePath">remotePath</param>
        /// <param name="localPath">localPath</param>
        /// <param name="canResume">canResume</param>
        /// <returns>true if successfully completed</returns>
        public bool DownloadFile(string remotePath, string localPath, bool canResume)
        {
            LogEvent($"{nameof(DownloadFile)}({remotePath}, {localPath}, {canResume})");
            // An existing local file leads to either a refusal or a resume; otherwise the file is
            // created and the whole file is downloaded.
            if (System.IO.File.Exists(localPath))
            {
                // Returns false without touching the file when resuming is not allowed, so an
                // existing file is never overwritten here.
                if (!canResume) return false;

                using (System.IO.FileStream fileStream = System.IO.File.OpenWrite(localPath))
                using (var remoteStream = _sftpClient.OpenRead(remotePath))
                {
                    // A local file longer than the remote one cannot be a partial copy, so it is
                    // truncated and the whole file is downloaded again.
                    if (fileStream.Length > remoteStream.Length) fileStream.SetLength(0);
                    // Example: local 400 bytes, remote 1000 bytes; the write position moves to
                    // byte 400, the remote read starts at 400, and bytes 400 to 999 are appended.
                    // With a local file of 1200 bytes it is truncated first and all 1000 bytes are
                    // copied.
                    fileStream.Seek(0, System.IO.SeekOrigin.End);
                    remoteStream.Seek(fileStream.Length, System.IO.SeekOrigin.Begin);
                    remoteStream.CopyTo(fileStream);
                    return true;
                }
            }

            // File.Create truncates any file at the path; this is reached only when no file
            // existed.
            using (System.IO.FileStream fileStream = System.IO.File.Create(localPath))
            {
                _sftpClient.DownloadFile(remotePath, fileStream);
                return true;
            }
        }

        /// <summary>
        /// Download a file from the remote host directly into a byte[]
        /// </summary>
        /// <param name="remotePath">remotePath</param>
        /// <returns>File contents</returns>
        public byte[] DownloadFileAsBinary(string remotePath)
        {
            LogEvent("DownloadFileAsBinary(" + remotePath + ")");
            using (var dataBuffer = new System.IO.MemoryStream())
            {
                // The whole remote file is buffered in memory, so its size is limited by available
                // memory.
                _sftpClient.DownloadFile(remotePath, dataBuffer);
                var byteCount = dataBuffer.Length;
                // GetBuffer returns the internal array, which may be larger than the data written,
                // so only Length bytes are copied into an exact-size result.
                var dataBytes = dataBuffer.GetBuffer();
                var buffer = new byte[byteCount];
                Array.Copy(dataBytes, 0, buffer, 0, byteCount);
                return buffer;
            }
        }

        /// <summary>
        /// EnableKeyboardInteractiveAuthentication
        /// </summary>
        public void EnableKeyboardInteractiveAuthentication()
        {
            LogEvent("EnableKeyboardInteractiveAuthentication()");
            // Read only by Connect; nothing here turns the flag back off, so it holds for every
            // later Connect call on this instance.
            _keyboardInteractiveAuth = true;
        }

        /// <summary>
        /// Exists
        /// </summary>
        /// <param name="remotePath">remotePath</param>
        /// <returns>Exists</returns>
        public bool Exists(string remotePath)
        {
            LogEvent("Exists(" + remotePath + ")");
            // Works for files and directories alike and returns the library's answer directly.
            return _sftpClient.Exists(remotePath);
        }

        /// <summary>
        /// ListDirectory
        /// </summary>
        /// <returns>ListDirectory</returns>
        public string ListCurrentDirectory()
        {
            LogEvent("ListCurrentDirectory()");
            // Lists the client's working directory by path; both the property and ListPath add
            // their own log lines.
            return ListPath(CurrentWorkingDirectory);
        }

        /// <summary>
        /// ListPath - Lists the given directory's contents, not recursive
        /// </summary>
        /// <param name="remotePath">remote path</param>
        /// <returns>ListPath</returns>
        public string ListPath(string remotePath)
        {
            LogEvent($"ListPath({remotePath})");
            // Not recursive; only the entries of this one directory are returned.
            var files = _sftpClient.ListDirectory(remotePath);
            StringBuilder sb = new StringBuilder();
            // Puts CRLF between entries only, so there is no trailing separator; an empty listing
            // gives an empty string.
            bool moreThanOneEntry = false;
            foreach (var entry in files)
            {
                if (moreThanOneEntry) sb.Append("\r\n");
                sb.Append(entry.FullName);
                moreThanOneEntry = true;
            }
            // Writes the full listing into the log as well, so large directories grow the log
            // accordingly.
            LogEvent($"{sb}");
            return sb.ToString();

        }

        /// <summary>
        /// RenameFile
        /// </summary>
        /// <param name="oldPath">oldPath</param>
        /// <param name="newPath">newPath</param>
        public bool RenameFile(string oldPath, string newPath)
        {
            LogEvent("RenameFile(" + oldPath + ", " + newPath + ")");
            // Failures such as an existing target or a missing source throw rather than return
            // false.
            _sftpClient.RenameFile(oldPath, newPath);
            return true;
        }

        /// <summary>
        /// Set the ExpectedHostKey, base64 encoded
        /// </summary>
        /// <param name="expectedHostKey64">key</param>
        /// <param name="hostKeyMatchRequired">hostKeyMatchRequired</param>
        public void SetExpectedHostKey(string expectedHostKey64, bool hostKeyMatchRequired)
        {
            // The expected key string is written to the log as given.
            LogEvent($"{nameof(SetExpectedHostKey)}({expectedHostKey64}, {hostKeyMatchRequired})");
            // Invalid base64 throws FormatException here, before either field changes, so the
            // previous settings stay in effect.
            _hostKeyExpected = Convert.FromBase64String(expectedHostKey64);
            // The value should be base64 of the same fingerprint bytes the server sends; the
            // HostKey64 of an earlier successful connection has exactly that form.
            _hostKeyMatchRequired = hostKeyMatchRequired;
        }

        /// <summary>
        /// UploadFile
        /// </summary>
        /// <param name="localPath">localPath</param>
        /// <param name="remotePath">remotePath</param>
        /// <param name="canOverwrite">canOverwrite</param>
        /// <returns>True</returns>
        public bool UploadFile(string localPath, string remotePath, bool canOverwrite)
        {
            LogEvent($"{nameof(UploadFile)}({localPath}, {remotePath}, {canOverwrite})");
            // Opening the local file throws if it does not exist, before any remote call.
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(localPath))
            {
                // With canOverwrite false, the library refuses to replace an existing remote file
                // and throws.
                _sftpClient.UploadFile(fileStream, remotePath, canOverwrite);
                return true;
            }
        }

        /// <summary>
        /// UploadFile
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="remotePath">remotePath</param>
        /// <param name="canOverwrite">canOverwrite</param>
        /// <returns>True</returns>
        public bool UploadFileFromBinary(byte[] data, string remotePath, bool canOverwrite)
        {
            // The log records the byte count, not the content.
            LogEvent($"{nameof(UploadFileFromBinary)}({data.Length}, {remotePath}, {canOverwrite})");
            // Wraps the array without copying it and uploads it from the start.
            using (var dataBuffer = new System.IO.MemoryStream(data))
            {
                _sftpClient.UploadFile(dataBuffer, remotePath, canOverwrite);
                return true;
            }
        }

        /// <summary>
        /// DisposeEventHandler
        /// </summary>
        private void DisposeEventHandler()
        {
            LogEvent("DisposeEventHandler()");
            // Nothing to detach before the first connect.
            if (_sftpClient != null)
            {
                // Exceptions are swallowed so that replacing or disposing the client always goes
                // ahead.
                try { _sftpClient.HostKeyReceived -= HostKeyCheck; } catch { }
                try { _sftpClient.ErrorOccurred -= OnErrorOccurred; } catch { }
            }
        }

        /// <summary>
        /// Runs during each handshake, since every Connect method hooks it to the client it
        /// creates.
        /// </summary>
        private void HostKeyCheck(object sender, HostKeyEventArgs e)
        {
            // The fingerprint is recorded and logged before the trust decision, so a rejected key
            // can still be read from HostKey64.
            HostKey64 = Convert.ToBase64String(e.FingerPrint);
            LogEvent("HostKeyCheck(" + HostKey64 + ")");
            // Without a match requirement, every server key is accepted.
            if (!_hostKeyMatchRequired)
            {
                e.CanTrust = true;
            }
            else e.CanTrust = _hostKeyExpected.SequenceEqual(e.FingerPrint);
        }

        /// <summary>
        /// OnErrorOccurred
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">ExceptionEventArgs</param>
        private void OnErrorOccurred(object sender, ExceptionEventArgs e)
        {
            // Errors are only recorded here; this handler neither rethrows nor changes connection
            // state.
            if (LogOnErrorOccurred) LogEvent($"{nameof(OnErrorOccurred)}({e.Exception})");
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because cleanup has already been done.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guards against a second Dispose call disposing the client twice.
        /// </summary>
        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // Managed cleanup runs only on the explicit Dispose path; the handlers are detached
            // before the client is disposed.
            if (disposing)
            {
                DisposeEventHandler();
                _sftpClient?.Dispose();
            }

            // Set on both paths, so any later Dispose call returns at once.
            _disposed = true;
        }
    }
}
