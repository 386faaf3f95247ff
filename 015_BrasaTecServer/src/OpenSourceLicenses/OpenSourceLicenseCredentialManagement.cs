/*
 * Returns fixed license details for one credential-management API wrapper. Every value is a
 * constant string from an OpenSourceLicenseInfo property override.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseCredentialManagement : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @".NET based API to deal with Windows Credentials Management API"; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/ilyalozovyy/credentialmanagement"; }
        }

        public override string LicenseName
        {
            get { return @"Apache 2.0"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://github.com/ilyalozovyy/credentialmanagement/blob/master/LICENSE"; }
        }

        public override string Name
        {
            get { return @"credentialmanagement"; }
        }

        /// <summary>
        /// Same text as Name, kept as its own literal, including the all-lowercase spelling.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"credentialmanagement"; }
        }
    }
}
