/*
 * Passes an empty server list to Setup, so lookups go to the system's configured resolvers.
 */
using System.Collections.Generic;

namespace BrasaTec.Common.Network.Dns
{
    public class DefaultLookupClient : CustomLookupClient
    {
        public DefaultLookupClient(bool useCache = false)
        {
            Setup(new List<string>(), useCache);
        }
    }
}
