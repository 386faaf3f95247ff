using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.JADE.Certificate
{
    /// <summary>Checks a server certificate's chain under a given revocation mode and flags.</summary>
    internal static class VerifyCertificate
    {
        /// <summary>
        /// Builds the chain of the certificate into chain. On failure the chain errors are added
        /// to sslPolicyErrors and listed in errors, one line each.
        /// </summary>
        public static bool VerifyServerCertificate(X509Certificate2 certificate, ref X509Chain chain, X509RevocationMode revocationMode, X509VerificationFlags verificationFlags, ref SslPolicyErrors sslPolicyErrors, out string errors, int urlRetrievalTimeoutSeconds)
        {
            errors = "";
            chain = chain ?? new X509Chain();
            chain.ChainPolicy.RevocationMode = revocationMode;
            chain.ChainPolicy.VerificationFlags = verificationFlags;
            if (urlRetrievalTimeoutSeconds > 0)
                chain.ChainPolicy.UrlRetrievalTimeout = TimeSpan.FromSeconds(urlRetrievalTimeoutSeconds);

            if (chain.Build(certificate))
                return true;

            sslPolicyErrors |= SslPolicyErrors.RemoteCertificateChainErrors;
            foreach (var chainStatus in chain.ChainStatus)
                errors += $"Chain error: {chainStatus.Status} {chainStatus.StatusInformation}\r\n";
            errors = errors.Trim();
            return false;
        }
    }
}
