using System;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace BrasaTec.Common.Crypto.Signature.ECC
{
    /// <summary>
    /// X25519 key agreement over BouncyCastle. Keys are the raw 32-byte keys in Base64.
    /// </summary>
    public class Curve25519Util
    {
        public void CreateKey(out string publicKeyBase64, out string privateKeyBase64)
        {
            var generator = new X25519KeyPairGenerator();
            generator.Init(new X25519KeyGenerationParameters(new SecureRandom()));
            var pair = generator.GenerateKeyPair();
            publicKeyBase64 = Convert.ToBase64String(((X25519PublicKeyParameters)pair.Public).GetEncoded());
            privateKeyBase64 = Convert.ToBase64String(((X25519PrivateKeyParameters)pair.Private).GetEncoded());
        }

        /// <summary>
        /// The 32-byte secret that this private key and the other side's public key agree on; the
        /// other side gets the same bytes from its private key and this side's public key.
        /// </summary>
        public byte[] GetSharedSecret(string privateKeyBase64, string otherPublicKeyBase64)
        {
            var agreement = new X25519Agreement();
            agreement.Init(new X25519PrivateKeyParameters(Convert.FromBase64String(privateKeyBase64), 0));
            var secret = new byte[agreement.AgreementSize];
            agreement.CalculateAgreement(new X25519PublicKeyParameters(Convert.FromBase64String(otherPublicKeyBase64), 0), secret, 0);
            return secret;
        }
    }
}
