/*
 * Supplies fixed attribution data for one code sample: a description, project and license
 * addresses, a license name, a display name and a resource suffix. Each is a constant property
 * override.
 */
namespace BrasaTec.Server.OpenSourceLicenses
{
    class OpenSourceLicenseBouncyCastleAESGCMEncryption : OpenSourceLicenseInfo
    {
        public override string Blurb
        {
            get { return @"This code sample shows how to use the BouncyCastle library to perform encryption and decryption using AES-GCM 256bit."; }
        }
            
        public override string ProjectUrl
        {
            get { return @"https://github.com/lukemerrett/Bouncy-Castle-AES-GCM-Encryption"; }
        }

        public override string LicenseName
        {
            get { return @"MIT"; }
        }

        public override string LicenseUrl
        {
            get { return @"https://github.com/lukemerrett/Bouncy-Castle-AES-GCM-Encryption/blob/master/LICENSE"; }
        }

        public override string Name
        {
            get { return @"Bouncy-Castle-AES-GCM-Encryption"; }
        }

        /// <summary>
        /// Matches Name letter for letter, but as its own literal rather than a reference to Name.
        /// </summary>
        public override string LicenseResourceNameSuffix
        {
            get { return @"Bouncy-Castle-AES-GCM-Encryption"; }
        }
    }
}
