/*
 * Keeps the TLS certificate settings of a server install in step with its ini file. The
 * constructor fixes the base path, the ini path and the major version, then ReloadAll loads the
 * CA, server and client parts kept in the other partial files. Their property setters write each
 * changed value back to the ini and raise change events, so loading can itself rewrite ini
 * entries.
 */
using System.Security.Cryptography.X509Certificates;

using BrasaTec.Common.Crypto;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.FileIO.JadeServer;
using BrasaTec.Common.UI;

namespace BrasaTec.Common.Settings.JADE
{
    public partial class Tls : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Built through the parameterless constructor the first time the type is used, so that
        /// first use already reads the ini file and the certificates.
        /// </summary>
        internal static readonly Tls _instance = new Tls();

        public static Tls Instance
        {
            get { return _instance; }
        }

        internal readonly string _basePath;
        internal readonly int _jadeVersion;
        public ICertParser CertParser;
        internal bool _rpcEncryptionEnabled;
        internal bool _sslRemoteVerify;

        //CA related

        internal string _caCertPemFilePath = "";
        public CertificateDetails CaCertificate = new CertificateDetails();

        //Client related

        internal string _clientCertPemFilePath = "";
        internal string _clientCertPemKeyFilePath = "";
        public CertificateDetails ClientCertificate = new CertificateDetails();
        internal readonly string _jadeIniPath = "";

        // Server related

        internal string _serverCertPemFilePath = "";
        internal string _serverCertCertPemKeyFilePath = "";
        public CertificateDetails ServerCertificate = new CertificateDetails();
        internal string _tlsMethod = "";

        /// <summary>
        /// The parser is stored before ReloadAll because the PEM fallback in the certificate loads
        /// uses it; with a null parser that fallback loads nothing.
        /// </summary>
        public Tls(string basePath, ICertParser certParser = null)
        {
            _basePath = basePath;
            _jadeIniPath = JadeServerIO.GetJadeServerIniPathFromBase(_basePath);
            _jadeVersion = JadeVersionUtil.GetJadeVersionMajor;
            
            CertParser = certParser;

            ReloadAll();
        }
        public Tls() : this(JadeServerIO.GetJadeServerBasePath, null)
        {

        }

        public void ReloadAll()
        {
            LoadCaDetails();
            // Server before client: this load sets SslRemoteVerify, which the client path setters
            // check before writing their ini entries.
            LoadServerDetails();
            LoadClientDetails();
        }
        
        public bool HasAllRequiredCerts
        {
            get
            {
                // Example: version 7 with SslRemoteVerify off needs only the server PEM, while
                // version 8 needs all seven files checked below.
                if (_jadeVersion <= 7)
                {
                    // 7 or lower only has pem in INI settings file

                    if (SslRemoteVerify)
                    {
                        // Server and Client certs required
                        return HasServerPem && HasClientPem;
                    }

                    // Server Cert Only
                    return HasServerPem;
                }

                return HasCaPfx && HasServerPfx && HasClientPfx
                       && HasCaPem && HasServerPem && HasClientPem
                       && HasCaCrt;
            }
        }

        public bool MissingSomeRequiredCerts
        {
            get { return !HasAllRequiredCerts; }
        }
        
        internal bool CertFileExists(string path)
        {
            return !path.IsNullOrEmpty() && IoUtil.CheckExistsFile(path);
        }
    }
}
