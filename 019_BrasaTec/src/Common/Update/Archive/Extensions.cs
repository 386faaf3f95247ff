/*
 * Reads text either from a file path or from an archive Entry, as lines or as one string. Null or
 * missing input gives an empty result rather than an exception. The Entry overloads wrap
 * Entry.Extract in a delegate. The internal helpers extract into a MemoryStream and convert it.
 */
using System;
using System.IO;

using SevenZipExtractor;

using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Update.Archive
{
    public static class Extensions
    {
        public static string[] GetContentsAsStringArray(this string? path)
        {
            // A null, empty or nonexistent path gives an empty array instead of letting
            // File.ReadAllLines throw.
            if (String.IsNullOrEmpty(path) || !IoUtil.CheckExistsFile(path))
            {
                return new string[0];
            }

            return File.ReadAllLines(path);
        }

        public static string[] GetContentsAsStringArray(this Entry? entry)
        {
            if (entry == null)
            {
                return new string[0];
            }

            return GetContentsAsStringArray(stream => entry.Extract(stream));
        }

        internal static string[] GetContentsAsStringArray(Action<Stream>? extract)
        {
            if (extract == null)
            {
                return new string[0];
            }

            // The memory stream lives only for this call. It is disposed after it has been
            // converted to lines.
            using var stream = new MemoryStream();
            extract(stream);

            return stream.MemoryStreamToStringArray();
        }

        public static string GetContentsAsString(this Entry? entry)
        {
            if (entry == null)
            {
                return "";
            }

            return GetContentsAsString(stream => entry.Extract(stream));
        }

        internal static string GetContentsAsString(Action<Stream>? extract)
        {
            if (extract == null)
            {
                return "";
            }

            using var stream = new MemoryStream();
            extract(stream);

            return stream.MemoryStreamToString();
        }
    }
}
