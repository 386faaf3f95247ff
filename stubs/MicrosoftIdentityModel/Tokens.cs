// Replacement of the WIF 3.5 (Microsoft.IdentityModel.dll) token handler base that SelroVel.Joob.Security
// derives from; the token itself is the framework's System.IdentityModel.Tokens.UserNameSecurityToken.
using System.IdentityModel.Tokens;
using Microsoft.IdentityModel.Claims;

namespace Microsoft.IdentityModel.Tokens
{
    public abstract class UserNameSecurityTokenHandler
    {
        public virtual bool CanValidateToken => false;

        public abstract ClaimsIdentityCollection ValidateToken(SecurityToken token);
    }
}
