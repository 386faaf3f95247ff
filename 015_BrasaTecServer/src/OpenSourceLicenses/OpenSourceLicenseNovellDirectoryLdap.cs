/*
 * Describes the Novell.Directory.Ldap client library, MIT licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseNovellDirectoryLdap : OpenSourceLicenseInfo
    {
        public override string Blurb => "LDAP client library for .NET Standard 1.3 and up - works with any LDAP protocol compatible directory server (including Microsoft Active Directory)";

        public override string ProjectUrl => "https://github.com/dsbenghe/Novell.Directory.Ldap.NETStandard";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://github.com/dsbenghe/Novell.Directory.Ldap.NETStandard/blob/master/LICENSE";

        public override string Name => "Novell.Directory.Ldap";

        /// <summary>
        /// The suffix reuses Name, so the embedded text must be named
        /// LICENSE-Novell.Directory.Ldap.txt after the OpenSourceLicenses prefix.
        /// </summary>
        public override string LicenseResourceNameSuffix => Name ?? "";
    }
}
