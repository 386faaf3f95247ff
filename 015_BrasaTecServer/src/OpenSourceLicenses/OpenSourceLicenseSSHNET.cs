/*
 * Describes the SSH.NET library, MIT licensed, for the license listing.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    internal class OpenSourceLicenseSSHNET : OpenSourceLicenseInfo
    {
        public override string Blurb => "SSH.NET is a Secure Shell (SSH) library for .NET, optimized for parallelism.";

        public override string ProjectUrl => "https://github.com/sshnet/SSH.NET";

        public override string LicenseName => "MIT";

        public override string LicenseUrl => "https://raw.githubusercontent.com/sshnet/SSH.NET/develop/LICENSE";

        public override string Name => "SSH.NET";

        /// <summary>
        /// The suffix differs from Name, so the text comes from LICENSE-SshNet.txt, not
        /// LICENSE-SSH.NET.txt.
        /// </summary>
        public override string LicenseResourceNameSuffix => "SshNet";
    }
}
