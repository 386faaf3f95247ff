/*
 * Describes one third-party component for the license list. Each overridden OpenSourceLicenseInfo
 * property returns a fixed string.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseAspNetCore : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"ASP.NET Core Data Protection APIs for protecting and unprotecting data."; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/aspnet/DataProtection"; }
        }

        public override string LicenseName
        {
            get { return @"Apache"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://raw.githubusercontent.com/aspnet/DataProtection/rel/1.1.2/LICENSE.txt"; }
        }

        public override string Name
        {
            get { return @"DataProtection"; }
        }

        /// <summary>
        /// The suffix shares no text with Name, so neither can be derived from the other.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"aspnetcore"; }
        }
    }
}
