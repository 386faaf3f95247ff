/*
 * Checks whether the current thread's principal may perform an action on a resource, and forwards
 * every other IPermission member to an inner permission. Demand rejects unauthenticated
 * principals, sends Windows principals to SatisfyImports, and otherwise defers to the inner
 * permission.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using SelroVel.Joob.Extensions;

namespace SelroVel.Joob.Security {
	[ Serializable ]
	public sealed class JoobClaimsPrincipalPermission : IPermission, ISecurityEncodable, IUnrestrictedPermission {
		public JoobClaimsPrincipalPermission(string resource,
		                                     string action) {
			_resource = resource;
			_operation = action;
			// With the flag set to true, the inner permission is a PrincipalPermission for the
			// resource role.
			var isRunningInWcf = true;
			_impl = isRunningInWcf
				        ? CreatePrincipalPermission()
				        : CreateClaimsPrincipalPermission();
		}

		/// <summary>
		/// Demand throws SecurityException when access is denied.
		/// </summary>
		public static void CheckAccess(string resource, string action) {
			var t = new JoobClaimsPrincipalPermission(resource, action);
			t.Demand();
		}

		private IPermission CreatePrincipalPermission() {
			// A null name matches any user, and the resource is used as the role the principal
			// must be in.
			return new PrincipalPermission(null, _resource);
		}

		private IPermission CreateClaimsPrincipalPermission() {
			return new
				Microsoft.IdentityModel.Claims.ClaimsPrincipalPermission
				(_resource, _operation);
		}

		public IPermission Copy() {
			return _impl.Copy();
		}

		/// <summary>
		/// Windows principals never reach the inner permission: SatisfyImports decides with its
		/// Windows flag set to true, and a false answer throws. Other authenticated principals must
		/// pass the inner permission's Demand.
		/// </summary>
		public void Demand() {
			var p = Thread.CurrentPrincipal;

			if ((p == null) || !p.Identity.IsAuthenticated)
				throw
					new SecurityException("Request for principal permission failed");

			if (p is WindowsPrincipal) {
				var si = new SatisfyImports();
				if (si.IsUserAuthorized(_resource,
				                        _operation,
				                        Thread.CurrentPrincipal,
				                        true))
					return;

				throw
					new SecurityException("Request for principal permission failed");
			}

			_impl.Demand();

			return;
		}

		public IPermission Intersect(IPermission target) {
			return _impl.Intersect(target);
		}

		public bool IsSubsetOf(IPermission target) {
			return _impl.IsSubsetOf(target);
		}

		public IPermission Union(IPermission target) {
			return _impl.Union(target);
		}

		public void FromXml(SecurityElement element) {
			_impl.FromXml(element);
		}

		public SecurityElement ToXml() {
			return _impl.ToXml();
		}

		/// <summary>
		/// The inner permission must implement IUnrestrictedPermission, which PrincipalPermission
		/// does; otherwise the cast throws.
		/// </summary>
		public bool IsUnrestricted() {
			return ((IUnrestrictedPermission) _impl).IsUnrestricted();
		}

		/// <summary>
		/// These explicit implementations forward to the same inner permission as the public
		/// FromXml and ToXml.
		/// </summary>
		void ISecurityEncodable.FromXml(SecurityElement e) {
			_impl.FromXml(e);
		}

		SecurityElement ISecurityEncodable.ToXml() {
			return _impl.ToXml();
		}

		private readonly string _resource;
		private readonly string _operation;
		private readonly IPermission _impl;
	}
}
