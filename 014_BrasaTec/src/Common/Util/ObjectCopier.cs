/*
 * Makes deep copies in two ways: a BinaryFormatter round trip through memory, or a reflection walk
 * over properties that records each copied object by reference, so shared and cyclic references
 * are copied once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BrasaTec.Common.Util
{
    public static class ObjectCopier
    {
        // Requires: using System.Runtime.Serialization.Formatters.Binary;
        public static T CloneBinary<T>(T source)
        {
            // The check uses the static type T, not the runtime type of source.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null)) return default(T);

            // Formatters and stream to serialize the object into
            IFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                // Serialize the object into the stream
                formatter.Serialize(stream, source);

                // Have to set to start position
                stream.Seek(0, SeekOrigin.Begin);

                // Deserialize it
                T output = (T)formatter.Deserialize(stream);

                return output;
            }
        }

        public static T CloneObject<T>(T source)
        {
            // Every type reached needs a public parameterless constructor for
            // Activator.CreateInstance.
            return CloneObject(source, new Dictionary<object, object>(new ReferenceComparer()));
        }

        private static T CloneObject<T>(T source, Dictionary<object, object> visited)
        {
            if (source == null) return default(T);
            object existing;
            // An object already visited returns its existing clone; e.g. A referencing B
            // referencing A yields A' and B', with B' pointing back to A'.
            if (visited.TryGetValue(source, out existing)) return (T)existing;

            var type = source.GetType();

            var clone = (T)Activator.CreateInstance(type);
            // The clone is registered before its properties are copied, so a cycle back to source
            // finds it.
            visited[source] = clone;

            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                // Only writable, non-indexed properties, public or not, are copied; fields and
                // get-only properties keep whatever the constructor set.
                if (!p.CanWrite || p.GetIndexParameters().Length > 0) continue;

                // Value types, enums and strings are assigned directly; any other non-null value
                // is cloned recursively.
                if (p.PropertyType.IsValueType || p.PropertyType.IsEnum || p.PropertyType == typeof(string))
                {
                    p.SetValue(clone, p.GetValue(source, null), null);
                }
                else
                {
                    var sourceProperty = p.GetValue(source, null);
                    p.SetValue(clone, sourceProperty == null ? null : CloneObject(sourceProperty, visited), null);
                }
            }

            return clone;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            /// <summary>
            /// The identity hash ignores overridden GetHashCode, matching ReferenceEquals so
            /// distinct but equal objects get separate clones.
            /// </summary>
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
