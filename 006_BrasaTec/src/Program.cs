/*
 * Command-line updater that downloads a signed wrappers archive into the AppData cache, verifies
 * it, and falls back to an earlier copy when that fails. The chosen archive is copied beside the
 * executable and then extracted into the resolved install root. The value Main returns is the
 * process exit code.
 */
using System;
using System.IO;
using System.Linq;
using BrasaTec.Common.Download;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Machine;
using BrasaTec.Common.Settings.BrasaTecAppData;
using BrasaTec.Common.Update;
using BrasaTec.Common.Update.Archive;
using BrasaTec.Common.Update.Download;

namespace BrasaTec
{
    /// <summary>
    /// BrasaTecWrappers [--batch] [--dontkill] [--fetchonly] [destination folder]: fetches the
    /// wrappers update and applies it to the install.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            bool batch = args.Any(arg => arg.EqualsI("--batch"));
            bool kill = !args.Any(arg => arg.EqualsI("--dontkill"));
            bool fetchOnly = args.Any(arg => arg.EqualsI("--fetchonly"));
            // The first argument that does not begin with "--" is taken as the destination, so
            // unknown flags are ignored. Null means no destination was given.
            string destination = args.FirstOrDefault(arg => !arg.StartsWith("--"));
            string executablePath = ApplicationX.ExecutablePath;

            // The install root is found from this executable's folder, or from the destination as
            // if the executable sat there.
            string root = WrapperExtractionPath.Resolve(
                destination == null ? executablePath : Path.Combine(destination, Path.GetFileName(executablePath)),
                (path, name) => IoUtil.CheckExistsFile(Path.Combine(path, name)),
                JadeServerIO.GetJadeServerBasePathFromPath);

            // The download goes to the AppData cache; a verified update is kept beside this executable.
            var local = new UpdateSignatureVersion(Path.GetDirectoryName(executablePath));
            var appData = new UpdateSignatureVersion(UpdateBrasaTecAppData.Instance.GetAppFolderPath);
            Console.WriteLine("Downloading the update to " + appData.ArchivePath + " (Esc cancels)");
            var downloader = new ConsoleDownloader();
            // Because && short-circuits, VerifyUpdate runs only after FetchUpdate returns Ok. If
            // either step fails, WrapperUpdateFallback.Select chooses the update from both
            // locations and the batch flag.
            UpdateSignatureVersion update =
                WrapperDownloadCancellation.Run(token => UpdateUtil.FetchUpdate(downloader, appData, token)) == FetchUpdateReturn.Ok &&
                UpdateUtil.VerifyUpdate(appData.ArchivePath, appData.SignaturePath) == UpdateExitCode.Ok
                    ? appData
                    : WrapperUpdateFallback.Select(local, appData, batch);
            // A null result means there is no usable update, so the program exits before anything
            // is copied or extracted.
            if (update == null)
                return (int)UpdateExitCode.Error;

            // This is a reference comparison. When the fallback picks the local copy, nothing is
            // copied; otherwise the archive and its signature are both copied so the local pair
            // stays matched.
            if (update != local)
            {
                IoUtil.CopyFile(update.ArchivePath, local.ArchivePath, true, out _);
                IoUtil.CopyFile(update.SignaturePath, local.SignaturePath, true, out _);
            }
            // With --fetchonly, the program stops once the copies are in place and never reads
            // setup.ini or touches the install.
            if (fetchOnly)
                return (int)UpdateExitCode.Ok;

            // The schema comes from the SETUP section of root\bin\setup.ini and is "" when the
            // entry is missing.
            string schemaName = IniStatic.IniReadValue("SETUP", "Schema", "", Path.Combine(root, "bin", "setup.ini"));
            int result = UpdateArchiveServer.ApplyUpdate7z(update.ArchivePath, root, schemaName, kill);
            // Only a result of 11 hands off to AdministratorRelaunch.TryStart with the original
            // arguments; every other result is returned unchanged.
            return result == 11 ? (int)AdministratorRelaunch.TryStart(args, executablePath, UAC.IsAdmin) : result;
        }
    }
}
