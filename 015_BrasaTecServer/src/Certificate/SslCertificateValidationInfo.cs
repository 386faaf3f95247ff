using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.JADE.Certificate
{
    /// <summary>
    /// What a TLS handshake showed of the server certificate: the certificate, the policy errors
    /// and the chain status, copied, since the chain is reset once the check returns.
    /// </summary>
    internal sealed class SslCertificateValidationInfo : IDisposable
    {
        public SslCertificateValidationInfo(string server, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            Server = server;
            Certificate = certificate == null ? null : new X509Certificate2(certificate);
            ChainStatus = chain?.ChainStatus ?? new X509ChainStatus[0];
            SslPolicyErrors = sslPolicyErrors;
        }

        public string Server { get; }
        public X509Certificate2 Certificate { get; private set; }
        public X509ChainStatus[] ChainStatus { get; }
        public SslPolicyErrors SslPolicyErrors { get; }

        public void Dispose()
        {
            Certificate?.Reset();
            Certificate = null;
        }
    }
}
