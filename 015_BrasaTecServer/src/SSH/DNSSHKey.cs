using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BrasaTec.Common.Extension;

namespace BrasaTec.Server.SSH
{
    /// <summary>
    /// DNSSHKey
    /// </summary>
    public class DNSSHKey
    {
        /// <summary>
        /// DisablePuttyPPKSupport - default false
        /// set to true to disable putty ppk keyfile support
        /// </summary>
        public bool DisablePuttyPPKSupport = false;

        /// <summary>
        /// The loaded private ssh key file
        /// </summary>
        private IPrivateKeySource _keyFile;

        /// <summary>
        /// A key has been loaded
        /// </summary>
        public bool HasKeyFile => _keyFile?.HostKeyAlgorithms != null && _keyFile.HostKeyAlgorithms.Any(x => x.Data.Length > 0);

        /// <summary>
        /// KeyName
        /// </summary>
        public string KeyName { get {
            // Returns an empty string when no key is loaded, or when no algorithm has a name.
            if (_keyFile == null) return string.Empty;
            if (_keyFile.HostKeyAlgorithms.Any(x => !x.Name.IsNullOrEmpty()))
            {
                // When a key offers several algorithms, the first named one is reported.
                HostAlgorithm algorithm = _keyFile.HostKeyAlgorithms.First(x => !x.Name.IsNullOrEmpty());
                return algorithm.Name;
            }
            return string.Empty;
        } }

        /// <summary>
        /// KeyType
        /// </summary>
        public string KeyTypeFullName { get
        {
            if (_keyFile == null) return string.Empty;
            if (_keyFile is PrivateKeyFile pkFile && pkFile.Key != null)
            {
                return pkFile.Key.GetType().FullName ?? string.Empty;
            }
            if (_keyFile is PrivateKeyFile ppkFile && ppkFile.Key != null)
            {
                return ppkFile.Key.GetType().FullName ?? string.Empty;
            }
            return string.Empty;
        } }

        /// <summary>
        /// Gets the key length (in bits)
        /// </summary>
        public int KeyLength
        {
            get
            {
                // -1 stands for "no key loaded".
                if (_keyFile == null) return -1;
                if (_keyFile is PrivateKeyFile ppkFile && ppkFile.Key != null)
                {
                    return ppkFile.Key.KeyLength;
                }
                if (_keyFile is PrivateKeyFile pkFile && pkFile.Key != null)
                {
                    return pkFile.Key.KeyLength;
                }
                return -1;
            }
        }

        /// <summary>
        /// As an array set of IPrivateKeySource
        /// </summary>
        /// <returns>IPrivateKeySource[]</returns>
        /// <exception cref="T:System.ArgumentException">Throws ArgumentException when no key has been loaded</exception>
        internal IPrivateKeySource[] AsKeyFileArray()
        {
            // Only checks for null, not HasKeyFile; the callers in DNSFTPConnection check
            // HasKeyFile before calling this.
            if (_keyFile == null)
            {
                throw new ArgumentException("There is no loaded key");
            }

            var list = new List<IPrivateKeySource>
            {
                _keyFile
            };
            return list.ToArray();
        }

        /// <summary>
        /// Loads a KeyFile from an encrypted string. "Returns _keyFile != null" if no exceptions occur.
        /// </summary>
        /// <param name="privateKey">String with the file contents</param>
        /// <param name="passPhrase">Passphrase</param>
        public bool LoadEncryptedPrivateKeyString(string privateKey, string passPhrase)
        {
            // Cleared first, so a failed load never leaves a previously loaded key in place.
            _keyFile = null;
            if (string.IsNullOrWhiteSpace(privateKey)) return false;
            // An empty passphrase is refused; unencrypted keys go through LoadPrivateKeyString.
            if (string.IsNullOrEmpty(passPhrase)) return false;

            try
            {
                //Create a new stream reader of the private key
                UTF8Encoding encoding = new UTF8Encoding();
                // The text is turned into bytes because the key parser reads from a stream.
                byte[] buffer = encoding.GetBytes(privateKey);
                using (MemoryStream ms = new MemoryStream(buffer))
                {
                    if (!DisablePuttyPPKSupport && privateKey.TrimStart().StartsWith("PuTTY-User-Key-File-"))
                    {
                        _keyFile = new PrivateKeyFile(ms, passPhrase);
                    }
                    else
                    {
                        _keyFile = new PrivateKeyFile(ms, passPhrase);
                    }
                }
            }
            catch (SshException)
            {
                _keyFile = null;
            }
            catch (CryptographicException)
            {
                _keyFile = null;
            }
            catch (InvalidOperationException)
            {
                _keyFile = null;
            }
            catch (FormatException)
            {
                _keyFile = null;
            }
            catch (ArgumentNullException)
            {
                _keyFile = null;
            }
            catch (ArgumentException)
            {
                _keyFile = null;
            }
            catch (Exception)
            {
                _keyFile = null;
            }

            // Success means at least one host key algorithm with non-empty data, not just a
            // non-null key object.
            return HasKeyFile;
        }

