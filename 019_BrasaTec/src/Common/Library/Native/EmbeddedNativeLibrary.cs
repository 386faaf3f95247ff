using System.IO;
using System.Reflection;

namespace BrasaTec.Common.Library.Native
{
    using System.Collections.Generic;

    using Serilog;

    public class EmbeddedNativeLibrary
    {
        /// <summary>
        /// Get a list of all embedded resource names
        /// </summary>
        /// <returns>List of resource names</returns>
        public static List<string> GetResourceNames(Assembly? assembly = null)
        {
            // With no assembly given, the default is the one containing this class, not the
            // caller's.
            Assembly executingAssembly = assembly ?? Assembly.GetExecutingAssembly();
            var result = new List<string>();
            result.AddRange(executingAssembly.GetManifestResourceNames());

            return result;
        }

        /// <summary>
        /// Extract the embedded byte[] data of a specific embedded native library
        /// </summary>
        /// <param name="resourceName">Name of the resource</param>
        public static byte[] GetResourceData(string resourceName, Assembly? assembly = null)
        {
            Log.ForContext(typeof(EmbeddedNativeLibrary)).Debug("Extracting embedded native resource {ResourceName}", resourceName);

            using Stream? stream = (assembly ?? Assembly.GetExecutingAssembly()).GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                // A missing resource throws instead of returning an empty array.
                throw new FileNotFoundException("Missing resource", resourceName);
            }

            // Returns the resource bytes exactly as stored, with no decompression.
            var result = new MemoryStream();
            stream.CopyTo(result);
            return result.ToArray();
        }

    }

}
