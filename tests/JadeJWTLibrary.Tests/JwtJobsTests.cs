/*
 * Exercises the JWT library's generator, parser, validator and key-set helper as xUnit facts. A
 * shared builder puts one claim set on a generator: an issuer, two audiences, a subject, an id, a
 * custom role, a ten-minute expiry and a not-before one minute back. It then hands the generator
 * to a signing delegate, so each fact gets the same claims under the HMAC size it picks. The RSA
 * and key-set facts instead sign with the Microsoft token handler and a fresh RSA key. They check
 * the result against a one-key JWKS document built by string concatenation.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using JadeJWTLibrary;
using Microsoft.IdentityModel.Tokens;
using Xunit;

public class JwtJobsTests
{
    /// <summary>
    /// Symmetric key for every HMAC token here; its 64 ASCII characters give 512 bits, matching the
    /// HS512 hash size.
    /// </summary>
    const string Secret = "a-shared-secret-of-enough-length-for-hs512-signatures-0123456789";

    /// <summary>
    /// Timestamps come from UtcNow at call time, so each token built here is active at once and
    /// stays unexpired for about ten minutes.
    /// </summary>
    static string Token(Func<JadeJWTGenerator, string> sign)
    {
        var gen = new JadeJWTGenerator();
        gen.AddIssuer("issuer.test");
        gen.AddAudience("aud-a");
        gen.AddAudience("aud-b");
        gen.AddSubject("alice");
        gen.AddId("jti-1");
        gen.AddCustom("role", "admin");
        gen.AddExpiry(DateTime.UtcNow.AddMinutes(10));
        // A not-before one minute in the past keeps the token usable immediately, which
        // VerifyNbfClaim relies on in VerifiesSingleClaims.
        gen.AddNotBefore(DateTime.UtcNow.AddMinutes(-1));
        return sign(gen);
    }

    [Fact]
    public void GeneratesHsTokensThatValidateWithTheSecretOnly()
    {
        var validator = new JadeJWTValidator();
        var parser = new JadeJWTParser();
        // Each tuple pairs the expected alg header value with a token from the matching generator
        // method, so one loop body covers all three sizes.
        foreach (var (alg, token) in new[] {
            ("HS256", Token(g => g.GenerateHS256Token(Secret))),
            ("HS384", Token(g => g.GenerateHS384Token(Secret))),
            ("HS512", Token(g => g.GenerateHS512Token(Secret))) })
        {
            Assert.True(validator.VerifyAlgClaim(token, alg));
            Assert.True(validator.ValidateTokenSignatureSymmetricKey(token, Secret, out var ok));
            Assert.Equal(JadeJWTValidator.ValidationOK, ok);
            // Appending one character to the secret must make the same token fail, which shows the
            // check depends on the exact key and not only on the token's shape.
            Assert.False(validator.ValidateTokenSignatureSymmetricKey(token, Secret + "x", out var bad));
            Assert.Equal(JadeJWTValidator.ValidationFailed, bad);
            Assert.Equal("admin", parser.GetClaimValue(token, "role"));
        }
    }

    [Fact]
    public void ParserReadsClaims()
    {
        var parser = new JadeJWTParser();
        var token = Token(g => g.GenerateHS256Token(Secret));
        Assert.Equal("issuer.test", parser.GetIssuer(token));
        Assert.Equal("alice", parser.GetSubject(token));
        Assert.Equal("jti-1", parser.GetJti(token));
        // Audiences are read by index. With two added, index 1 is the second one, and index 2 is
        // past the end, giving null rather than an exception.
        Assert.Equal("aud-b", parser.GetAudiences(token, 1));
        Assert.Null(parser.GetAudiences(token, 2));
        Assert.Equal("HS256", parser.GetHeaderClaimValue(token, "alg"));
        Assert.True(parser.GetExpiry(token) > DateTime.UtcNow);
        // The exact substring match depends on the decoded payload JSON having no spaces around
        // the colon.
        Assert.Contains("\"sub\":\"alice\"", parser.DecodeToken(token));
        // Input without JWT structure makes the getter return null instead of throwing.
        Assert.Null(parser.GetIssuer("not a token"));
    }

    [Fact]
    public void VerifiesSingleClaims()
    {
        var v = new JadeJWTValidator();
        var token = Token(g => g.GenerateHS256Token(Secret));
        Assert.True(v.VerifyIssClaim(token, "issuer.test"));
        Assert.False(v.VerifyIssClaim(token, "other"));
        Assert.True(v.VerifyAudClaim(token, "aud-a"));
        Assert.False(v.VerifyAudClaim(token, "aud-c"));
        Assert.True(v.VerifySubClaim(token, "alice"));
        Assert.True(v.VerifyJtiClaim(token, "jti-1"));
        Assert.True(v.VerifyExpClaim(false, token));
        Assert.True(v.VerifyNbfClaim(false, token));
        Assert.True(v.VerifyCustomClaim(token, "role", "admin"));
        // The generator never sets typ here, yet the header holds typ JWT, so the generator writes
        // it on its own.
        Assert.True(v.VerifyCustomHeaderClaim(token, "typ", "JWT"));
        Assert.True(v.VerifyCustomClaimFromOptions(token, "role", new[] { "user", "admin" }));
        Assert.False(v.VerifyCustomClaimFromOptions(token, "role", new[] { "user" }));

        var expired = new JadeJWTGenerator();
        expired.AddExpiry(DateTime.UtcNow.AddMinutes(-5));
        var old = expired.GenerateHS256Token(Secret);
        Assert.False(v.VerifyExpClaim(true, old));
        // The signature is correct but the token is expired, so this validation also checks
        // lifetime.
        Assert.False(v.ValidateTokenSignatureSymmetricKey(old, Secret, out _));
        // A token with no claims passes the expiry check with true but fails the not-before check
        // with false, so the two methods treat a missing claim differently under these flags.
        var bare = new JadeJWTGenerator().GenerateHS256Token(Secret);
        Assert.True(v.VerifyExpClaim(true, bare));
        Assert.False(v.VerifyNbfClaim(false, bare));
    }

    /// <summary>
    /// Builds a one-key RSA JWKS. Values are concatenated without escaping, and the default x5c
    /// yields an array holding one empty string.
    /// </summary>
    static string Jwks(string kid, string n, string e, string x5c = "") =>
        "{\"keys\":[{\"kty\":\"RSA\",\"kid\":\"" + kid + "\",\"n\":\"" + n + "\",\"e\":\"" + e + "\",\"x5c\":[\"" + x5c + "\"]}]}";

    /// <summary>
    /// The handler writes the key's KeyId as the kid header, which the validator looks up in the
    /// JWKS. The payload carries only an issuer and a five-minute expiry.
    /// </summary>
    static string SignedWith(SecurityKey key, string alg)
    {
        var handler = new JwtSecurityTokenHandler();
        var descriptor = new SecurityTokenDescriptor {
            Issuer = "issuer.test", Expires = DateTime.UtcNow.AddMinutes(5),
            SigningCredentials = new SigningCredentials(key, alg) };
        return handler.WriteToken(handler.CreateJwtSecurityToken(descriptor));
    }

    [Fact]
    public void ValidatesRsTokenAgainstJwks()
    {
        using var rsa = new RSACryptoServiceProvider(2048);
        var key = new RsaSecurityKey(rsa.ExportParameters(true)) { KeyId = "rs-key" };
        var pub = rsa.ExportParameters(false);
        // Only the public modulus and exponent go into the JWKS, base64url-encoded as JWK members
        // are.
        var jwks = Jwks("rs-key", Base64UrlEncoder.Encode(pub.Modulus), Base64UrlEncoder.Encode(pub.Exponent));
        var token = SignedWith(key, SecurityAlgorithms.RsaSha256);
        var v = new JadeJWTValidator();
        Assert.True(v.ValidateTokenSignatureAsymmetricKeyRS(token, jwks, out var msg), msg);
        using var other = new RSACryptoServiceProvider(2048);
        // The kid is the same but the key pair differs, so the lookup succeeds and only the
        // signature check can reject the token.
        var wrong = SignedWith(new RsaSecurityKey(other.ExportParameters(true)) { KeyId = "rs-key" }, SecurityAlgorithms.RsaSha256);
        Assert.False(v.ValidateTokenSignatureAsymmetricKeyRS(wrong, jwks, out _));
    }

    [Fact]
    public void GetsX5cAndPemKeyOutOfJwks()
    {
        const string certB64 = TestCert.Base64;
        var jwks = Jwks("k1", "AQAB", "AQAB", certB64);
        var set = new JadeJsonWebKeySet();
        // A known kid returns the stored x5c entry. An unknown kid returns an error text, not
        // null, so callers must compare against that message.
        Assert.Equal(certB64, set.GetX5cFromJWKS(jwks, "k1"));
        Assert.Equal("KeyID (kid) not found in Json Web Key Set.", set.GetX5cFromJWKS(jwks, "k2"));
        var pem = set.GetKeyFromX5c(certB64);
        Assert.StartsWith("-----BEGIN PUBLIC KEY-----", pem);
        var expected = new X509Certificate2(Convert.FromBase64String(certB64)).GetPublicKey();
        // CRLF breaks are removed from the PEM body before looking for the start of the
        // certificate's own public key encoding.
        Assert.Contains(Convert.ToBase64String(expected).Substring(0, 40), pem.Replace("\r\n", ""));
        // Base64 that decodes but is not a certificate yields the error text instead of an
        // exception.
        Assert.Equal("Provided Certificate was itself invalid or did not contain valid public key.", set.GetKeyFromX5c("bm90IGEgY2VydA=="));
    }

    /// <summary>
    /// Uses the same certificate as the previous fact and pins the exact opening of the PEM,
    /// including its CRLF after the header line.
    /// </summary>
    [Fact]
    public void PemKeyFromX5cIsASubjectPublicKeyInfo()
    {
        // The RSA algorithm identifier comes before the key, as in openssl's "BEGIN PUBLIC KEY".
        Assert.StartsWith("-----BEGIN PUBLIC KEY-----\r\nMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA",
            new JadeJsonWebKeySet().GetKeyFromX5c(TestCert.Base64));
    }
}
