/*
 * Gives the fixed description, addresses, license name and display name of one set of foundational
 * libraries through OpenSourceLicenseInfo overrides.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseCoreFX : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"The .NET Core foundational libraries"; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/dotnet/corefx/tree/v2.0.5"; }
        }

        public override string LicenseName
        {
            get { return @"MIT"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://raw.githubusercontent.com/dotnet/corefx/v2.0.5/LICENSE.TXT"; }
        }

        public override string Name
        {
            get { return @"CoreFX"; }
        }

        /// <summary>
        /// The suffix equals Name but is a separate literal, so both need editing together.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"CoreFX"; }
        }
    }
}
