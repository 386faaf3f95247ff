// Replacement of the WIF 3.5 (Microsoft.IdentityModel.dll) claims members that SelroVel.Joob.Security calls,
// handing on to the framework's System.Security.Claims. Only the called members; not the WIF host itself.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security;
using System.Security.Principal;

namespace Microsoft.IdentityModel.Claims
{
    public class Claim : System.Security.Claims.Claim
    {
        public Claim(string claimType, string value) : base(claimType, value)
        {
        }

        public string ClaimType => Type;
    }

    /// <summary>The claims of one identity; an added claim is handed on to the framework identity too.</summary>
    public class ClaimCollection : Collection<Claim>
    {
        private readonly System.Security.Claims.ClaimsIdentity _owner;

        internal ClaimCollection(System.Security.Claims.ClaimsIdentity owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Claim item)
        {
            base.InsertItem(index, item);
            _owner.AddClaim(item);
        }
    }

    public interface IClaimsIdentity : IIdentity
    {
        ClaimCollection Claims { get; }
        SecurityToken BootstrapToken { get; set; }
    }

    public class ClaimsIdentity : System.Security.Claims.ClaimsIdentity, IClaimsIdentity
    {
        public ClaimsIdentity(string authenticationType) : base(authenticationType)
        {
            Claims = new ClaimCollection(this);
        }

        public new ClaimCollection Claims { get; }
        public SecurityToken BootstrapToken { get; set; }
    }

    public class ClaimsIdentityCollection : Collection<IClaimsIdentity>
    {
        public ClaimsIdentityCollection(IEnumerable<IClaimsIdentity> identities) : base(identities.ToList())
        {
        }
    }

    public interface IClaimsPrincipal : IPrincipal
    {
        ClaimsIdentityCollection Identities { get; }
    }

    /// <summary>The principal a host makes from the identities a token handler returns.</summary>
    public class ClaimsPrincipal : System.Security.Claims.ClaimsPrincipal, IClaimsPrincipal
    {
        public ClaimsPrincipal(ClaimsIdentityCollection identities)
            : base(identities.OfType<System.Security.Claims.ClaimsIdentity>())
        {
            Identities = identities;
        }

        public new ClaimsIdentityCollection Identities { get; }
    }

    /// <summary>What is asked: the principal, and the resource and action as name claims.</summary>
    public class AuthorizationContext
    {
        public AuthorizationContext(IClaimsPrincipal principal, string resource, string action)
        {
            Principal = principal;
            Resource = new Collection<Claim> { new Claim(System.Security.Claims.ClaimTypes.Name, resource) };
            Action = new Collection<Claim> { new Claim(System.Security.Claims.ClaimTypes.Name, action) };
        }

        public IClaimsPrincipal Principal { get; }
        public Collection<Claim> Resource { get; }
        public Collection<Claim> Action { get; }
    }

    public abstract class ClaimsAuthorizationManager
    {
        public abstract bool CheckAccess(AuthorizationContext context);
    }

    /// <summary>
    /// Plain stand-in: WIF's permission asks the claims authorization manager of the host's service
    /// configuration, which is the WIF host's own part and is not rebuilt here. SelroVel.Joob.Security
    /// creates it only on a path it never takes.
    /// </summary>
    [Serializable]
    public sealed class ClaimsPrincipalPermission : IPermission
    {
        public ClaimsPrincipalPermission(string resource, string action)
        {
        }

        private static Exception HostOnly() =>
            new NotSupportedException("ClaimsPrincipalPermission needs the WIF host's service configuration.");

        public IPermission Copy() => throw HostOnly();
        public void Demand() => throw HostOnly();
        public IPermission Intersect(IPermission target) => throw HostOnly();
        public bool IsSubsetOf(IPermission target) => throw HostOnly();
        public IPermission Union(IPermission target) => throw HostOnly();
        public void FromXml(SecurityElement e) => throw HostOnly();
        public SecurityElement ToXml() => throw HostOnly();
    }
}
