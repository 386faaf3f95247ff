/*
 * Parses one comma-separated JADE network spec into typed fields, rebuilds the INI text from them,
 * and compares specs by that rebuilt text. Listener specs carry an Enabled flag in the second
 * field, while client specs carry an address or shared-memory name there instead. JadeLocal and
 * HPSM specs are always written with Jade plus the caller's node name, not the parsed name.
 */
using System;
using System.Collections.Generic;
using BrasaTec.Common.Extension;

namespace BrasaTec.Common.Settings.JADE
{
    [Serializable]
    public class NetworkSpecification
    {
        public readonly NetworkType Type;
        public readonly bool Listener;

        public readonly string Address = string.Empty;
        public readonly bool Enabled = true;
        public string Port = string.Empty;
        public readonly string SharedMemoryName = string.Empty;
        public readonly string Interface = string.Empty;

        public NetworkSpecification(string networkSpecification, bool listener)
        {
            Listener = listener;
            // An empty string splits into one empty field, giving type Unknown and leaving every
            // other field at its default.
            var fields = networkSpecification.Split(new[] { "," }, StringSplitOptions.None);
            if (fields.Length >= 1)
                Type = GetType(fields[0]);
            switch (Type)
            {
                case NetworkType.TCPIP:
                    {
                        if (fields.Length >= 2)
                            if (listener)
                                Enabled = fields[1].EqualsI("Enabled");
                            else if (NetworkType.TCPIP == Type)
                                Address = fields[1];
                        if (fields.Length >= 3 && (NetworkType.TCPIP == Type))
                            Port = fields[2];
                        if (fields.Length >= 4)
                            Interface = fields[3];
                        break;
                    }
                case NetworkType.JadeLocal:
                case NetworkType.HPSM:
                    {
                        // Fields are indexed without length checks: a listener needs three fields
                        // and a client two, or IndexOutOfRangeException is thrown.
                        if (listener)
                        {
                            Enabled = fields[1].EqualsI("Enabled");
                            SharedMemoryName = fields[2];
                        }
                        else
                            SharedMemoryName = fields[1];
                        break;
                    }
            }
        }

        /// <summary>
        /// Matching ignores case, and any other text gives Unknown.
        /// </summary>
        internal static NetworkType GetType(string value)
        {
            if (value.EqualsI("TCPIP"))
                return NetworkType.TCPIP;
            if (value.EqualsI("JadeLocal"))
                return NetworkType.JadeLocal;
            if (value.EqualsI("HPSM"))
                return NetworkType.HPSM;
            return NetworkType.Unknown;
        }

        public string GetIniString(string nodeName)
        {
            switch (Type)
            {
                case NetworkType.TCPIP:
                    {
                        if (Listener)
                            return $"{Type},{(Enabled ? "Enabled" : string.Empty)},{Port}{(string.IsNullOrEmpty(Interface) ? string.Empty : "," + Interface)}";
                        return $"{Type},{Address},{Port}{(string.IsNullOrEmpty(Interface) ? string.Empty : "," + Interface)}";
                    }
                case NetworkType.JadeLocal:
                case NetworkType.HPSM:
                    {
                        if (Listener)
                            return $"{Type},{(Enabled ? "Enabled" : string.Empty)},Jade{nodeName}";
                        return $"{Type},Jade{nodeName}";
                    }
            }
            // Unknown types produce an empty string.
            return string.Empty;
        }
    }

    internal class NetworkSpecificationEqualityComparer : IEqualityComparer<NetworkSpecification>
    {
        public bool Equals(NetworkSpecification ns1, NetworkSpecification ns2)
        {
            if (ns2 == null && ns1 == null)
                return true;
            if (ns1 == null || ns2 == null)
                return false;
            // Each spec is rendered with its own SharedMemoryName as the node name, so
            // JadeLocal,Enabled,JadeX becomes JadeLocal,Enabled,JadeJadeX on both sides. All
            // Unknown specs render empty and count as equal.
            if (ns1.GetIniString(ns1.SharedMemoryName).EqualsI(ns2.GetIniString(ns2.SharedMemoryName)))
                return true;
            return false;
        }

        public int GetHashCode(NetworkSpecification ns)
        {
            // Lower-casing the same text keeps the hash consistent with the case-insensitive
            // Equals.
            return ns.GetIniString(ns.SharedMemoryName).ToLowerInvariant().GetHashCode();
        }
    }
}
