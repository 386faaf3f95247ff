/*
 * Exposes Curve25519 key creation and shared-secret derivation, creating a fresh Curve25519Util
 * for each call so that no state is kept between calls; keys travel as Base64 strings.
 */
using BrasaTec.Common.Crypto.Signature.ECC;

namespace BrasaTec.Server.Crypto
{
    public class DNCurve25519
    {
        public void CreateKey(out string publicKeyBase64, out string privateKeyBase64)
        {
            var util = new Curve25519Util();
            util.CreateKey(out publicKeyBase64, out privateKeyBase64);
        }

        public byte[] GetSharedSecret(string privateKeyBase64, string otherPublicKeyBase64)
        {
            var util = new Curve25519Util();
            return util.GetSharedSecret(privateKeyBase64, otherPublicKeyBase64);
        }
    }
}
