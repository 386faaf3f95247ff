#region Using

using BrasaTec.Common.Security;

#endregion

namespace BrasaTec.Common.Service
{
	/// <summary>
	/// Grants the service-logon right on its own, without changing any service.
	/// </summary>
	public static class ServiceUtilSecurity
	{
		public static bool GrantLogonAsServiceRight(string username)
		{
			// Blank names are rejected before calling SecurityUtility. Any nonzero code from
			// SecurityUtility gives false.
			if (string.IsNullOrWhiteSpace(username))
				return false;

			// First add the privilege for the service logon to the user.
			long rc = SecurityUtility.SetRight(username, ServiceUtil.SeServiceLogonRight);
			return rc == 0;
		}
	}
}
