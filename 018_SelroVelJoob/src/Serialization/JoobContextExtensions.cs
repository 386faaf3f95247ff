/*
 * Looks up an object from an identity string of the form oid-edition, optionally prefixed by the
 * connection's server id in braces and an underscore. It can also require the stored edition to
 * match.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using System;
using System.Data;
using System.Security;

namespace SelroVel.Joob.Serialization
{
    public static class JoobContextExtensions
    {
        [SecuritySafeCritical]
        public static T FindInstanceByIdentity<T>(this JoobContext context, string identity, bool matchEdition) where T : JoobObject
        {
            if (String.IsNullOrEmpty(identity))
                throw new ArgumentException("Identity must be set.");

            var splitIdentity = identity.Split('_');
            // Two parts require the prefix to equal "{" + ServerId + "}". One part means there is
            // no prefix. More underscores, as in A_B_C, are rejected.
            if (2 == splitIdentity.Length)
            {
                if ("{" + context.Connection.ServerId + "}" != splitIdentity[0])
                    throw new FormatException("Identity is in an incorrect format.");

                identity = splitIdentity[1];
            }
            else if (1 == splitIdentity.Length)
            {
                identity = splitIdentity[0];
            }
            else
                throw new FormatException("Identity is in an incorrect format.");

            splitIdentity = identity.Split('-');
            // Exactly one hyphen is allowed, so neither the oid text nor the edition text may
            // contain "-", and a negative edition cannot be written.
            if (2 != splitIdentity.Length)
                throw new FormatException("Identity is in an incorrect format.");

            int edition;
            if (!Int32.TryParse(splitIdentity[1], out edition))
                throw new FormatException("Identity is in an incorrect format.");

            ObjectId actualOid = default(ObjectId);
            bool oidParseOk = ObjectId.TryParse(splitIdentity[0], out actualOid);
            if (!oidParseOk)
                throw new FormatException("Identity is in an incorrect format.");

            T io = context.ProcessAgent.GetJoobObject<T>(actualOid);

            // A null lookup result is returned as it is. An edition mismatch throws only when
            // matchEdition is true; otherwise the current object is returned.
            if (null != io && io.Edition != edition && matchEdition)
                throw new VersionNotFoundException();
            
            return io;
        }
    }
}
