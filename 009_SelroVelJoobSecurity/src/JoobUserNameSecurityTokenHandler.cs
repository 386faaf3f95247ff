/*
 * Validates user name tokens by checking the credentials with SatisfyImports and turning a success
 * into a single claims identity.
 */
using System;
using System.IdentityModel.Tokens;
using Microsoft.IdentityModel.Claims;
using Microsoft.IdentityModel.Tokens;
using SelroVel.Joob.Extensions;

namespace SelroVel.Joob.Security {
	public class JoobUserNameSecurityTokenHandler : Microsoft.IdentityModel.Tokens.UserNameSecurityTokenHandler {
		public override bool CanValidateToken {
			get { return true; }
		}

		/// <summary>
		/// A null token or one that is not a user name token throws ArgumentException. On valid
		/// credentials, the identity takes the authentication type returned by IsUserValid, keeps
		/// the original token as its bootstrap token and holds one name claim with the user name.
		/// Invalid credentials throw InvalidOperationException.
		/// </summary>
		public override ClaimsIdentityCollection
			ValidateToken(SecurityToken token) {
			var ust = token as UserNameSecurityToken;
			if (!(token is UserNameSecurityToken))
				throw new
					ArgumentException
					("The security token is not a valid username security token.",
					 "token");
			string user = ust.UserName;
			string pwd = ust.Password;

			string authType;
			if (_imports.IsUserValid(user, pwd, out authType)) {
				IClaimsIdentity identity = new ClaimsIdentity(authType);
				identity.BootstrapToken = token;
				identity.Claims.Add(new Claim
					                    (
					                    "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name",
					                    user));

				return new ClaimsIdentityCollection(new[ ] {identity});
			}

			throw new InvalidOperationException("Invalid username or password");
		}

		private readonly SatisfyImports _imports = new SatisfyImports();
	}
}
