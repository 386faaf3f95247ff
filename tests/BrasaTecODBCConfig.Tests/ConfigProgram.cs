/*
 * Starts BrasaTecODBCConfig.exe or another executable under mono from the test output folder and
 * returns its exit code and combined output. Each instance gets a registry path of its own through
 * MONO_REGISTRY_PATH. The constructor deletes both architectures' ini files, so every test starts
 * without one. Tests read results back through Ini and RegistryValues.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs BrasaTecODBCConfig.exe (or the window harness) from the test output folder, which holds the
/// thin32/thin64 folders with the stand-ins and odbcconf.exe, against a Mono registry of its own.
/// </summary>
class ConfigProgram
{
    internal static readonly string Dir = Path.GetDirectoryName(typeof(ODBCConfig.ODBCThinClientForm).Assembly.Location);
    /// <summary>
    /// A new GUID for each instance keeps the registry writes of one test out of every other
    /// test's.
    /// </summary>
    internal readonly string Registry = Path.Combine(Path.GetTempPath(), "odbcconfig-registry-" + Guid.NewGuid().ToString("N"));

    internal ConfigProgram()
    {
        foreach (var arch in new[] { "32", "64" })
            File.Delete(Ini(arch));
    }

    internal static string Ini(string arch) => Path.Combine(Dir, "thin" + arch, "jadeodbc.ini");

    internal (int Exit, string Output) Run(params string[] args) => Start("BrasaTecODBCConfig.exe", args);

    internal (int Exit, string Output) Start(string exe, params string[] args)
    {
        // Arguments that contain a space are wrapped in quotes so mono receives each one whole:
        // {"a b", "c"} becomes BrasaTecODBCConfig.exe "a b" c.
        var info = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)))
        {
            WorkingDirectory = Dir,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
        // Putting Dir first on PATH makes the child find the executables in the output folder,
        // such as odbcconf.exe, before any others.
        info.EnvironmentVariables["PATH"] = Dir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
        using (var process = Process.Start(info))
        {
            // Both pipes are read asynchronously before the wait, so a child that fills one pipe
            // cannot block while the test waits for it to exit.
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            // A run gets two minutes at most; after that it is killed and the test fails, naming
            // the arguments it was given.
            if (!process.WaitForExit(120000))
            {
                process.Kill();
                Assert.Fail("the program did not end: " + string.Join(" ", args));
            }
            return (process.ExitCode, output.Result + error.Result);
        }
    }

    /// <summary>The values.xml of a registry key under HKLM, as Mono stores it.</summary>
    internal string RegistryValues(string key)
    {
        // Mono keeps each key as a lowercased folder path, so SOFTWARE\ODBC maps to
        // LocalMachine/software/odbc/values.xml. A missing file gives an empty string.
        var file = Path.Combine(Registry, "LocalMachine", key.ToLowerInvariant().Replace('\\', '/'), "values.xml");
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }
}
