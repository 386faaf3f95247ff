/*
 * Describes the ZXing.Net barcode library, Apache licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseZXingNet : OpenSourceLicenseInfo
    {
        public override string Blurb => ".NET port of the original java-based barcode reader and generator library zxing";

        public override string ProjectUrl => "https://github.com/micjahn/ZXing.Net";

        public override string LicenseName => "Apache";

        public override string LicenseUrl => "https://raw.githubusercontent.com/micjahn/ZXing.Net/master/COPYING";

        public override string Name => "ZXing.Net";

        /// <summary>
        /// The suffix is shorter than Name, so the text comes from LICENSE-ZXing.txt.
        /// </summary>
        public override string LicenseResourceNameSuffix => "ZXing";
    }
}
