/*
 * Exercises the claims authorization manager, the user-name token handler and the claims
 * permission attribute, each inside JoobHost.Run, which is handed a static job method. A shared
 * helper builds a principal with one identity carrying a name claim and a role claim. The three
 * jobs use it to match roles against a policy, to check token validation, and to swap the thread
 * principal for permission demands.
 */
using System;
using System.IdentityModel.Tokens;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Xml;
using Microsoft.IdentityModel.Claims;
using SelroVel.Joob.Security;
using Xunit;
using ClaimTypes = System.Security.Claims.ClaimTypes;

public class SecurityJobsTests
{
    /// <summary>
    /// Builds a one-identity principal whose role claim is the value that the policy and permission
    /// checks compare; the identity's authentication type is a fixed label.
    /// </summary>
    private static ClaimsPrincipal Principal(string user, string role)
    {
        var identity = new ClaimsIdentity("Test");
        identity.Claims.Add(new Claim(ClaimTypes.Name, user));
        identity.Claims.Add(new Claim(ClaimTypes.Role, role));
        return new ClaimsPrincipal(new ClaimsIdentityCollection(new[] { identity }));
    }

    [Fact]
    public void AuthorizesAgainstPolicy() => JoobHost.Run(AuthorizesAgainstPolicyJob);

    private static void AuthorizesAgainstPolicyJob()
    {
        var doc = new XmlDocument();
        // The policy for save on order wraps two role claims in an or element, so a principal
        // passes with either role; only the child nodes of the root element reach the manager.
        doc.LoadXml("<claimsAuthorizationManager><policy resource='order' action='save'><or>" +
                    $"<claim claimType='{ClaimTypes.Role}' claimValue='clerk' />" +
                    $"<claim claimType='{ClaimTypes.Role}' claimValue='admin' />" +
                    "</or></policy></claimsAuthorizationManager>");
        var manager = new JoobClaimsAuthorizationManager(doc.DocumentElement.ChildNodes);

        Assert.True(manager.CheckAccess(new AuthorizationContext(Principal("bob", "admin"), "order", "save")));
        Assert.False(manager.CheckAccess(new AuthorizationContext(Principal("bob", "guest"), "order", "save")));
        // No rule for this action: the plug-in's policy authorizer decides.
        Assert.True(manager.CheckAccess(new AuthorizationContext(Principal("alice", "guest"), "order", "read")));
    }

    [Fact]
    public void ValidatesUserNameToken() => JoobHost.Run(ValidatesUserNameTokenJob);

    private static void ValidatesUserNameTokenJob()
    {
        var handler = new JoobUserNameSecurityTokenHandler();
        var token = new UserNameSecurityToken("alice", "secret");

        var identity = Assert.Single(handler.ValidateToken(token));
        Assert.Equal("alice", identity.Name);
        Assert.Equal("TestAuthority", identity.AuthenticationType);
        // The validated identity keeps the token it was built from as its bootstrap token, so the
        // very same instance is expected back.
        Assert.Same(token, identity.BootstrapToken);
        Assert.Throws<InvalidOperationException>(() => handler.ValidateToken(new UserNameSecurityToken("alice", "wrong")));
    }

    [Fact]
    public void DemandsPermission() => JoobHost.Run(DemandsPermissionJob);

    private static void DemandsPermissionJob()
    {
        var attribute = new JoobClaimsPrincipalPermissionAttribute(SecurityAction.Demand) { Resource = "order", Operation = "read" };
        // The thread principal is saved here and restored in finally, so later jobs on the same
        // thread do not see the test principal.
        var saved = Thread.CurrentPrincipal;
        try
        {
            Thread.CurrentPrincipal = Principal("alice", "order");
            attribute.CreatePermission().Demand();

            Thread.CurrentPrincipal = Principal("alice", "invoice");
            Assert.Throws<SecurityException>(() => JoobClaimsPrincipalPermission.CheckAccess("order", "read"));
        }
        finally
        {
            Thread.CurrentPrincipal = saved;
        }
    }
}
