/*
 * Fixed file names for the CA, server and client certificates in PEM, PFX and CRT form. The TLS
 * settings class joins them to the server bin folder to locate the default and required
 * certificate files.
 */
namespace BrasaTec.Common.Settings.JADE
{
    // ReSharper disable once InconsistentNaming
    public class TlsConstants
    {
        /// <summary>
        /// The Tls class reads none of the base names; each one matches its file names without the
        /// extension.
        /// </summary>
        public const string DefaultCaCertBaseName = "BrasaTecCertificateCA";
        public const string DefaultCaCertPemFilename = "BrasaTecCertificateCA.pem";
        /// <summary>
        /// PFX files are the ones opened with a password when certificate details are loaded.
        /// </summary>
        public const string DefaultCaCertPfxFilename = "BrasaTecCertificateCA.pfx";
        /// <summary>
        /// The Tls class only checks CRT files for existence.
        /// </summary>
        public const string DefaultCaCertCrtFilename = "BrasaTecCertificateCA.crt";

        public const string DefaultServerCertBaseName = "BrasaTecCertificateServer";
        public const string DefaultServerCertPemFilename = "BrasaTecCertificateServer.pem";
        public const string DefaultServerCertPfxFilename = "BrasaTecCertificateServer.pfx";
        public const string DefaultServerCertCrtFilename = "BrasaTecCertificateServer.crt";

        public const string DefaultClientCertBaseName = "BrasaTecCertificateClient";
        public const string DefaultClientCertPemFilename = "BrasaTecCertificateClient.pem";
        public const string DefaultClientCertPfxFilename = "BrasaTecCertificateClient.pfx";
        public const string DefaultClientCertCrtFilename = "BrasaTecCertificateClient.crt";

        /// <summary>
        /// Nothing shown here uses this; the PFX passwords come from TlsBrasaTec.Instance.
        /// </summary>
        public const string DefaultPassword = "password";
    }
}
