/*
 * Describes the RestSharp HTTP client library, Apache licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseRestSharp : OpenSourceLicenseInfo
    {
        public override string Blurb => "Simple REST and HTTP API Client for .NET";

        public override string ProjectUrl => "http://restsharp.org";

        public override string LicenseName => "Apache";

        public override string LicenseUrl => "https://raw.githubusercontent.com/restsharp/RestSharp/master/LICENSE.txt";

        public override string Name => "RestSharp";

        /// <summary>
        /// Fixed suffix, so the license text is read from resource LICENSE-RestSharp.txt.
        /// </summary>
        public override string LicenseResourceNameSuffix => "RestSharp";
    }
}
