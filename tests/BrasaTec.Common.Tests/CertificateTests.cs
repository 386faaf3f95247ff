/*
 * Tests BrasaTec.Common's certificate code (CertificateBuilder, CertificateUtil, TlsServerCert,
 * CertificateDetails) against keys and certificates made with BouncyCastle. The first test builds
 * a CA and a server and a client certificate signed by it, writes them as PFX, PEM and CRT under
 * TestInstall's base folder, reads them back, and serves the server one over a loopback TLS
 * listener. The other tests check reading a bare PKCS#8 key file, serial numbers when none is set,
 * and the strength text of an elliptic-curve certificate.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading.Tasks;
using BrasaTec.Common.Crypto;
using BrasaTec.Common.Crypto.Certificate;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace BrasaTecCommonTests
{
    public class CertificateTests
    {
        [Fact]
        public void CaServerAndClientCertificates_ExportToPfxAndPem_AndTheServerOneIsServedOverTls()
        {
            // CreateDirectory also returns an existing folder, so tests that write into certs can
            // share it.
            var folder = Directory.CreateDirectory(Path.Combine(TestInstall.BasePath, "certs")).FullName;
            AsymmetricKeyParameter caPublic, caPrivate, serverPublic, serverPrivate, clientPublic, clientPrivate;
            BcCertificate caCert, serverCert, clientCert;

            var ca = new CertificateBuilder { KeyStrength = 2048, SerialNumber = BigInteger.One }
                .CreateCACertificate("CN=Test CA", out caPublic, out caPrivate, out caCert);
            // The server and client builders both get serial Two from NewBuilder and are issued by
            // the CA just made.
            var server = NewBuilder(ca, caPublic, caPrivate, KeyPurposeID.IdKPServerAuth, "localhost")
                .CreateCertificate("CN=localhost", out serverPublic, out serverPrivate, out serverCert);
            var client = NewBuilder(ca, caPublic, caPrivate, KeyPurposeID.IdKPClientAuth, null)
                .CreateCertificate("CN=client", out clientPublic, out clientPrivate, out clientCert);

            Assert.True(ca.IsCACert());
            // NewBuilder adds a single extended key usage, so the server certificate must not also
            // pass as a client one.
            Assert.True(server.IsServerAuthCert() && !server.IsClientAuthCert());
            Assert.True(client.IsClientAuthCert());

            var pfxPath = Path.Combine(folder, "server.pfx");
            // The PFX holds the server certificate, its private key and the CA certificate as
            // chain; every later read must pass the same "secret" password.
            File.WriteAllBytes(pfxPath, CertificateUtil.ExportCertificateAsPfx(serverCert, serverPrivate, new List<BcCertificate> { caCert }, "secret"));
            var pemPath = Path.Combine(folder, "client.pem");
            File.WriteAllBytes(pemPath, clientCert.ExportAsPem(clientPrivate, new List<BcCertificate> { caCert }));
            var crtPath = Path.Combine(folder, "server.crt");

            Assert.True(CertificateUtil.PfxHasPrivateKey(pfxPath, "secret"));
            // It is signed by the CA, not by itself.
            Assert.False(CertificateUtil.PfxIsSelfSigned(pfxPath, "secret"));
            Assert.Equal(server.Thumbprint, CertificateUtil.GetPfxCertificateThumbprint(pfxPath, "secret"));
            Assert.True(CertificateUtil.PemHasPrivateKey(pemPath));
            // The CRT file does not exist until this export writes it; loading it back must give
            // the same thumbprint as the builder.
            Assert.True(CertificateUtil.PfxExportToCrt(pfxPath, crtPath, "secret"));
            Assert.Equal(server.Thumbprint, CertificateUtil.CrtLoad(crtPath).Thumbprint);

            // TlsServerCert reads the certificate a TLS server presents (untrusted CA: still read).
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the client.
            listener.Start();
            var serving = Task.Run(() =>
            {
                using (var tcp = listener.AcceptTcpClient())
                using (var ssl = new SslStream(tcp.GetStream()))
                {
                    // Handshake failures on the server side are caught so the serving task ends
                    // quietly; only what the client side read is asserted.
                    try { ssl.AuthenticateAsServer(CertificateUtil.PfxLoad(pfxPath, "secret"), false, SslProtocols.Tls12, false); }
                    catch (IOException) { }
                    catch (AuthenticationException) { }
                }
            });
            var tlsServerCert = new TlsServerCert();
            var presented = tlsServerCert.GetServerCertificate("localhost", ((IPEndPoint)listener.LocalEndpoint).Port);
            // Waits at most 10 s so a stalled server task cannot hang the test, then stops the
            // listener.
            serving.Wait(10000);
            listener.Stop();

            Assert.True(presented);
            Assert.Equal(server.Thumbprint, tlsServerCert.ServerCertificate.Thumbprint);
            // The test CA is not trusted by the machine, so policy errors are reported even though
            // the certificate was read.
            Assert.NotEqual(SslPolicyErrors.None, tlsServerCert.ServerCertificatePolicyErrors);
        }

        [Fact]
        public void PemHasPrivateKey_ReadsAnUnencryptedPkcs8Key()
        {
            // A 2048-bit RSA key is written as an unencrypted PKCS#8 PEM, since Pkcs8Generator
            // gets no password.
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(TestInstall.BasePath, "certs")).FullName, "pkcs8.key");
            using (var writer = new StreamWriter(path))
                new PemWriter(writer).WriteObject(new Pkcs8Generator(keys.GenerateKeyPair().Private));

            Assert.True(CertificateUtil.PemHasPrivateKey(path));
        }

        [Fact]
        public void CertificateBuilder_WithNoSerialSet_GivesEachCertificateItsOwnSerial()
        {
            AsymmetricKeyParameter caPublic, caPrivate, publicKey, privateKey;
            BcCertificate caCert, first, second;
            // No SerialNumber is set on either builder, so the builder has to choose one for each
            // certificate.
            var ca = new CertificateBuilder { KeyStrength = 2048 }.CreateCACertificate("CN=Test CA", out caPublic, out caPrivate, out caCert);
            var builder = new CertificateBuilder { KeyStrength = 2048, Issuer = ca, IssuerPublicKey = caPublic, IssuerPrivateKey = caPrivate };

            builder.CreateCertificate("CN=one", out publicKey, out privateKey, out first);
            // The same builder is used twice; the out keys of the first call are overwritten.
            builder.CreateCertificate("CN=two", out publicKey, out privateKey, out second);

            Assert.NotEqual(first.SerialNumber, second.SerialNumber);
            Assert.NotEqual(caCert.SerialNumber, first.SerialNumber);
        }

        [Fact]
        public void CertificateDetails_GetStrength_DoesNotThrowForAnEllipticCurveKey()
        {
            // A 256-bit EC key and a self-signed X.509 v3 certificate are made with BouncyCastle
            // directly, without CertificateBuilder.
            var keys = new ECKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 256));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.One);
            generator.SetSubjectDN(new X509Name("CN=ec"));
            generator.SetIssuerDN(new X509Name("CN=ec"));
            // Valid from a day before to a day after now.
            generator.SetNotBefore(System.DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(System.DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(pair.Public);
            var cert = generator.Generate(new Asn1SignatureFactory("SHA256WITHECDSA", pair.Private));
            var details = new CertificateDetails();

            // The BouncyCastle certificate reaches the .NET X509Certificate2 through its DER
            // bytes.
            Assert.True(details.LoadCertificate(new System.Security.Cryptography.X509Certificates.X509Certificate2(cert.GetEncoded())));
            // For an EC key the strength is an empty string instead of an exception.
            Assert.Equal("", details.GetStrength);
        }

        /// <summary>
        /// Builder for certificates issued by the CA: fixed serial Two, one extended key usage, and
        /// a DNS subject alternative name unless dnsName is null, as for the client.
        /// </summary>
        static CertificateBuilder NewBuilder(System.Security.Cryptography.X509Certificates.X509Certificate2 ca,
            AsymmetricKeyParameter caPublic, AsymmetricKeyParameter caPrivate, KeyPurposeID usage, string dnsName)
        {
            var builder = new CertificateBuilder
            {
                KeyStrength = 2048, SerialNumber = BigInteger.Two, Issuer = ca, IssuerPublicKey = caPublic, IssuerPrivateKey = caPrivate
            };
            builder.ExtendedKeyUsageList.Add(usage);
            if (dnsName != null)
                builder.SubjectAlternativeNamesList.Add(new GeneralName(GeneralName.DnsName, dnsName));
            return builder;
        }
    }
}
