using JadeDotNetTypes;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;

namespace JadeJWTLibrary {

    /// <summary>
    /// Reads tokens without checking signature or lifetime. An unreadable token behaves as an empty
    /// one, so getters return null, empty values or DateTime.MinValue instead of throwing.
    /// </summary>
    [JadeImportClass]
    [Guid("e08ceeeb-ffdb-3646-b8b3-49dcd13878c1")]
    public class JadeJWTParser {

        /// <summary>
        /// Same process-wide switch as the other types; whichever type is used first sets it.
        /// </summary>
        static JadeJWTParser() => 
            AppContext.SetSwitch("Switch.Microsoft.IdentityModel.UnsafeRelaxHmacKeySizeValidation", true);

        /// <returns>Audience at the given position, or null if there is none.</returns>
        public string GetAudiences(string token, int pos) {
            try {
                // A pos past the end or a negative pos lands in the catch. An unreadable token has
                // no audiences, so any pos gives null.
                return DeserializeToken(token).Audiences.ToList()[pos];
            }
            catch (ArgumentOutOfRangeException) {
                return null;
            }
        }

        /// <returns>Value of the corresponding Key as a string.</returns>
        public string GetClaimValue(string token, string key) {
            foreach (Claim item in DeserializeToken(token).Claims) {
                // The first claim with that type wins; other values of a repeated type are not
                // returned.
                if (item.Type == key) return item.Value;
            }
            return null;
        }

        /// <returns>Value of the corresponding Key as a string.</returns>
        public string GetHeaderClaimValue(string token, string key) {
            foreach (KeyValuePair<string, object> item in DeserializeToken(token).Header) {
                if (item.Key == key) return item.Value.ToString();
            }
            return null;
        }

        /// <returns>DateTime value of expiry.</returns>
        public DateTime GetExpiry(string token) => DeserializeToken(token).ValidTo;

        public string GetIssuer(string token) => DeserializeToken(token).Issuer;

        /// <returns>DateTime value of Not-Before</returns>
        public DateTime GetNotBefore(string token) => DeserializeToken(token).ValidFrom;

        public string GetSubject(string token) => DeserializeToken(token).Subject;

        public string GetJti(string token) => DeserializeToken(token).Id;
        /// <returns>KID Claim from Header</returns>
        public string GetKid(string token) => DeserializeToken(token).Header.Kid;

        /// <summary>
        /// Takes a raw JWT string and creates a <see cref="JwtSecurityToken"/> 
        /// object from it using <see cref="JwtSecurityTokenHandler.ReadJwtToken(string)"/>.
        /// An empty token is returned if the string cannot be read.
        /// </summary>
        /// <returns><see cref="JwtSecurityToken"/> object from string token.</returns>
        public JwtSecurityToken DeserializeToken(string token) {
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            try {
                // Any exception, including one for a null token, yields an empty token instead of
                // propagating.
                return handler.ReadJwtToken(token);
            }
            catch (Exception) {
                return new JwtSecurityToken();
            }
        }

        /// <returns>Header and Payload-Segment as a JSON-string.</returns>
        public string DecodeToken(string token) =>
            DeserializeToken(token).ToString();
    }
}
