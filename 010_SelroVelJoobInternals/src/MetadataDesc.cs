/*
 * Caches one metadata object of type T per server, keyed by the connection's ServerGuid. The
 * object is created on first request by passing GetJoobConnection's result to T's constructor. The
 * cache and its lock are static, so each closed type T has a single cache shared by all instances.
 * ClearData drops a server's entry so that the next request rebuilds it.
 */
using System;
using System.Collections.Generic;
using SelroVel.Joob.Client;

namespace SelroVel.Joob.Internals;

public class MetadataDesc<T> where T : class
{
    public T GetData(IJoobConnection connection)
    {
        return SetupData(connection);
    }

    internal void ClearData(IJoobConnection connection)
    {
        var guid = connection.ServerGuid;
        lock (_locker)
        {
            _ = _cache.Remove(guid);
        }
    }

    internal T SetupData(IJoobConnection connection, bool returnData = true)
    {
        var guid = connection.ServerGuid;
        // Fast path; entries are only added and removed inside the lock.
        lock (_locker)
        {
            if (_cache.TryGetValue(guid, out var cached))
            {
                return cached;
            }
        }

        lock (_locker)
        {
            if (_cache.ContainsKey(guid))
            {
                return _cache[guid];
            }

            object[] ctorArgs = { connection.GetJoobConnection() };
            var metaData = Activator.CreateInstance(typeof(T), ctorArgs) as T;

            _cache.Add(guid, metaData);
            // With returnData false, a newly created entry comes back as null, but an already
            // cached entry is returned as it is.
            return returnData ? metaData : null;
        }
    }

    private static readonly object _locker = new();
    private static readonly Dictionary<Guid, T> _cache = new();
}
