/*
 * Reads a JSON Web Key Set and turns its certificates into public keys. A key is found by matching
 * its kid, and callers get either its first x5c certificate string or the whole key, which the
 * validator uses to check signatures. GetKeyFromX5c rebuilds the certificate's public key as a PEM
 * block by assembling DER bytes with Der. The public lookup and conversion methods report failures
 * as message strings, so callers must tell these apart from real results.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using JadeDotNetTypes;
using Microsoft.IdentityModel.Tokens;

namespace JadeJWTLibrary {
    [JadeImportClass]
    [Guid("833da370-c098-3679-b934-cd8fab4d7997")]
    public class JadeJsonWebKeySet {

        static JadeJsonWebKeySet() => 
            AppContext.SetSwitch("Switch.Microsoft.IdentityModel.UnsafeRelaxHmacKeySizeValidation", true);

        /// <summary>
        /// Retrieves the first X5c entry of the key with the given kid from a given JWKS.
        /// </summary>
        public string GetX5cFromJWKS(string jwks, string kid) {
            // ArgumentNullException is caught before ArgumentException because it derives from it;
            // the other order would hide the null message.
            try {
                var webKeySet = new JsonWebKeySet(jwks);
                foreach (var jwk in webKeySet.Keys) {
                    // An empty x5c list makes index 0 throw ArgumentOutOfRangeException, which the
                    // ArgumentException handler turns into "Invalid Certificate.".
                    if (jwk.KeyId == kid) return jwk.X5c[0];
                }
                return "KeyID (kid) not found in Json Web Key Set.";
            }
            catch (ArgumentNullException) {
                return "Provided Certificate was null.";
            }
            catch (ArgumentException) {
                return "Invalid Certificate.";
            }
        }

        /// <summary>
        /// <para>Gets the RS or ES Public key from a provided X5c property
        /// in PEM format.</para>
        /// <para><a href="https://docs.microsoft.com/en-us/aspnet/core/security/authentication/jwt-authn?view=aspnetcore-3.0#rsa_1"></a></para>
        /// </summary>
        public string GetKeyFromX5c(string x5c) {
            // The x5c value is a base64 DER certificate; the leading 0 in the BIT STRING below
            // counts the key's unused bits.
            try {
                var cert = new X509Certificate2(Convert.FromBase64String(x5c));
                // SubjectPublicKeyInfo: the key's algorithm and parameters, then the key bits.
                byte[] publickeybyte = Der(0x30, Der(0x30, CryptoConfig.EncodeOID(cert.PublicKey.Oid.Value),
                    cert.PublicKey.EncodedParameters.RawData), Der(0x03, new byte[] { 0 }, cert.PublicKey.EncodedKeyValue.RawData));
                string pem = "-----BEGIN PUBLIC KEY-----\r\n" + Convert.ToBase64String(publickeybyte,
                    Base64FormattingOptions.InsertLineBreaks) + "\r\n-----END PUBLIC KEY-----";
                return pem;
            }
            catch (ArgumentNullException) {
                return "Provided Certificate was null.";
            }
            catch (System.Security.Cryptography.CryptographicException) {
                return "Provided Certificate was itself invalid or did not contain valid public key.";
            }
        }

        /// <summary>
        /// Lengths under 128 use one byte; larger ones add a 0x81 or 0x82 prefix, so 200 bytes give
        /// 0x81 0xC8 and 300 give 0x82 0x01 0x2C.
        /// </summary>
        static byte[] Der(byte tag, params byte[][] parts) {
            byte[] content = parts.SelectMany(part => part).ToArray();
            byte[] length = content.Length < 0x80 ? new[] { (byte)content.Length }
                : content.Length < 0x100 ? new byte[] { 0x81, (byte)content.Length }
                : new byte[] { 0x82, (byte)(content.Length >> 8), (byte)content.Length };
            return new[] { tag }.Concat(length).Concat(content).ToArray();
        }

        /// <summary>
        /// Returns null when no kid matches; the validator then calls ValidateToken without that
        /// key inside its try and reports failure.
        /// </summary>
        internal JsonWebKey GetJWKFromJWKS(string jwks, string kid) {
            var webKeySet = new JsonWebKeySet(jwks);
            foreach (var jwk in webKeySet.Keys) {
                if (jwk.KeyId == kid) return jwk;
            }
            return null;
        }

        internal X509Certificate2 GetCertFromX5c(string x5c) => 
            (new X509Certificate2(System.Text.Encoding.Unicode.GetBytes(x5c)));

        public JadeJsonWebKeySet() { }
    }
}
