using System;
using System.Runtime.InteropServices;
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
            try {
                var webKeySet = new JsonWebKeySet(jwks);
                foreach (var jwk in webKeySet.Keys) {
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
            try {
                var cert = new X509Certificate2(Convert.FromBase64String(x5c));
                byte[] publickeybyte = cert.GetPublicKey();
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
