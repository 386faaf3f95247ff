/*
 * Chooses the directory whose `bin` folder holds both `jade.exe` and `jadserv.exe`. It tries, in
 * order, whether the executable's own folder is that `bin`, then a `bin` beside the executable,
 * then one in the parent folder, and finally the resolver's base path. If none match, it falls
 * back to the executable's folder. File checks and base-path resolution are injected.
 */
using System;
using System.IO;

namespace BrasaTec
{
    internal static class WrapperExtractionPath
    {
        internal static string Resolve(
            string executablePath,
            Func<string, string, bool> childFileExists,
            Func<string, string> resolveBasePath)
        {
            var executableDirectory = Path.GetDirectoryName(executablePath) ?? string.Empty;
            // Example: `C:\J\bin\x.exe` with both files present in `bin` resolves to `C:\J`.
            if (string.Equals(Path.GetFileName(executableDirectory), "bin", StringComparison.OrdinalIgnoreCase) &&
                HasJadeExecutables(executableDirectory, childFileExists))
            {
                return Path.GetDirectoryName(executableDirectory) ?? string.Empty;
            }

            var currentBinDirectory = Path.Combine(executableDirectory, "bin");
            if (HasJadeExecutables(currentBinDirectory, childFileExists))
            {
                return executableDirectory;
            }

            // Example: for `C:\J\tools\x.exe`, this checks `C:\J\bin` and returns `C:\J` on
            // success.
            var legacyBinDirectory = Path.Combine(
                Path.GetDirectoryName(executableDirectory) ?? string.Empty,
                "bin");
            if (HasJadeExecutables(legacyBinDirectory, childFileExists))
            {
                return Path.GetDirectoryName(legacyBinDirectory) ?? string.Empty;
            }

            // A null base path becomes empty, so the check looks at the relative path `bin`.
            var detectedBasePath = resolveBasePath(executableDirectory) ?? string.Empty;
            return HasJadeExecutables(Path.Combine(detectedBasePath, "bin"), childFileExists)
                ? detectedBasePath
                : executableDirectory;
        }

        private static bool HasJadeExecutables(string path, Func<string, string, bool> childFileExists)
        {
            return childFileExists(path, "jade.exe") &&
                childFileExists(path, "jadserv.exe");
        }
    }
}
