/*
 * Describes the Newtonsoft.Json library, MIT licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseNewtonsoftJson : OpenSourceLicenseInfo
    {
        public override string Blurb => "Json.NET is a popular high-performance JSON framework for .NET";

        public override string ProjectUrl => "https://github.com/JamesNK/Newtonsoft.Json";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://github.com/JamesNK/Newtonsoft.Json/blob/master/LICENSE.md";

        public override string Name => "Newtonsoft.Json";

        /// <summary>
        /// The suffix follows Name, so the text is looked up as resource
        /// LICENSE-Newtonsoft.Json.txt, dots included.
        /// </summary>
        public override string LicenseResourceNameSuffix => Name ?? "";
    }
}
