using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using JadeDotNetTypes;
using Microsoft.IdentityModel.Tokens;

namespace JadeJWTLibrary {
    /// <summary>
    /// Every Generate call signs this instance's current payload, so claims added after one token
    /// is written also appear in later tokens.
    /// </summary>
    [JadeImportClass]
    [Guid("13813f81-6a52-3d12-abbc-4a3a5f5d0c7a")]
    public class JadeJWTGenerator {

        readonly JwtPayload Payload;
        /// <summary>
        /// Kind is Unspecified and Subtract ignores Kind, so times passed to the converter are
        /// taken as UTC.
        /// </summary>
        readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        public JadeJWTGenerator() {
            JwtPayload payload = new JwtPayload();
            // iat is fixed when the instance is created, not when a token is signed;
            // OverwriteIssuedAt replaces it.
            payload.Add("iat", ConvertToUnixTimestamp(DateTime.UtcNow));
            Payload = payload;
        }

        /// <summary>
        /// AppContext switches apply to the whole process, so this relaxes HMAC key size validation
        /// for all IdentityModel use, not just this type.
        /// </summary>
        static JadeJWTGenerator() =>
            AppContext.SetSwitch("Switch.Microsoft.IdentityModel.UnsafeRelaxHmacKeySizeValidation", true);

        public void OverwriteIssuedAt(DateTime iat) {
            // Indexer rather than Add, because iat is always present and Add would throw on the
            // existing key.
            Payload["iat"] = ConvertToUnixTimestamp(iat);
        }

        /// <summary>
        /// Adds a single audience to the JWT Payload-Segment.
        /// </summary>
        public void AddAudience(string aud) {
            Claim audience = new Claim("aud", aud);
            Payload.AddClaim(audience);
        }

        /// <summary>
        /// Adds a custom value to the JWT Payload-Segment.
        /// </summary>
        public void AddCustom(string key, string value) {
            Claim custom = new Claim(key, value);
            Payload.AddClaim(custom);
        }

        /// <summary>
        /// Adds a expiry to the JWT Payload-Segment.
        /// </summary>
        public void AddExpiry(DateTime exp) {
            // Add throws ArgumentException if exp is already set, so this can be called only once
            // per instance.
            Payload.Add("exp", ConvertToUnixTimestamp(exp));
        }

        /// <summary>
        /// Adds a JTI value to the JWT Payload-Segment.
        /// </summary>
        public void AddId(string id) {
            Claim jti = new Claim("jti", id);
            Payload.AddClaim(jti);
        }

        /// <summary>
        /// Adds a Issuer value to the JWT Payload-Segment.
        /// </summary>
        public void AddIssuer(string iss) {
            Claim issuer = new Claim("iss", iss);
            Payload.AddClaim(issuer);
        }

        /// <summary>
        /// Adds a nbf to the JWT Payload-Segment.
        /// </summary>
        public void AddNotBefore(DateTime nbf) {
            // Add throws ArgumentException if nbf is already set, so this can be called only once
            // per instance.
            Payload.Add("nbf", ConvertToUnixTimestamp(nbf));
        }

        /// <summary>
        /// Adds a subject to the JWT Payload-Segment.
        /// </summary>
        public void AddSubject(string sub) {
            Claim subject = new Claim("sub", sub);
            Payload.AddClaim(subject);
        }

        /// <summary>
        /// Signs the payload with HS256 using the given secret.
        /// </summary>
        /// <param name="secret">Shared secret used as signing key.</param>
        /// <returns>JWT with HS256 signature</returns>
        public string GenerateHS256Token(string secret) {
            // A null secret throws here, and nothing in this method catches it.
            byte[] key = Encoding.UTF8.GetBytes(secret);
            JwtHeader header = new JwtHeader(
                new SigningCredentials(new SymmetricSecurityKey(key), "HS256"));
            JwtSecurityToken unsecuredJWT = new JwtSecurityToken(
                header,
                Payload);
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            return handler.WriteToken(unsecuredJWT);
        }

        /// <summary>
        /// Signs the payload with HS384 using the given secret.
        /// </summary>
        /// <param name="secret">Shared secret used as signing key.</param>
        /// <returns>JWT with HS384 signature</returns>
        public string GenerateHS384Token(string secret) {
            byte[] key = Encoding.UTF8.GetBytes(secret);
            JwtHeader header = new JwtHeader(
                new SigningCredentials(new SymmetricSecurityKey(key), "HS384"));
            JwtSecurityToken unsecuredJWT = new JwtSecurityToken(
                header,
                Payload);
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            return handler.WriteToken(unsecuredJWT);
        }

        /// <summary>
        /// Signs the payload with HS512 using the given secret.
        /// </summary>
        /// <param name="secret">Shared secret used as signing key.</param>
        /// <returns>JWT with HS512 signature</returns>
        public string GenerateHS512Token(string secret) {
            byte[] key = Encoding.UTF8.GetBytes(secret);
            JwtHeader header = new JwtHeader(
                new SigningCredentials(new SymmetricSecurityKey(key), "HS512"));
            JwtSecurityToken unsecuredJWT = new JwtSecurityToken(
                header,
                Payload);
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            return handler.WriteToken(unsecuredJWT);
        }

        /// <summary>
        /// Whole seconds since the epoch, rounded down: epoch plus 90.7 s gives 90, and 0.5 s
        /// before the epoch gives -1.
        /// </summary>
        private int ConvertToUnixTimestamp(DateTime date) =>
            (int)Math.Floor(date.Subtract(UnixEpoch).TotalSeconds);
    }
}
