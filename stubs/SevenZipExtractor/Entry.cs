// Replacement for SevenZipExtractor's Entry (the library is not served): one archive entry,
// extracted through SharpCompress.
using System.IO;
using SharpCompress.Archives;

namespace SevenZipExtractor
{
    public class Entry
    {
        private readonly IArchiveEntry entry;

        internal Entry(IArchiveEntry entry)
        {
            this.entry = entry;
        }

        public string FileName => entry.Key;

        public bool IsFolder => entry.IsDirectory;

        public ulong Size => (ulong)entry.Size;

        public void Extract(string fileName, bool preserveTimestamp = true)
        {
            if (IsFolder)
            {
                Directory.CreateDirectory(fileName);
                return;
            }

            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);

            using (FileStream stream = File.Create(fileName))
                entry.WriteTo(stream);

            if (preserveTimestamp && entry.LastModifiedTime.HasValue)
                File.SetLastWriteTime(fileName, entry.LastModifiedTime.Value);
        }

        public void Extract(Stream stream)
        {
            entry.WriteTo(stream);
        }
    }
}
