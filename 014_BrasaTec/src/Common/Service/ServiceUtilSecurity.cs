/*
 * Grants an account the log-on-as-a-service right through SecurityUtility, treating a zero
 * SetRight result as success.
 */
using System.Security;
using BrasaTec.Common.Security;
using BrasaTec.Common.Utility;

namespace BrasaTec.Common.Service
{
    public static class ServiceUtilSecurity
    {
        public static bool GrantLogonAsServiceRight(string username)
        {
            return SecurityUtility.SetRight(username, ServiceUtil.SeServiceLogonRight) == 0;
        }
    }
}
