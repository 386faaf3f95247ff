/*
 * Supplies the constant license details of one FTP and FTPS client library. All values come from
 * overrides of the OpenSourceLicenseInfo properties, and only the suffix is computed rather than
 * written out.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseFluentFTP : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"An FTP and FTPS client for .NET & .NET Standard, optimized for speed. Provides extensive FTP commands, File uploads/downloads, SSL/TLS connections, Automatic directory listing parsing, File hashing/checksums, File permissions/CHMOD, FTP proxies, UTF-8 support, Async/await support and more. Written entirely in C#, with no external dependencies."; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/robinrodricks/FluentFTP"; }
        }

        public override string LicenseName
        {
            get { return @"MIT"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://github.com/robinrodricks/FluentFTP/blob/master/LICENSE.TXT"; }
        }

        public override string Name
        {
            get { return @"FluentFTP"; }
        }

        /// <summary>
        /// Follows Name and falls back to an empty string when Name is null, so the suffix always
        /// tracks the display name.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return Name ?? ""; }
        }
    }
}
