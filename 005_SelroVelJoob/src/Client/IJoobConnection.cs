/*
 * Connection contract exposing server address, data source and server Guid, an untyped handle from
 * GetJoobConnection, and equality redeclared for comparing connections.
 */
using System;

namespace SelroVel.Joob.Client
{
    public interface IJoobConnection : IEquatable<IJoobConnection>
    {
        string SchemeAndServer {get;}

        string DataSource {get;}

        Guid ServerGuid {get;}

        [Obsolete("Use IJoobConnection.ServerGuid")]
            string ServerId {get;}

        object GetJoobConnection();

        new bool Equals(IJoobConnection obj);

        int GetHashCode();
    }
}
