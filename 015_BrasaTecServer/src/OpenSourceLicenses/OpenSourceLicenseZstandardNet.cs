/*
 * Describes the Zstandard.Net wrapper, BSD licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseZstandardNet : OpenSourceLicenseInfo
    {
        public override string Blurb => "A Zstandard wrapper for .Net";

        public override string ProjectUrl => "https://github.com/micjahn/ZXing.Net";

        public override string LicenseName => "BSD";

        public override string LicenseUrl => "https://raw.githubusercontent.com/bp74/Zstandard.Net/master/LICENSE";

        public override string Name => "Zstandard.Net";

        /// <summary>
        /// The suffix drops the dot in Name, so the text comes from LICENSE-ZstandardNet.txt,
        /// distinct from the Zstandard entry's resource.
        /// </summary>
        public override string LicenseResourceNameSuffix => "ZstandardNet";
    }
}
