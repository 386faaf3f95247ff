using JadeDotNetTypes;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Claims;

namespace JadeJWTLibrary {

    /// <summary>
    /// Signature checks return false with ValidationFailed on any exception. The Verify methods
    /// only compare decoded claims and never check the signature.
    /// </summary>
    [JadeImportClass]
    [Guid("e3a70ceb-297b-3a93-9183-78b09c975877")]
    public class JadeJWTValidator {

        public const string ValidationOK = "Validation OK.";
        public const string ValidationFailed = "Validation Failed.";

        protected JadeJWTParser parser;
        protected JadeJsonWebKeySet webKeySet;

        public JadeJWTValidator() {
            parser = new JadeJWTParser();
            webKeySet = new JadeJsonWebKeySet();
        }

        static JadeJWTValidator() =>
            AppContext.SetSwitch("Switch.Microsoft.IdentityModel.UnsafeRelaxHmacKeySizeValidation", true);

        public bool ValidateTokenSignatureSymmetricKey(string token, string secret, out string errorMsg) {
            try {
                JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
                TokenValidationParameters validationParams = new TokenValidationParameters();
                // Overwritten by ValidateToken's out parameter; its initial value is never read.
                SecurityToken notNeededVariable = new JwtSecurityToken();
                validationParams.IssuerSigningKey = new SymmetricSecurityKey(
                    Encoding.ASCII.GetBytes(secret));
                // Only signature and lifetime are checked here; issuer and audience are left to
                // the Verify methods.
                validationParams.ValidateIssuer = false;
                validationParams.ValidateAudience = false;
                // With lifetime on, expired and not-yet-valid tokens fail, allowing for the
                // library's default clock skew.
                validationParams.ValidateLifetime = true;
                handler.ValidateToken(token, validationParams, out notNeededVariable);
                errorMsg = ValidationOK;
                return true;
            }
            catch (Exception) {
                errorMsg = ValidationFailed;
                return false;
            }
        }

        public bool ValidateTokenSignatureAsymmetricKeyRS(string token, string jwks, out string errorMsg) {
            try {
                JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
                // The key is chosen by the header kid; a token without a kid matches only a JWKS
                // key that also has none.
                string kid = parser.GetKid(token);
                // A JWKS that fails to parse throws and returns false. With no matching kid the
                // signing key is null and validation fails.
                TokenValidationParameters validationParameters = new TokenValidationParameters() {
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = true,
                    IssuerSigningKey = webKeySet.GetJWKFromJWKS(jwks, kid)
                };
                SecurityToken validatedToken = new JwtSecurityToken();
                handler.ValidateToken(token, validationParameters, out validatedToken);
                errorMsg = ValidationOK;
                return true;
            }
            catch (Exception) {
                errorMsg = ValidationFailed;
                return false;
            }
        }

        /// <summary>
        /// Same steps as the RS variant; the key type comes from the JWKS entry, not from this
        /// method.
        /// </summary>
        public bool ValidateTokenSignatureAsymmetricKeyES(string token, string jwks, out string errorMsg) {
            try {
                JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
                string kid = parser.GetKid(token);
                TokenValidationParameters validationParameters = new TokenValidationParameters() {
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = true,
                    IssuerSigningKey = webKeySet.GetJWKFromJWKS(jwks, kid)
                };
                SecurityToken validatedToken = new JwtSecurityToken();
                handler.ValidateToken(token, validationParameters, out validatedToken);
                errorMsg = ValidationOK;
                return true;
            }
            catch (Exception) {
                errorMsg = ValidationFailed;
                return false;
            }
        }

        /// <returns>Whether token contains the correct 'sub' claim.</returns>
        public bool VerifySubClaim(string token, string sub) =>
            parser.DeserializeToken(token).Subject == sub;

        /// <returns>Whether token contains the correct 'alg' claim.</returns>
        public bool VerifyAlgClaim(string token, string alg) =>
            parser.DeserializeToken(token).Header.Alg == alg;

        /// <returns>Whether token contains the correct 'aud' claim.</returns>
        public bool VerifyAudClaim(string token, string targetAudience) {
            JwtSecurityToken deserializedToken = parser.DeserializeToken(token);
            // An unreadable token has no audiences, so this returns false for it.
            foreach (var aud in deserializedToken.Audiences) {
                if (aud == targetAudience) return true;
            }
            return false;
        }

        /// <returns>Whether token contains the correct 'iss' claim.</returns>
        public bool VerifyIssClaim(string token, string iss) =>
            parser.DeserializeToken(token).Issuer == iss;

        /// <returns>
        /// Whether token expiry date is later than current system time in UTC.
        /// DateTime = (01/01/0001 00:00:00) will result in returning allowMissing param.
        /// </returns>
        public bool VerifyExpClaim(bool allowMissing, string token) {
            // ValidTo is DateTime.MinValue when exp is absent or the token is unreadable, so both
            // cases return allowMissing.
            if (DateTimeIsUnset(parser.DeserializeToken(token).ValidTo)) return allowMissing;
            // Strict comparison: an expiry equal to now counts as expired.
            return parser.DeserializeToken(token).ValidTo.CompareTo(DateTime.UtcNow) > 0 ? true : false;
        }

        /// <returns>
        /// Whether the date equals the default DateTime, which indicates an unset date.
        /// </returns>
        private bool DateTimeIsUnset(DateTime time) => time == default;

        /// <returns>
        /// Whether token not-before date is earlier than current system time in UTC.<br/>
        /// DateTime = (01/01/0001 00:00:00) will result in returning 'allowMissing' param.
        /// </returns>
        public bool VerifyNbfClaim(bool allowMissing, string token) {
            if (DateTimeIsUnset(parser.DeserializeToken(token).ValidFrom)) return allowMissing;
            // Strict comparison: an nbf equal to now is not yet valid.
            return parser.DeserializeToken(token).ValidFrom.CompareTo(DateTime.UtcNow) < 0 ? true : false;
        }

        /// <returns>Whether token contains the correct 'jti' claim.</returns>
        public bool VerifyJtiClaim(string token, string jti) =>
            parser.DeserializeToken(token).Id == jti;


        /// <returns>
        /// Verifies if a corresponding claim and value is
        /// present in the JWT's Payload-Segment.
        /// </returns>
        public bool VerifyCustomClaim(string token, string key, string value) {
            // An absent claim reads as null, so a null value returns true when the key is missing.
            string claimValue = parser.GetClaimValue(token, key);
            return claimValue == value;
        }

        /// <returns>
        /// Verifies if a corresponding claim and value is
        /// present in the JWT's Header-Segment.
        /// </returns>
        public bool VerifyCustomHeaderClaim(string token, string key, string value) {
            string claimValue = parser.GetHeaderClaimValue(token, key);
            return claimValue == value;
        }

        /// <returns>
        /// Verifies if a value matches any of the given options array.
        /// </returns>
        public bool VerifyCustomClaimFromOptions(
            string token, string key, string[] values) {
            // A null values array throws; an absent claim matches only a null entry.
            string claimValue = parser.GetClaimValue(token, key);
            foreach (var item in values) {
                if (item == claimValue) return true;
            }
            return false;
        }
    }
}
