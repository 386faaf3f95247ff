/*
 * Round-trips the server's crypto wrappers. Ed25519, Ed448 and RSA signatures must verify only for
 * the data and hash they were made with. X25519 must give both sides the same secret, and AES-GCM
 * must refuse a wrong key. PBKDF2 and OTP values must verify from what is stored. Data and Other
 * differ in one character, so each rejection shows that a one-byte change is detected.
 */
using System;
using System.Text;
using BrasaTec.Server;
using BrasaTec.Server.Crypto;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class CryptoTests
    {
        private static readonly byte[] Data = Encoding.UTF8.GetBytes("payroll run 42");
        private static readonly byte[] Other = Encoding.UTF8.GetBytes("payroll run 43");

        [Fact]
        public void Ed25519SignsAndVerifies()
        {
            var ed = new DNSignatureEd25519();
            ed.GenerateKey(out var privateKey, out var publicKey);
            var signature = ed.SignBinary(privateKey, Data);
            Assert.True(ed.VerifyBinary(publicKey, Data, signature));
            Assert.False(ed.VerifyBinary(publicKey, Other, signature));

            var file = TestServers.TempFile("payroll run 42");
            // The file-based signature must equal the binary one made from the same text.
            Assert.Equal(signature, ed.SignFile(privateKey, file));
            Assert.True(ed.VerifyFile(publicKey, file, signature));
        }

        [Fact]
        public void Ed448SignsAndVerifies()
        {
            var ed = new DNSignatureEd448();
            ed.GenerateKey(out var privateKey, out var publicKey);
            var signature = ed.SignBinary(privateKey, Data);
            Assert.True(ed.VerifyBinary(publicKey, Data, signature));
            Assert.False(ed.VerifyBinary(publicKey, Other, signature));
        }

        [Fact]
        public void RsaSignsAndVerifiesWithTheSameHash()
        {
            // Generates a 2048-bit key pair. The keys are passed around as strings, which IsRSAKey
            // checks.
            DNSignatureRSA.GenerateKey(2048, out var privateKey, out var publicKey);
            Assert.True(DNSignatureRSA.IsRSAKey(privateKey) && DNSignatureRSA.IsRSAKey(publicKey));
            Assert.False(DNSignatureRSA.IsRSAKey("not a key"));

            var sha256 = DNSignatureRSA.SignSHA256Binary(privateKey, Data);
            Assert.True(DNSignatureRSA.VerifySHA256Binary(publicKey, Data, sha256));
            // A SHA-256 signature must fail SHA-1 verification, so the hash algorithm is part of
            // what gets checked.
            Assert.False(DNSignatureRSA.VerifySHA1Binary(publicKey, Data, sha256));
            Assert.True(DNSignatureRSA.VerifySHA1Binary(publicKey, Data, DNSignatureRSA.SignSHA1Binary(privateKey, Data)));
        }

        [Fact]
        public void X25519SidesAgreeOnOneSecret()
        {
            var curve = new DNCurve25519();
            // CreateKey returns the public key first and the private key second, the reverse of
            // GenerateKey in the signature classes.
            curve.CreateKey(out var alicePublic, out var alicePrivate);
            curve.CreateKey(out var bobPublic, out var bobPrivate);
            var secret = curve.GetSharedSecret(alicePrivate, bobPublic);
            // An X25519 shared secret is 32 bytes long.
            Assert.Equal(32, secret.Length);
            Assert.Equal(secret, curve.GetSharedSecret(bobPrivate, alicePublic));
        }

        [Fact]
        public void AesGcmRoundTripsAndRejectsAWrongKey()
        {
            var aes = new DNAESGCM();
            var key = aes.NewKeyBase64();
            var encrypted = aes.EncryptBase64(Convert.ToBase64String(Data), key);
            Assert.Equal(Convert.ToBase64String(Data), aes.DecryptBase64(encrypted, key));
            // GCM's authentication tag makes decryption with a different key throw instead of
            // returning wrong data.
            Assert.ThrowsAny<Exception>(() => aes.DecryptBase64(encrypted, aes.NewKeyBase64()));

            // Key size is given in bits: 128 bits gives 16 key bytes.
            aes.SetupKeySize(128);
            Assert.Equal(16, Convert.FromBase64String(aes.NewKeyBase64()).Length);
        }

        [Fact]
        public void Pbkdf2HashVerifiesFromItsStoredString()
        {
            var hasher = new DNPBKDF2 { Iterations = 1000 };
            hasher.SetHMACToSHA256();
            var stored = hasher.GenerateHash("s3cret");
            // The stored string carries the algorithm, the lengths, the iteration count and the
            // salt, so a checker only needs HashString to verify.
            Assert.StartsWith("{PBKDF2-HMACSHA256}[SaltLength=512,SubKeyLength=512,Iterations=1000,Salt=", stored);

            var checker = new DNPBKDF2 { HashString = stored };
            Assert.True(checker.VerifyPasswordMatches("s3cret"));
            // Changing the case of one letter must make verification fail.
            Assert.False(checker.VerifyPasswordMatches("S3cret"));
        }

        [Fact]
        public void TotpAndHotpCodesVerify()
        {
            var otp = new DNOTP();
            var secret = otp.CreateBase32Secret(20);
            // 20 random bytes are 160 bits, which base32 writes as 32 characters of 5 bits each.
            Assert.Equal(32, secret.Length);

            var totp = otp.TOTPComputeValue(secret, 6, DNEnumOTPHashMode.Sha256);
            Assert.True(otp.TOTPVerify(secret, 6, DNEnumOTPHashMode.Sha256, totp, 1, 1));
            // A fixed code that differs from the real one, checked with a different hash and with
            // zero for both window arguments, must fail.
            Assert.False(otp.TOTPVerify(secret, 6, DNEnumOTPHashMode.Sha1, totp == "000000" ? "000001" : "000000", 0, 0));

            // RFC 4226 test secret "12345678901234567890": counter 1 gives 287082.
            const string rfcSecret = "GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ";
            Assert.Equal("287082", otp.HOTPComputeValue(rfcSecret, 6, DNEnumOTPHashMode.Sha1, 1));
            Assert.True(otp.HOTPVerify(rfcSecret, 6, DNEnumOTPHashMode.Sha1, "287082", 1));
            // The same code must not verify at counter 2, so HOTP checks the exact counter.
            Assert.False(otp.HOTPVerify(rfcSecret, 6, DNEnumOTPHashMode.Sha1, "287082", 2));
        }
    }
}
