/*
 * Describes the Otp.NET library, MIT licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseOtpNET : OpenSourceLicenseInfo
    {
        public override string Blurb => "A .NET implementation of TOTP and HOTP for things like two-factor authentication codes";

        public override string ProjectUrl => "https://github.com/kspearrin/Otp.NET";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://github.com/kspearrin/Otp.NET/blob/master/LICENSE.txt";

        public override string Name => "Otp.NET";

        /// <summary>
        /// The suffix reuses Name, giving resource name LICENSE-Otp.NET.txt; the lookup ignores
        /// case.
        /// </summary>
        public override string LicenseResourceNameSuffix => Name ?? "";
    }
}
