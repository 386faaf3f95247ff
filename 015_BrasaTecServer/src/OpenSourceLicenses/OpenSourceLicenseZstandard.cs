/*
 * Describes the Zstandard compression algorithm, BSD licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseZstandard : OpenSourceLicenseInfo
    {
        public override string Blurb => "Fast real-time compression algorithm";

        public override string ProjectUrl => "https://github.com/facebook/zstd";

        public override string LicenseName => "BSD";

        public override string LicenseUrl => "https://raw.githubusercontent.com/facebook/zstd/dev/LICENSE";

        public override string Name => "Zstandard";

        /// <summary>
        /// Fixed suffix, so the license text is read from resource LICENSE-Zstandard.txt.
        /// </summary>
        public override string LicenseResourceNameSuffix => "Zstandard";
    }
}
