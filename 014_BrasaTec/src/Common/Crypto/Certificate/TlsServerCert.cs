/*
 * Probes a TLS endpoint as a client, either to capture the certificate the server presents or only
 * to learn whether the port speaks TLS. GetServerCertificate connects with 10 second timeouts. Its
 * validation callback stores the server certificate and the policy errors in the instance fields,
 * which the Cn and Data properties then read. IsUsingTls is static, uses 5 second timeouts and a
 * callback that only reports whether validation passed.
 */
using System;
using System.Deployment.Internal;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.Crypto.Certificate
{
    public class TlsServerCert
    {
        public X509Certificate2 ServerCertificate;
        public SslPolicyErrors ServerCertificatePolicyErrors;

        /// <summary>
        /// Returns the whole subject distinguished name, not only its CN part; null until a
        /// handshake has reached the callback.
        /// </summary>
        public string ServerCertificateCn => ServerCertificate?.Subject;

        public byte[] ServerCertificateData => ServerCertificate?.Export(X509ContentType.Cert);

        public bool GetServerCertificate(string server, int port)
        {
            try
            {
                using (TcpClient client = new TcpClient(server, port) {ReceiveTimeout = 10000, SendTimeout = 10000})
                using (SslStream sslStream = new SslStream(client.GetStream(), false, App_CertificateValidation) {ReadTimeout = 10000, WriteTimeout = 10000})
                {
                    // No client certificates are offered and revocation is not checked; TLS 1.0
                    // through 1.2 are allowed.
                    sslStream.AuthenticateAsClient(server, new X509CertificateCollection(), SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    // When the callback rejects an untrusted certificate, AuthenticateAsClient
                    // throws AuthenticationException, which is also reported as true below; true
                    // therefore means the handshake reached the server, and
                    // ServerCertificatePolicyErrors tells whether the certificate passed.
                    return true;
                }
            }
            catch (AuthenticationException exauth)
            {
                // Denotes Test Connection is
                // Actually going through and successful
                // server Dose demand the client Cert
                return true;
            }
            catch (System.IO.IOException exIO)
            {
                // Denotes a Timeout
                return false;
            }
            catch (Exception ex)
            {
                // On I/O errors or any other failure the fields keep whatever an earlier call
                // stored, so check the return value before reading them.
                return false;
            }
        }


        private bool App_CertificateValidation(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Runs during the handshake before the outcome is known, so the certificate is
            // recorded even when validation fails.
            var certData = certificate.Export(X509ContentType.Cert);
            ServerCertificate = new X509Certificate2(certData);
            ServerCertificatePolicyErrors = sslPolicyErrors;

            return sslPolicyErrors == SslPolicyErrors.None;
        }


        public static bool IsUsingTls(string server, int port)
        {
            Exception exobj = null;

            try
            {
                using (TcpClient client = new TcpClient(server, port) {ReceiveTimeout = 5000, SendTimeout = 5000})
                using (SslStream sslStream = new SslStream(client.GetStream(), false, App_CertificateValidation_Accept) {ReadTimeout = 5000, WriteTimeout = 5000})
                {
                    // Certificate errors still count as TLS because the rejection raises
                    // AuthenticationException, which returns true; refused connections and
                    // timeouts return false.
                    sslStream.AuthenticateAsClient(server, new X509CertificateCollection(), SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                    return true;
                }
            }
            catch (AuthenticationException exauth)
            {
                // Denotes Test Connection is
                // Actually going through and successful
                // server Dose demand the client Cert
                return true;
            }
            catch (System.IO.IOException exIO)
            {
                // Denotes a Timeout
                exobj = exIO;
                return false;
            }
            catch (Exception ex)
            {
                exobj = ex;
                return false;
            }
        }

        private static bool App_CertificateValidation_Accept(object sender, X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
