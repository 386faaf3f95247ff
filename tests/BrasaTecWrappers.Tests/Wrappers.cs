/*
 * Provides a throwaway install folder, an updater copy in its own folder, an AppData folder, a
 * local update server and a fresh Ed448 key pair for each instance. RunFrom starts the updater
 * under Mono with the server URL, the public key and XDG_DATA_HOME pointed at this fixture, so the
 * child process uses only its folders. Dispose stops the server and deletes the three folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using BrasaTec.Common.Crypto.Signature.ECC;
using BrasaTec.Common.Update;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrasaTec.Tests
{
    /// <summary>
    /// An install folder (bin with the server's jade.exe and jadserv.exe, bin/setup.ini and a file
    /// the update deletes), a copy of the updater in a folder of its own, its AppData folder, and
    /// the update server with the update key.
    /// </summary>
    public sealed class Wrappers : IDisposable
    {
        public string Root { get; } = TestUpdate.NewFolder("install");
        public string Bin => Path.Combine(Root, "bin");
        public string Tools { get; } = TestUpdate.NewFolder("tools");
        public string AppData { get; } = TestUpdate.NewFolder("appdata");
        /// <summary>
        /// This is the cache folder that the child reads under AppData when XDG_DATA_HOME is
        /// AppData, as the fallback test relies on.
        /// </summary>
        public string AppDataCache => Path.Combine(AppData, "BrasaTec", "UpdateServer");
        public UpdateServer Server { get; } = new UpdateServer();
        /// <summary>
        /// These are fields rather than properties because GenerateKey fills them through out
        /// parameters.
        /// </summary>
        public string PrivateKey;
        public string PublicKey;

        public Wrappers()
        {
            // A new key pair for each fixture, so an update signed by another fixture or another
            // key does not verify.
            Ed448Util.GenerateKey(out PrivateKey, out PublicKey);
            Directory.CreateDirectory(Bin);
            foreach (var name in new[] { "jade.exe", "jadserv.exe", "old.txt" })
                File.WriteAllText(Path.Combine(Bin, name), name);
            File.WriteAllText(Path.Combine(Bin, "setup.ini"), "[SETUP]\r\nSchema=Brasatec_base\r\n");
            // Run uses this copy by default; FindsTheInstallRoot makes a second copy inside bin.
            CopyProgram(Tools);
        }

        /// <summary>
        /// Copies every file in the test output folder except the xunit ones, which brings along
        /// the updater executable and its dependencies, and overwrites existing copies.
        /// </summary>
        public static void CopyProgram(string folder)
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                if (!Path.GetFileName(file).StartsWith("xunit", StringComparison.OrdinalIgnoreCase))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }

        public string Read(string relativePath) => File.ReadAllText(Path.Combine(Root, relativePath));

        /// <summary>Runs the updater (from Tools unless another copy is given) under Mono.</summary>
        public (int ExitCode, string Output) Run(string input, params string[] args) => RunFrom(Tools, input, args);

        public (int ExitCode, string Output) RunFrom(string folder, string input, params string[] args)
        {
            // The arguments are joined by the same routine the relaunch uses, so paths with spaces
            // or quotes reach the child intact; the executable path is quoted for the same reason.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "BrasaTecWrappers.exe") + "\" " + AdministratorRelaunch.BuildCommandLineArguments(args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables[BrasaTecWrappersConstants.UpdateUrlSetting] = Server.Url;
            start.EnvironmentVariables[BrasaTecWrappersConstants.Ed448KeySetting] = PublicKey;
            start.EnvironmentVariables["XDG_DATA_HOME"] = AppData;
            // MONO_IOMAP=all makes Mono resolve paths case-insensitively and accept backslashes.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                // Closing stdin after the scripted input means any further reads see end of input
                // instead of waiting forever.
                process.StandardInput.Write(input ?? "");
                process.StandardInput.Close();
                // stderr is drained asynchronously while stdout is read, because reading the two
                // one after the other could deadlock once the child fills the unread pipe.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                // The child gets a 60 s limit; the returned text is all of stdout followed by all
                // of stderr, not interleaved.
                Assert.True(process.WaitForExit(60000));
                return (process.ExitCode, output + error.Result);
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            // Each folder is deleted on its own and failures are ignored, so one locked folder
            // neither fails the test nor leaves the others behind.
            foreach (var folder in new[] { Root, Tools, AppData })
                try { Directory.Delete(folder, true); } catch { }
        }
    }
}
