/*
 * Applies an update archive to a folder and reports the outcome as an exit code. ApplyUpdate7z
 * loads the archive and its metadata through UpdateArchive and removes stale .config/.manifest
 * files and the listed deletions. It then works out which entries to write from the wrapper
 * config's Common and schema sections, optionally kills matching running processes, and extracts
 * each chosen entry. Every path built from an archive entry or the delete list goes through
 * GetContainedPath, which drops any that would land outside the extraction folder. Archive
 * loading, process lookup and extraction are passed as delegates or a replaceable field, so they
 * can be substituted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;

namespace BrasaTec.Common.Update.Archive
{
    public static class UpdateArchiveServer
    {
        /// <summary>
        /// Replaceable so extraction can be substituted. An entry without a library Entry throws,
        /// which the extraction loop catches and records as a general error (exit code 1).
        /// </summary>
        internal static Action<UpdateArchiveEntry, string> ExtractArchiveEntry = (entry, path) =>
        {
            if (entry.Entry == null)
                throw new InvalidOperationException("Archive entry is unavailable: " + entry.FilePath);

            entry.Entry.Extract(path, true);
        };

        public static int ApplyUpdate7z(string localArchivePath, string extractionPath, string schemaName, bool kill)
        {
            return ApplyUpdate7z(
                localArchivePath,
                extractionPath,
                schemaName,
                kill,
                IoUtil.CheckExistsFile,
                () => new UpdateArchive(),
                (archive, path) => archive.LoadArchive(path),
                archive => archive.LoadUpdate());
        }

        /// <summary>
        /// Exit codes: 202 when the archive file is missing; 1 when the archive or its metadata
        /// cannot be loaded, or a write fails; 11 when any write was denied access, which takes
        /// precedence over 1; otherwise 0.
        /// </summary>
        internal static int ApplyUpdate7z(
            string localArchivePath,
            string extractionPath,
            string schemaName,
            bool kill,
            Func<string, bool> fileExists,
            Func<UpdateArchive> createArchive,
            Func<UpdateArchive, string, bool> loadArchive,
            Func<UpdateArchive, bool> loadUpdate)
        {
            if (!fileExists(localArchivePath))
            {
                Console.WriteLine("Missing archive {0}", localArchivePath);
                return 202;
            }

            Console.WriteLine("Updating wrappers in {0} from {1}", extractionPath, localArchivePath);

            // The using block releases the opened archive on every return path below.
            using (UpdateArchive archive = createArchive())
            {
                if (!loadArchive(archive, localArchivePath))
                {
                    Console.WriteLine("Unable to load archive {0}", localArchivePath);
                    return 1;
                }

                if (!loadUpdate(archive))
                {
                    Console.WriteLine("Unable to load update metadata from {0}", localArchivePath);
                    return 1;
                }

                Console.WriteLine("Cleaning up old files");
                // For every .exe or .dll entry, its .config and .manifest neighbours are removed
                // first, whether or not the entry is extracted later.
                foreach (UpdateArchiveEntry entry in archive.EntriesList)
                {
                    string inExtractionPath = GetContainedPath(extractionPath, entry.FilePath);
                    if (inExtractionPath.Length == 0)
                        continue;
                    if (inExtractionPath.GetExtension().EqualsI(".exe") ||
                        inExtractionPath.GetExtension().EqualsI(".dll"))
                    {
                        try
                        {
                            (inExtractionPath + ".config").DeleteFile();
                            (inExtractionPath + ".manifest").DeleteFile();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Exception deleting file: " + e.Message);
                        }
                    }
                }

                // Names from the delete list that resolve outside the extraction folder are
                // skipped. The others are deleted, and the deletion is logged only when the file
                // existed.
                foreach (string? fileName in archive.DeletedFileNames)
                {
                    string name = GetContainedPath(extractionPath, fileName);
                    if (name.Length == 0)
                    {
                        Console.WriteLine("Skipping delete outside of " + extractionPath + ": " + fileName);
                        continue;
                    }
                    try
                    {
                        if (name.Exists())
                        {
                            Console.WriteLine("Deleting " + name);
                        }
                        name.DeleteFile();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Exception deleting file: " + e.Message);
                    }
                }

                // The Common section and, when a schema is given, the schema's section are joined
                // with line breaks so their lines stay apart. RemoveEmptyEntries drops blank
                // lines, which keeps Substring(0, 1) below from failing on an empty string.
                String[] sectionContents =
                    ("\r\n" +
                     IniStatic.IniGetSectionInString("Common", archive.WrapperConfigContents) +
                     "\r\n" +
                     ((schemaName.Length > 0) ? IniStatic.IniGetSectionInString(schemaName, archive.WrapperConfigContents) : ""))
                        .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // Lines starting with '[' are section headers and are dropped. Lines ending in '/'
                // are folder prefixes and are added again with backslashes so both separators
                // match: "bin/" gives "bin/" and "bin\". All other lines are exact file paths.
                List<string> archiveDirectories = sectionContents
                                                      .Where(name => name.Substring(0, 1) != "[")
                                                      .Where(name => name.EndsWithI("/"))
                                                      .ToList();
                foreach (string backSlashedName in sectionContents
                                                       .Where(name => name.Substring(0, 1) != "[")
                                                       .Where(name => name.EndsWithI("/"))
                                                       .ToList())
                {
                    archiveDirectories.Add(backSlashedName.Replace("/", "\\"));
                }

                List<string> directories = sectionContents
                                               .Where(name => name.Substring(0, 1) != "[")
                                               .Where(name => !name.EndsWithI("/"))
                                               .ToList();

                List<UpdateArchiveEntry> entries = archive.EntriesList
                                                       .Where(entry => !archive.IsSkippedFile(entry.FileName))
                                                       .ToList();

                // Files already on disk (not folders) whose entries the config does not name are
                // still chosen for extraction, so installed files outside the configured set also
                // get refreshed.
                List<string> extraPaths = new List<string>();
                foreach (UpdateArchiveEntry entry in entries)
                {
                    string localPath = GetContainedPath(extractionPath, entry.FilePath);
                    if (localPath.Length > 0 && localPath.Exists() && !localPath.CheckExistsDirectory())
                    {
                        if (!archiveDirectories.Any(p => entry.FilePath.StartsWithI(p)) &&
                            !directories.Any(p => entry.FilePath.EqualsI(p)))
                        {
                            extraPaths.Add(entry.FilePath);
                        }
                    }
                }

                // With kill set, every running process whose executable path matches a non-skipped
                // entry is killed before extraction.
                if (kill)
                {
                    foreach (UpdateArchiveEntry entry in entries)
                    {
                        CheckForRunningProcesses(GetContainedPath(extractionPath, entry.FilePath), true);
                    }
                }

                // Folder entries are left out. A file is chosen when its path starts with a folder
                // prefix, equals a configured file path or is one of the extra paths.
                List<string> nameSubsetList = BuildExtractionList(entries, archiveDirectories, directories, extraPaths);

                bool hasError = false;
                bool hasAccessError = false;
                {
                    if (!archive.IsSharpCompress)
                        Console.WriteLine("Extracting using SevenZipExtractor that uses part of 7-zip www.7-zip.org");
                    // Iterates all entries, but only paths in the subset, compared ignoring case,
                    // are written; skipped names cannot be in the subset because it was built from
                    // the filtered entries.
                    foreach (UpdateArchiveEntry entry in archive.EntriesList)
                    {
                        if (nameSubsetList.Contains(entry.FilePath, StringComparer.InvariantCultureIgnoreCase))
                        {
                            string localFile = GetContainedPath(extractionPath, entry.FilePath);
                            if (localFile.Length == 0)
                            {
                                Console.WriteLine("Skipping entry outside of " + extractionPath + ": " + entry.FilePath);
                                continue;
                            }
                            // NeedsUpdate with the archive build decides whether to write;
                            // lastUpdateIni, when set, is shown in the log.
                            if (!localFile.NeedsUpdate(archive.UpdateBuild, out string lastUpdateIni))
                            {
                                if (string.IsNullOrEmpty(lastUpdateIni))
                                    Console.WriteLine("Already updated: " + entry.FilePath);
                                else
                                    Console.WriteLine("Already updated: " + entry.FilePath + " at " + lastUpdateIni);
                                continue;
                            }

                            // A file still in use by a running process is skipped rather than
                            // overwritten; this check does not kill.
                            if (CheckForRunningProcesses(localFile))
                            {
                                Console.WriteLine("Skipping running " + entry.FilePath);
                                continue;
                            }

                            if (string.IsNullOrEmpty(lastUpdateIni))
                                Console.WriteLine("Updating " + entry.FilePath + " to " + archive.UpdateVersion);
                            else
                                Console.WriteLine("Updating " + entry.FilePath + " from " + lastUpdateIni + " to " + archive.UpdateVersion);

                            try
                            {
                                string? directoryName = System.IO.Path.GetDirectoryName(localFile);
                                if (!string.IsNullOrEmpty(directoryName))
                                {
                                    // Parent folders are created so entries in new subfolders can
                                    // be written.
                                    Directory.CreateDirectory(directoryName);
                                }

                                ExtractArchiveEntry(entry, localFile);
                            }
                            catch (System.UnauthorizedAccessException e)
                            {
                                Console.WriteLine("Unable to write to file: " + localFile);
                                Console.WriteLine(e.Message);
                                hasAccessError = true;
                                continue;
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("Unable to write to file: " + localFile);
                                Console.WriteLine(e);
                                hasError = true;
                            }
                        }
                    }
                } // END extraction

                if (hasAccessError)
                    return 11;

                return hasError ? 1 : 0;
            }
        }

        /// <summary>
        /// Returns the combined path only when its full form lies inside basePath, otherwise empty;
        /// an empty base means the current folder. The root gets a trailing separator so a base of
        /// C:\app does not accept C:\app2\x.dll. Under C:\app, a child that resolves to C:\x.dll is
        /// rejected. Any path error also gives empty.
        /// </summary>
        private static string GetContainedPath(string basePath, string? childPath)
        {
            string path = basePath.GetChildPath(childPath) ?? string.Empty;
            if (path.Length == 0)
                return string.Empty;
            try
            {
                string root = Path.GetFullPath(basePath.Length == 0 ? "." : basePath);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? path : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Processes are looked up by name. When a process's main module cannot be read, it is
        /// still listed but with an empty file name, so the check below ignores it.
        /// </summary>
        internal static bool CheckForRunningProcesses(string path, bool kill = false)
        {
            return CheckForRunningProcesses(path, kill, name =>
            {
                List<ProcessDetails> processes = new List<ProcessDetails>();
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    try
                    {
                        ProcessModule? mainModule = process.MainModule;
                        processes.Add(new ProcessDetails { Id = process.Id, FileName = mainModule?.FileName ?? "", Kill = () => process.Kill() });
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        processes.Add(new ProcessDetails { Id = process.Id });
                    }
                    catch (InvalidOperationException)
                    {
                        processes.Add(new ProcessDetails { Id = process.Id });
                    }
                    catch (Exception)
                    {
                        processes.Add(new ProcessDetails { Id = process.Id });
                    }
                }
                return processes;
            });
        }

        internal static List<string> BuildExtractionList(
            IEnumerable<UpdateArchiveEntry> entries,
            IEnumerable<string> directoryPaths,
            IEnumerable<string> filePaths,
            IEnumerable<string> extraFilePaths)
        {
            // The three inputs are copied once so they are not re-enumerated for every entry.
            List<string> directories = directoryPaths.ToList();
            List<string> files = filePaths.ToList();
            List<string> extras = extraFilePaths.ToList();

            return entries
                .Where(entry => !entry.IsDirectory)
                .Where(entry =>
                    directories.Any(path => entry.FilePath.StartsWithI(path)) ||
                    files.Any(path => entry.FilePath.EqualsI(path)) ||
                    extras.Any(path => entry.FilePath.EqualsI(path)))
                .Select(entry => entry.FilePath)
                .ToList();
        }

        /// <summary>
        /// Only .exe paths are checked. Processes are matched by name without extension, then by
        /// full main-module path ignoring case, so a same-named program run from another folder is
        /// neither reported nor killed. Ids of 20 or below are skipped. Exceptions from a kill are
        /// swallowed, so found can be true even when killing failed.
        /// </summary>
        internal static bool CheckForRunningProcesses(
            string path,
            bool kill,
            Func<string, IEnumerable<ProcessDetails>> getProcesses)
        {
            string processName = System.IO.Path.GetFileNameWithoutExtension(path);
            if (!System.IO.Path.GetExtension(path).EqualsI(".exe"))
                return false;

            bool found = false;
            foreach (ProcessDetails process in getProcesses(processName))
            {
                if (process.Id > 20)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(process.FileName))
                            continue;

                        if (process.FileName.EqualsI(path))
                        {
                            found = true;
                            if (kill)
                            {
                                Console.WriteLine("Killing running process: " + processName + " running from: " + path);
                                process.Kill?.Invoke();
                            }
                            else
                            {
                                Console.WriteLine("Running process: " + processName + " running from: " + path);
                            }
                        }
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Kill defaults to a no-op, so a listed process whose module could not be read cannot be
        /// killed through it.
        /// </summary>
        internal sealed class ProcessDetails
        {
            public int Id;
            public string FileName = "";
            public Action Kill = () => { };
        }
    } // END class UpdateArchiveServer
} // END namespace BrasaTec.Common.Update.Archive