        /// <summary>
        /// Loads a private key string (OpenSsh style). "Returns _keyFile != null" if no exceptions occur.
        /// </summary>
        /// <param name="privateKey">String with the file contents</param>
        public bool LoadPrivateKeyString(string privateKey)
        {
            // Cleared first, so a failed load never leaves a previously loaded key in place.
            _keyFile = null;
            if (string.IsNullOrWhiteSpace(privateKey)) return false;

            try
            {
                //Create a new stream reader of the private key
                UTF8Encoding encoding = new UTF8Encoding();
                byte[] buffer = encoding.GetBytes(privateKey);
                using (var ms = new MemoryStream(buffer))
                {
                    if (!DisablePuttyPPKSupport && privateKey.TrimStart().StartsWith("PuTTY-User-Key-File-"))
                    {
                        _keyFile = new PrivateKeyFile(ms);
                    }
                    else
                    {
                        _keyFile = new PrivateKeyFile(ms);
                    }
                }
            }
            catch (SshException)
            {
                _keyFile = null;
            }
            catch (InvalidOperationException)
            {
                _keyFile = null;
            }
            catch (FormatException)
            {
                _keyFile = null;
            }
            catch (ArgumentNullException)
            {
                _keyFile = null;
            }
            catch (ArgumentException)
            {
                _keyFile = null;
            }
            catch (Exception)
            {
                _keyFile = null;
            }

            // Success means at least one host key algorithm with non-empty data, not just a
            // non-null key object.
            return HasKeyFile;
        }

        /// <summary>
        /// Loads a private key string (base64 encoded). "Returns _keyFile != null" if no exceptions occur.
        /// </summary>
        /// <param name="privateKeyBase64">base64 encoded string</param>
        /// <param name="passPhrase">Passphrase</param>
        public bool LoadBase64EncryptedPrivateKeyString(string privateKeyBase64, string passPhrase)
        {
            // Returns before reaching LoadEncryptedPrivateKeyString, so for blank input or invalid
            // base64 any previously loaded key stays loaded.
            if (string.IsNullOrWhiteSpace(privateKeyBase64)) return false;

            try
            {
                byte[] base64bytes = Convert.FromBase64String(privateKeyBase64);
                UTF8Encoding encoding = new UTF8Encoding();
                // The decoded bytes must be the key file text in UTF-8.
                string privateKey = encoding.GetString(base64bytes);
                return LoadEncryptedPrivateKeyString(privateKey, passPhrase);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads a private key string (base64 encoded). "Returns _keyFile != null" if no exceptions occur.
        /// </summary>
        /// <param name="privateKeyBase64">base64 encoded string</param>
        public bool LoadBase64PrivateKeyString(string privateKeyBase64)
        {
            // Returns before reaching LoadPrivateKeyString, so for blank input or invalid base64
            // any previously loaded key stays loaded.
            if (string.IsNullOrWhiteSpace(privateKeyBase64)) return false;

            try
            {
                byte[] base64bytes = Convert.FromBase64String(privateKeyBase64);
                UTF8Encoding encoding = new UTF8Encoding();
                // The decoded bytes must be the key file text in UTF-8.
                string privateKey = encoding.GetString(base64bytes);
                return LoadPrivateKeyString(privateKey);
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
