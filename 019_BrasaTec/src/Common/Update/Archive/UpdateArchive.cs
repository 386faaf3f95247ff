/*
 * Opens an update archive through the 7-zip native library, records its entries, then reads three
 * metadata entries from it: a version file, a delete list and a wrapper config. LoadArchive must
 * succeed before LoadUpdate, because the metadata loaders search EntriesList, which only a
 * successful load fills. Each loader has a delegate overload that reads an entry's contents and a
 * plain-value overload that parses them. The updater extraction method writes the updater
 * executable out of the loaded archive and checks its length and company name before reporting
 * success. The instance owns the opened ArchiveFile and the stream and releases them on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SevenZipExtractor;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Library.Native;
using BrasaTec.Common.Library.Native.SevenZip;
using BrasaTec.Common.Update;

namespace BrasaTec.Common.Update.Archive
{
    public class UpdateArchive : IDisposable
    {
        #region Members
        public string ArchivePath { get; internal set; } = "";
        public ArchiveFile? Archive { get; internal set; }
        internal System.IO.Stream? _stream;

        /// <summary>
        /// Filled by LoadArchiveSevenZipExtractor with one item per archive entry, folders
        /// included; every later lookup (version, delete list, config, updater) searches this list
        /// by bare file name, ignoring case.
        /// </summary>
        public List<UpdateArchiveEntry> EntriesList = new List<UpdateArchiveEntry>();
        public string UpdateDate = "";
        public string UpdateTime = "";
        public string UpdateVersion = "";

        public List<string> DeletedFileNames = new List<string>();
        /// <summary>
        /// Names that ApplyUpdate7z leaves out when extracting: the three metadata files plus the
        /// running executable's own file name, which the constructor adds.
        /// </summary>
        public List<string> SkippedFileList;

        public string WrapperConfigContents = "";
        public int UpdateBuild = 0;
        public bool IsSharpCompress { get; internal set; }
        #endregion Members

        #region Constructors
        public UpdateArchive()
        {
            SkippedFileList = new List<string>
            {
                "BrasaTecWrapperDelete.txt",
                "BrasaTecWrapperConfig.txt",
                "BrasaTecWrapperVersion.txt"
            };
            // Because matching is by bare file name, extraction leaves out any entry named like
            // the running program, in any archive folder.
            string executableFileName = Path.GetFileName(ApplicationX.ExecutablePath);
            SkippedFileList.Add(executableFileName);
        }

        ~UpdateArchive()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose and the finalizer run the same steps. Each resource is disposed and set to null
        /// so a second call does nothing, and any exception is swallowed so teardown cannot throw.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try { this.Archive?.Dispose(); this.Archive = null; } catch { }
            try { _stream?.Dispose(); _stream = null; } catch { }
        }
        #endregion Constructors

        #region Functions
        public bool IsSkippedFile(string fileName)
        {
            if (SkippedFileList.Any(x => x.EqualsI(fileName)))
                return true;

            return false;
        }

        public bool LoadArchive(string archivePath, string sevenZipDllSubDirectory = "")
        {
            return this.LoadArchive(archivePath, sevenZipDllSubDirectory, this.LoadArchiveSevenZipExtractor);
        }

        /// <summary>
        /// Returns false without calling the loader when the archive file is missing; the loader
        /// delegate lets callers substitute how the archive is opened.
        /// </summary>
        internal bool LoadArchive(
            string archivePath,
            string sevenZipDllSubDirectory,
            Func<string, string, bool> archiveLoader)
        {
            if (!IoUtil.CheckExistsFile(archivePath))
                return false;

            return archiveLoader(archivePath, sevenZipDllSubDirectory);
        }

        internal bool LoadArchiveSevenZipExtractor(string archivePath, string sevenZipDllSubDirectory = "")
        {
            //Get the file
            string processorArchitecture = (IntPtr.Size == 4 ? "x86" : "x64");
            // IntPtr.Size is 4 in a 32-bit process, so the name becomes 7za-x86.dll there and
            // 7za-x64.dll otherwise; it is looked for beside the assembly, or in the given
            // subdirectory of it.
            string nativeFileName = "7za-" + processorArchitecture + ".dll";
            string nativeDllFile = sevenZipDllSubDirectory.IsNullOrEmpty() ? IoUtil.GetAssemblyDirectoryChildPath(nativeFileName) : IoUtil.GetAssemblyDirectoryChildPath(sevenZipDllSubDirectory, nativeFileName);
            // Only a 64-bit process tries to recover a missing library. It unpacks the gzipped
            // copy embedded in the assembly that defines NativeLibrarySevenZipA64 and writes it to
            // the path just computed.
            if (!File.Exists(nativeDllFile) && IntPtr.Size != 4)
            {
                NativeLibrarySevenZipA64 arch = new NativeLibrarySevenZipA64();
                EmbeddedNativeLibraryDetail? details = arch.GetLibraryDetails().FirstOrDefault();

                if (details != null)
                {
                    System.Reflection.Assembly? assembly = System.Reflection.Assembly.GetAssembly(typeof(NativeLibrarySevenZipA64));
                    List<string> resourceNames = EmbeddedNativeLibrary.GetResourceNames(assembly);
                    //One of these resources will be a gzipped binary
                    string useResourceName = "";
                    // When several resource names end with the expected name, the loop keeps the
                    // last one.
                    foreach (string resourceName in resourceNames.Where(name => name.EndsWithI(details.ResourceName)))
                    { useResourceName = resourceName; }

                    if (!useResourceName.IsNullOrEmpty())
                    {
                        byte[] compressedArchiveBytes = EmbeddedNativeLibrary.GetResourceData(useResourceName, assembly);
                        File.WriteAllBytes(nativeDllFile, compressedArchiveBytes.DoUnGzip());
                    }
                }
            }
            // Checked again because no resource may have been found, or a 32-bit process skipped
            // recovery; without the library the archive cannot be opened.
            if (!File.Exists(nativeDllFile))
            {
                Console.WriteLine("Missing  required dll and couldn't extract it: " + nativeDllFile);
                return false;
            }

            ArchiveFile? archive = null;
            try
            {
                // The previous archive is released first, so a failed reload leaves Archive null
                // rather than pointing at the old file.
                this.Archive?.Dispose();
                this.Archive = null;

                archive = new ArchiveFile(archivePath, nativeDllFile);
                EntriesList = new List<UpdateArchiveEntry>();
                // The callback only records each entry, keeping the library Entry for later
                // reading or extraction, and returns null so no output path is given.
                archive.Extract(entry => { EntriesList.Add(new UpdateArchiveEntry(false) { FilePath = entry.FileName, FileName = entry.FileName.GetFileName() ?? string.Empty, IsDirectory = entry.IsFolder, Entry = entry }); return null; });
                Archive = archive;
                // Cleared once ownership moves to Archive, so the catch block disposes only an
                // archive that was never stored.
                archive = null;
            }
            catch (Exception e)
            {
                archive?.Dispose();
                Console.WriteLine("Unable to read update archive:");
                Console.WriteLine(e);
                // EntriesList is emptied on failure so LoadUpdate, which checks its count, returns
                // false.
                EntriesList.Clear();
                return false;
            }

            ArchivePath = archivePath;
            IsSharpCompress = false;
            return true;
        }

        public bool LoadUpdate()
        {
            if (EntriesList.Count == 0)
                return false;

            // The loaders run in order and stop at the first false, so after a version failure the
            // delete list and config keep their earlier values.
            return this.LoadVersion() && this.LoadDeletedNames() && this.LoadConfig();
        }

        internal bool LoadVersion()
        {
            return this.LoadVersion(entry => entry.Entry?.GetContentsAsStringArray());
        }

        internal bool LoadVersion(Func<UpdateArchiveEntry, string[]?> readContents)
        {
            UpdateArchiveEntry? versionEntry = EntriesList.FirstOrDefault(entry => entry.FileName.EqualsI("BrasaTecWrapperVersion.txt"));
            if (versionEntry == null)
                return false;

            string[]? versionValues = readContents(versionEntry);
            return this.LoadVersion(versionValues);
        }

        /// <summary>
        /// All version fields are cleared first so a failed parse leaves none from a previous load.
        /// A build counts only when it parses to a positive int and both date and time are present.
        /// UpdateVersion is the date with dashes turned to dots plus the build: date parts x-y-z
        /// with build 42 give x.y.z.42.
        /// </summary>
        internal bool LoadVersion(string[]? versionValues)
        {
            UpdateDate = "";
            UpdateTime = "";
            UpdateBuild = 0;
            UpdateVersion = "";
            if (versionValues == null || versionValues.Length == 0)
                return false;

            UpdateDate = versionValues.GetUpdateString("date");
            UpdateTime = versionValues.GetUpdateString("time");
            if (int.TryParse(versionValues.GetUpdateBuild(), out int build) &&
                build > 0 &&
                !UpdateDate.IsNullOrEmpty() &&
                !UpdateTime.IsNullOrEmpty())
            {
                UpdateBuild = build;
            }
            else
            {
                Console.WriteLine("Unable to get the update version number");
                return false;
            }
            UpdateVersion = string.Format("{0}.{1}", UpdateDate.Replace("-", "."), build);
            return true;
        }

        internal bool LoadDeletedNames()
        {
            return this.LoadDeletedNames(entry => entry.Entry?.GetContentsAsStringArray());
        }

        /// <summary>
        /// A missing delete entry fails the whole update load, as does an entry whose contents read
        /// as null.
        /// </summary>
        internal bool LoadDeletedNames(Func<UpdateArchiveEntry, string[]?> readContents)
        {
            this.DeletedFileNames = new List<string>();

            UpdateArchiveEntry? deleteEntry = EntriesList.FirstOrDefault(entry => entry.FileName.EqualsI("BrasaTecWrapperDelete.txt"));
            if (deleteEntry == null)
                return false;

            string[]? namesToDeleteValues = readContents(deleteEntry);
            return this.LoadDeletedNames(namesToDeleteValues);
        }

        /// <summary>
        /// An empty array is accepted and gives an empty list; only null fails.
        /// </summary>
        internal bool LoadDeletedNames(string[]? entriesToDeleteValues)
        {
            DeletedFileNames = new List<string>();
            if (entriesToDeleteValues == null)
                return false;

            DeletedFileNames.AddRange(entriesToDeleteValues);
            return true;
        }

        internal bool LoadConfig()
        {
            return this.LoadConfig(entry => entry.Entry?.GetContentsAsString());
        }

        internal bool LoadConfig(Func<UpdateArchiveEntry, string?> readContents)
        {
            WrapperConfigContents = "";

            UpdateArchiveEntry? configEntry = EntriesList.FirstOrDefault(entry => entry.FileName.EqualsI("BrasaTecWrapperConfig.txt"));
            if (configEntry == null)
                return false;

            string? wrapperConfigContents = readContents(configEntry);
            return this.LoadConfig(wrapperConfigContents);
        }

        internal bool LoadConfig(string? wrapperConfigContents)
        {
            WrapperConfigContents = "";
            if (wrapperConfigContents == null)
                return false;

            WrapperConfigContents = wrapperConfigContents;
            return true;
        }

        /// <summary>
        /// The file name written depends on which executable is running. The wrapper writes the
        /// updater's name and the updater writes the wrapper's name, so the running file is not the
        /// one replaced. Both come from the archive's updater entry. Any other executable name
        /// returns false with targetName empty.
        /// </summary>
        public bool ExtractBrasaTecWrapperUpdateExe(string targetDirectory, string executablePath, out string targetName)
        {
            string cleanExecutableName = BrasaTecWrappersConstants.GetCleanedName(Path.GetFileName(executablePath));
            targetName = "";

            switch (cleanExecutableName)
            {
                case "BrasaTecWrappers.exe":
                    targetName = "BrasaTecWrappersUpdate.exe";
                    break;
                case "BrasaTecWrappersUpdate.exe":
                    targetName = "BrasaTecWrappers.exe";
                    break;
                default:
                    return false;
            }

            //Copy the update over
            Console.WriteLine("Updating " + targetName + " in " + targetDirectory + " from " + ArchivePath);
            UpdateArchiveEntry? archiveEntry = EntriesList.FirstOrDefault(entry => entry.FileName.EqualsI("BrasaTecWrappersUpdate.exe"));
            if (archiveEntry == null)
            {
                Console.WriteLine("Missing BrasaTecWrappersUpdate.exe entry in update archive.");
                return false;
            }
            if (archiveEntry.IsDirectory || archiveEntry.Entry == null)
            {
                Console.WriteLine("Invalid BrasaTecWrappersUpdate.exe entry in update archive.");
                return false;
            }

            string extractionPath = Path.Combine(targetDirectory, targetName);

            // Passing null for the four checks makes the internal overload use the real file
            // system and file version info.
            return this.ExtractBrasaTecWrapperUpdateExe(
                extractionPath,
                archiveEntry.Entry.Size,
                path => archiveEntry.Entry.Extract(path, true),
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// After extraction, the entry's declared size must be non-zero, the written file must
        /// exist with exactly that length, and its version info must name the expected company. Any
        /// exception, including one from extract, is logged and turned into false.
        /// </summary>
        internal bool ExtractBrasaTecWrapperUpdateExe(
            string destinationPath,
            ulong uncompressedLength,
            Action<string> extract,
            Func<string, bool>? fileExists = null,
            Func<string, long>? fileLength = null,
            Func<string, string?>? companyName = null,
            Action<string>? deleteFile = null)
        {
            if (extract == null)
            {
                Console.WriteLine("Unable to extract updater: no extraction action was supplied.");
                return false;
            }

            try
            {
                fileExists ??= File.Exists;
                fileLength ??= path => new FileInfo(path).Length;
                deleteFile ??= File.Delete;

                // An empty entry cannot give a usable updater, so a zero-length file already at
                // the destination is removed before failing.
                if (uncompressedLength == 0)
                {
                    DeleteZeroLengthUpdater(destinationPath, fileExists, fileLength, deleteFile);
                    Console.WriteLine("Unable to extract updater: the archive entry is empty.");
                    return false;
                }

                extract(destinationPath);

                if (!fileExists(destinationPath))
                {
                    Console.WriteLine("Unable to use updater: extracted file does not exist: " + destinationPath);
                    return false;
                }

                long extractedLength = fileLength(destinationPath);
                // A zero-length result is deleted; the length check below still fails it, since
                // uncompressedLength is non-zero by this point.
                if (extractedLength == 0)
                {
                    deleteFile(destinationPath);
                    Console.WriteLine("Deleted zero-length updater: " + destinationPath);
                }

                // Negative lengths are rejected before the cast to ulong. For example, an entry of
                // 1024 bytes that produced a 1020-byte file fails here.
                if (extractedLength < 0 || (ulong)extractedLength != uncompressedLength)
                {
                    Console.WriteLine(string.Format(
                        "Unable to use updater: extracted file length {0} does not match archive entry length {1}.",
                        extractedLength,
                        uncompressedLength));
                    return false;
                }

                companyName ??= path => System.Diagnostics.FileVersionInfo.GetVersionInfo(path).CompanyName;
                // A missing company name counts as empty and fails; the comparison ignores case.
                if (!(companyName(destinationPath) ?? string.Empty).EqualsI("BrasaTec"))
                {
                    Console.WriteLine("Unable to use updater: extracted file is not made by BrasaTec.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to extract or validate updater: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes the file only when it exists and is exactly zero bytes; a non-empty file at the
        /// path is left alone.
        /// </summary>
        private static void DeleteZeroLengthUpdater(
            string path,
            Func<string, bool> fileExists,
            Func<string, long> fileLength,
            Action<string> deleteFile)
        {
            if (!fileExists(path) || fileLength(path) != 0)
                return;

            deleteFile(path);
            Console.WriteLine("Deleted zero-length updater: " + path);
        }
        #endregion Functions
    } // END class UpdateArchive
} // END namespace BrasaTec.Common.Update.Archive
