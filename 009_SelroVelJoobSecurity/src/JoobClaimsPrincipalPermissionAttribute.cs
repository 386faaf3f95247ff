/*
 * Lets classes and methods declare a resource and operation demand, which CreatePermission turns
 * into a JoobClaimsPrincipalPermission.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace SelroVel.Joob.Security {
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Method,
	                 AllowMultiple = true)]
	public sealed class JoobClaimsPrincipalPermissionAttribute : CodeAccessSecurityAttribute {
		public JoobClaimsPrincipalPermissionAttribute(SecurityAction action) :
			base
			(action) {
		}

		/// <summary>
		/// Each argument is an assignment whose value is the property's current value, so Resource
		/// and Operation pass through unchanged.
		/// </summary>
		public override IPermission CreatePermission() {
			return new JoobClaimsPrincipalPermission
				(Resource = Resource,
				 Operation = Operation);
		}

		public string Operation { get; set; }
		public string Resource { get; set; }
	}
}
