// Replacement for SevenZipExtractor's ArchiveFile (the library is not served): opens a 7z archive
// through SharpCompress instead of the native 7-zip library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;

namespace SevenZipExtractor
{
    public class ArchiveFile : IDisposable
    {
        private IArchive archive;

        /// <param name="libraryFilePath">Path of the native 7-zip library; SharpCompress needs none.</param>
        public ArchiveFile(string archiveFilePath, string libraryFilePath = null)
        {
            if (!File.Exists(archiveFilePath))
                throw new FileNotFoundException("Archive not found", archiveFilePath);

            archive = SevenZipArchive.Open(archiveFilePath);
            Entries = archive.Entries.Select(entry => new Entry(entry)).ToList();
        }

        public IList<Entry> Entries { get; }

        /// <summary>
        /// Asks getOutputPath for each entry's destination; a null answer skips the entry.
        /// </summary>
        public void Extract(Func<Entry, string> getOutputPath, bool overwrite = false)
        {
            foreach (Entry entry in Entries)
            {
                string outputPath = getOutputPath(entry);
                if (outputPath == null)
                    continue;

                if (entry.IsFolder)
                {
                    Directory.CreateDirectory(outputPath);
                    continue;
                }

                if (!overwrite && File.Exists(outputPath))
                    continue;

                entry.Extract(outputPath);
            }
        }

        public void Dispose()
        {
            archive?.Dispose();
            archive = null;
        }
    }
}
