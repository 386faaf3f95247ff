/*
 * Names the files the TLS settings look for under the server bin folder: a PEM, PFX and CRT for
 * each of the CA, server and client certificates.
 */
namespace BrasaTec.Common.Settings.JADE
{
    public class TlsConstants
    {
        /// <summary>
        /// The base names feed every derived name through constant concatenation, so renaming one
        /// moves where all three of that certificate's files are expected.
        /// </summary>
        public const string DefaultCaCertBaseName = "BrasaTecCertificateCA";
        /// <summary>
        /// Every default file name is the base name plus an extension, for example
        /// "BrasaTecCertificateCA" gives "BrasaTecCertificateCA.pem".
        /// </summary>
        public const string DefaultCaCertPemFilename = DefaultCaCertBaseName + ".pem";
        public const string DefaultCaCertPfxFilename = DefaultCaCertBaseName + ".pfx";
        public const string DefaultCaCertCrtFilename = DefaultCaCertBaseName + ".crt";

        public const string DefaultServerCertBaseName = "BrasaTecCertificateServer";
        public const string DefaultServerCertPemFilename = DefaultServerCertBaseName + ".pem";
        public const string DefaultServerCertPfxFilename = DefaultServerCertBaseName + ".pfx";
        public const string DefaultServerCertCrtFilename = DefaultServerCertBaseName + ".crt";

        /// <summary>
        /// The client PEM name also serves as the fallback for both the client certificate and
        /// client key entries when they are read from the ini.
        /// </summary>
        public const string DefaultClientCertBaseName = "BrasaTecCertificateClient";
        public const string DefaultClientCertPemFilename = DefaultClientCertBaseName + ".pem";
        public const string DefaultClientCertPfxFilename = DefaultClientCertBaseName + ".pfx";
        public const string DefaultClientCertCrtFilename = DefaultClientCertBaseName + ".crt";

        public const string DefaultPassword = "password";
    }
}
