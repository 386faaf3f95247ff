/*
 * Chooses an already-downloaded update archive from two sources labelled "Local" and "AppData".
 * Both signatures are reloaded, then kept as candidates only if their files exist, the signature
 * is loaded, and verification passes. The valid candidates are listed, and one is picked either
 * automatically in batch mode or by number from the console. Helpers also print the state of both
 * archives and report the highest candidate build. The labels "Local" and "AppData" are compared
 * in the batch tie-break and in the inventory check, so their spelling must match wherever they
 * appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DLLUtil = BrasaTec.Common.Update.Download.UpdateUtil;
using BrasaTec.Common.Update;
using BrasaTec.Common.Update.Archive;

namespace BrasaTec
{
    /// <summary>
    /// Pairs a location label with the signature instance that passed checks. The inventory matches
    /// candidates by that exact instance.
    /// </summary>
    internal sealed class WrapperUpdateCandidate
    {
        internal WrapperUpdateCandidate(string location, UpdateSignatureVersion signature)
        {
            Location = location;
            Signature = signature;
        }

        internal string Location { get; }
        internal UpdateSignatureVersion Signature { get; }
    }

    internal static class WrapperUpdateFallback
    {
        /// <summary>
        /// Counts an archive as valid only when `VerifyUpdate` returns `Ok`. Returns the chosen
        /// signature, or null if none is chosen.
        /// </summary>
        internal static UpdateSignatureVersion Select(
            UpdateSignatureVersion localSignature,
            UpdateSignatureVersion appDataSignature,
            bool batch)
        {
            var candidates = FindValidCandidates(
                localSignature,
                appDataSignature,
                (archive, signature) => DLLUtil.VerifyUpdate(archive, signature) == UpdateExitCode.Ok);

            return SelectCandidate(candidates, batch, Console.ReadLine, Console.WriteLine)?.Signature;
        }

        internal static IReadOnlyList<WrapperUpdateCandidate> FindValidCandidates(
            UpdateSignatureVersion localSignature,
            UpdateSignatureVersion appDataSignature,
            Func<string, string, bool> verify)
        {
            // Both signatures are reloaded before `FilesExist` and `Loaded` are read, so the
            // checks below use the reloaded state.
            localSignature.Reload();
            appDataSignature.Reload();
            var candidates = new List<WrapperUpdateCandidate>();
            // "Local" is added first, so when both are valid it appears as option 1.
            AddIfValid(candidates, "Local", localSignature, verify);
            AddIfValid(candidates, "AppData", appDataSignature, verify);
            return candidates;
        }

        internal static WrapperUpdateCandidate SelectCandidate(
            IReadOnlyList<WrapperUpdateCandidate> candidates,
            bool batch,
            Func<string> readLine,
            Action<string> writeLine)
        {
            // With no candidates it returns null without prompting, even outside batch mode.
            if (candidates.Count == 0)
            {
                writeLine("No valid existing local or AppData update is available.");
                return null;
            }

            WriteCandidateList(candidates, "Valid existing updates:", writeLine);

            if (batch)
            {
                // Batch mode takes the highest `UpdateBuild`, and ties go to "Local". Example:
                // Local 120 vs AppData 125 picks AppData, while 125 vs 125 picks Local.
                var best = candidates
                    .OrderByDescending(candidate => candidate.Signature.UpdateBuild)
                    .ThenBy(candidate => candidate.Location == "Local" ? 0 : 1)
                    .First();
                writeLine("Using " + best.Location + " version " + best.Signature.UpdateVersion + ".");
                return best;
            }

            writeLine("0. Do not use an existing update");
            while (true)
            {
                writeLine("Select an existing update:");
                // A null read means input has ended and is treated like "0". This keeps the loop
                // from spinning forever.
                var selection = readLine()?.Trim();
                if (selection == "0" || selection == null)
                {
                    return null;
                }

                int index;
                // Choices are 1-based. With two candidates, "2" picks `candidates[1]`, while "3"
                // or "abc" prints an error and prompts again.
                if (int.TryParse(selection, out index) && index >= 1 && index <= candidates.Count)
                {
                    var chosen = candidates[index - 1];
                    writeLine("Using " + chosen.Location + " version " + chosen.Signature.UpdateVersion + ".");
                    return chosen;
                }

                writeLine("Invalid selection.");
            }
        }

        internal static void WriteArchiveInventory(
            UpdateSignatureVersion localSignature,
            UpdateSignatureVersion appDataSignature,
            IReadOnlyList<WrapperUpdateCandidate> validCandidates,
            Action<string> writeLine)
        {
            writeLine("Existing update archives:");
            WriteArchiveInventoryEntry("Local", localSignature, validCandidates, writeLine);
            WriteArchiveInventoryEntry("AppData", appDataSignature, validCandidates, writeLine);
        }

        internal static int HighestBuild(IReadOnlyList<WrapperUpdateCandidate> candidates)
        {
            // -1 stands for "no candidates".
            return candidates.Count != 0
                ? candidates.Max(candidate => candidate.Signature.UpdateBuild)
                : -1;
        }

        private static void WriteCandidateList(
            IReadOnlyList<WrapperUpdateCandidate> candidates,
            string heading,
            Action<string> writeLine)
        {
            writeLine(heading);
            for (int i = 0; i < candidates.Count; i++)
            {
                var candidate = candidates[i];
                writeLine(string.Format("{0}. {1} version: {2}", i + 1, candidate.Location, candidate.Signature.UpdateVersion));
                writeLine("   Archive: " + candidate.Signature.ArchivePath);
            }
        }

        private static void WriteArchiveInventoryEntry(
            string location,
            UpdateSignatureVersion signature,
            IReadOnlyList<WrapperUpdateCandidate> validCandidates,
            Action<string> writeLine)
        {
            // A signature that did not load shows "unavailable" instead of a version.
            string version = signature.Loaded ? signature.UpdateVersion : "unavailable";
            // "verified" requires the same label and the very same signature object that
            // `AddIfValid` accepted.
            bool verified = validCandidates.Any(candidate =>
                candidate.Location == location && ReferenceEquals(candidate.Signature, signature));
            writeLine(location + " version: " + version);
            writeLine("   Archive: " + signature.ArchivePath);
            writeLine("   Status: " + (verified ? "verified" : "not usable"));
        }

        private static void AddIfValid(
            ICollection<WrapperUpdateCandidate> candidates,
            string location,
            UpdateSignatureVersion signature,
            Func<string, string, bool> verify)
        {
            // The conditions short-circuit, so verification runs only when the files exist and the
            // signature loaded.
            if (signature.FilesExist &&
                signature.Loaded &&
                verify(signature.ArchivePath, signature.SignaturePath))
            {
                candidates.Add(new WrapperUpdateCandidate(location, signature));
            }
        }
    }
}
