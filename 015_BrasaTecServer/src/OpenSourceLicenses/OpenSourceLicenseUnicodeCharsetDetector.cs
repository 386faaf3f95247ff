/*
 * Describes the UnicodeCharsetDetector text encoding detector, MIT licensed, for the license
 * listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseUnicodeCharsetDetector : OpenSourceLicenseInfo
    {
        public override string Blurb => "Text files Unicode Charset Detector: UTF-7, UTF-8, UTF-16, UTF-32 with and without BOM";

        public override string ProjectUrl => "https://github.com/hVostt/UnicodeCharsetDetector";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://raw.githubusercontent.com/hVostt/UnicodeCharsetDetector/master/LICENSE";

        public override string Name => "UnicodeCharsetDetector";

        /// <summary>
        /// The suffix reuses Name, so renaming Name also renames the resource sought,
        /// LICENSE-UnicodeCharsetDetector.txt.
        /// </summary>
        public override string LicenseResourceNameSuffix => Name ?? "";
    }
}
