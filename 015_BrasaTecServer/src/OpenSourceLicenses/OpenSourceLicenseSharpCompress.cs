/*
 * Describes the SharpCompress compression library, MIT licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseSharpCompress : OpenSourceLicenseInfo
    {
        public override string Blurb => "SharpCompress is a fully managed C# library to deal with many compression types and formats.";

        public override string ProjectUrl => "https://github.com/adamhathcock/sharpcompress";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://raw.githubusercontent.com/adamhathcock/sharpcompress/master/LICENSE.txt";

        public override string Name => "SharpCompress";

        /// <summary>
        /// Fixed suffix matching Name; the license text is read from resource
        /// LICENSE-SharpCompress.txt, found by case-insensitive suffix match.
        /// </summary>
        public override string LicenseResourceNameSuffix => "SharpCompress";
    }
}
