using System.Security.Principal;
using System.Web.Security;

namespace SelroVel.Joob.Extensions.Interfaces
{
    /// <summary>
    /// The job of the IJoobAuthentication instance is to expose any instance of Authentication
    /// </summary>
    public interface IJoobAuthentication
    {
        /// <summary>
        /// Name is reported as the authority name after a successful login.
        /// </summary>
        string Name { get; }
        MembershipProvider Membership { get; }
        RoleProvider Roles { get; }
        /// <summary>
        /// Null excludes this instance from policy checks. If every instance returns null, the
        /// caller's non-configured result is used.
        /// </summary>
        IPolicyAuthorizer PolicyAuthorizer { get; }
    }

    /// <summary>
    /// Interface for policy-based authorization that can scope permissions by resource/entity and action
    /// </summary>
    public interface IPolicyAuthorizer
    {
        /// <summary>
        /// Determines if the user has permission to perform the specified action on the specified resource
        /// </summary>
        /// <param name="resource">The resource/entity being accessed (e.g., "order")</param>
        /// <param name="action">The action being performed (e.g., "save", "delete", "access")</param>
        /// <param name="principal">The user principal to check permissions for</param>
        /// <returns>True if user is authorized, false otherwise</returns>
        bool IsUserAuthorized(string resource, string action, IPrincipal principal);
    }
}
