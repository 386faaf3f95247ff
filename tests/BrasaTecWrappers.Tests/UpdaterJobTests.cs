/*
 * Runs the updater end to end against a throwaway install: every test but the last builds a fresh
 * Wrappers fixture with its own folders, local update server and signing key. Each of those tests
 * serves or plants a signed update, runs the updater as a child process and checks its exit code,
 * console output and the files it left. The cancellation test instead calls the download code
 * in-process, and the last test checks the relaunch helpers directly. Disposing the fixture stops
 * the server and deletes its folders, so nothing carries over between tests.
 */
using System;
using System.IO;
using System.Threading;
using BrasaTec.Common.Crypto.Signature.ECC;
using BrasaTec.Common.Download;
using BrasaTec.Common.Update;
using BrasaTec.Common.Update.Download;
using Xunit;

namespace BrasaTec.Tests
{
    public class UpdaterJobTests
    {
        [Fact]
        public void DownloadsVerifiesAndAppliesTheUpdateToTheDestination()
        {
            using (var w = new Wrappers())
            {
                // The update is build 120 signed with the fixture's private key; the child gets
                // the matching public key through its environment, so verification passes.
                w.Server.Serve(TestUpdate.Make(120, w.PrivateKey));

                // With empty stdin and --batch the run makes no menu choice; the install's bin
                // folder is the last argument.
                var run = w.Run("", "--batch", "--dontkill", w.Bin);

                // Passing the output as the message shows the updater's console when the exit code
                // is wrong.
                Assert.True(run.ExitCode == 0, run.Output);
                Assert.Contains("Download result: Ok", run.Output);
                Assert.Equal("build 120", w.Read("bin/BrasaTecWrapper.dll"));
                Assert.False(File.Exists(Path.Combine(w.Bin, "old.txt")));
                // the verified update is kept beside the updater for a later offline run
                Assert.True(File.Exists(Path.Combine(w.Tools, "BrasaTecWrappers.7z")));
            }
        }

        [Fact]
        public void FindsTheInstallRootFromItsOwnFolder()
        {
            using (var w = new Wrappers())
            {
                w.Server.Serve(TestUpdate.Make(120, w.PrivateKey));
                // The updater is copied into bin and started from there with no destination
                // argument, so it has to work out the install root from its own location.
                Wrappers.CopyProgram(w.Bin);

                var run = w.RunFrom(w.Bin, "", "--batch", "--dontkill");

                Assert.True(run.ExitCode == 0, run.Output);
                Assert.Equal("build 120", w.Read("bin/BrasaTecWrapper.dll"));
            }
        }

        [Fact]
        public void RefusesAnUpdateWhoseSignatureDoesNotVerify()
        {
            using (var w = new Wrappers())
            {
                // A second, unrelated key signs the update, while the child still verifies with
                // the fixture's public key.
                Ed448Util.GenerateKey(out var otherKey, out _);
                w.Server.Serve(TestUpdate.Make(120, otherKey));

                var run = w.Run("", "--batch", w.Bin);

                // Exit code 1, the new DLL absent and the old file still present together show
                // that nothing from the unverified update was applied.
                Assert.Equal(1, run.ExitCode);
                Assert.Contains("does not verify", run.Output);
                Assert.False(File.Exists(Path.Combine(w.Bin, "BrasaTecWrapper.dll")));
                Assert.True(File.Exists(Path.Combine(w.Bin, "old.txt")));
            }
        }

        [Fact]
        public void FallsBackToAVerifiedCachedUpdate_HighestWithBatch_ChosenFromTheMenu()
        {
            using (var w = new Wrappers())
            {
                // the server has nothing; the updater's folder holds build 120, AppData build 130
                foreach (var file in Directory.GetFiles(TestUpdate.Make(120, w.PrivateKey)))
                    File.Copy(file, Path.Combine(w.Tools, Path.GetFileName(file)), true);
                // The nested cache folder does not exist yet, and File.Copy does not create
                // missing folders.
                Directory.CreateDirectory(w.AppDataCache);
                foreach (var file in Directory.GetFiles(TestUpdate.Make(130, w.PrivateKey)))
                    File.Copy(file, Path.Combine(w.AppDataCache, Path.GetFileName(file)), true);

                // The local folder holds build 120 and the AppData cache holds build 130; in batch
                // mode the higher one, 130, is applied.
                var batch = w.Run("", "--batch", "--dontkill", w.Bin);
                Assert.True(batch.ExitCode == 0, batch.Output);
                Assert.Contains("Using AppData version 2026.12.13.130.", batch.Output);
                Assert.Equal("build 130", w.Read("bin/BrasaTecWrapper.dll"));

                // the update used is now also beside the updater (Local)
                File.Delete(Path.Combine(w.Bin, "BrasaTecWrapper.dll"));
                // The DLL was deleted so this run has to apply it again; "x" is rejected as an
                // invalid selection, then "1" takes the first menu entry, which is now the Local
                // copy of build 130 saved by the batch run.
                var menu = w.Run("x\n1\n", "--dontkill", w.Bin);
                Assert.True(menu.ExitCode == 0, menu.Output);
                Assert.Contains("Invalid selection.", menu.Output);
                Assert.Contains("Using Local version 2026.12.13.130.", menu.Output);
                Assert.Equal("build 130", w.Read("bin/BrasaTecWrapper.dll"));
            }
        }

        [Fact]
        public void EscapeCancelsTheDownloadAndLeavesNoFile()
        {
            using (var w = new Wrappers())
            {
                var update = TestUpdate.Make(120, w.PrivateKey);
                w.Server.Serve(update);
                // A 200 KiB archive served slowly keeps the download running long enough for the
                // key poll to cancel it.
                w.Server.Serve("BrasaTecWrappers.7z", new byte[200 * 1024]);
                w.Server.Slow = true;
                // Set in this process, because here the fetch runs in-process rather than in a
                // child started by RunFrom.
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.UpdateUrlSetting, w.Server.Url);
                var target = new UpdateSignatureVersion(w.AppData);
                int polls = 0;

                // The key-available callback returns false on calls one to five and true on the
                // sixth, because polls goes 1..5 and then 6 > 5; the key read then returns Escape.
                var result = WrapperDownloadCancellation.Run(
                    token => UpdateUtil.FetchUpdate(new ConsoleDownloader(), target, token),
                    () => ++polls > 5,
                    () => new ConsoleKeyInfo('\u001b', ConsoleKey.Escape, false, false, false),
                    _ => { },
                    50);

                Assert.Equal(FetchUpdateReturn.Cancelled, result);
                // The download target is the AppData folder, so an empty folder shows that no
                // partial file was left behind.
                Assert.Empty(Directory.GetFiles(w.AppData));
            }
        }

        [Fact]
        public void RelaunchAsAdministratorPassesTheArgumentsBack()
        {
            // An argument with spaces is quoted; a trailing backslash is doubled so that it does
            // not escape the closing quote, and inner quotes become \". For example, say "hi"
            // becomes "say \"hi\"".
            Assert.Equal(@"--batch ""C:\Program Files\BrasaTec\\"" ""say \""hi\""""",
                AdministratorRelaunch.BuildCommandLineArguments(new[] { "--batch", @"C:\Program Files\BrasaTec\", "say \"hi\"" }));
            // already elevated: a restart gains nothing
            Assert.Equal(UpdateExitCode.Error, AdministratorRelaunch.TryStart(new[] { "--batch" }, "BrasaTecWrappers.exe", true));
        }
    }
}
