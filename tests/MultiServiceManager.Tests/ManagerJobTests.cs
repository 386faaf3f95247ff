/*
 * Drives the service manager end to end. Each fact builds a temporary program folder whose ini
 * names one search folder holding copied installs. It then runs the program's window through the
 * driver, clicks context-menu items or presses keys, and asserts on grid rows, recorded
 * message-box texts or files left on disk. The update facts add a local HTTP server and
 * Ed448-signed update folders, passing the server address and public key through environment
 * variables set before the window starts. The last two facts call the verification and 7z apply
 * code directly, without the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrasaTec.Common.Crypto.Signature.ECC;
using BrasaTec.Common.Crypto.Signature.RSA;
using BrasaTec.Common.Update;
using BrasaTec.Common.Update.Archive;
using BrasaTec.Common.Update.Download;
using Xunit;

namespace BrasaTec.Tests
{
    public class ManagerJobTests
    {
        [Fact]
        public void GridListsTheInstallsOfTheSearchPathsWithPortsVersionsAndTls()
        {
            using (var m = new ManagerFolder())
            {
                var demo = m.AddInstall("demo");
                var tls = m.AddInstall("tls");
                var jadeIni = Path.Combine(tls, "deploy", "jade.ini");
                // Adding RPCEncryptionEnabled=true under the [JadeAppServer] section of one
                // install's deploy/jade.ini makes its TLS column read True, while the untouched
                // install reads False.
                File.WriteAllText(jadeIni, File.ReadAllText(jadeIni).Replace("[JadeAppServer]", "[JadeAppServer]\nRPCEncryptionEnabled=true"));

                // No state and no actions: the scenario only reads the grid as loaded.
                var rows = m.Run(null, d => d.Rows());

                // Sorting the paths makes the check independent of grid order; demo sorts before
                // tls.
                Assert.Equal(new[] { demo, tls }, rows.Select(r => r["Path"]).OrderBy(p => p));
                var row = rows.Single(r => r["Path"] == demo);
                Assert.Equal("BrasaTecDemo", row["ServiceName"]);
                Assert.Equal("6005", row["DBPort"]);
                // jade.exe's file version, as the row reads it and as the version scan then shows it
                Assert.Matches(@"^20\.0\.0?2", row["JADEVersion"]);
                Assert.Equal("20.0.2", row["AppVersion"]);
                Assert.Equal("False", row["TLS"]);
                Assert.Equal("True", rows.Single(r => r["Path"] == tls)["TLS"]);
            }
        }

        [Fact]
        public void F5ReloadsTheGrid()
        {
            using (var m = new ManagerFolder())
            {
                m.AddInstall("first");
                // The scenario runs in another AppDomain and must not capture locals, so the
                // target path reaches it as the driver's State.
                var counts = m.Run(Path.Combine(m.SearchFolder, "second"), d =>
                {
                    var before = d.Rows().Count;
                    // The state's parent is the search folder, so this renames first to second on
                    // disk while the grid still lists first; F5 must then show the renamed path.
                    Directory.Move(Path.Combine(Path.GetDirectoryName(d.State), "first"), d.State);
                    d.PressKey(Keys.F5);
                    return new[] { before, d.Rows().Count(r => r["Path"] == d.State) };
                });
                Assert.Equal(new[] { 1, 1 }, counts);
            }
        }

        [Fact]
        public void ServiceCommandsGoToTheWindowsHost()
        {
            using (var m = new ManagerFolder())
            {
                m.AddInstall("demo");
                var messages = m.Run(null, d =>
                {
                    // The single-service items act on the selected row, so one row is selected
                    // before they are clicked.
                    d.SelectRow(0);
                    foreach (var item in new[] { "Start", "Stop", "Restart", "Delete Service" })
                        d.Click(item);
                    foreach (var item in new[] { "Start All Services", "Stop All Services", "Restart All Running Services" })
                        d.Click(item, "Yes");
                    // The row count after all commands shows that none of them, Delete Service
                    // included, removed the install from the grid.
                    d.Messages.Add("rows " + d.Rows().Count);
                    return d.Messages;
                });
                // one service needs an installed Windows service (none here: the commands stop at
                // ServiceUtil); all services ask first, then act on each installed one
                Assert.Equal(new[]
                {
                    "Are you sure that you want to Start all the Services?",
                    "Are you sure that you want to Stop all the Services?",
                    "Are you sure that you want to Restart all the Running Services?",
                    "rows 1",
                }, messages);
            }
        }

        [Fact]
        public void OpensTheFolderAndRunsATool()
        {
            using (var m = new ManagerFolder())
            {
                var root = m.AddInstall("demo");
                var tool = Path.Combine(root, "tool.exe");
                // A shell script named tool.exe that writes tool.ran beside itself; the file is
                // the only sign, outside the program's domain, that it ran.
                File.WriteAllText(tool, "#!/bin/sh\necho ran > \"$(dirname \"$0\")/tool.ran\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();

                var messages = m.Run(null, d =>
                {
                    d.SelectRow(0);
                    var run = d.Field<MenuItem>("_mnuRun");
                    // The item is added through Invoke so the menu is changed on the window's
                    // thread, and it is wired by reflection to the form's private ContextRunExe
                    // handler.
                    d.Form.Invoke(new Action(() => run.MenuItems.Add("tool.exe", (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), d.Form, "ContextRunExe"))));
                    d.Click("tool.exe");
                    d.Click("Open Folder");
                    return d.Messages;
                });

                // The tool runs as its own process and may finish after the click returns, so this
                // polls up to 100 times 50 ms, five seconds in all.
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(root, "tool.ran")); i++)
                    System.Threading.Thread.Sleep(50);
                Assert.True(File.Exists(Path.Combine(root, "tool.ran")));
                // Explorer is the Windows host: the folder goes to explorer.exe as written, which is not here
                Assert.Single(messages, text => text.StartsWith("An exception occurred: System.ComponentModel.Win32Exception"));
            }
        }

        [Fact]
        public void UpdatesTheWrappersOnlineAndRefusesABadSignature()
        {
            // ManagerFolder leaves BrasaTecWrappers.exe out of the program folder, so the copy
            // from the test output is signed into the update for the program to fetch.
            var wrappers = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrasaTecWrappers.exe");
            // The first pass signs with the key the program is given and the second with a key it
            // never sees. Each pass gets a fresh program folder and server.
            foreach (var goodSignature in new[] { true, false })
            using (var m = new ManagerFolder())
            using (var server = new UpdateServer())
            {
                m.AddInstall("demo");
                Ed448Util.GenerateKey(out var privateKey, out var publicKey);
                // Only the private half of this pair is used, so the program cannot verify
                // anything it signs.
                Ed448Util.GenerateKey(out var otherKey, out _);
                server.Serve(TestUpdate.Make(120, goodSignature ? privateKey : otherKey, wrappers));
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.UpdateUrlSetting, server.Url);
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.Ed448KeySetting, publicKey);
                // Points the XDG data location at a new empty folder, so nothing stored by an
                // earlier run is reused.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestUpdate.NewFolder("appdata"));

                var fetched = m.Run(null, d =>
                {
                    d.Click("Update All Wrappers - Online");
                    // The private flag is read by reflection once the click's work has finished.
                    return d.Field<bool>("_downloadedBrasaTecWrapperFiles");
                });

                // the verified updater ran with --fetchonly and left the verified update beside it
                Assert.Equal(goodSignature, fetched);
                // The updater and the archive land in the program folder only when the signatures
                // check out.
                Assert.Equal(goodSignature, File.Exists(Path.Combine(m.Folder, "BrasaTecWrappers.exe")));
                Assert.Equal(goodSignature, File.Exists(Path.Combine(m.Folder, "BrasaTecWrappers.7z")));
            }
        }

        [Fact]
        public void UpdatesTheWrappersOnlineAfterAnOfflineUpdate()
        {
            var wrappers = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrasaTecWrappers.exe");
            using (var m = new ManagerFolder())
            using (var server = new UpdateServer())
            {
                m.AddInstall("demo");
                Ed448Util.GenerateKey(out var privateKey, out var publicKey);
                server.Serve(TestUpdate.Make(120, privateKey, wrappers));
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.UpdateUrlSetting, server.Url);
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.Ed448KeySetting, publicKey);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestUpdate.NewFolder("appdata"));

                var fetched = m.Run(null, d =>
                {
                    // An offline update run first must not keep the online one from fetching.
                    d.Click("Update All Wrappers - Offline");
                    d.Click("Update All Wrappers - Online");
                    return d.Field<bool>("_downloadedBrasaTecWrapperFiles");
                });

                Assert.True(fetched);
            }
        }

        [Fact]
        public void UpdatesTheWrappersOfAnInstallWhosePathHoldsASpace()
        {
            var wrappers = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrasaTecWrappers.exe");
            using (var m = new ManagerFolder())
            using (var server = new UpdateServer())
            {
                // The space in the install name checks that the path travels as one argument; the
                // last assert shows no folder named my was made from a split path.
                var bin = Path.Combine(m.AddInstall("my demo"), "bin");
                // what the install's updater needs beside it
                foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                    if (!File.Exists(Path.Combine(bin, Path.GetFileName(file))) && Path.GetFileName(file) != "BrasaTecWrappers.exe")
                        File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
                Ed448Util.GenerateKey(out var privateKey, out var publicKey);
                server.Serve(TestUpdate.Make(120, privateKey, wrappers));
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.UpdateUrlSetting, server.Url);
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.Ed448KeySetting, publicKey);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestUpdate.NewFolder("appdata"));

                m.Run(null, d =>
                {
                    d.SelectRow(0);
                    d.Click("Update Wrappers - Online");
                    return d.Messages;
                });

                // the install's updater runs twice; wait until both have ended
                bool Running() => Directory.GetDirectories("/proc").Any(p => { try { return File.ReadAllText(Path.Combine(p, "cmdline")).Contains(bin); } catch (IOException) { return false; } });
                // Waits at most 600 times 100 ms, one minute.
                for (int i = 0; i < 600 && Running(); i++)
                    System.Threading.Thread.Sleep(100);
                // The dll holds only the text build plus the number, so this shows build 120 was
                // applied.
                Assert.Equal("build 120", File.ReadAllText(Path.Combine(bin, "BrasaTecWrapper.dll")));
                Assert.False(Directory.Exists(Path.Combine(m.SearchFolder, "my")));
            }
        }

        [Fact]
        public void UpdatesTheWrappersOfflineWithTheInstallsUpdaterAndItsVerifiedUpdate()
        {
            using (var m = new ManagerFolder())
            {
                var bin = Path.Combine(m.AddInstall("demo"), "bin");
                Ed448Util.GenerateKey(out var privateKey, out var publicKey);
                // the install's updater (with what it needs) and a verified update beside it
                foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Concat(Directory.GetFiles(TestUpdate.Make(120, privateKey))))
                    if (!File.Exists(Path.Combine(bin, Path.GetFileName(file))))
                        File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
                // the update server is down
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.UpdateUrlSetting, "http://127.0.0.1:" + UpdateServer.FreePort() + "/");
                Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.Ed448KeySetting, publicKey);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestUpdate.NewFolder("appdata"));

                var messages = m.Run(null, d =>
                {
                    d.SelectRow(0);
                    d.Click("Update Wrappers - Offline");
                    return d.Messages;
                });

                var dll = Path.Combine(bin, "BrasaTecWrapper.dll");
                string Read() { try { return File.ReadAllText(dll); } catch (IOException) { return null; } }
                // Read returns null while the dll is being replaced; the loop polls for up to a
                // minute until the new build shows.
                for (int i = 0; i < 600 && Read() != "build 120"; i++)
                    System.Threading.Thread.Sleep(100);
                // No message box may appear, so the offline path reported no error even with the
                // server unreachable.
                Assert.Empty(messages);
                Assert.Equal("build 120", Read());
            }
        }

        [Fact]
        public void SignaturesVerifyEd448ThenRsaSha256ThenRsaSha1WithTheSetKeysOnly()
        {
            var folder = TestUpdate.NewFolder("verify");
            var file = Path.Combine(folder, "BrasaTecWrappers.7z");
            var signature = Path.Combine(folder, "BrasaTecWrappers.sig");
            File.WriteAllText(file, "update");
            Ed448Util.GenerateKey(out var edPrivate, out var edPublic);
            RSAUtil.GenerateKey(2048, out var rsaPrivate, out var rsaPublic);
            Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.Ed448KeySetting, edPublic);
            Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.RsaKeySetting, rsaPublic);

            // Writes a signature file with a single name=signature line for the archive and
            // verifies it, so each call tests one signature kind against the keys set above.
            UpdateExitCode Verify(string line)
            {
                File.WriteAllText(signature, "BrasaTecWrappers.7z=" + line);
                return UpdateUtil.VerifyUpdate(file, signature);
            }

            Assert.Equal(UpdateExitCode.Ok, Verify(Ed448Util.Sign(edPrivate, file)));
            Assert.Equal(UpdateExitCode.Ok, Verify(RSAUtil.SignSHA256(rsaPrivate, file)));
            Assert.Equal(UpdateExitCode.Ok, Verify(RSAUtil.SignSHA1(rsaPrivate, file)));
            // Text matching no signature format is rejected.
            Assert.Equal(UpdateExitCode.Error, Verify("not a signature"));
            var sha1 = RSAUtil.SignSHA1(rsaPrivate, file);
            // Changing the file after signing makes the SHA-1 signature taken before fail.
            File.AppendAllText(file, "changed");
            Assert.Equal(UpdateExitCode.Error, Verify(sha1));
            // with no key set nothing verifies
            Environment.SetEnvironmentVariable(BrasaTecWrappersConstants.RsaKeySetting, null);
            // With the RSA key cleared, an RSA signature fails even though the Ed448 key is still
            // set.
            Assert.Equal(UpdateExitCode.Error, Verify(RSAUtil.SignSHA256(rsaPrivate, file)));
        }

        [Fact]
        public void AppliesA7zUpdateArchiveToAnInstallFolder()
        {
            Ed448Util.GenerateKey(out var privateKey, out _);
            // The update holds bin/BrasaTecWrapper.dll and a delete list naming bin/old.txt.
            var archivePath = Path.Combine(TestUpdate.Make(120, privateKey), "BrasaTecWrappers.7z");
            var install = TestUpdate.NewFolder("install");
            Directory.CreateDirectory(Path.Combine(install, "bin"));
            // old.txt is planted so the delete list has a file to remove.
            File.WriteAllText(Path.Combine(install, "bin", "old.txt"), "old");

            using (var archive = new UpdateArchive())
            {
                // LoadArchive and then LoadUpdate must both succeed before UpdateVersion and
                // DeletedFileNames are read.
                Assert.True(archive.LoadArchive(archivePath) && archive.LoadUpdate());
                Assert.Equal("2026.12.13.120", archive.UpdateVersion);
                Assert.Contains("bin/old.txt", archive.DeletedFileNames);
            }

            // A return of 0 means the update was applied.
            Assert.Equal(0, UpdateArchiveServer.ApplyUpdate7z(archivePath, install, "Brasatec_base", false));
            Assert.Equal("build 120", File.ReadAllText(Path.Combine(install, "bin", "BrasaTecWrapper.dll")));
            Assert.False(File.Exists(Path.Combine(install, "bin", "old.txt")));
            // the version, delete and config files stay in the archive
            Assert.Equal(new[] { "bin" }, Directory.GetDirectories(install).Select(Path.GetFileName));
            // a second run finds the file already at this build
            Assert.Equal(0, UpdateArchiveServer.ApplyUpdate7z(archivePath, install, "Brasatec_base", false));
        }
    }
}
